/*
 * SOAP client for the station lookup operations of the GlobalWeather web service, built on
 * SoapHttpClientProtocol. Each operation has a blocking method that calls Invoke with the
 * operation name and its arguments and casts the first result. Each also has a Begin and End pair
 * that starts the same call with BeginInvoke and finishes it with EndInvoke. The SoapInclude
 * attributes let the serializer recognise Layer, Extreme, Precipitation and Phenomenon in
 * responses. FindLocationForm calls searchByName synchronously on the UI thread.
 */
namespace QuaviLor.Dashboard.GlobalWeather.com.capescience.live {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="StationInfo", Namespace="http://www.capeclear.com/GlobalWeather.wsdl")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Layer))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Extreme))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Precipitation))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Phenomenon))]
    public class StationInfo : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// The endpoint is set here; a caller can change Url on an instance before making a call.
        /// </summary>
        public StationInfo() {
            this.Url = "http://live.capescience.com:80/ccx/GlobalWeather";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("capeconnect:GlobalWeather:StationInfo#getStation", RequestNamespace="capeconnect:GlobalWeather:StationInfo", ResponseNamespace="capeconnect:GlobalWeather:StationInfo")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public Station getStation(string code) {
            // Invoke sends an RPC request named by the SoapRpcMethod attribute, with code as the
            // only argument, and blocks until the reply arrives. Service faults surface as
            // SoapException and connection problems as WebException.
            object[] results = this.Invoke("getStation", new object[] {
                        code});
            // The reply's return element arrives as results[0]; a null return stays null after the
            // cast.
            return ((Station)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BegingetStation(string code, System.AsyncCallback callback, object asyncState) {
            // Starts the same request without blocking; the callback, if given, runs when the call
            // completes, and the IAsyncResult must be passed to EndgetStation.
            return this.BeginInvoke("getStation", new object[] {
                        code}, callback, asyncState);
        }
        
        /// <remarks/>
        public Station EndgetStation(System.IAsyncResult asyncResult) {
            // EndInvoke waits for the call if it is still running and rethrows any failure from
            // it.
            object[] results = this.EndInvoke(asyncResult);
            return ((Station)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("capeconnect:GlobalWeather:StationInfo#isValidCode", RequestNamespace="capeconnect:GlobalWeather:StationInfo", ResponseNamespace="capeconnect:GlobalWeather:StationInfo")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public bool isValidCode(string code) {
            // Same request pattern as getStation, but the answer is a yes or no for the given
            // code.
            object[] results = this.Invoke("isValidCode", new object[] {
                        code});
            // The result is unboxed, so a missing return value would throw here rather than give
            // false.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginisValidCode(string code, System.AsyncCallback callback, object asyncState) {
            // The asynchronous form must be completed with EndisValidCode to get the answer or the
            // error.
            return this.BeginInvoke("isValidCode", new object[] {
                        code}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndisValidCode(System.IAsyncResult asyncResult) {
            // Rethrows the call's failure, if any, before unboxing the answer.
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("capeconnect:GlobalWeather:StationInfo#listCountries", RequestNamespace="capeconnect:GlobalWeather:StationInfo", ResponseNamespace="capeconnect:GlobalWeather:StationInfo")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public string[] listCountries() {
            // This operation takes no parameters, so an empty argument array is sent.
            object[] results = this.Invoke("listCountries", new object[0]);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginlistCountries(System.AsyncCallback callback, object asyncState) {
            // Completed by EndlistCountries.
            return this.BeginInvoke("listCountries", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public string[] EndlistCountries(System.IAsyncResult asyncResult) {
            // Gives the country names array from the reply, which may be null.
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("capeconnect:GlobalWeather:StationInfo#searchByCode", RequestNamespace="capeconnect:GlobalWeather:StationInfo", ResponseNamespace="capeconnect:GlobalWeather:StationInfo")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public Station[] searchByCode(string code) {
            // Returns every station the service matches for the code; the array may be null or
            // empty.
            object[] results = this.Invoke("searchByCode", new object[] {
                        code});
            return ((Station[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginsearchByCode(string code, System.AsyncCallback callback, object asyncState) {
            // Completed by EndsearchByCode.
            return this.BeginInvoke("searchByCode", new object[] {
                        code}, callback, asyncState);
        }
        
        /// <remarks/>
        public Station[] EndsearchByCode(System.IAsyncResult asyncResult) {
            // Waits for and returns the station array, or rethrows the call's failure.
            object[] results = this.EndInvoke(asyncResult);
            return ((Station[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("capeconnect:GlobalWeather:StationInfo#searchByCountry", RequestNamespace="capeconnect:GlobalWeather:StationInfo", ResponseNamespace="capeconnect:GlobalWeather:StationInfo")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public Station[] searchByCountry(string country) {
            // The country text goes to the service as given; matching is done on the server.
            object[] results = this.Invoke("searchByCountry", new object[] {
                        country});
            return ((Station[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginsearchByCountry(string country, System.AsyncCallback callback, object asyncState) {
            // Completed by EndsearchByCountry.
            return this.BeginInvoke("searchByCountry", new object[] {
                        country}, callback, asyncState);
        }
        
        /// <remarks/>
        public Station[] EndsearchByCountry(System.IAsyncResult asyncResult) {
            // Waits for and returns the station array, or rethrows the call's failure.
            object[] results = this.EndInvoke(asyncResult);
            return ((Station[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("capeconnect:GlobalWeather:StationInfo#searchByName", RequestNamespace="capeconnect:GlobalWeather:StationInfo", ResponseNamespace="capeconnect:GlobalWeather:StationInfo")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public Station[] searchByName(string name) {
            // The dialog passes the text box content here unchanged, so an empty name is still
            // sent; a null reply is treated there as no results.
            object[] results = this.Invoke("searchByName", new object[] {
                        name});
            return ((Station[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginsearchByName(string name, System.AsyncCallback callback, object asyncState) {
            // Completed by EndsearchByName, which would let a search run without blocking the
            // dialog.
            return this.BeginInvoke("searchByName", new object[] {
                        name}, callback, asyncState);
        }
        
        /// <remarks/>
        public Station[] EndsearchByName(System.IAsyncResult asyncResult) {
            // Waits for and returns the station array, or rethrows the call's failure.
            object[] results = this.EndInvoke(asyncResult);
            return ((Station[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("capeconnect:GlobalWeather:StationInfo#searchByRegion", RequestNamespace="capeconnect:GlobalWeather:StationInfo", ResponseNamespace="capeconnect:GlobalWeather:StationInfo")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public Station[] searchByRegion(string region) {
            // Same pattern as the other searches, keyed by a region string.
            object[] results = this.Invoke("searchByRegion", new object[] {
                        region});
            return ((Station[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginsearchByRegion(string region, System.AsyncCallback callback, object asyncState) {
            // Completed by EndsearchByRegion.
            return this.BeginInvoke("searchByRegion", new object[] {
                        region}, callback, asyncState);
        }
        
        /// <remarks/>
        public Station[] EndsearchByRegion(System.IAsyncResult asyncResult) {
            // Waits for and returns the station array, or rethrows the call's failure.
            object[] results = this.EndInvoke(asyncResult);
            return ((Station[])(results[0]));
        }
    }
}
