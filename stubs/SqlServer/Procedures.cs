// Stand-in for RalvoTo's SQL Server database: the stored procedures that the service calls, over
// in-memory tables seeded from data.json. Every write is also appended to the journal.
using System.Globalization;
using System.Text.Json;
using System.Xml.Linq;

namespace Stubs.SqlServer
{
	public class ProcedureResult
	{
		public bool HasScalar;
		public string Scalar;

		public static ProcedureResult None() { return new ProcedureResult(); }
		public static ProcedureResult Of(string scalar) { return new ProcedureResult { HasScalar = true, Scalar = scalar }; }
	}

	public class Tables
	{
		public List<Dictionary<string, string>> ZipCodes { get; set; }
		public List<Dictionary<string, string>> DistributedData { get; set; }
		public List<Dictionary<string, string>> Contracts { get; set; }
		public List<Dictionary<string, string>> ApiClients { get; set; }
		public List<Dictionary<string, string>> FreightRates { get; set; }
		public List<Dictionary<string, string>> FallbackServicePoints { get; set; }
		public Dictionary<string, string> Results { get; set; } = new Dictionary<string, string>();
	}

	public class Procedures
	{
		readonly Tables tables;
		readonly Journal journal;
		readonly object gate = new object();
		readonly Dictionary<string, Func<Dictionary<string, Parameter>, ProcedureResult>> procedures;

		public Procedures(string dataFile, Journal journal)
		{
			tables = JsonSerializer.Deserialize<Tables>(File.ReadAllText(dataFile));
			this.journal = journal;
			procedures = new Dictionary<string, Func<Dictionary<string, Parameter>, ProcedureResult>>(StringComparer.OrdinalIgnoreCase)
			{
				["SaveInstallationReport"] = Write,
				["TA_LogExternalError"] = Write,
				["APIServices_LogServiceCall"] = Write,
				["APIServices_AuthenticateClient"] = AuthenticateClient,
				["TA_CalculateFreight"] = CalculateFreight,
				["TA_CheckResult"] = p => ProcedureResult.Of(tables.Results.GetValueOrDefault(Text(p, "GUID") ?? "")),
				["TA_GetDistributedData"] = GetDistributedData,
				["TA_GetZipCodeData"] = GetZipCodeData,
				["TA_SaveZipCodeData"] = SaveZipCodeData,
				["TA_GetDistance"] = GetDistance,
				["TA_GetCentralContracts"] = GetCentralContracts,
				["TA_Fallback"] = Fallback,
			};
		}

		public ProcedureResult Run(string name, List<Parameter> parameters)
		{
			if (!procedures.TryGetValue(name, out var procedure))
				throw new InvalidOperationException("Could not find stored procedure '" + name + "'.");
			var byName = parameters.ToDictionary(p => p.Name.TrimStart('@'), StringComparer.OrdinalIgnoreCase);
			lock (gate)
			{
				ProcedureResult result = procedure(byName);
				journal.Write(name, parameters.ToDictionary(p => p.Name, p => p.Value?.ToString()));
				return result;
			}
		}

		static string Text(Dictionary<string, Parameter> p, string name)
		{
			return p.TryGetValue(name, out Parameter parameter) ? parameter.Value?.ToString() : null;
		}

		static void SetOutput(Dictionary<string, Parameter> p, string name, object value)
		{
			p[name].Value = value;
		}

		static XElement Row(string name, Dictionary<string, string> row)
		{
			return new XElement(name, row.Select(column => new XElement(column.Key, column.Value)));
		}

		// A call that only stores what it is given: the journal keeps it.
		ProcedureResult Write(Dictionary<string, Parameter> p)
		{
			return ProcedureResult.None();
		}

