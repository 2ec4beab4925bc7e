/*
 * A SOAP client that requests one station's weather report and deserializes the reply into plain
 * field-only data types. GlobalWeather derives from SoapHttpClientProtocol and posts every call to
 * the Url its constructor sets. getWeatherReport sends a single string code and blocks until the
 * reply arrives. BegingetWeatherReport and EndgetWeatherReport run the same call without blocking
 * and must be paired through the IAsyncResult that Begin returns. The reply arrives as a
 * WeatherReport, which nests Station, Wind, Sky, Pressure, Temperature and Visibility objects and
 * holds arrays of Phenomenon, Precipitation and Extreme.
 */
namespace QuaviLor.Dashboard.GlobalWeather.com.capescience.live {
    using System.Diagnostics;
    using System.Xml.Serialization;
    
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these methods, and DesignerCategory "code"
    /// stops the designer from opening the class as a component. Each SoapInclude names one array
    /// element type in the reply (Layer, Phenomenon, Precipitation, Extreme) so the SOAP serializer
    /// recognises it.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="GlobalWeather", Namespace="http://www.capeclear.com/GlobalWeather.wsdl")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Layer))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Precipitation))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Extreme))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Phenomenon))]
    public class GlobalWeather : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Url is a settable property of the base class, so callers can point the client at another
        /// endpoint after construction and before any call.
        /// </summary>
        public GlobalWeather() {
            this.Url = "http://live.capescience.com:80/ccx/GlobalWeather";
        }
        
        /// <summary>
        /// The action string and both namespaces must match the service's RPC binding, and the
        /// return value is read from the element named "return".
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("capeconnect:GlobalWeather:GlobalWeather#getWeatherReport", RequestNamespace="capeconnect:GlobalWeather:GlobalWeather", ResponseNamespace="capeconnect:GlobalWeather:GlobalWeather")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public WeatherReport getWeatherReport(string code) {
            // The object array carries the parameters in signature order, and results[0] holds the
            // deserialized return value; a SOAP fault surfaces as an exception from Invoke, so the
            // cast is never reached.
            object[] results = this.Invoke("getWeatherReport", new object[] {
                        code});
            return ((WeatherReport)(results[0]));
        }
        
