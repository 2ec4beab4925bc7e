"""Stand-in for the bug submission web service that dashboard.exe reports its unhandled errors to
(SubmitException_B3Up(exceptionText, version), document/literal SOAP). Each report is appended,
with its version and the time it came in, to bug_reports.log beside this file (or the file named
by BUG_REPORT_LOG). Served by stub_server.py."""
import os
import xml.etree.ElementTree as ET
from datetime import datetime, timezone

LOG_FILE = os.environ.get("BUG_REPORT_LOG", os.path.join(os.path.dirname(os.path.abspath(__file__)), "bug_reports.log"))
NS = "{http://tempuri.org/}"
REPLY = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/">'
         '<soap:Body><SubmitException_B3UpResponse xmlns="http://tempuri.org/"/></soap:Body></soap:Envelope>')


def handle(body):
    call = ET.fromstring(body).find("{http://schemas.xmlsoap.org/soap/envelope/}Body").find(NS + "SubmitException_B3Up")
    if call is None:
        return 500, b""
    with open(LOG_FILE, "a", encoding="utf-8") as log:
        log.write("=== %s version %s\n%s\n" % (datetime.now(timezone.utc).isoformat(timespec="seconds"),
                                             call.findtext(NS + "version", ""), call.findtext(NS + "exceptionText", "")))
    return 200, REPLY.encode("utf-8")