		ProcedureResult AuthenticateClient(Dictionary<string, Parameter> p)
		{
			var client = tables.ApiClients.FirstOrDefault(c => c["ClientId"] == Text(p, "ClientId") && c["ClientSecret"] == Text(p, "ClientSecret"));
			bool serviceOk = client != null && client["Services"].Split(',').Contains(Text(p, "ServiceName"));
			SetOutput(p, "Authenticated", client != null ? "1" : "0");
			SetOutput(p, "ServiceOk", serviceOk ? "1" : "0");
			SetOutput(p, "CompanyId", client?["CompanyId"]);
			SetOutput(p, "ErrorMessage", client == null ? "Unknown client or wrong secret" : serviceOk ? "" : "Service " + Text(p, "ServiceName") + " is not active");
			return ProcedureResult.None();
		}

		// Price = base price + price per kg of the carrier's rate; the answer is kept under the input's GUID.
		ProcedureResult CalculateFreight(Dictionary<string, Parameter> p)
		{
			XElement input = XElement.Parse(Text(p, "XML"));
			string carrier = input.Element("CarrierSuiteID")?.Value;
			var answer = new XElement("FreightResponse", input.Element("GUID"), new XElement("CarrierSuiteID", carrier));
			var rate = tables.FreightRates.FirstOrDefault(r => r["CarrierSuiteID"] == carrier);
			if (string.IsNullOrEmpty(carrier))
				answer.Add(new XElement("Error", "CarrierSuiteID is missing"));
			else if (rate == null)
				answer.Add(new XElement("Error", "No freight rate for carrier " + carrier));
			else if (!decimal.TryParse(input.Element("Weight")?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal weight) || weight <= 0)
				answer.Add(new XElement("Error", "Weight is missing or not a positive number"));
			else
			{
				decimal price = decimal.Parse(rate["BasePrice"], CultureInfo.InvariantCulture) + weight * decimal.Parse(rate["PricePerKg"], CultureInfo.InvariantCulture);
				answer.Add(new XElement("Weight", weight), new XElement("Price", price.ToString("0.00", CultureInfo.InvariantCulture)), new XElement("Currency", rate["Currency"]));
			}
			answer.Add(input.Element("FilePath"));
			string guid = input.Element("GUID")?.Value;
			if (!string.IsNullOrEmpty(guid))
				tables.Results[guid] = answer.ToString();
			return ProcedureResult.Of(answer.ToString());
		}

		ProcedureResult GetDistributedData(Dictionary<string, Parameter> p)
		{
			var row = tables.DistributedData.FirstOrDefault(r => r["Table"] == Text(p, "Table") && r["Key"] == Text(p, "Key"));
			SetOutput(p, "ValueOutput", row?["Value"]);
			return ProcedureResult.None();
		}

		IEnumerable<Dictionary<string, string>> ZipCodes(string countryCode, string zipCode)
		{
			return tables.ZipCodes.Where(r => (countryCode == null || r["CountryCode"] == countryCode.ToUpperInvariant()) && (zipCode == null || r["ZipCode"] == zipCode.Replace(" ", "")));
		}

		static string ZipCodeXml(IEnumerable<Dictionary<string, string>> rows)
		{
			var list = rows.Select(r => Row("ZipCode", r.Where(c => c.Key != "Latitude" && c.Key != "Longitude").ToDictionary())).ToList();
			return list.Count == 0 ? null : new XElement("ZipCodes", list).ToString();
		}

		ProcedureResult GetZipCodeData(Dictionary<string, Parameter> p)
		{
			SetOutput(p, "ZipCodeOutput", ZipCodeXml(ZipCodes(Text(p, "CountryCode"), Text(p, "ZipCode"))));
			return ProcedureResult.None();
		}

