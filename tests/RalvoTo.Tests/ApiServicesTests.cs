using System;
using System.Linq;
using System.Net;
using System.ServiceModel;
using Newtonsoft.Json.Linq;
using RalvoTo.DHLToolBoxPickup;
using Xunit;

namespace RalvoTo.Tests
{
	// SendSMS and ApiPrintStatus (Basic authentication against the database), and the DHL pickup client.
	[Collection("Service")]
	public class ApiServicesTests
	{
		/// <summary>
		/// Shared with the other classes of the "Service" collection, which xUnit does not run in
		/// parallel with each other.
		/// </summary>
		readonly ServiceFixture service;

		public ApiServicesTests(ServiceFixture service) { this.service = service; }

		/// <summary>
		/// Debug is always true in these bodies.
		/// </summary>
		static string Sms(string to, string message) { return new JObject { ["From"] = "Ralvo", ["To"] = to, ["Message"] = message, ["Debug"] = true }.ToString(); }

		[Fact]
		public void SendSMSSendsForAnAuthorizedClientAndLogsTheCall()
		{
			// The GUID makes the message unique in the journals, which keep every call of the run.
			string message = "Parcel " + Guid.NewGuid();
			var response = service.Post("SendSMS", Sms("+46701234567", message), authorization: "shop-1:shop-1-secret");
			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			var json = JObject.Parse(ServiceFixture.Text(response));
			Assert.Equal("SMS Sent to +46701234567", (string)json["response"]);
			Assert.True((bool)json["success"]);
			// The carrier journal holds the message URL-escaped, so it is searched in that form;
			// Single proves it was sent exactly once.
			Assert.Single(ServiceFixture.Journal("carriers.log", Uri.EscapeDataString(message)));
			// Company 1001 is what the database gives for shop-1; the line is found by procedure,
			// company and service, and must also hold this message.
			Assert.Single(ServiceFixture.Journal("sql-journal.log", "APIServices_LogServiceCall {\"@CompanyId\":\"1001\",\"@ServiceName\":\"SMS\""), l => l.Contains(message));
		}

		[Fact]
		public void SendSMSRefusesUnauthorizedAndInactiveClientsAndFailedSending()
		{
			// Without an Authorization header the answer is 401 with a Basic challenge for the
			// SendSMS realm.
			var noHeader = service.Post("SendSMS", Sms("+46701234567", "x"));
			Assert.Equal(HttpStatusCode.Unauthorized, noHeader.StatusCode);
			Assert.Equal("Basic realm=\"SendSMS\"", noHeader.Headers.WwwAuthenticate.Single().ToString());
			Assert.Equal(HttpStatusCode.Unauthorized, service.Post("SendSMS", Sms("+46701234567", "x"), authorization: "shop-1:wrong").StatusCode);

			// shop-2 authenticates, but SMS is not among its services, so the answer is 403 with
			// the database's error text.
			var inactive = service.Post("SendSMS", Sms("+46701234567", "x"), authorization: "shop-2:shop-2-secret");
			Assert.Equal(HttpStatusCode.Forbidden, inactive.StatusCode);
			Assert.Equal("Service SMS is not active", (string)JObject.Parse(ServiceFixture.Text(inactive))["error"]);

			// An authorized client still gets 403 when the sending itself is refused, here for the
			// number "0701".
			var refused = service.Post("SendSMS", Sms("0701", "x"), authorization: "shop-1:shop-1-secret");
			Assert.Equal(HttpStatusCode.Forbidden, refused.StatusCode);
			Assert.StartsWith("Failed sending", (string)JObject.Parse(ServiceFixture.Text(refused))["response"]);
		}

