/*
 * Drives the running service over HTTP through the shared fixture's client and checks status codes
 * and bodies. It covers an OPTIONS request on an arbitrary path, the caller-address reply, and
 * GetSyncDataTables for a base and a versioned request, plus its refusals. Every call blocks on
 * Result, so the tests run synchronously against one service process.
 */
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RalvoTo.Tests
{
	/// <summary>
	/// The collection name makes xUnit inject the one ServiceFixture shared across that collection,
	/// and the tests in it run one after another, not in parallel.
	/// </summary>
	[Collection("Service")]
	public class HostTests
	{
		readonly ServiceFixture service;

		public HostTests(ServiceFixture service) { this.service = service; }

		[Fact]
		public void OptionsOnAnyPathAnswersAccepted()
		{
			// The relative path resolves under the client's base address, so this also shows that
			// OPTIONS is answered for paths that name no operation.
			var response = service.Client.SendAsync(new HttpRequestMessage(new HttpMethod("OPTIONS"), "anything/at/all")).Result;
			Assert.Equal(HttpStatusCode.Accepted, response.StatusCode);
		}

		[Fact]
		public void GetExternalIPAnswersTheCallersAddress()
		{
			var json = JObject.Parse(ServiceFixture.Text(service.Client.GetAsync("GetExternalIP").Result));
			Assert.True((bool)json["success"]);
			Assert.Equal("127.0.0.1", (string)json["ip-address"]);
		}

		[Fact]
		public void GetSyncDataTablesReadsTheBaseOrTheHighestRevisionOfTheVersion()
		{
			var baseSync = service.Post("GetSyncDataTables", "{\"tableName\":\"tle_carriers\",\"baseSync\":true}");
			Assert.Equal(HttpStatusCode.OK, baseSync.StatusCode);
			Assert.StartsWith("<Response><SyncVersion>-1</SyncVersion><Data><Table Name=\"tle_carriers\"><Row CarrierSuiteID=\"DHL\"", ServiceFixture.Text(baseSync));

			string versioned = ServiceFixture.Text(service.Post("GetSyncDataTables", "{\"tableName\":\"tle_carriers\",\"lastDownloadedVersion\":\"2.1.0.2\",\"databaseName\":\"Nortefen\"}"));
			Assert.StartsWith("<Response><SyncVersion>7</SyncVersion><Data><Table Name=\"tle_carriers\" Revision=\"7\">", versioned);

			// A table name is read in the sync's own folder, never through a path into another.
			Assert.Equal(ServiceFixture.Text(baseSync), ServiceFixture.Text(service.Post("GetSyncDataTables", "{\"tableName\":\"../2.1.0.3/tle_carriers\",\"baseSync\":true}")));
			// Whole response strings are compared, so any difference caused by the prefixed name
			// fails the test.
			Assert.Equal(versioned, ServiceFixture.Text(service.Post("GetSyncDataTables", "{\"tableName\":\"../2.1.0.3/tle_carriers\",\"lastDownloadedVersion\":\"2.1.0.2\",\"databaseName\":\"Nortefen\"}")));
		}

		/// <summary>
		/// Each case pairs a request body with the exact ErrorMessage text, so changing the
		/// service's wording breaks these cases.
		/// </summary>
		[Theory]
		[InlineData("{\"tableName\":\"tle_carriers\"}", "Missing version in request! (lastDownloadedVersion)")]
		[InlineData("{\"tableName\":\"tle_carriers\",\"lastDownloadedVersion\":\"3.0.0.1\"}", "There is no available sync for your version.")]
		[InlineData("{\"tableName\":\"tle_glob_syncdata_tables\",\"lastDownloadedVersion\":\"2.1.0.7\"}", "You already have the latest sync for you version.")]
		public void GetSyncDataTablesRefusesWhatItCannotServe(string request, string message)
		{
			var response = service.Post("GetSyncDataTables", request);
			Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
			Assert.Equal(message, (string)JObject.Parse(ServiceFixture.Text(response))["ErrorMessage"]);
		}
	}
}
