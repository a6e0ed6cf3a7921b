// Stand-in for the outside services RalvoTo calls, on one HTTP server: DHL's service point locator, PostNord's
// and Bring's service point APIs, GeoNames' postalCodeSearch, Google's geocoder, 46elks' SMS API (REST), and
// Schenker's packageservices, DHL's home delivery locator and DHL's pickup (SOAP). Answers come from
// carriers.json, filtered by the request; every call is appended to the journal.
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;
using System.Xml.Linq;

namespace Stubs.Carriers
{
	public class CarrierData
	{
		public Dictionary<string, string> Keys { get; set; }
		public List<Dictionary<string, string>> ServicePoints { get; set; }
		public List<Dictionary<string, string>> PostalCodes { get; set; }
	}

	public class CarrierServer
	{
		static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

		readonly CarrierData data;
		readonly Journal journal;
		readonly string prefix;

		public CarrierServer(string dataFile, Journal journal, string prefix)
		{
			data = JsonSerializer.Deserialize<CarrierData>(File.ReadAllText(dataFile));
			this.journal = journal;
			this.prefix = prefix;
		}

		public void Run()
		{
			var listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			listener.Start();
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				ThreadPool.QueueUserWorkItem(_ => Serve(context));
			}
		}

		void Serve(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string body = new StreamReader(request.InputStream).ReadToEnd();
			string path = request.Url.AbsolutePath;
			var query = HttpUtility.ParseQueryString(request.Url.Query);
			journal.Write(request.HttpMethod + " " + path, new { query = request.Url.Query, body });
			(int status, string contentType, string text) answer;
			try
			{
				answer =
					path.Contains("/servicepointlocatorapi/") ? Dhl(request, path, body)
					: path.Contains("/businesslocation/") ? PostNord(path, query)
					: path.Contains("/pickuppoint/") ? Bring(request, path)
					: path.EndsWith("/postalCodeSearch") ? GeoNames(query)
					: path.EndsWith("/geocode/json") ? Google(query)
					: path.EndsWith("/a1/sms") ? Sms(request, body)
					: request.HttpMethod == "POST" && body.Contains(Soap.NamespaceName) ? SoapCall(path, XElement.Parse(body).Element(Soap + "Body").Elements().First())
					: (404, "text/plain", "No such service: " + path);
			}
			catch (Exception e)
			{
				answer = (500, "text/plain", e.Message);
			}
			byte[] bytes = Encoding.UTF8.GetBytes(answer.text);
			context.Response.StatusCode = answer.status;
			context.Response.ContentType = answer.contentType;
			context.Response.OutputStream.Write(bytes);
			context.Response.Close();
		}

		static (int, string, string) Json(JsonNode node) { return (200, "application/json", node.ToJsonString()); }

		static (int, string, string) Refused(string what) { return (401, "application/json", new JsonObject { ["error"] = what }.ToJsonString()); }

		// The carrier's points, in the country if one is named, those of the nearest postal code first.
		IEnumerable<Dictionary<string, string>> Points(string carrier, string countryCode, string postalCode)
		{
			postalCode = (postalCode ?? "").Replace(" ", "");
			// Ranks points by how many leading characters their postal code shares with the one
			// asked for, with ties kept in file order, where the carriers' own locators rank by
			// distance from the address; asked for 11122, a point at 11130 scores 3 and comes
			// before one at 12000, which scores 1.
			return data.ServicePoints
				.Where(p => p["Carrier"] == carrier && (string.IsNullOrEmpty(countryCode) || p["CountryCode"] == countryCode))
				.OrderByDescending(p => p["PostalCode"].Zip(postalCode).TakeWhile(c => c.First == c.Second).Count());
		}

		Dictionary<string, string> Point(string carrier, string id)
		{
			return data.ServicePoints.FirstOrDefault(p => p["Carrier"] == carrier && p["Id"] == id);
		}

