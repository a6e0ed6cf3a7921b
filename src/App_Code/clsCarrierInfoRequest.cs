/*
 * Looks up carrier service points for a request that carries a carrier id, a licence id, a request
 * type and free key/value data, and returns them in a CarrierInfoResponse. InitialCheck routes
 * service-point requests for listed carriers to PerformExternalServicePointRequest, which calls
 * that carrier's HTTP or SOAP API and reshapes the reply into a shared set of fields: CountryCode,
 * City, PostalCode, Street1, Name and RoutingCode. The result is stored as an XML string under
 * "ServicePoints". In the carrier branches, a non-empty "sp_routingcode" entry in Data switches
 * the call from a nearby search to a lookup of that one point. SqlCheck instead serializes the
 * whole request to XML and hands it to a stored procedure. The Data dictionary is the shared
 * input, and most reads of it go through SafeAccess.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using Newtonsoft.Json;
using RestSharp;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Dynamic;
using System.Linq;
using RalvoTo.DHLToolBox;

namespace RalvoTo
{
    /// <summary>
    /// Instances are filled by the caller and also serialized by XmlSerializer in ToXml, so the
    /// public properties form the XML sent to the database.
    /// </summary>
    public class CarrierInfoRequest
    {
        public String CarrierSuiteID { get; set; }
        public String LicenseID { get; set; }
        public RequestType RequestType { get; set; }
        /// <summary>
        /// XmlSerializer cannot write a Dictionary, so it is ignored here and written through
        /// DataItems instead.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, string> Data { get; set; }
        /// <summary>
        /// Each call builds a fresh array from Data: for example, {"City":"Oslo"} becomes one
        /// DataItem with Key "City" and Value "Oslo". The setter ignores its value, so reading XML
        /// back does not refill Data.
        /// </summary>
        [XmlArray("Data")]
        public DataItem[] DataItems { get { return Data.Select(d => new DataItem { Key = d.Key, Value = d.Value }).ToArray(); } set { } }

        /// <summary>
        /// Data starts as an empty dictionary, so SafeAccess and DataItems can run on a new request
        /// without null checks.
        /// </summary>
        public CarrierInfoRequest() { Data = new Dictionary<string, string>(); }

        /// <summary>
        /// Returns null when the request type is neither of the two handled types, or when
        /// RequiresExternalCheck rejects the carrier id.
        /// </summary>
        public CarrierInfoResponse InitialCheck()
        {
            //Check what type to do
            if (this.RequestType == RequestType.ServicePointRequest && RequiresExternalCheck())
            {
                return PerformExternalServicePointRequest();
            }
            else if(this.RequestType == RequestType.HomeDelivery && RequiresExternalCheck())
            {
                return PerformExternalHomeDeliveryLocator();
            }

            //Else Return
            return null;
        }

        /// <summary>
        /// Runs only for the exact id "DHL". It builds a service-options request from the
        /// PostalCode and City entries, where a missing key becomes "" through SafeAccess.
        /// </summary>
        private CarrierInfoResponse PerformExternalHomeDeliveryLocator()
        {
            //Only do DHL for now
            if(this.CarrierSuiteID == "DHL")
            {


                var client = new DHLHomeDeliveryLocatorNS.DhlHomeDeliveryLocatorClient();
                // With identity configuration turned off, the client credentials come from the
                // standard WCF credential settings.
                client.ClientCredentials.UseIdentityConfiguration = false;


                DHLHomeDeliveryLocatorNS.Credentials credentials = new DHLHomeDeliveryLocatorNS.Credentials();

                DHLHomeDeliveryLocatorNS.ServiceOptionsRequest request = new DHLHomeDeliveryLocatorNS.ServiceOptionsRequest();
                request.PostCode = SafeAccess(Data, "PostalCode");
                request.PostCodeCityName = SafeAccess(Data, "City");
                request.DeliveryType = DHLHomeDeliveryLocatorNS.DeliveryType.Delivery;
                request.CustomerNumber = "";

                DHLHomeDeliveryLocatorNS.ServiceOptionsResponse respons = client.GetServiceOptions(credentials, request);
                            

            }
            return null;
        }

        /// <summary>
        /// The comparisons are ordinal and case-sensitive, so "dhl" or a null id returns false and
        /// InitialCheck then returns null.
        /// </summary>
        private bool RequiresExternalCheck()
        {
            if(this.CarrierSuiteID == "DHL" || this.CarrierSuiteID == "DSV" || this.CarrierSuiteID == "DBSCH" || this.CarrierSuiteID == "DF" || this.CarrierSuiteID == "POSTNORD" || this.CarrierSuiteID == "BRING")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Success is set to true only in a branch that has added "ServicePoints". The early
        /// returns in the "DBSCH" branch hand back the response with nothing added.
        /// </summary>
        private CarrierInfoResponse PerformExternalServicePointRequest()
        {            
            CarrierInfoResponse cs = new CarrierInfoResponse();
            cs.RequestType = this.RequestType;
            //Perform request
            if (this.CarrierSuiteID == "DHL")
            {
                // The async call is blocked on through Result. If it fails, the exception surfaces
                // here wrapped in an AggregateException.
                var read = PerformDHLRequest();

                JObject respons = read.Result;
                cs.Data.Add("ServicePoints",GenerateServicePointObjectDHL(respons));
                cs.Success = true;
            }
            else if (this.CarrierSuiteID == "DBSCH")
            {
                // The SOAP client reads its endpoint settings from the configuration entry named
                // "packageservicesSoap".
                SchenkerServices.packageservicesSoapClient schenkerClient = new SchenkerServices.packageservicesSoapClient("packageservicesSoap");

                bool Terminal = false;
                // The entry must be missing, null, empty or a text that Convert.ToBoolean accepts
                // ("true"/"false" in any case). Any other text throws a FormatException.
                if(Data.ContainsKey("Terminal") && Data["Terminal"] != null && Data["Terminal"] != "" && Convert.ToBoolean(Data["Terminal"]))
                {
                    Terminal = true;
                }

                // An empty routing code selects the address search. A non-empty one selects the
                // single-point lookup below.
                string routingCode = SafeAccess(Data, "sp_routingcode");

                if (string.IsNullOrEmpty(routingCode))
                {

                    // Street1, PostalCode and City are read with the indexer rather than
                    // SafeAccess, so a missing key throws KeyNotFoundException. A missing
                    // "SchenkerAPIKey" app setting throws on ToString.
                    SchenkerServices.CollectionPoint[] points =
                    schenkerClient.SearchCollectionPoint(1, System.Configuration.ConfigurationManager.AppSettings["SchenkerAPIKey"].ToString(), "", (Terminal ? 4 : 1), Data["Street1"], Data["PostalCode"], Data["City"], 20);

                    if (points == null)
                    {
                        return cs;
                    }

                    cs.Data.Add("ServicePoints", GenerateServicePointObjectDBSCH(points.ToList()));
                    // Only this carrier also returns the full SOAP result, serialized as XML,
                    // under "RawResponse".
                    cs.Data.Add("RawResponse", this.ConvertXml<SchenkerServices.CollectionPoint[]>(points));
                    cs.Success = true;
                }
                else
                {
                    // The routing code is passed as given, and the result goes through the same
                    // conversion as the search.
                    SchenkerServices.CollectionPoint[] points =
                   schenkerClient.GetCollectionPointInfo(1, System.Configuration.ConfigurationManager.AppSettings["SchenkerAPIKey"].ToString(), "", routingCode);

                    if (points == null)
                    {
                        return cs;
                    }

                    cs.Data.Add("ServicePoints", GenerateServicePointObjectDBSCH(points.ToList()));
                    cs.Data.Add("RawResponse", this.ConvertXml<SchenkerServices.CollectionPoint[]>(points));
                    cs.Success = true;
                }
            }
            else if(this.CarrierSuiteID == "POSTNORD")
            {
                // Blocks on the async PostNord call the same way as the "DHL" branch. Errors from
                // parsing or conversion propagate to the caller.
                var read = PerformPostNordRequest();

                JObject respons = read.Result;
                cs.Data.Add("ServicePoints", GenerateServicePointObjectPostnord(respons));
                cs.Success = true;
            }
            else if(this.CarrierSuiteID == "BRING")
            {
                var read = PerformBringRequest();

                JObject respons = read.Result;
                // The fallback keeps "ServicePoints" from being stored as null.
                cs.Data.Add("ServicePoints", GenerateServicePointObjectBring(respons) ?? "");
                cs.Success = true;
            }

            return cs;
        }

        /// <summary>
        /// Sends the whole request, serialized by ToXml, to the stored procedure and returns its
        /// single scalar result as the "ServicePoints" text.
        /// </summary>
        public CarrierInfoResponse SqlCheck()
        {
            CarrierInfoResponse cs = new CarrierInfoResponse();

            // A missing "ConnectionString" app setting throws a NullReferenceException on ToString
            // before any connection is made.
            using (SqlConnection connection = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"].ToString()))
            {
                try
                {
                    connection.Open();

                    using (SqlCommand cmd = new SqlCommand("TA_Fallback", connection))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        // The XML includes CarrierSuiteID, LicenseID, RequestType and the Data
                        // entries as DataItems.
                        cmd.Parameters.AddWithValue("@Data", ToXml());
                        // ExecuteScalar returns the first column of the first row. If there is no
                        // row or the value is null, "" is stored instead.
                        cs.Data.Add("ServicePoints", cmd.ExecuteScalar()?.ToString() ?? "");
                        cs.RequestType = this.RequestType;
                        cs.Success = true;
                    }
                }
                catch (Exception ex)
                {
                    // A bare throw re-raises the exception with its stack trace unchanged, so
                    // callers see the original database error.
                    throw;
                }
                finally
                {
                    connection.Close();
                }
            }
            return cs;
        }

        private string ToXml()
        {
            // Using the runtime type means a derived request would serialize with its own extra
            // properties.
            XmlSerializer oXmlSerializer = new XmlSerializer(this.GetType());

            
            // Because StringWriter reports UTF-16, the XML declaration in the output names utf-16
            // as the encoding.
            StringWriter oStringWriter = new StringWriter();
            oXmlSerializer.Serialize(oStringWriter, this);
            return oStringWriter.ToString();
        }

        /// <summary>
        /// Maps NearbyServicePoint objects into the shared field set. The caller supplies the
        /// country code because these objects are not read for one here. A null list returns "".
        /// </summary>
        private string GenerateServicePointObject(List<NearbyServicePoint> servicePoints, string countryCode)
        {
            string point = "";

            List<dynamic> formattedPoints = new List<dynamic>();
            if(servicePoints != null)
            {
                foreach(NearbyServicePoint p in servicePoints)
                {
                    // Name and RoutingCode are read through Identity, so a point whose Identity is
                    // null throws here.
                    var _temp = new
                    {
                        CountryCode = countryCode,
                        City = p.City,
                        PostalCode = p.PostCode,
                        Street1 = p.StreetName,
                        Name = p.Identity.DisplayName,
                        RoutingCode = p.Identity.Id
                    };
                    formattedPoints.Add(_temp);
                }
                var point1 = new
                {
                    ServicePoints = formattedPoints
                };
                // Json.NET turns {"ServicePoints":[a,b]} under the root "ServicePoints" into a
                // ServicePoints root holding one ServicePoints element per point. Each of those
                // has child elements such as City and RoutingCode, and InnerXml returns the whole
                // document as text.
                point = JsonConvert.DeserializeXmlNode(Newtonsoft.Json.JsonConvert.SerializeObject(point1), "ServicePoints").InnerXml;
            }

            return point;
        }

        /// <summary>
        /// Maps SOAP collection points into the shared field set with each text field trimmed and
        /// null turned into "". A null or empty list, or a failure while converting to XML, gives
        /// "".
        /// </summary>
        private string GenerateServicePointObjectDBSCH(List<SchenkerServices.CollectionPoint> servicePoints)
        {

            try
            {
                string point = "";

                List<dynamic> formattedPoints = new List<dynamic>();
                if (servicePoints != null && servicePoints.Count > 0)
                {
                    foreach (SchenkerServices.CollectionPoint p in servicePoints)
                    {
                        // Entries whose CpointID is exactly "-1" are left out of the result.
                        if (p.CpointID == "-1")
                        {
                            continue;  // Skip this iteration
                        }

                        // A failure on one point is written to the console, and that point is
                        // skipped without stopping the rest.
                        try
                        {
                            var _temp = new
                            {
                                CountryCode = p.CountryCode?.Trim() ?? "",
                                City = p.City?.Trim() ?? "",
                                PostalCode = p.PostCode?.Trim() ?? "",
                                Street1 = p.AddressLine1?.Trim() ?? "",
                                Name = p.DisplayName?.Trim() ?? "",
                                RoutingCode = p.CpointID
                            };
                            formattedPoints.Add(_temp);
                        }
                        catch(Exception ex)
                        {
                            Console.WriteLine("Error processing service point with ID " + p?.CpointID + ": " + ex.Message);
                        }
                    }

                    var point1 = new
                    {
                        ServicePoints = formattedPoints
                    };

                    string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(point1);

                    try
                    {
                        point = JsonConvert.DeserializeXmlNode(jsonString, "ServicePoints").InnerXml;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error converting JSON to XML: " + ex.Message);
                        return "";
                    }
                }
                else
                {
                    Console.WriteLine("Service points list is null or empty.");
                }

                return point;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error generating service point object: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Reads the array at servicePointInformationResponse.servicePoints. If that path is
        /// missing, this throws, and nothing here catches it, so the error reaches
        /// PerformExternalServicePointRequest's caller.
        /// </summary>
        private string GenerateServicePointObjectPostnord(JObject servicePoints)
        {
            List<dynamic> formattedPoints = new List<dynamic>();
            
            JArray points = (JArray)servicePoints["servicePointInformationResponse"]["servicePoints"];

            foreach (JToken p in points)
            {                
                // The address and the whole point are copied into dictionaries so that optional
                // fields can be tested with ContainsKey before use.
                Dictionary<string, dynamic> deliveryaddress = p["deliveryAddress"].ToObject<Dictionary<string, dynamic>>();
                Dictionary<string, dynamic> servicepoint = p.ToObject<Dictionary<string, dynamic>>();

                //checking if exists #76
                string ss = "";
                string cc = "";
                string ri = "";
                if (deliveryaddress.ContainsKey("city") && deliveryaddress["city"] != null)
                {
                    cc = deliveryaddress["city"].ToString();
                }
                if (deliveryaddress.ContainsKey("streetName") && deliveryaddress["streetName"] != null)
                {
                    // Street1 joins the name and the number with a space, so "Storgatan" with "5"
                    // gives "Storgatan 5". A number without a street name gives "".
                    ss = deliveryaddress["streetName"].ToString();

                    // Only add streetNumber if streetName is present
                    if (deliveryaddress.ContainsKey("streetNumber") && deliveryaddress["streetNumber"] != null)
                    {
                        ss = ss + " " + deliveryaddress["streetNumber"].ToString();
                    }
                }
                if (servicepoint.ContainsKey("routingCode") && servicepoint["routingCode"] != null)
                {
                    ri = servicepoint["routingCode"].ToString();
                }

                // countryCode and postalCode are read without existence checks, so a point missing
                // either one throws. This output also carries an Id taken from servicePointId.
                var _temp = new
                {
                    CountryCode = deliveryaddress["countryCode"],
                    City = cc,
                    PostalCode = deliveryaddress["postalCode"].ToString(),
                    Street1 = ss,
                    Name = p["name"],
                    RoutingCode = ri,
                    Id = p["servicePointId"].ToString()
                };
                formattedPoints.Add(_temp);
            }
            var point1 = new
            {
                ServicePoints = formattedPoints
            };
            string point = JsonConvert.DeserializeXmlNode(Newtonsoft.Json.JsonConvert.SerializeObject(point1), "ServicePoints").InnerXml;


            return point;
        }

        /// <summary>
        /// Reads the "pickupPoint" array. Any exception stops the loop and keeps the points already
        /// added, so a reply with no such array produces XML with no points instead of an error.
        /// </summary>
        private string GenerateServicePointObjectBring(JObject servicePoints)
        {
            List<dynamic> formattedPoints = new List<dynamic>();
            try
            {
                JArray points = (JArray)servicePoints["pickupPoint"];

                foreach (JToken p in points)
                {
                    var _temp = new
                    {
                        CountryCode = p["countryCode"].ToString(),
                        City = p["city"].ToString(),
                        PostalCode = p["postalCode"].ToString(),
                        Street1 = p["address"].ToString(),
                        Name = p["name"].ToString(),
                        RoutingCode = p["id"].ToString()
                    };
                    formattedPoints.Add(_temp);
                }
            }
            catch
            {

            }
            var point1 = new
            {
                ServicePoints = formattedPoints
            };
            string point = JsonConvert.DeserializeXmlNode(Newtonsoft.Json.JsonConvert.SerializeObject(point1), "ServicePoints").InnerXml;


            return point;
        }

        //Define the format for the service point object, since we need to do conversions in cpi.
        private string GenerateServicePointObjectDHL(JObject servicePoints)
        {
            try
            {
                List<dynamic> formattedPoints = new List<dynamic>();

                if (servicePoints["servicePoint"] is JObject) // Check if Find by id request
                {
                    JToken servicePoint = servicePoints["servicePoint"];

                    #region ServicePointLocation variables

                    var shopName = servicePoint["shopName"]?.ToString();
                    var locationType = servicePoint["locationType"]?.ToString();

                    #endregion

                    // An ExpandoObject is used instead of an anonymous type so that MetaData can
                    // be added only when there is something to put in it.
                    dynamic _temp = new ExpandoObject();
                    _temp.CountryCode = servicePoint["address"]["countryCode"];
                    _temp.City = servicePoint["address"]["cityName"];
                    _temp.PostalCode = servicePoint["address"]["postalCode"]?.ToString();
                    _temp.Street1 = servicePoint["address"]["street"];
                    _temp.Name = servicePoint["name"];
                    _temp.RoutingCode = servicePoint["id"];
                    _temp.Id = servicePoint["servicePointId"]?.ToString();

                    #region Add ServicePointLocation variables into MetaData

                    // With shopName "Kiosk 7" and name "Point A", Name becomes "Kiosk 7" and
                    // MetaData.name keeps "Point A". A locationType alone adds only
                    // MetaData.locationType.
                    if (!string.IsNullOrEmpty(locationType) || !string.IsNullOrEmpty(shopName))
                    {
                        _temp.MetaData = new ExpandoObject();
                        if (!string.IsNullOrEmpty(locationType))
                        {
                            _temp.MetaData.locationType = locationType;
                        }

                        if (!string.IsNullOrEmpty(shopName))
                        {
                            _temp.MetaData.name = servicePoint["name"];
                            _temp.Name = shopName;
                        }
                        
                    }

                    #endregion

                    formattedPoints.Add(_temp);
                }
                else
                {
                    // A reply without a "servicePoints" array throws on the cast and falls into
                    // the catch, which returns the raw JSON.
                    foreach (JToken p in (JArray)servicePoints["servicePoints"])
                    {
                        #region ServicePointLocation variables

                        var shopName = p["shopName"]?.ToString();
                        var locationType = p["locationType"]?.ToString();

                        #endregion

                        dynamic _temp = new ExpandoObject();
                        _temp.CountryCode = p["countryCode"];
                        _temp.City = p["cityName"];
                        _temp.PostalCode = p["postalCode"]?.ToString();
                        _temp.Street1 = p["street"];
                        _temp.Name = p["name"];
                        _temp.RoutingCode = p["id"];
                        _temp.Id = p["servicePointId"]?.ToString();

                        #region Add ServicePointLocation variables into MetaData

                        if (!string.IsNullOrEmpty(locationType) || !string.IsNullOrEmpty(shopName))
                        {
                            _temp.MetaData = new ExpandoObject();
                            if (!string.IsNullOrEmpty(locationType))
                            {
                                _temp.MetaData.locationType = locationType;
                            }

                            if (!string.IsNullOrEmpty(shopName))
                            {
                                _temp.MetaData.name = p["name"];
                                _temp.Name = shopName;
                            }
                        }
                        #endregion

                        formattedPoints.Add(_temp);
                    }
                }

                // Convert the data from JObject to json to a XmlDocument
                var point1 = new
                {
                    ServicePoints = formattedPoints
                };

                string point = JsonConvert.DeserializeXmlNode(Newtonsoft.Json.JsonConvert.SerializeObject(point1), "ServicePoints").InnerXml;

                return point;
            }
            catch (Exception ex)
            {
                return servicePoints.ToString();
            }
        }

        /// <summary>
        /// The base URL comes from "DHLServicePointUrl", with a built-in default when that setting
        /// is absent. With no routing code, it POSTs an address as JSON to the nearest-points
        /// endpoint. With a routing code, it GETs that point's details.
        /// </summary>
        private async System.Threading.Tasks.Task<JObject> PerformDHLRequest()
        {
            string URL = System.Configuration.ConfigurationManager.AppSettings["DHLServicePointUrl"] ?? "https://api.freight-logistics.dhl.com/servicepointlocatorapi/v1";

            // Define SelectionContext and SelectedServicePoint id
            string selectedServicePoint = SafeAccess(Data, "sp_routingcode");

            using (var client = new HttpClient())
            {
                if (string.IsNullOrEmpty(selectedServicePoint))
                {
                    URL += "/servicepoint/findnearestservicepoints";

                    //Construct request body depending on the call
                    string json = JsonConvert.SerializeObject(new
                    {
                        address = new
                        {
                            countryCode = SafeAccess(Data, "CountryCode"),
                            postalCode = SafeAccess(Data, "PostalCode"),
                            cityName = SafeAccess(Data, "City"),
                            street = SafeAccess(Data, "Street1")
                        }
                    });

                    using (var requestMessage = new HttpRequestMessage(HttpMethod.Post, URL))
                    {
                        // A missing "DHLClientKey" app setting throws a NullReferenceException
                        // before the request is sent.
                        requestMessage.Headers.Add("client-key", System.Configuration.ConfigurationManager.AppSettings["DHLClientKey"].ToString());
                        requestMessage.Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                        // ConfigureAwait(false) lets the rest of the method run without the
                        // caller's context, so callers that block on Result can still complete.
                        var response = await client.SendAsync(requestMessage).ConfigureAwait(false);
                        // The body is parsed as a JSON object whatever the status code, and a body
                        // that is not a JSON object makes Parse throw.
                        var read = JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                        return read;
                    }


                }
                else
                {
                    // Escaping keeps characters such as "/" or "?" in the routing code from
                    // changing the path.
                    URL += "/servicepoint/getservicepointdetails/" + Uri.EscapeDataString(selectedServicePoint);

                    using (var requestMessage = new HttpRequestMessage(HttpMethod.Get, URL))
                    {
                        requestMessage.Headers.Add("client-key", System.Configuration.ConfigurationManager.AppSettings["DHLClientKey"].ToString());
                        var response = await client.SendAsync(requestMessage).ConfigureAwait(false);
                        var read = JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                        return read;
                    }
                }
            }
        }

        /// <summary>
        /// The API key and every parameter go in the query string, and the reply body is parsed as
        /// a JSON object.
        /// </summary>
        private async System.Threading.Tasks.Task<JObject> PerformPostNordRequest()
        {


            string URL = System.Configuration.ConfigurationManager.AppSettings["PostNordUrl"] ?? "https://api2.postnord.com/rest/businesslocation/v5/servicepoints/";
            // Define SelectionContext and SelectedServicePoint id
            string selectedServicePoint = SafeAccess(Data, "sp_routingcode");

            using (var client = new HttpClient())
            {
                if (string.IsNullOrEmpty(selectedServicePoint))
                {
                    // The placeholders map in order to the API key, CountryCode, City, PostalCode
                    // and Street1. Each Data value is URL-escaped, and missing keys become empty
                    // values.
                    URL += string.Format("nearest/byaddress?apikey={0}&countryCode={1}&agreementCountry=SE&returnType=json&city={2}&postalCode={3}&streetName={4}", System.Configuration.ConfigurationManager.AppSettings["PostNordAPIKey"].ToString(), Uri.EscapeDataString(SafeAccess(Data, "CountryCode")), Uri.EscapeDataString(SafeAccess(Data, "City")), Uri.EscapeDataString(SafeAccess(Data, "PostalCode")), Uri.EscapeDataString(SafeAccess(Data, "Street1")));
                }
                else
                {
                    // A lookup by routing code sends the code as the ids parameter, together with
                    // the country code.
                    URL += "ids?apikey=" + System.Configuration.ConfigurationManager.AppSettings["PostNordAPIKey"] + "&returnType=json&ids=" + Uri.EscapeDataString(selectedServicePoint) + "&countryCode=" + Uri.EscapeDataString(SafeAccess(Data, "CountryCode"));
                }
                var response = await client.GetAsync(URL).ConfigureAwait(false);
                var read = JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                return read;
            }
        }

        /// <summary>
        /// The URL is the base, then the escaped country code and "/", then
        /// "postalCode/&lt;code&gt;" or "id/&lt;routing code&gt;", then ".json". CountryCode "NO"
        /// and PostalCode "0150" give ".../NO/postalCode/0150.json".
        /// </summary>
        private async System.Threading.Tasks.Task<JObject> PerformBringRequest()
        {
            string respData = "";
            try
            {
                string URL = (System.Configuration.ConfigurationManager.AppSettings["BringUrl"] ?? "https://api.bring.com/pickuppoint/api/pickuppoint/") + Uri.EscapeDataString(SafeAccess(Data, "CountryCode")) + "/";
                // Define SelectionContext and SelectedServicePoint id
                string selectedServicePoint = SafeAccess(Data, "sp_routingcode");

                using (var client = new HttpClient())
                {
                    if (string.IsNullOrEmpty(selectedServicePoint))
                    {
                        URL += "postalCode/" + Uri.EscapeDataString(SafeAccess(Data, "PostalCode"));
                    }
                    else
                    {
                        URL += "id/" + Uri.EscapeDataString(selectedServicePoint);

                    }

                    URL = URL + ".json";

                    JObject read = null;
                    using (var requestMessage = new HttpRequestMessage(HttpMethod.Get, URL))
                    {
                        // Both header values come from app settings, and a missing setting throws
                        // on ToString inside the try.
                        requestMessage.Headers.Add("X-MyBring-API-Uid", System.Configuration.ConfigurationManager.AppSettings["BringUserName"].ToString());
                        requestMessage.Headers.Add("X-MyBring-API-Key", System.Configuration.ConfigurationManager.AppSettings["BringAPIKey"].ToString());
                        var response = await client.SendAsync(requestMessage).ConfigureAwait(false);
                        respData = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                        read = JObject.Parse(respData);
                    }
                    
                    return read;
                    
                }
            }
            catch(Exception ex)
            {
                // The new message carries the response text read so far, which is empty if the
                // failure came before the body was read, along with the original message. The
                // original exception is not kept as the inner exception.
                throw new Exception("Error. Response = " + respData + ". Error = " + ex.Message);
            }
            
        }

        //Convert object to xml returns a string.
        public string ConvertXml<T>(T obj)
        {


            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            StringWriter textWriter = new StringWriter();

            xmlSerializer.Serialize(textWriter, obj);
            return textWriter.ToString();
        }

        /// <summary>
        /// Returns "" when the key is absent, but returns the stored value as is when the key is
        /// present. A key mapped to null therefore gives null, which makes Uri.EscapeDataString
        /// throw in the request builders.
        /// </summary>
        private string SafeAccess(Dictionary<string, string> data, string key)
        {
            string value = "";
            if (data.ContainsKey(key))
            {
                value = data[key];
            }
            return value;
        }

    }
}
