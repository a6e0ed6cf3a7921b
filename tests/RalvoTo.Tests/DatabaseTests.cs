using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RalvoTo.Tests
{
	// The operations that run a stored procedure of the SQL Server stand-in.
	[Collection("Service")]
	public class DatabaseTests
	{
		readonly ServiceFixture service;

		public DatabaseTests(ServiceFixture service) { this.service = service; }

		static string Wrap(string name, string value) { return new JObject { [name] = value }.ToString(); }

		/// <summary>
		/// The carrier is always DHL; an empty GUID means the answer is not kept for GetResult.
		/// </summary>
		static string Freight(string guid, string responseType, string weight, string filePath = "")
		{
			return Wrap("inputXml", $"<FreightRequest><GUID>{guid}</GUID><ResponseType>{responseType}</ResponseType><FilePath>{filePath}</FilePath><CarrierSuiteID>DHL</CarrierSuiteID><Weight>{weight}</Weight></FreightRequest>");
		}

		[Fact]
		public void InstallationReportReachesSaveInstallationReport()
		{
			string report = "Installed on " + Guid.NewGuid();
			Assert.Equal(HttpStatusCode.OK, service.Post("InstallationReport", Wrap("report", report)).StatusCode);
			Assert.Single(ServiceFixture.Journal("sql-journal.log", "SaveInstallationReport {\"@InstallationReport\":\"" + report + "\"}"));
		}

		[Fact]
		public void LogErrorMessageReachesTA_LogExternalError()
		{
			string installId = Guid.NewGuid().ToString();
			var body = new JObject { ["installId"] = installId, ["source"] = "Client", ["databaseName"] = "Nortefen_QA", ["errorMessage"] = "Printer offline" };
			Assert.Equal(HttpStatusCode.OK, service.Post("LogErrorMessage", body.ToString()).StatusCode);
			Assert.Single(ServiceFixture.Journal("sql-journal.log", "TA_LogExternalError {\"@InstallId\":\"" + installId + "\",\"@ErrorMessage\":\"Printer offline\",\"@Source\":\"Client\",\"@DatabaseName\":\"Nortefen_QA\"}"));
		}

		[Fact]
		public void CalculateFreightAnswersInTheRequestedWay()
		{
			// The numbers fit a DHL rate of 89 base plus 4.50 per kg: 89 + 10 × 4.5 = 134.00, and
			// 2 kg gives 98.00. The body is a JSON string that holds XML, hence
			// DeserializeObject<string> before parsing.
			string xml = JsonConvert.DeserializeObject<string>(ServiceFixture.Text(service.Post("CalculateFreight", Freight("", "XML", "10"))));
			Assert.Equal("134.00", XElement.Parse(xml).Element("Price").Value);

			string json = JsonConvert.DeserializeObject<string>(ServiceFixture.Text(service.Post("CalculateFreight", Freight("", "Json", "2"))));
			Assert.Equal("98.00", XElement.Parse(json).Element("Price").Value);

			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
			// For "File" the XML goes to FilePath and the body is an empty JSON string; 1 kg gives
			// 89 + 4.5 = 93.50.
			Assert.Equal("\"\"", ServiceFixture.Text(service.Post("CalculateFreight", Freight("", "File", "1", file))));
			Assert.Equal("93.50", XElement.Load(file).Element("Price").Value);
			File.Delete(file);
		}

		[Fact]
		public void CalculateFreightRefusesWhatTheProcedureCannotPrice()
		{
			// A weight that does not parse gives 417, with the procedure's Error text as
			// ErrorMessage.
			var error = service.Post("CalculateFreight", Freight("", "XML", "none"));
			Assert.Equal(HttpStatusCode.ExpectationFailed, error.StatusCode);
			Assert.Equal("Weight is missing or not a positive number", (string)JObject.Parse(ServiceFixture.Text(error))["ErrorMessage"]);

			// Empty input XML cannot be parsed by the procedure, so the call fails.
			Assert.False(service.Post("CalculateFreight", Wrap("inputXml", "")).IsSuccessStatusCode);
		}

		[Fact]
		public void GetResultAndWaitForResultGiveTheStoredCalculation()
		{
			string guid = Guid.NewGuid().ToString();
			// 4 kg: 89 + 4 × 4.5 = 107.00, kept under the GUID.
			service.Post("CalculateFreight", Freight(guid, "XML", "4"));

			string result = XElement.Parse(ServiceFixture.Text(service.Post("GetResult", Wrap("guid", guid)))).Value;
			Assert.Equal("107.00", XElement.Parse(result).Element("Price").Value);
			Assert.Equal(result, XElement.Parse(ServiceFixture.Text(service.Post("WaitForResult", Wrap("guid", guid)))).Value);
			// An unknown GUID gives an empty value, not an error.
			Assert.Equal("", XElement.Parse(ServiceFixture.Text(service.Post("GetResult", Wrap("guid", "unknown")))).Value);
		}

		[Fact]
		public void WaitForResultGivesUpAfterTheTimeout()
		{
			// A GUID never stored makes WaitForResult wait at least three seconds before answering
			// empty; 30 s is only a loose upper bound.
			var timer = Stopwatch.StartNew();
			Assert.Equal("", XElement.Parse(ServiceFixture.Text(service.Post("WaitForResult", Wrap("guid", Guid.NewGuid().ToString())))).Value);
			Assert.InRange(timer.ElapsedMilliseconds, 3000, 30000);
		}

		[Fact]
		public void GetDistributedDataGivesTheStoredValueOrNoResult()
		{
			// The stored value is XML whose Rate is 11.45; a key with no row gives "No result on
			// listdata".
			var found = XElement.Parse(ServiceFixture.Text(service.Post("GetDistributedData", "{\"table\":\"Currencies\",\"key\":\"EUR\"}")));
			Assert.Equal("11.45", found.Element("Rate").Value);

			var missing = XElement.Parse(ServiceFixture.Text(service.Post("GetDistributedData", "{\"table\":\"Currencies\",\"key\":\"XXX\"}")));
			Assert.Equal("No result on listdata", missing.Element("message").Value);
		}

		[Fact]
		public void GetZipCodesGivesTheStoredRows()
		{
			var rows = XElement.Parse(ServiceFixture.Text(service.Post("GetZipCodes", "{\"countrycode\":\"SE\",\"zipcode\":\"41101\"}")));
			// Exactly one row matches SE 41101.
			Assert.Equal("Göteborg", Assert.Single(rows.Elements("ZipCode")).Element("City").Value);
		}

		[Fact]
		public void GetDistanceComputesTheDistanceOfTheQuery()
		{
			var query = "<DistanceQuery><FromCountryCode>SE</FromCountryCode><FromZipCode>11122</FromZipCode><ToCountryCode>SE</ToCountryCode><ToZipCode>21119</ToZipCode></DistanceQuery>";
			// The query is posted as XML, and the great-circle distance for these two codes must
			// lie between 500 and 520 km.
			var answer = XElement.Parse(ServiceFixture.Text(service.Post("GetDistance", query, "application/xml")));
			Assert.InRange(double.Parse(answer.Element("DistanceKm").Value, System.Globalization.CultureInfo.InvariantCulture), 500, 520);
		}

		[Fact]
		public void GetCentralContractsGivesTheMatchingContracts()
		{
			// Both elements filter, so only the POSTNORD contract of customer 1001 is left.
			var answer = XElement.Parse(ServiceFixture.Text(service.Post("GetCentralContracts", "<ContractQuery><CustomerNumber>1001</CustomerNumber><CarrierSuiteID>POSTNORD</CarrierSuiteID></ContractQuery>", "application/xml")));
			Assert.Equal("C-1002", Assert.Single(answer.Elements("Contract")).Element("ContractId").Value);
		}
	}
}