		ProcedureResult SaveZipCodeData(Dictionary<string, Parameter> p)
		{
			var row = new Dictionary<string, string>
			{
				["CountryCode"] = Text(p, "CountryCode").ToUpperInvariant(),
				["ZipCode"] = Text(p, "ZipCode").Replace(" ", ""),
				["City"] = Text(p, "City"),
				["PoBox"] = Text(p, "PoBox"),
				["ZipCodeSource"] = Text(p, "ZipCodeSource"),
			};
			tables.ZipCodes.RemoveAll(r => r["CountryCode"] == row["CountryCode"] && r["ZipCode"] == row["ZipCode"]);
			tables.ZipCodes.Add(row);
			SetOutput(p, "ZipCodeOutput", ZipCodeXml(new[] { row }));
			return ProcedureResult.None();
		}

		// The great-circle distance between the positions of two stored zip codes.
		ProcedureResult GetDistance(Dictionary<string, Parameter> p)
		{
			XElement query = XElement.Parse(Text(p, "DistanceQuery"));
			string Field(string name) => query.Descendants().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
			var from = ZipCodes(Field("FromCountryCode"), Field("FromZipCode")).FirstOrDefault(r => r.ContainsKey("Latitude"));
			var to = ZipCodes(Field("ToCountryCode"), Field("ToZipCode")).FirstOrDefault(r => r.ContainsKey("Latitude"));
			var answer = new XElement("DistanceResponse",
				new XElement("From", Field("FromCountryCode") + "-" + Field("FromZipCode")),
				new XElement("To", Field("ToCountryCode") + "-" + Field("ToZipCode")));
			if (from == null || to == null)
				answer.Add(new XElement("Error", "Unknown zip code"));
			else
			{
				double Radians(Dictionary<string, string> r, string c) => double.Parse(r[c], CultureInfo.InvariantCulture) * Math.PI / 180;
				double dLat = Radians(to, "Latitude") - Radians(from, "Latitude");
				double dLon = Radians(to, "Longitude") - Radians(from, "Longitude");
				double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(Radians(from, "Latitude")) * Math.Cos(Radians(to, "Latitude")) * Math.Pow(Math.Sin(dLon / 2), 2);
				answer.Add(new XElement("DistanceKm", (6371 * 2 * Math.Asin(Math.Sqrt(a))).ToString("0.0", CultureInfo.InvariantCulture)));
			}
			SetOutput(p, "DistanceResponse", answer.ToString());
			return ProcedureResult.None();
		}

		// Each element of the query that names a contract column filters on it.
		ProcedureResult GetCentralContracts(Dictionary<string, Parameter> p)
		{
			var filters = XElement.Parse(Text(p, "ContractQuery")).Elements().Where(e => !e.HasElements && e.Value != "").ToList();
			var contracts = tables.Contracts.Where(c => filters.All(f => !c.ContainsKey(f.Name.LocalName) || string.Equals(c[f.Name.LocalName], f.Value, StringComparison.OrdinalIgnoreCase)));
			SetOutput(p, "ContractResponse", new XElement("Contracts", contracts.Select(c => Row("Contract", c))).ToString());
			return ProcedureResult.None();
		}

		// Service points of the requested carrier in the requested country, those of the same postal area first.
		ProcedureResult Fallback(Dictionary<string, Parameter> p)
		{
			XElement request = XElement.Parse(Text(p, "Data"));
			string carrier = request.Element("CarrierSuiteID")?.Value;
			string Data(string key) => request.Element("Data")?.Elements().FirstOrDefault(e => e.Element("Key")?.Value == key)?.Element("Value")?.Value;
			string country = Data("CountryCode");
			string postalCode = Data("PostalCode") ?? "";
			var points = tables.FallbackServicePoints
				.Where(s => s["CarrierSuiteID"] == carrier && (string.IsNullOrEmpty(country) || s["CountryCode"] == country))
				.OrderByDescending(s => s["PostalCode"].Zip(postalCode).TakeWhile(c => c.First == c.Second).Count())
				.Select(s => Row("ServicePoints", s.Where(c => c.Key != "CarrierSuiteID").ToDictionary()))
				.ToList();
			return ProcedureResult.Of(points.Count == 0 ? null : new XElement("ServicePoints", points).ToString(SaveOptions.DisableFormatting));
		}
	}
}
