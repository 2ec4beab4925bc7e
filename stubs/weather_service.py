"""Stand-in for the public weather web service that GlobalWeather calls (RPC/encoded SOAP):
StationInfo.searchByName(name) and GlobalWeather.getWeatherReport(code). It answers from the
stations in weather_stations.csv (name, IATA and ICAO codes, country, position, temperature in
degrees Celsius, and the phenomenon reported there, if any, such as RAIN). Served by stub_server.py."""
import csv
import os
import xml.etree.ElementTree as ET
from datetime import datetime, timezone
from xml.sax.saxutils import escape

STATIONS_FILE = os.path.join(os.path.dirname(os.path.abspath(__file__)), "weather_stations.csv")
ENVELOPE = ('<?xml version="1.0" encoding="utf-8"?>'
            '<soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/" '
            'xmlns:soapenc="http://schemas.xmlsoap.org/soap/encoding/" '
            'xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" xmlns:xsd="http://www.w3.org/2001/XMLSchema" '
            'xmlns:types="http://www.capeclear.com/GlobalWeather.xsd" xmlns:tns="%s">'
            '<soap:Body soap:encodingStyle="http://schemas.xmlsoap.org/soap/encoding/">%s</soap:Body></soap:Envelope>')


def stations():
    with open(STATIONS_FILE, newline="", encoding="utf-8") as f:
        return list(csv.DictReader(f))


class Enum:
    """A value of one of the service's enumerations, written with its schema type."""

    def __init__(self, type_name, value):
        self.type_name, self.value = type_name, value


class Encoder:
    """Writes values as SOAP-encoded multi-ref elements: each struct and array gets an id."""

    def __init__(self):
        self.refs = []

    def value(self, name, value):
        if value is None:
            return '<%s xsi:nil="true"/>' % name
        if isinstance(value, Enum):
            return '<%s xsi:type="types:%s">%s</%s>' % (name, value.type_name, value.value, name)
        if isinstance(value, float):
            return '<%s xsi:type="xsd:double">%r</%s>' % (name, value, name)
        if isinstance(value, int):
            return '<%s xsi:type="xsd:int">%d</%s>' % (name, value, name)
        if isinstance(value, datetime):
            return '<%s xsi:type="xsd:dateTime">%s</%s>' % (name, value.strftime("%Y-%m-%dT%H:%M:%SZ"), name)
        if isinstance(value, str):
            return '<%s xsi:type="xsd:string">%s</%s>' % (name, escape(value), name)
        ref = "id%d" % (len(self.refs) + 1)
        self.refs.append(None)
        index = len(self.refs) - 1
        if isinstance(value, list):
            items = "".join(self.value("Item", item) for item in value)
            self.refs[index] = ('<soapenc:Array id="%s" soapenc:arrayType="types:%s[%d]">%s</soapenc:Array>'
                                % (ref, value[0][0] if value else "anyType", len(value), items))
        else:
            type_name, fields = value
            members = "".join(self.value(k, v) for k, v in fields.items())
            self.refs[index] = '<types:%s id="%s" xsi:type="types:%s">%s</types:%s>' % (type_name, ref, type_name, members, type_name)
        return '<%s href="#%s"/>' % (name, ref)


def station_struct(row):
    return ("Station", {"icao": row["icao"], "iata": row["iata"], "name": row["name"], "country": row["country"],
                        "latitude": float(row["latitude"]), "longitude": float(row["longitude"]),
                        "string": "%s (%s), %s" % (row["name"], row["iata"], row["country"])})


def temperature_struct(celsius):
    return ("Temperature", {"ambient": celsius, "string": "%d C (%d F)" % (round(celsius), round(celsius * 9 / 5 + 32))})


def response(namespace, method, result):
    encoder = Encoder()
    ret = encoder.value("return", result)
    body = '<tns:%sResponse>%s</tns:%sResponse>%s' % (method, ret, method, "".join(encoder.refs))
    return 200, (ENVELOPE % (namespace, body)).encode("utf-8")


def fault(message):
    body = '<soap:Fault><faultcode>soap:Client</faultcode><faultstring>%s</faultstring></soap:Fault>' % escape(message)
    return 500, (ENVELOPE % ("", body)).encode("utf-8")


def handle(body):
    call = ET.fromstring(body).find("{http://schemas.xmlsoap.org/soap/envelope/}Body")[0]
    namespace, method = call.tag[1:].split("}")
    argument = (call[0].text or "") if len(call) else ""
    if method == "searchByName":
        found = [station_struct(row) for row in stations() if argument.lower() in row["name"].lower()]
        return response(namespace, method, found or None)
    if method == "getWeatherReport":
        for row in stations():
            if row["iata"].lower() == argument.lower():
                report = {"timestamp": datetime.now(timezone.utc), "station": station_struct(row),
                          "temperature": temperature_struct(float(row["temperature"]))}
                if row["condition"]:
                    report["phenomena"] = [("Phenomenon", {"type": Enum("PhenomenonType", row["condition"]),
                                                           "string": row["condition"].lower()})]
                return response(namespace, method, ("WeatherReport", report))
        return fault("No station has the code '%s'." % argument)
    return fault("Unknown operation %s." % method)