        /// <summary>
        /// Sends the same request without blocking; callback runs on completion, and asyncState
        /// comes back through the IAsyncResult's AsyncState.
        /// </summary>
        public System.IAsyncResult BegingetWeatherReport(string code, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getWeatherReport", new object[] {
                        code}, callback, asyncState);
        }
        
        /// <summary>
        /// Must receive the IAsyncResult from BegingetWeatherReport; it waits if the call is still
        /// running and rethrows any fault the call produced.
        /// </summary>
        public WeatherReport EndgetWeatherReport(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((WeatherReport)(results[0]));
        }
    }
    
    /// <summary>
    /// The @ prefix lets the field be named after the C# keyword string, so it maps to an element
    /// with that name; the same pattern recurs in each data class below.
    /// </summary>
    [System.Xml.Serialization.SoapTypeAttribute("Station", "http://www.capeclear.com/GlobalWeather.xsd")]
    public class Station {
        
        public string icao;
        
        public string wmo;
        
        public string iata;
        
        /// <summary>
        /// Value-type fields such as these stay 0 when the reply omits them, so a zero cannot be
        /// told apart from a missing value.
        /// </summary>
        public double elevation;
        
        public double latitude;
        
        public double longitude;
        
        public string name;
        
        public string region;
        
        public string country;
        
        public string @string;
    }
    
    [System.Xml.Serialization.SoapTypeAttribute("Direction", "http://www.capeclear.com/GlobalWeather.xsd")]
    public class Direction {
        
        public DirectionCompass compass;
        
        public int degrees;
        
        public string @string;
    }
    
    [System.Xml.Serialization.SoapTypeAttribute("Wind", "http://www.capeclear.com/GlobalWeather.xsd")]
    public class Wind {
        
        public double prevailing_speed;
        
        public double gust_speed;
        
        /// <summary>
        /// The reference fields stay null when the reply omits them, so callers must check each one
        /// before reading its members.
        /// </summary>
        public Direction prevailing_direction;
        
        public Direction varying_from_direction;
        
        public Direction varying_to_direction;
        
        public string @string;
    }
    
    /// <summary>
    /// Sixteen points in 22.5-degree steps clockwise from N, so ordinal times 22.5 gives the
    /// nominal bearing, e.g. ENE is 3, giving 67.5 degrees; a value outside these members fails
    /// deserialization.
    /// </summary>
    [System.Xml.Serialization.SoapTypeAttribute("DirectionCompass", "http://www.capeclear.com/GlobalWeather.xsd")]
    public enum DirectionCompass {
        
        N,
        
        NNE,
        
        NE,
        
        ENE,
        
        E,
        
        ESE,
        
        SE,
        
        SSE,
        
        S,
        
        SSW,
        
        SW,
        
        WSW,
        
        W,
        
        WNW,
        
        NW,
        
        NNW,
    }
    
    [System.Xml.Serialization.SoapTypeAttribute("Visibility", "http://www.capeclear.com/GlobalWeather.xsd")]
    public class Visibility {
        
        public double distance;
        
        /// <summary>
        /// Qualifies distance, e.g. BEYOND with distance 10 reads as more than 10.
        /// </summary>
        public VisibilityQualifier qualifier;
        
        public string @string;
    }
    
    [System.Xml.Serialization.SoapTypeAttribute("VisibilityQualifier", "http://www.capeclear.com/GlobalWeather.xsd")]
    public enum VisibilityQualifier {
        
        AT,
        
        BEYOND,
        
        BELOW,
    }
    
    [System.Xml.Serialization.SoapTypeAttribute("Layer", "http://www.capeclear.com/GlobalWeather.xsd")]
    public class Layer {
        
        public double altitude;
        
        public int extent;
        
        public PhenomenonType type;
        
        public string @string;
    }
    
    [System.Xml.Serialization.SoapTypeAttribute("PhenomenonType", "http://www.capeclear.com/GlobalWeather.xsd")]
    public enum PhenomenonType {
        
        MIST,
        
        FOG,
        
        CLOUD,
        
        TOWERING_CUMULUS,
        
        CUMULONIMBUS,
        
        PRECIPITATION,
        
        SHOWERS,
        
        DRIZZLE,
        
        RAIN,
        
        SPRAY,
        
        DIAMOND_DUST,
        
        SNOW,
        
        SNOW_GRAINS,
        
        ICE_PELLETS,
        
        SMALL_HAIL,
        
        LARGE_HAIL,
        
        HAZE,
        
        SMOKE,
        
        DUST,
        
        SAND,
        
        VOLCANIC_ASH,
        
        WHIRLS,
        
        SQUALLS,
        
        LIGHTNING,
        
        DUSTSTORM,
        
        SANDSTORM,
        
        THUNDERSTORM,
        
        TORNADIC,
        
        UNKNOWN,
    }
    
    [System.Xml.Serialization.SoapTypeAttribute("Sky", "http://www.capeclear.com/GlobalWeather.xsd")]
    public class Sky {
        
        public double ceiling_altitude;
        
        /// <summary>
        /// Null when the reply carries no layers; each element is one of the SoapInclude types
        /// registered on the client.
        /// </summary>
        public Layer[] layers;
        
        public string @string;
    }
    
    [System.Xml.Serialization.SoapTypeAttribute("Pressure", "http://www.capeclear.com/GlobalWeather.xsd")]
    public class Pressure {
        
        public double altimeter;
        
        public double slp;
        
        public double delta;
        
        public int delta_hours;
        
        public string @string;
    }
    
    [System.Xml.Serialization.SoapTypeAttribute("Temperature", "http://www.capeclear.com/GlobalWeather.xsd")]
    public class Temperature {
        
        public double ambient;
        
        public double dewpoint;
        
        public int relative_humidity;
        
        public string @string;
    }
    
    [System.Xml.Serialization.SoapTypeAttribute("Extreme", "http://www.capeclear.com/GlobalWeather.xsd")]
    public class Extreme {
        
        /// <summary>
        /// Pairs a Temperature reading with HIGH or LOW over the given number of hours.
        /// </summary>
        public Temperature temperature;
        
        public ExtremeType type;
        
        public int hours;
        
        public string @string;
    }
    
    [System.Xml.Serialization.SoapTypeAttribute("ExtremeType", "http://www.capeclear.com/GlobalWeather.xsd")]
    public enum ExtremeType {
        
        HIGH,
        
        LOW,
    }
    
    [System.Xml.Serialization.SoapTypeAttribute("Precipitation", "http://www.capeclear.com/GlobalWeather.xsd")]
    public class Precipitation {
        
        public double amount;
        
        public int hours;
        
        public string @string;
    }
    
    [System.Xml.Serialization.SoapTypeAttribute("Phenomenon", "http://www.capeclear.com/GlobalWeather.xsd")]
    public class Phenomenon {
        
        public PhenomenonType type;
        
        public PhenomenonIntensity intensity;
        
        public string @string;
    }
    
    [System.Xml.Serialization.SoapTypeAttribute("PhenomenonIntensity", "http://www.capeclear.com/GlobalWeather.xsd")]
    public enum PhenomenonIntensity {
        
        DISTANT,
        
        NEARBY,
        
        LIGHT,
        
        MODERATE,
        
        HEAVY,
    }
    
    /// <summary>
    /// Top-level reply object; the three arrays and sky.layers are the only repeated parts, and any
    /// nested object or array may be null if absent.
    /// </summary>
    [System.Xml.Serialization.SoapTypeAttribute("WeatherReport", "http://www.capeclear.com/GlobalWeather.xsd")]
    public class WeatherReport {
        
        public System.DateTime timestamp;
        
        public Station station;
        
        public Phenomenon[] phenomena;
        
        public Precipitation[] precipitation;
        
        public Extreme[] extremes;
        
        public Pressure pressure;
        
        public Sky sky;
        
        public Temperature temperature;
        
        public Visibility visibility;
        
        public Wind wind;
    }
}
