using System;
using System.Collections.Generic;

namespace RalvoTo
{
    public enum RequestType
    {
        ServicePointRequest,
        HomeDelivery
    }

    public class CarrierInfoResponse
    {
        public bool Success { get; set; }
        public String Exception { get; set; }
        public RequestType RequestType { get; set; }
        public Dictionary<string, string> Data { get; set; }

        public CarrierInfoResponse() { Data = new Dictionary<string, string>(); }
    }

    // One entry of CarrierInfoRequest.Data, as the request is written to XML for TA_Fallback.
    public class DataItem
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
