using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RalvoTo.Tests
{
	// The operations that reach outside services through the carrier stand-in.
	[Collection("Service")]
	public class CarrierTests
	{
		readonly ServiceFixture service;

		public CarrierTests(ServiceFixture service) { this.service = service; }

		/// <summary>
		/// Posts the country and zip code as JSON and parses the XML answer.
		/// </summary>
		XElement CheckZipCode(string countryCode, string zipCode)
		{
			return XElement.Parse(ServiceFixture.Text(service.Post("CheckZipCode", new JObject { ["countrycode"] = countryCode, ["zipcode"] = zipCode }.ToString())));
		}

		[Fact]
		public void CheckZipCodeAsksTheDatabaseThenGeoNamesThenTheGeocoder()
		{
			// A seeded zip code comes straight from the database.
			Assert.Equal("Seed", CheckZipCode("SE", "11122").Element("ZipCode").Element("ZipCodeSource").Value);

			var geoNames = CheckZipCode("DK", "8000").Element("ZipCode");
			Assert.Equal("GeoNames", geoNames.Element("ZipCodeSource").Value);
			Assert.Equal("Aarhus Kommune", geoNames.Element("City").Value);
			// The second call still reports GeoNames, and only one save line exists, so the first
			// answer was stored and the second call read it back.
			Assert.Equal("GeoNames", CheckZipCode("DK", "8000").Element("ZipCode").Element("ZipCodeSource").Value);
			Assert.Single(ServiceFixture.Journal("sql-journal.log", "TA_SaveZipCodeData {\"@CountryCode\":\"DK\",\"@ZipCode\":\"8000\""));

			// Known neither to the database nor to GeoNames, so the geocoder answers; PoBox is "1"
			// for this code.
			var google = CheckZipCode("SE", "10012").Element("ZipCode");
			Assert.Equal("Google GeoCode", google.Element("ZipCodeSource").Value);
			Assert.Equal("Stockholm", google.Element("City").Value);
			Assert.Equal("1", google.Element("PoBox").Value);
		}

		/// <summary>
		/// An unknown foreign code, an empty code and an unknown Swedish code all end with the same
		/// message.
		/// </summary>
		[Theory]
		[InlineData("FI", "00100")]
		[InlineData("SE", "")]
		[InlineData("SE", "99999")]
		public void CheckZipCodeWithoutAnAnswerSaysNoResult(string countryCode, string zipCode)
		{
			Assert.Equal("No result on zipcode", CheckZipCode(countryCode, zipCode).Element("message").Value);
		}

		XElement CarrierInfo(string request)
		{
			return XElement.Parse(ServiceFixture.Text(service.Post("GetCarrierInfo", new JObject { ["strReq"] = request }.ToString())));
		}

		/// <summary>
		/// Reads the element right after the matching Key, so Value must directly follow Key; gives
		/// null when the key is absent and throws when it appears twice.
		/// </summary>
		static string Data(XElement response, string key)
		{
			return response.Descendants().Where(e => e.Name.LocalName == "Key" && e.Value == key).Select(e => ((XElement)e.NextNode).Value).SingleOrDefault();
		}

		/// <summary>
		/// Found by local name because the element carries a namespace.
		/// </summary>
		static string Success(XElement response)
		{
			return response.Elements().Single(e => e.Name.LocalName == "Success").Value;
		}

		/// <summary>
		/// The ServicePoints value is XML text, parsed a second time to read each RoutingCode.
		/// </summary>
		static string[] RoutingCodes(XElement response)
		{
			return XElement.Parse(Data(response, "ServicePoints")).Elements("ServicePoints").Select(p => p.Element("RoutingCode").Value).ToArray();
		}

		/// <summary>
		/// Each row gives the expected nearest point and an id with its routing code; for POSTNORD
		/// the id "1550" comes back as "SE-1550".
		/// </summary>
		[Theory]
		[InlineData("DHL", "SE", "41120", "SE-41190", "SE-11155", "SE-11155")]
		[InlineData("POSTNORD", "SE", "21140", "SE-2310", "1550", "SE-1550")]
		[InlineData("BRING", "NO", "0660", "343434", "121212", "121212")]
		[InlineData("DBSCH", "SE", "11330", "7311", "7311", "7311")]
		public void GetCarrierInfoFindsServicePointsNearAnAddressAndById(string carrier, string country, string postalCode, string nearest, string id, string routingCode)
		{
			// In the interpolated string, doubled braces are literal JSON braces.
			var near = CarrierInfo($"{{\"CarrierSuiteID\":\"{carrier}\",\"RequestType\":0,\"Data\":{{\"CountryCode\":\"{country}\",\"PostalCode\":\"{postalCode}\",\"City\":\"X\",\"Street1\":\"Y 1\"}}}}");
			Assert.Equal("true", Success(near));
			Assert.Equal(nearest, RoutingCodes(near).First());

			var byId = CarrierInfo($"{{\"CarrierSuiteID\":\"{carrier}\",\"RequestType\":0,\"Data\":{{\"CountryCode\":\"{country}\",\"sp_routingcode\":\"{id}\"}}}}");
			Assert.Equal(new[] { routingCode }, RoutingCodes(byId));
		}

		[Fact]
		public void GetCarrierInfoForSchenkerTerminalsSearchesTerminalsAndKeepsTheRawResponse()
		{
			var response = CarrierInfo("{\"CarrierSuiteID\":\"DBSCH\",\"RequestType\":0,\"Data\":{\"PostalCode\":\"11330\",\"City\":\"Stockholm\",\"Street1\":\"Odengatan 1\",\"Terminal\":\"true\"}}");
			Assert.Equal(new[] { "9001" }, RoutingCodes(response));
			Assert.Contains("<CpointID xmlns=\"http://privpakservices.schenker.nu/\">9001</CpointID>", Data(response, "RawResponse"));
		}

		[Fact]
		public void GetCarrierInfoFallsBackToTheDatabaseForHomeDeliveryAndOtherCarriers()
		{
			// RequestType is given by name here, not by number. The answer comes from the database
			// fallback, yet the carrier journal shows a request carrying the postal code.
			var homeDelivery = CarrierInfo("{\"CarrierSuiteID\":\"DHL\",\"RequestType\":\"HomeDelivery\",\"Data\":{\"CountryCode\":\"SE\",\"PostalCode\":\"41104\",\"City\":\"Göteborg\"}}");
			Assert.Equal("true", Success(homeDelivery));
			Assert.Equal("DHL-HD-411", RoutingCodes(homeDelivery).First());
			Assert.NotEmpty(ServiceFixture.Journal("carriers.log", "<PostCode>41104</PostCode>"));

			// AIRMEE gets points from TA_Fallback, whose Data is indented XML, so the journal
			// shows the line break between Key and Value as \n.
			var other = CarrierInfo("{\"CarrierSuiteID\":\"AIRMEE\",\"RequestType\":0,\"Data\":{\"CountryCode\":\"SE\",\"PostalCode\":\"11131\"}}");
			Assert.Equal("AIR-111-1", RoutingCodes(other).First());
			Assert.NotEmpty(ServiceFixture.Journal("sql-journal.log", "<Key>PostalCode</Key>\\n      <Value>11131</Value>"));
		}

		[Fact]
		public void GetCarrierInfoAnswersUnsuccessfullyForUnhandledCarriersAndBadRequests()
		{
			Assert.Equal("false", Success(CarrierInfo("{\"CarrierSuiteID\":\"DSV\",\"RequestType\":0,\"Data\":{\"PostalCode\":\"11122\"}}")));

			// Text that is not JSON gives Success false and an Exception starting with the JSON
			// parser's message.
			var notJson = CarrierInfo("not json");
			Assert.Equal("false", Success(notJson));
			Assert.StartsWith("Exception message: Unexpected character", notJson.Elements().Single(e => e.Name.LocalName == "Exception").Value);
		}
	}
}