		(int, string, string) Dhl(HttpListenerRequest request, string path, string body)
		{
			if (request.Headers["client-key"] != data.Keys["DHL"])
				return Refused("Invalid client-key");
			JsonObject DhlPoint(Dictionary<string, string> p, bool nested)
			{
				var address = new JsonObject { ["countryCode"] = p["CountryCode"], ["cityName"] = p["City"], ["postalCode"] = p["PostalCode"], ["street"] = p["Street"] + " " + p["StreetNumber"] };
				var point = new JsonObject { ["id"] = p["Id"], ["name"] = p["Name"], ["shopName"] = p["ShopName"], ["locationType"] = p["LocationType"] };
				if (nested)
					point["address"] = address;
				else
					foreach (var field in address)
						point[field.Key] = field.Value.DeepClone();
				return point;
			}
			if (path.Contains("/getservicepointdetails/"))
			{
				var point = Point("DHL", Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1)));
				return point == null ? (404, "application/json", "{\"error\":\"Service point not found\"}") : Json(new JsonObject { ["servicePoint"] = DhlPoint(point, true) });
			}
			JsonNode address = JsonNode.Parse(body)["address"];
			var points = Points("DHL", (string)address["countryCode"], (string)address["postalCode"]).Take(10).Select(p => (JsonNode)DhlPoint(p, false));
			return Json(new JsonObject { ["servicePoints"] = new JsonArray(points.ToArray()) });
		}

		(int, string, string) PostNord(string path, System.Collections.Specialized.NameValueCollection query)
		{
			if (query["apikey"] != data.Keys["PostNord"])
				return Refused("Invalid apikey");
			var points = path.EndsWith("/ids")
				? query["ids"].Split(',').Select(id => Point("POSTNORD", id)).Where(p => p != null)
				: Points("POSTNORD", query["countryCode"], query["postalCode"]).Take(5);
			var list = points.Select(p => (JsonNode)new JsonObject
			{
				["servicePointId"] = p["Id"],
				["name"] = p["Name"],
				["routingCode"] = p["RoutingCode"],
				["deliveryAddress"] = new JsonObject { ["countryCode"] = p["CountryCode"], ["city"] = p["City"], ["streetName"] = p["Street"], ["streetNumber"] = p["StreetNumber"], ["postalCode"] = p["PostalCode"] },
			});
			return Json(new JsonObject { ["servicePointInformationResponse"] = new JsonObject { ["servicePoints"] = new JsonArray(list.ToArray()) } });
		}

		(int, string, string) Bring(HttpListenerRequest request, string path)
		{
			if (request.Headers["X-MyBring-API-Uid"] != data.Keys["BringUid"] || request.Headers["X-MyBring-API-Key"] != data.Keys["BringKey"])
				return Refused("Invalid X-MyBring-API-Uid or X-MyBring-API-Key");
			string[] parts = path.Substring(0, path.Length - ".json".Length).Split('/');
			string countryCode = parts[^3], kind = parts[^2], value = Uri.UnescapeDataString(parts[^1]);
			var points = kind == "id" ? new[] { Point("BRING", value) }.Where(p => p != null) : Points("BRING", countryCode, value).Take(5);
			var list = points.Select(p => (JsonNode)new JsonObject { ["id"] = p["Id"], ["name"] = p["Name"], ["address"] = p["Street"] + " " + p["StreetNumber"], ["postalCode"] = p["PostalCode"], ["city"] = p["City"], ["countryCode"] = p["CountryCode"] });
			return Json(new JsonObject { ["pickupPoint"] = new JsonArray(list.ToArray()) });
		}

		IEnumerable<Dictionary<string, string>> PostalCodes(string source, string countryCode, string postalCode)
		{
			return data.PostalCodes.Where(c => c["Source"] == source && c["CountryCode"] == (countryCode ?? "").ToUpperInvariant() && c["PostalCode"] == (postalCode ?? "").Replace(" ", ""));
		}

		(int, string, string) GeoNames(System.Collections.Specialized.NameValueCollection query)
		{
			var codes = PostalCodes("GeoNames", query["country"], query["postalcode"]).ToList();
			var answer = new XElement("geonames", new XElement("totalResultsCount", codes.Count), codes.Select(c => new XElement("code",
				new XElement("postalcode", c["PostalCode"]), new XElement("name", c["Name"]), new XElement("countryCode", c["CountryCode"]), new XElement("adminName2", c["AdminName2"]))));
			return (200, "application/xml", answer.ToString());
		}

		(int, string, string) Google(System.Collections.Specialized.NameValueCollection query)
		{
			if (query["key"] != data.Keys["Google"])
				return (200, "application/json", "{\"results\":[],\"status\":\"REQUEST_DENIED\"}");
			var components = (query["components"] ?? "").Split('|').Select(c => c.Split(':')).Where(c => c.Length == 2).ToDictionary(c => c[0], c => c[1]);
			var results = PostalCodes("Google", components.GetValueOrDefault("country"), components.GetValueOrDefault("postal_code")).Select(c =>
			{
				JsonObject Component(string name, string shortName, params string[] types) => new JsonObject { ["long_name"] = name, ["short_name"] = shortName, ["types"] = new JsonArray(types.Select(t => (JsonNode)t).ToArray()) };
				var list = new List<JsonNode> { Component(c["PostalCode"], c["PostalCode"], "postal_code"), Component(c["Name"], c["Name"], "postal_town"), Component(c["AdminName2"], c["AdminName2"], "administrative_area_level_1", "political"), Component(c["CountryCode"], c["CountryCode"], "country", "political") };
				if (c["PostBox"] == "true")
					list.Add(Component("Box", "Box", "post_box"));
				// Each result carries only address_components, whereas Google's geocoder results
				// also carry formatted_address, geometry, place_id and types.
				return (JsonNode)new JsonObject { ["address_components"] = new JsonArray(list.ToArray()) };
			}).ToArray();
			return Json(new JsonObject { ["results"] = new JsonArray(results), ["status"] = results.Length > 0 ? "OK" : "ZERO_RESULTS" });
		}

		(int, string, string) Sms(HttpListenerRequest request, string body)
		{
			string expected = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(data.Keys["ElksUser"] + ":" + data.Keys["ElksPassword"]));
			if (request.Headers["Authorization"] != expected)
				return (401, "text/plain", "Wrong API username or password");
			var form = HttpUtility.ParseQueryString(body);
			if (!System.Text.RegularExpressions.Regex.IsMatch(form["to"] ?? "", @"^\+[1-9][0-9]{6,14}$"))
				return (400, "text/plain", "Invalid to number: " + form["to"]);
			if (string.IsNullOrEmpty(form["message"]))
				return (400, "text/plain", "Missing key message");
			// Parts are counted as 160 characters each, so 320 characters give 2, whereas a split
			// SMS holds 153 GSM characters per part, which gives 3, and fewer for characters
			// outside the GSM alphabet.
			var sms = new JsonObject { ["status"] = "created", ["direction"] = "outgoing", ["from"] = form["from"], ["to"] = form["to"], ["message"] = form["message"], ["parts"] = (form["message"].Length + 159) / 160 };
			if (form["dryrun"] == "yes")
				sms["dryrun"] = true;
			else
				sms["id"] = "s" + Guid.NewGuid().ToString("N");
			return Json(sms);
		}

		(int, string, string) SoapCall(string path, XElement call)
		{
			string Field(XElement e, string name) => e.Descendants().FirstOrDefault(d => d.Name.LocalName == name)?.Value;
			XElement result;
			if (call.Name.LocalName == "SearchCollectionPoint" || call.Name.LocalName == "GetCollectionPointInfo")
			{
				XNamespace ns = call.Name.Namespace;
				if (Field(call, "key") != data.Keys["Schenker"])
					return Fault("Invalid key");
				var points = call.Name.LocalName == "GetCollectionPointInfo"
					? new[] { Point("DBSCH", Field(call, "cpointID")) }.Where(p => p != null)
					: Points("DBSCH", "", Field(call, "postcode")).Where(p => p["Type"] == (Field(call, "paramID") == "4" ? "Terminal" : "ServicePoint")).Take(int.Parse(Field(call, "maxhits")));
				result = new XElement(ns + (call.Name.LocalName + "Response"), new XElement(ns + (call.Name.LocalName + "Result"), points.Select(p => new XElement(ns + "CollectionPoint",
					new XElement(ns + "CpointID", p["Id"]), new XElement(ns + "DisplayName", p["Name"]), new XElement(ns + "AddressLine1", p["Street"] + " " + p["StreetNumber"]),
					new XElement(ns + "PostCode", p["PostalCode"]), new XElement(ns + "City", p["City"]), new XElement(ns + "CountryCode", p["CountryCode"])))));
			}
			else if (call.Name.LocalName == "GetServiceOptions")
			{
				XNamespace ns = call.Name.Namespace;
				bool available = data.ServicePoints.Any(p => p["Carrier"] == "DHL" && p["PostalCode"].Substring(0, 2) == (Field(call, "PostCode") ?? "").PadRight(2).Substring(0, 2));
				result = new XElement(ns + "GetServiceOptionsResponse", new XElement(ns + "GetServiceOptionsResult", new XElement(ns + "PostCode", Field(call, "PostCode")), new XElement(ns + "HomeDeliveryAvailable", available)));
			}
			else if (call.Name.LocalName == "PickUpRequest")
				result = PickUp(call, Field);
			else
				return Fault("Unknown operation " + call.Name.LocalName + " at " + path);
			return (200, "text/xml; charset=utf-8", new XElement(Soap + "Envelope", new XElement(Soap + "Body", result)).ToString());
		}

		// A pickup needs a time, a shipper's postal code and at least one package; the confirmation number is made from them.
		static XElement PickUp(XElement call, Func<XElement, string, string> field)
		{
			XNamespace ns = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpResponse";
			XElement shipment = call.Descendants().FirstOrDefault(e => e.Name.LocalName == "PickUpShipment");
			string timestamp = shipment == null ? null : field(shipment, "PickupTimestamp");
			string postalCode = shipment?.Descendants().FirstOrDefault(e => e.Name.LocalName == "Shipper")?.Descendants().FirstOrDefault(e => e.Name.LocalName == "PostalCode")?.Value;
			int packages = shipment?.Descendants().Count(e => e.Name.LocalName == "RequestedPackages") ?? 0;
			string missing = string.IsNullOrEmpty(timestamp) ? "PickupTimestamp" : string.IsNullOrEmpty(postalCode) ? "Shipper PostalCode" : packages == 0 ? "RequestedPackages" : null;
			if (missing != null)
				return new XElement(ns + "PickUpResponse", new XElement("Notification", new XAttribute("code", "1001"), new XElement("Message", "Missing " + missing)));
			string number = "PRG" + new string(timestamp.Where(char.IsDigit).Take(8).ToArray()) + postalCode + packages;
			return new XElement(ns + "PickUpResponse", new XElement("Notification", new XAttribute("code", "0"), new XElement("Message", "Successfully processed " + field(call, "MessageId"))), new XElement("DispatchConfirmationNumber", number));
		}

		static (int, string, string) Fault(string message)
		{
			return (500, "text/xml; charset=utf-8", new XElement(Soap + "Envelope", new XElement(Soap + "Body", new XElement(Soap + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", message)))).ToString());
		}
	}
}