		[Fact]
		public void ApiPrintStatusLogsTheJobOfAnAuthenticatedCaller()
		{
			string instance = Guid.NewGuid().ToString();
			var status = new JObject { ["InstanceId"] = instance, ["CompanyCode"] = "C1", ["PrintJob"] = new JObject { ["Printer"] = "Zebra", ["Succeeded"] = true } };
			var response = service.Post("ApiPrintStatus", status.ToString(), authorization: "shop-2:shop-2-secret");
			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			Assert.True((bool)JObject.Parse(ServiceFixture.Text(response))["success"]);
			// RequestData holds the posted JSON as one string, which the journal serializes again,
			// so each quote shows as \" in the line and needs \\\" in this C# literal.
			Assert.Single(ServiceFixture.Journal("sql-journal.log", "\"@RequestData\":\"{\\\"InstanceId\\\":\\\"" + instance + "\\\",\\\"CompanyCode\\\":\\\"C1\\\""));

			// Unlike SendSMS, refused authentication here gives 400 with "Unauthorized" in the
			// body.
			var anonymous = service.Post("ApiPrintStatus", status.ToString());
			Assert.Equal(HttpStatusCode.BadRequest, anonymous.StatusCode);
			Assert.Equal("Unauthorized", (string)JObject.Parse(ServiceFixture.Text(anonymous))["response"]);

			var wrongSecret = service.Post("ApiPrintStatus", status.ToString(), authorization: "shop-2:wrong");
			Assert.Equal(HttpStatusCode.BadRequest, wrongSecret.StatusCode);
			Assert.Equal("Unauthorized", (string)JObject.Parse(ServiceFixture.Text(wrongSecret))["response"]);
			// Still one line for this instance after the two refused calls, so neither of them was
			// logged.
			Assert.Single(ServiceFixture.Journal("sql-journal.log", instance));
		}

		/// <summary>
		/// Sends a pickup for the shipment and returns the notifications; the confirmation number
		/// comes back through the out argument.
		/// </summary>
		static docTypeRef_NotificationType2[] PickUp(docTypeRef_PickUpShipmentType shipment, out string confirmation)
		{
			var client = new PickUpRequest_PortTypeClient(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:8090/PickUpRequest"));
			return client.PickUpRequest("M-42", new docTypeRef_ClientDetailType2 { sso = "ralvoto" }, shipment, out confirmation);
		}

		[Fact]
		public void PickUpRequestBooksAPickupOrSaysWhatIsMissing()
		{
			var shipment = new docTypeRef_PickUpShipmentType
			{
				PickupTimestamp = "2026-12-11T10:00:00 GMT+01:00",
				ShipmentInfo = new docTypeRef_ShipmentInfoType { ServiceType = "U", UnitOfMeasurement = UnitOfMeasurement.SI, Billing = new Billing { ShipperAccountNumber = "123", ShippingPaymentType = ShipmentPaymentType.S } },
				Ship = new docTypeRef_ShipType { Shipper = new docTypeRef_ContactInfoType { Address = new docTypeRef_AddressType { PostalCode = "11122", City = "Stockholm", CountryCode = "SE" } } },
				Packages = new docTypeRef_PackagesType { RequestedPackages = new[] { new docTypeRef_RequestedPackagesType { number = "1", Weight = 2.5m, Dimensions = new docTypeRef_DimensionsType { Length = 30, Width = 20, Height = 10 } } } },
			};
			var notifications = PickUp(shipment, out string confirmation);
			// A complete shipment gets a confirmation number and one notification with code "0".
			Assert.Equal("PRG20261211111221", confirmation);
			Assert.Equal("0", Assert.Single(notifications).code);

			// The asynchronous twin sends the same XML as PickUpRequest (Mono's client sends it at once and hands back no Task, so only the request is checked).
			string messageId = Guid.NewGuid().ToString();
			new PickUpRequest_PortTypeClient(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:8090/PickUpRequest"))
				.PickUpRequestAsync(new PickUpRequestRequest { MessageId = messageId, ClientDetail = new docTypeRef_ClientDetailType2 { sso = "ralvoto" }, PickUpShipment = shipment })?.Wait();
			// The journal stores the request body as a JSON string, so the empty xmlns attribute's
			// quotes appear escaped.
			Assert.Single(ServiceFixture.Journal("carriers.log", messageId + "</MessageId><ClientDetail xmlns=\\\"\\\"><sso>ralvoto</sso>"));

			// Without packages no confirmation is given, and the one notification names what is
			// missing.
			shipment.Packages = null;
			notifications = PickUp(shipment, out confirmation);
			Assert.Null(confirmation);
			Assert.Equal("Missing RequestedPackages", Assert.Single(notifications).Message);
		}
	}
}
