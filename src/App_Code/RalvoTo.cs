/*
 * Exposes a WCF HTTP service whose operations mostly run SQL Server stored procedures and return
 * their output as XML, JSON or plain text. Most procedure names come from app settings, and each
 * database operation opens and closes its own SqlConnection. GetSyncDataTables instead reads
 * versioned XML files from a folder tree, and WaitForResult repeatedly calls GetResult until a
 * result appears or a timeout passes. CheckZipCode falls back to GeoNames and then to Google
 * geocoding, saving any hit through a stored procedure. SendSMS and ApiPrintStatus check Basic
 * credentials against a stored procedure before they act and log the call. Most failures become
 * WebFaultException responses with a chosen HTTP status; GetDistributedData and CheckZipCode
 * return an XML error body instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Xml.Linq;
using Google.Services;
using RestSharp;
using RalvoTo;

namespace Services
{
	/// <summary>
	/// Runs one instance per session, but the class has no instance fields, so no state carries
	/// from one call to the next.
	/// </summary>
	[ServiceContract(Namespace = "")]
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
	[AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
	public class RalvoTo
	{
		[OperationContract]
		[WebInvoke(Method = "OPTIONS", UriTemplate = "*")]
		public void GetOptions()
		{
			// Answers every OPTIONS request, on any URI, with 202 Accepted and an empty body; no
			// headers are added here.
			WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Accepted;
		}

		[OperationContract]
		[WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
		public Message GetSyncDataTables(string tableName, string lastDownloadedVersion = null, string databaseName = null, bool baseSync = false)
		{
			try
			{
				string response = "";
				int newestSyncVersion = 0;

				string rootPath = System.Configuration.ConfigurationManager.AppSettings["CarrierSuitesPath"].ToString();

                // An exact, case-sensitive match on the first literal selects the second folder
                // name; any other value, null included, selects the remaining one.
                if (databaseName == "Nortefen_QA")
                {
                    rootPath = Path.Combine(rootPath, "Nortefen_Dev");
                }
                else
                {
                    rootPath = Path.Combine(rootPath, "Nortefen_QA");
                }

				if (baseSync)
				{
					// A SyncVersion of -1 in the response tells the caller this is base data
					// rather than a numbered sync.
					newestSyncVersion = -1;
					rootPath = Path.Combine(rootPath, "Base");

					// Path.GetFileName drops any directory part of tableName, and the extension is
					// forced to .xml. If the file is missing, Data is simply empty rather than an
					// error.
					var tablePath = Path.ChangeExtension(Path.Combine(rootPath, Path.GetFileName(tableName)), "xml");
					if (File.Exists(tablePath))
						response = File.ReadAllText(tablePath, Encoding.GetEncoding("iso-8859-1"));
				}
				else
				{
					Version lastDownloadedDbVersion;
					// TryParse leaves the out value null on null or malformed input, and that case
					// becomes the 400 below.
					Version.TryParse(lastDownloadedVersion, out lastDownloadedDbVersion);
					if (lastDownloadedDbVersion == null)
					{
						throw new WebFaultException<ErrorResponse>(new ErrorResponse()
						{ ErrorMessage = "Missing version in request! (lastDownloadedVersion)" }, HttpStatusCode.BadRequest);
					}

					string syncVersionStart = $"{lastDownloadedDbVersion.Major}.{lastDownloadedDbVersion.Minor}.{lastDownloadedDbVersion.Build}.";
					// Only folders whose whole name parses as a Version are kept; among those with
					// the same major.minor.build, the highest Revision wins.
					var availableSync = Directory.GetDirectories(rootPath).ToList()
												 .Where(f => Path.GetFileName(f).StartsWith(syncVersionStart) && Version.TryParse(Path.GetFileName(f), out Version _))
												 .OrderByDescending(f => new Version(Path.GetFileName(f)).Revision)
												 .FirstOrDefault();

					
					if (availableSync == null)
					{
						throw new WebFaultException<ErrorResponse>(new ErrorResponse()
						{ ErrorMessage = "There is no available sync for your version." }, HttpStatusCode.BadRequest);
					}

					availableSync = Path.GetFileName(availableSync);
					newestSyncVersion = new Version(availableSync).Revision;

					// Only a request for the table list (compared case-insensitively) is refused
					// when nothing newer exists. Other tables are still served from the newest
					// folder, so a client can fetch files for a revision it already has.
					if (newestSyncVersion <= lastDownloadedDbVersion.Revision && tableName.ToLower() == "tle_glob_syncdata_tables")
					{
						throw new WebFaultException<ErrorResponse>(new ErrorResponse()
						{ ErrorMessage = "You already have the latest sync for you version." }, HttpStatusCode.BadRequest);
					}

					// Unlike the base branch, a missing table file throws here and ends up as a
					// 502 through the general catch.
					rootPath = Path.ChangeExtension(Path.Combine(rootPath, availableSync, Path.GetFileName(tableName)), "xml");
					response = File.ReadAllText(rootPath, Encoding.GetEncoding("iso-8859-1"));
				}

				// The file text is inserted without escaping, so XML in the file becomes child
				// markup of Data.
				return WebOperationContext.Current.CreateTextResponse($"<Response><SyncVersion>{newestSyncVersion}</SyncVersion><Data>{response}</Data></Response>");
			}
			catch (WebFaultException<ErrorResponse>)
			{
				// Rethrowing keeps the 400 faults from being rewrapped as 502 by the catch below.
				throw;
			}
			catch (Exception ex)
			{
				throw new WebFaultException<ErrorResponse>(new ErrorResponse() { ErrorMessage = ex.Message }, HttpStatusCode.BadGateway);
			}
		}

		/// <summary>
		/// Returns the subfolder paths sorted newest version first. Folders whose names don't parse
		/// are skipped, and two folders that parse to the same Version (for example "1.2" and
		/// "S1.2") make Dictionary.Add throw.
		/// </summary>
		private List<string> GetFoldersInOrder(string filePath)
		{
			var folders = Directory.GetDirectories(filePath).ToList();
			Dictionary<Version, string> folderVersion = new Dictionary<Version, string>();
			foreach (var folder in folders)
			{
				// GetDirectoryName splits on backslash only. A path ending in a backslash yields
				// an empty name, which ParseVersion maps to 0.0.0.
				var version = ParseVersion(GetDirectoryName(folder));
				if (version != null)
					folderVersion.Add(version, folder);
			}
			return folderVersion.OrderByDescending(e => e.Key).Select(e => e.Value).ToList();
		}
		
		/// <summary>
		/// Turns a file or folder name into a Version. Empty input gives 0.0.0, and text the
		/// Version constructor rejects, including a single number such as "5", gives null.
		/// </summary>
		private Version ParseVersion(string sVersion)
		{
			if (string.IsNullOrEmpty(sVersion))
				return new Version(0, 0, 0);

			sVersion = Path.GetFileName(sVersion);
			sVersion = sVersion.Replace(".xml", "");
			// Removes every "S" anywhere in the name, not just a prefix: "S1.2.3.xml" becomes
			// "1.2.3".
			sVersion = sVersion.Replace("S", "");

			Version version = null;
			try
			{
				version = new Version(sVersion);
			}
			catch
			{
				return null;
			}
			return version;
		}

		[OperationContract]
		[WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
		public void InstallationReport(string report)
		{
			// Stores the raw report text through the SaveInstallationReport procedure. Any
			// failure, including opening the connection, becomes a 417 carrying WebErrorMessage
			// text.
			using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"].ToString()))
			{
				try
				{
					conn.Open();
					using (SqlCommand cmd = new SqlCommand("SaveInstallationReport", conn))
					{
						cmd.CommandType = CommandType.StoredProcedure;

						cmd.Parameters.AddWithValue("@InstallationReport", report);

						cmd.ExecuteNonQuery();
					}
				}
				catch (Exception ex)
				{
					throw new WebFaultException<ErrorResponse>(new ErrorResponse() { ErrorMessage = ex.WebErrorMessage() }, HttpStatusCode.ExpectationFailed);
				}
				finally
				{
					conn.Close();
				}
			}
		}

		[OperationContract]
		[WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
		public void LogErrorMessage(string installId, string source, string databaseName, string errorMessage)
		{
			// Writes an externally reported error through TA_LogExternalError. Empty or null
			// values are passed through unchanged, and failures surface as 417.
			using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"].ToString()))
			{
				try
				{
					conn.Open();
					using (SqlCommand cmd = new SqlCommand("TA_LogExternalError", conn))
					{
						cmd.CommandType = CommandType.StoredProcedure;

						cmd.Parameters.AddWithValue("@InstallId", installId);
						cmd.Parameters.AddWithValue("@ErrorMessage", errorMessage);
						cmd.Parameters.AddWithValue("@Source", source);
						cmd.Parameters.AddWithValue("@DatabaseName", databaseName);
						cmd.ExecuteNonQuery();
					}
				}
				catch (Exception ex)
				{
					throw new WebFaultException<ErrorResponse>(new ErrorResponse() { ErrorMessage = ex.WebErrorMessage() }, HttpStatusCode.ExpectationFailed);
				}
				finally
				{
					conn.Close();
				}
			}
		}

		[OperationContract]
		[WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Xml)]
		public CarrierInfoResponse GetCarrierInfo(string strReq)
		{
			// Starts with an empty response so the catch always has an object to fill, unless
			// InitialCheck later replaces it with null.
			CarrierInfoResponse Response = new CarrierInfoResponse
			{
			};
            CarrierInfoRequest Request = null;

            try
			{
                // Logs the raw request and caller IP to Log.txt before parsing, so requests that
                // fail to deserialize are still recorded.
                LogRequest(strReq, System.Web.HttpContext.Current?.Request?.UserHostAddress);
                Request = Newtonsoft.Json.JsonConvert.DeserializeObject<CarrierInfoRequest>(strReq);

                // InitialCheck returning null means no early answer, and only then does SqlCheck
                // run. A null Request from deserializing "null" throws here and is reported like
                // any other exception.
                Response = Request.InitialCheck();
                if (Response == null)
                {
                    Response = Request.SqlCheck();
                }
            }
            catch (Exception ex)
            {
                // Response is null here only when InitialCheck returned null and SqlCheck threw.
                // Errors never leave this method; callers get Success false and the exception
                // text.
                Response = Response ?? new CarrierInfoResponse();
                Response.Success = false;
                // ex.ToString() already contains the message and the stack trace, so the message
                // appears twice in the text.
                Response.Exception = String.Format("Exception message: {0}, StackTrace: {1}", ex.Message, ex.ToString());
            }

            return Response;
		}

		[OperationContract]
		[WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
		public string CalculateFreight(string inputXml)
		{
			if (string.IsNullOrEmpty(inputXml))
			{
				throw new ArgumentNullException(nameof(inputXml));
			}

			string outputXML = "";
			// Parsing happens before the try, so malformed input surfaces as a plain XmlException
			// rather than a 417 fault.
			XDocument doc = XDocument.Parse(inputXml);
			ResponseType responseType = Services.ResponseType.XML;

			XElement respTypeElem = doc.Root.Element("ResponseType");

			if (respTypeElem != null)
			{
				// A missing ResponseType element keeps XML. An unparsable value leaves whatever
				// Enum.TryParse writes on failure, which is the enum's zero value.
				Enum.TryParse<ResponseType>(respTypeElem.Value, out responseType);
			}

			using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"].ToString()))
			{
				try
				{
					conn.Open();
					using (SqlCommand cmd = new SqlCommand(System.Configuration.ConfigurationManager.AppSettings["CalcProcedure"].ToString(), conn))
					{
						cmd.CommandType = CommandType.StoredProcedure;

						cmd.Parameters.AddWithValue("@XML", inputXml);
						// ExecuteScalar reads the first column of the first row. No rows gives
						// null, and the ToString call throws, which becomes a 417. A DBNull value
						// gives "" and is caught by the check below.
						outputXML = cmd.ExecuteScalar().ToString();

						if (string.IsNullOrEmpty(outputXML))
						{
							throw new ApplicationException("No response from procedure!");
						}

						// doc now holds the procedure output, so the FilePath used later is read
						// from the output and not from the request.
						doc = XDocument.Parse(outputXML);
						// A non-empty root Error element in the output is turned into the 417
						// fault message.
						XElement err = doc.Root.Element("Error");
						if (!string.IsNullOrEmpty(err?.Value))
						{
							throw new ApplicationException(err.Value);
						}
					}
				}
				catch (Exception ex)
				{
					throw new WebFaultException<ErrorResponse>(new ErrorResponse() { ErrorMessage = ex.WebErrorMessage() }, HttpStatusCode.ExpectationFailed);
				}
				finally
				{
					conn.Close();
				}
			}

			// File mode writes the output to the path in the output's FilePath element and returns
			// an empty string. If that element is missing, the call throws outside any handler.
			if (responseType == Services.ResponseType.File)
			{
				File.WriteAllText(doc.Root.Element("FilePath").Value, outputXML);

				return "";
			}

			// The XML, Json and any other mode all return the procedure output unchanged.
			if (responseType == Services.ResponseType.XML)
			{
				return outputXML;
			}

			if (responseType == Services.ResponseType.Json)
			{
				return outputXML;
			}

			return outputXML;
		}

		[OperationContract]
		[WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Xml)]
		public string GetResult(string guid)
		{
			string result = "";
			// TimeoutInMS must be present and parse as an int, or the call fails before the
			// database is reached.
			int timeout = int.Parse(System.Configuration.ConfigurationManager.AppSettings["TimeoutInMS"].ToString());

			using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"].ToString()))
			{
				try
				{
					conn.Open();
					using (SqlCommand cmd = new SqlCommand(System.Configuration.ConfigurationManager.AppSettings["CheckResultProcedure"].ToString(), conn))
					{
						cmd.CommandType = CommandType.StoredProcedure;

						cmd.Parameters.AddWithValue("@GUID", guid);
						// A DBNull scalar turns into "", which WaitForResult reads as not ready
						// yet. No rows gives null, and the ToString call throws, which becomes a
						// 417.
						result = cmd.ExecuteScalar().ToString();
					}
				}
				catch (Exception ex)
				{
					throw new WebFaultException<ErrorResponse>(new ErrorResponse() { ErrorMessage = ex.WebErrorMessage() }, HttpStatusCode.ExpectationFailed);
				}
				finally
				{
					conn.Close();
				}
			}

			return result;
		}

		/// <summary>
		/// Polls GetResult every 5 seconds until it returns text or TimeoutInMS passes, and returns
		/// "" on timeout. Example: a timeout of 12000 gives checks at about 0, 5 and 10 seconds;
		/// the loop then exits at about 15 seconds, so the final sleep can overshoot by up to 5
		/// seconds.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Xml)]
		public string WaitForResult(string guid)
		{
			string result = "";
			int timeout = int.Parse(System.Configuration.ConfigurationManager.AppSettings["TimeoutInMS"].ToString());

			using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"].ToString()))
			{
				try
				{
					conn.Open();

					System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
					timer.Start();
					while (timer.ElapsedMilliseconds < timeout)
					{
						// Each GetResult call opens its own connection. A fault it throws is
						// caught below and rewrapped as a new 417.
						result = GetResult(guid);
						if (!string.IsNullOrEmpty(result))
							break;
						System.Threading.Thread.Sleep(5000);
					}
					timer.Stop();
				}
				catch (Exception ex)
				{
					throw new WebFaultException<ErrorResponse>(new ErrorResponse() { ErrorMessage = ex.WebErrorMessage() }, HttpStatusCode.ExpectationFailed);
				}
				finally
				{
					conn.Close();
				}
			}

			return result;
		}

		/// <summary>
		/// Looks up a value by table and key through the GetDistributedData procedure and returns
		/// its XML output parameter as an application/xml text body.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Xml)]
		public Message GetDistributedData(string table, string key)
		{
			XDocument doc = new XDocument();
			using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"].ToString()))
			{
				string result = "";
				try
				{
					conn.Open();
					using (SqlCommand cmd = new SqlCommand(System.Configuration.ConfigurationManager.AppSettings["GetDistributedData"].ToString(), conn))
					{
						cmd.CommandType = CommandType.StoredProcedure;

						cmd.Parameters.AddWithValue("@Table", table);
						cmd.Parameters.AddWithValue("@Key", key);
						cmd.Parameters.Add(new SqlParameter() { ParameterName = "@ValueOutput", DbType = DbType.Xml, Direction = ParameterDirection.Output });

						cmd.ExecuteNonQuery();
						// A DBNull output means no value was found, and it is answered below with
						// a message document rather than an error.
						if (cmd.Parameters["@ValueOutput"].Value == DBNull.Value)
						{
							doc = null;
						}
						else
						{
							doc = XDocument.Parse(cmd.Parameters["@ValueOutput"].Value.ToString());
						}
					}
				}
				catch (Exception ex)
				{
					// Errors are returned as a normal XML body with an error element and the
					// default status code, not as a fault, so callers must inspect the body.
					doc = new XDocument();
					doc.Add(new XElement("response"));
					doc.Root.Add(new XElement("error", ex.WebErrorMessage()));
					doc.Root.Add(new XElement("data", result));

					return WebOperationContext.Current.CreateTextResponse(doc.ToString(), "application/xml");
				}
				finally
				{
					conn.Close();
				}
				// result is never filled in this method, so the data element here is always empty.
				if (doc == null)
				{
					doc = new XDocument();
					doc.Add(new XElement("response"));
					doc.Root.Add(new XElement("message", "No result on listdata"));
					doc.Root.Add(new XElement("data", result));
				}

				return WebOperationContext.Current.CreateTextResponse(doc.ToString(), "application/xml");
			}
		}

		/// <summary>
		/// Looks up a postal code in the database first. On a miss it tries GeoNames, then Google
		/// geocoding, and saves each hit through SaveZipCodeData so the next lookup is served from
		/// the database. The output of the last save, or a message or error document, is returned
		/// as XML.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Xml)]
		public Message CheckZipCode(string countrycode, string zipcode)
		{
			XDocument doc = new XDocument();
			using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"].ToString()))
			{
				string result = "";
				try
				{
					conn.Open();
					using (SqlCommand cmd = new SqlCommand(System.Configuration.ConfigurationManager.AppSettings["GetZipCodeData"].ToString(), conn))
					{
						cmd.CommandType = CommandType.StoredProcedure;

						cmd.Parameters.AddWithValue("@CountryCode", countrycode);
						cmd.Parameters.AddWithValue("@ZipCode", zipcode);
						cmd.Parameters.Add(new SqlParameter() { ParameterName = "@ZipCodeOutput", DbType = DbType.Xml, Direction = ParameterDirection.Output });

						cmd.ExecuteNonQuery();
						if (cmd.Parameters["@ZipCodeOutput"].Value == DBNull.Value)
						{
							doc = null;
						}
						else
						{
							doc = XDocument.Parse(cmd.Parameters["@ZipCodeOutput"].Value.ToString());
						}
					}
					// Closing here lets the later lookups reopen the same connection for each
					// save.
					conn.Close();

					// The fallback runs only when both codes are given and the country is not in
					// ExcludedCountryCodesFromGoogleApi. That list is split on commas and compared
					// in lower case without trimming, so " se" in the setting would not match
					// "se".
					if (doc == null && !string.IsNullOrEmpty(countrycode) && !string.IsNullOrEmpty(zipcode) && !System.Configuration.ConfigurationManager.AppSettings["ExcludedCountryCodesFromGoogleApi"].ToString().ToLower().Split(',').Contains(countrycode.ToLower()))
					{

						try
						{
							// Try with GeoNames zipcode API

							RestSharp.RestClient geoNamesClient = new RestSharp.RestClient(System.Configuration.ConfigurationManager.AppSettings["GeoNamesUrl"] ?? "http://api.geonames.org/postalCodeSearch");

							RestSharp.RestRequest geoNamesrequest = new RestSharp.RestRequest();
							geoNamesrequest.Method = RestSharp.Method.Get;
							geoNamesrequest.AddParameter("postalcode", zipcode);
							geoNamesrequest.AddParameter("country", countrycode);
							geoNamesrequest.AddParameter("username", "GEONAMES_USERNAME");

							var response = geoNamesClient.Execute(geoNamesrequest);
							if (response.StatusCode == HttpStatusCode.OK)
							{
								// Reads each code element under a geonames root. A response with a
								// different root yields no items and falls through to the Google
								// lookup.
								var codes = XDocument.Parse(response.Content).Elements("geonames").Elements("code")
									 .Select(e => new { postalCode = e.Element("postalcode")?.Value, countryCode = e.Element("countryCode")?.Value, adminName2 = e.Element("adminName2")?.Value, name = e.Element("name")?.Value });
								if (codes.ToList().Count > 0)
								{
									// Every match is saved, and doc keeps only the last save's
									// output. A later save that returns DBNull resets doc to null
									// even if an earlier one returned data.
									foreach (var item in codes)
									{
										conn.Open();

										using (SqlCommand cmd = new SqlCommand(System.Configuration.ConfigurationManager.AppSettings["SaveZipCodeData"].ToString(), conn))
										{
											cmd.CommandType = CommandType.StoredProcedure;

											cmd.Parameters.AddWithValue("@CountryCode", item.countryCode);
											cmd.Parameters.AddWithValue("@ZipCode", item.postalCode);
											// Uses the place name as the city and falls back to
											// adminName2 when the name is empty.
											cmd.Parameters.AddWithValue("@City", string.IsNullOrEmpty(item.name) ? item.adminName2 : item.name);
											cmd.Parameters.AddWithValue("@PoBox", 0);
											cmd.Parameters.AddWithValue("@ZipCodeSource", "GeoNames");
											cmd.Parameters.Add(new SqlParameter() { ParameterName = "@ZipCodeOutput", DbType = DbType.Xml, Direction = ParameterDirection.Output });

											cmd.ExecuteNonQuery();
											if (cmd.Parameters["@ZipCodeOutput"].Value == DBNull.Value)
											{
												doc = null;
											}
											else
											{
												doc = XDocument.Parse(cmd.Parameters["@ZipCodeOutput"].Value.ToString());
											}
										}

										conn.Close();
									}
								}
							}
						}
						catch
						{
							// Do nothing
						}

						if (doc == null)
						{
							//Second lookup with GEO
							result = GeoCode.CheckAddress(System.Configuration.ConfigurationManager.AppSettings["GoogleKey"].ToString(), countrycode, zipcode, "").Result;

							if (!string.IsNullOrEmpty(result))
							{
								// Only the first returned address is saved, even when several
								// match.
								List<GeoCode.Address> addresses = GeoCode.GetAddressesFromResponse(result);
								if (addresses.Count > 0)
								{
									conn.Open();

									using (SqlCommand cmd = new SqlCommand(System.Configuration.ConfigurationManager.AppSettings["SaveZipCodeData"].ToString(), conn))
									{
										cmd.CommandType = CommandType.StoredProcedure;

										cmd.Parameters.AddWithValue("@CountryCode", addresses[0].countrycode);
										cmd.Parameters.AddWithValue("@ZipCode", addresses[0].postal_code);
										// The city is the first non-null value in this order:
										// postal town, locality, admin levels 3, 4, 5 and 2, then
										// sublocality.
										cmd.Parameters.AddWithValue("@City", addresses[0].postal_town ?? addresses[0].locality ?? addresses[0].administrative_area_level_3 ?? addresses[0].administrative_area_level_4 ??
											addresses[0].administrative_area_level_5 ?? addresses[0].administrative_area_level_2 ?? addresses[0].sublocality);
										// The PoBox flag is 1 whenever the address carries a
										// post_box component.
										cmd.Parameters.AddWithValue("@PoBox", addresses[0].post_box != null ? 1 : 0);
										cmd.Parameters.AddWithValue("@ZipCodeSource", "Google GeoCode");
										cmd.Parameters.Add(new SqlParameter() { ParameterName = "@ZipCodeOutput", DbType = DbType.Xml, Direction = ParameterDirection.Output });

										cmd.ExecuteNonQuery();
										if (cmd.Parameters["@ZipCodeOutput"].Value == DBNull.Value)
										{
											doc = null;
										}
										else
										{
											doc = XDocument.Parse(cmd.Parameters["@ZipCodeOutput"].Value.ToString());
										}
									}

									conn.Close();
								}
							}
						}

					}
					// Reached on every miss, including excluded countries and empty codes, and
					// returned as a normal XML message.
					if (doc == null)
					{
						doc = new XDocument();
						doc.Add(new XElement("response"));
						doc.Root.Add(new XElement("message", "No result on zipcode"));
						doc.Root.Add(new XElement("data", result));
					}
				}
				catch (Exception ex)
				{
					// Database or parsing errors are returned in the body with the default status
					// code rather than as a fault.
					doc = new XDocument();
					doc.Add(new XElement("response"));
					doc.Root.Add(new XElement("error", ex.WebErrorMessage()));
					doc.Root.Add(new XElement("data", result));

					return WebOperationContext.Current.CreateTextResponse(doc.ToString(), "application/xml");
				}
				finally
				{
					conn.Close();
				}

				return WebOperationContext.Current.CreateTextResponse(doc.ToString(), "application/xml");
			}
		}

		/// <summary>
		/// Runs the same GetZipCodeData procedure as CheckZipCode but with no external fallback,
		/// returning the output XML as text. A null argument leaves that parameter unsupplied, so
		/// the procedure's own defaults apply.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Xml)]
		public Message GetZipCodes(string countrycode = null, string zipcode = null)
		{
			string doc = null;
			using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"].ToString()))
			{

				try
				{
					conn.Open();
					using (SqlCommand cmd = new SqlCommand(System.Configuration.ConfigurationManager.AppSettings["GetZipCodeData"].ToString(), conn))
					{
						cmd.CommandType = CommandType.StoredProcedure;

						cmd.Parameters.AddWithValue("@CountryCode", countrycode);
						cmd.Parameters.AddWithValue("@ZipCode", zipcode);
						cmd.Parameters.Add(new SqlParameter() { ParameterName = "@ZipCodeOutput", DbType = DbType.Xml, Direction = ParameterDirection.Output });

						cmd.ExecuteNonQuery();
						// A DBNull output turns into an empty text body.
						doc = cmd.Parameters["@ZipCodeOutput"].Value.ToString();
					}
				}
				catch (Exception ex)
				{
					throw new WebFaultException<ErrorResponse>(new ErrorResponse() { ErrorMessage = ex.WebErrorMessage() }, HttpStatusCode.ExpectationFailed);
				}
				finally
				{
					conn.Close();
				}
			}

			return WebOperationContext.Current.CreateTextResponse(doc, "application/xml");
		}

		/// <summary>
		/// Takes the raw XML request body (Bare style) and passes it as text to the GetDistance
		/// procedure on the separate ConnectionStringCentralData database.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", UriTemplate = "GetDistance", RequestFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
		public Message GetDistance(XElement distancequery)
		{
			string doc = null;
			using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionStringCentralData"].ToString()))
			{

				try
				{
					conn.Open();
					using (SqlCommand cmd = new SqlCommand(System.Configuration.ConfigurationManager.AppSettings["GetDistance"].ToString(), conn))
					{
						cmd.CommandType = CommandType.StoredProcedure;

						// A missing body leaves distancequery null, which throws inside the try
						// and becomes a 417.
						cmd.Parameters.AddWithValue("@DistanceQuery", distancequery.ToString());

						cmd.Parameters.Add(new SqlParameter() { ParameterName = "@DistanceResponse", DbType = DbType.Xml, Direction = ParameterDirection.Output });

						cmd.ExecuteNonQuery();
						doc = cmd.Parameters["@DistanceResponse"].Value.ToString();
					}
				}
				catch (Exception ex)
				{
					throw new WebFaultException<ErrorResponse>(new ErrorResponse() { ErrorMessage = ex.WebErrorMessage() }, HttpStatusCode.ExpectationFailed);
				}
				finally
				{
					conn.Close();
				}
			}

			return WebOperationContext.Current.CreateTextResponse(doc, "application/xml");
		}

		/// <summary>
		/// Same pattern as GetDistance, but it runs the GetCentralContracts procedure on the main
		/// connection string.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", UriTemplate = "GetCentralContracts", RequestFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
		public Message GetCentralContracts(XElement contractquery)
		{
			string doc = null;
			using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"].ToString()))
			{

				try
				{
					conn.Open();
					using (SqlCommand cmd = new SqlCommand(System.Configuration.ConfigurationManager.AppSettings["GetCentralContracts"].ToString(), conn))
					{
						cmd.CommandType = CommandType.StoredProcedure;

						cmd.Parameters.AddWithValue("@ContractQuery", contractquery.ToString());

						cmd.Parameters.Add(new SqlParameter() { ParameterName = "@ContractResponse", DbType = DbType.Xml, Direction = ParameterDirection.Output });

						cmd.ExecuteNonQuery();
						doc = cmd.Parameters["@ContractResponse"].Value.ToString();
					}
				}
				catch (Exception ex)
				{
					throw new WebFaultException<ErrorResponse>(new ErrorResponse() { ErrorMessage = ex.WebErrorMessage() }, HttpStatusCode.ExpectationFailed);
				}
				finally
				{
					conn.Close();
				}
			}

			return WebOperationContext.Current.CreateTextResponse(doc, "application/xml");
		}

		[OperationContract]
		[WebInvoke(
		Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]


		public Message SendSMS(string From, string To, string Message, bool Debug = false)
		{
			string responseMessage = "";

			// Expects "Basic " followed by base64 of id:secret. Substring(6) skips those six
			// characters without checking the scheme.
			string authHeader = WebOperationContext.Current.IncomingRequest.Headers["Authorization"];

			if (authHeader != null && authHeader != string.Empty)
			{
				// Decoding and splitting run before the try below. A bad base64 value or a missing
				// colon therefore fails outside the 400 handling, and a secret that contains ':'
				// is cut at its first colon.
				string[] authTokens = Encoding.ASCII.GetString(Convert.FromBase64String(authHeader.Substring(6))).Split(':');
				Tuple<string, string> credentials = new Tuple<string, string>(authTokens[0], authTokens[1]);

				bool authenticated = false;
				bool serviceActivated = false;
				string authErrorMessage = null;
				string companyId = null;

				string ip = System.Web.HttpContext.Current?.Request?.UserHostAddress;

				var request = System.Web.HttpContext.Current?.Request;
				// Builds a text copy of the incoming request for the service log, masking the
				// Authorization header value as ***.
				string requestMessage = request.HttpMethod + " " + request.Path + "\n";
				requestMessage += "\n";

				foreach (var key in request.Headers.AllKeys)
				{
					requestMessage += key + ": " + (string.Equals(key, "Authorization", StringComparison.OrdinalIgnoreCase) ? "***" : (request.Headers[key] ?? "").ToString()) + "\n";
				}
				requestMessage += "\n";

				foreach (var key in request.QueryString.AllKeys)
				{
					requestMessage += key + ": " + (request.QueryString[key] ?? "").ToString() + "\n";
				}
				requestMessage += "\n";

				try
				{
					// Uses ConnectionStringServices, or a built-in fallback connection string when
					// that setting is absent.
					using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionStringServices"] ?? "Server=db.example;Database=Nortefen_Services;User Id=DB_USER;Password=DB_PASSWORD;"))
					{
						conn.Open();

						using (SqlCommand cmd = new SqlCommand("APIServices_AuthenticateClient", conn))
						{
							cmd.CommandType = CommandType.StoredProcedure;
							cmd.Parameters.AddWithValue("@ClientId", credentials.Item1);
							cmd.Parameters.AddWithValue("@ClientSecret", credentials.Item2);
							cmd.Parameters.AddWithValue("@ServiceName", "SMS");

							// The procedure reports through four NVarChar(50) outputs, and only
							// the exact string "1" counts as true for the two flags.
							SqlParameter result = new SqlParameter("@CompanyId", SqlDbType.NVarChar, 50);
							result.Direction = ParameterDirection.Output;
							cmd.Parameters.Add(result);

							SqlParameter errMsg = new SqlParameter("@ErrorMessage", SqlDbType.NVarChar, 50);
							errMsg.Direction = ParameterDirection.Output;
							cmd.Parameters.Add(errMsg);

							SqlParameter authenticatedParam = new SqlParameter("@Authenticated", SqlDbType.NVarChar, 50);
							authenticatedParam.Direction = ParameterDirection.Output;
							cmd.Parameters.Add(authenticatedParam);

							SqlParameter serviceOkParam = new SqlParameter("@ServiceOk", SqlDbType.NVarChar, 50);
							serviceOkParam.Direction = ParameterDirection.Output;
							cmd.Parameters.Add(serviceOkParam);

							cmd.ExecuteNonQuery();


							authenticated = authenticatedParam.Value.ToString() == "1" ? true : false;
							serviceActivated = serviceOkParam.Value.ToString() == "1" ? true : false;
							authErrorMessage = errMsg.Value.ToString();
							companyId = result.Value.ToString();
						}

						// Authentication failure gives a 401. Valid credentials without the SMS
						// service enabled give a 403 with the procedure's error message in JSON.
						if (authenticated)
						{
							if (serviceActivated)
							{
								// Uses the gateway URL from settings, or a built-in default, and
								// authenticates outbound with Basic credentials from two other
								// settings.
								RestSharp.RestClient smsClient = new RestSharp.RestClient(System.Configuration.ConfigurationManager.AppSettings["46elksUrl"] ?? "https://api.46elks.com/a1/sms");

								RestSharp.RestRequest smsrequest = new RestSharp.RestRequest();
								smsrequest.Method = RestSharp.Method.Post;

								string auth_username = System.Configuration.ConfigurationManager.AppSettings["46elks_APIUserName"].ToString();
								string auth_password = System.Configuration.ConfigurationManager.AppSettings["46elks_APIPassword"].ToString();
								string auth_token = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(string.Format("{0}:{1}", auth_username, auth_password)));
								smsrequest.AddHeader("Authorization", auth_token); // For Auth header
								smsrequest.AddHeader("Content-Type", "application/x-www-form-urlencoded");
								smsrequest.AddParameter("from", From); // For Body parameter
								smsrequest.AddParameter("to", To);
								smsrequest.AddParameter("message", Message);
								// With Debug set, the gateway is asked for a dry run, so no real
								// message should be sent.
								if (Debug)
									smsrequest.AddParameter("dryrun", "yes");

								// Builds a text copy of the outbound request for logging, masking
								// any parameter named Authorization.
								string externalRequest = smsrequest.Method.ToString() + " " + smsClient.Options.BaseUrl.AbsoluteUri + "\n";
								foreach (var parameter in smsrequest.Parameters)
								{
									externalRequest += parameter.Name + ": " + (parameter.Name == "Authorization" ? "***" : parameter.Value.ToString()) + "\n";
								}
								if (smsrequest.Parameters != null)
								{
									externalRequest += smsrequest.Parameters?.ToString() + "\n";
								}

								var response = smsClient.Execute(smsrequest);
								// This text is set before the status is checked and is only used
								// in the success JSON.
								responseMessage = "SMS Sent to " + To;

								var json = new Newtonsoft.Json.Linq.JObject();
								// A non-OK gateway status becomes success false, with the
								// gateway's body appended to the message.
								if (response.StatusCode == System.Net.HttpStatusCode.OK)
								{
									json.Add("response", responseMessage);
									json.Add("success", true);
								}
								else
								{
									json.Add("response", "Failed sending with errormessage: \n" + response.Content.ToString());
									json.Add("success", false);
								}


								// Logging runs on the same open connection before the reply is
								// written. An exception here is caught below and turns the call
								// into a 400.
								using (SqlCommand cmd = new SqlCommand("APIServices_LogServiceCall", conn))
								{
									cmd.CommandType = CommandType.StoredProcedure;
									cmd.Parameters.AddWithValue("@CompanyId", companyId);
									cmd.Parameters.AddWithValue("@ServiceName", "SMS");
									cmd.Parameters.AddWithValue("@Request", requestMessage);
									cmd.Parameters.AddWithValue("@Response", json.ToString());
									cmd.Parameters.AddWithValue("@ExternalRequest", externalRequest.ToString());
									if (response != null && response.Content != null)
									{
										cmd.Parameters.AddWithValue("@ExternalResponse", response.Content.ToString());
									}
									// The status code and description are added only when a
									// response object exists, so the procedure must accept them as
									// optional.
									if (response != null && response.StatusCode != null)
									{
										cmd.Parameters.AddWithValue("@ExternalResponseStatusCode", response.StatusCode);
									}
									if (response != null && response.StatusCode != null)
									{
										cmd.Parameters.AddWithValue("@ExternalResponseStatusDescription", response.StatusDescription);
									}


									cmd.ExecuteNonQuery();
								}

								var ctx = WebOperationContext.Current;
								// A gateway failure is reported to the caller as 403, not as the
								// gateway's own status.
								if (response.StatusCode == System.Net.HttpStatusCode.OK)
								{
									ctx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.OK;
								}
								else
								{
									ctx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Forbidden;
								}
								return ctx.CreateTextResponse(json.ToString(), "application/json");
							}
							else
							{
								var json = new Newtonsoft.Json.Linq.JObject();
								json.Add("error", authErrorMessage);
								json.Add("success", false);

								var ctx = WebOperationContext.Current;
								ctx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Forbidden;
								return ctx.CreateTextResponse(json.ToString(), "application/json");
							}

						}
						else
						{
							throw new WebFaultException(HttpStatusCode.Unauthorized);
						}
					}
				}
				catch (WebFaultException)
				{
					// Rethrowing keeps the 401 thrown above from being turned into the generic 400
					// below.
					throw;
				}
				catch (Exception ex)
				{
					string errorMessage = ex.Message;
					// Other errors give a bare 400; the captured message is not returned to the
					// caller.
					throw new WebFaultException(HttpStatusCode.BadRequest);
				}
			}
			else
			{
				//Handle what happens if the Authorization header is not set...
				WebOperationContext.Current.OutgoingResponse.Headers.Add("WWW-Authenticate: Basic realm=\"SendSMS\"");
				// A missing header gives a 401 with a Basic challenge so that clients can retry
				// with credentials.
				throw new WebFaultException(HttpStatusCode.Unauthorized);
			}
		}


		/// <summary>
		/// Request body for ApiPrintStatus, deserialized from JSON and serialized back to JSON for
		/// the service log.
		/// </summary>
		public class ApiPrintJobStatus
		{
			public string InstanceId { get; set; }
			public string CompanyCode { get; set; }
			public string WarehouseId { get; set; }
			public string ClientId { get; set; }
			public string ServerHostName { get; set; }
			public string ServerDomain { get; set; }
			public string ServerIpAdress { get; set; }
			public string ClientIpAdress { get; set; }
			public string CompanyName { get; set; }
			public string OrgNr { get; set; }
			public PrintJobData PrintJob { get; set; }

		}

		/// <summary>
		/// Details of one print job nested in the status. FileData travels as a string inside the
		/// JSON.
		/// </summary>
		public class PrintJobData
		{
			public string PrinterNode { get; set; }
			public string UID { get; set; }
			public string Printer { get; set; }
			public string DocumentName { get; set; }
			public string FileName { get; set; }
			public bool Succeeded { get; set; }
			public string FileData { get; set; }
		}

		/// <summary>
		/// Checks Basic credentials for the ClientPrint service, logs the status, and replies with
		/// success true. Only the Authenticated flag is checked; the ServiceOk output is ignored.
		/// The outer catch also receives the faults thrown inside, so a missing header, bad
		/// credentials or any other error all end as a 400 JSON body carrying the exception
		/// message.
		/// </summary>
		[OperationContract]
		[WebInvoke(
		Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
		public Message ApiPrintStatus(ApiPrintJobStatus printJobStatus)
		{

			var json = new Newtonsoft.Json.Linq.JObject();
			json.Add("success", false);

			try
			{
				string authHeader = WebOperationContext.Current.IncomingRequest.Headers["Authorization"];

				if (authHeader != null && authHeader != string.Empty)
				{
					string[] authTokens = Encoding.ASCII.GetString(Convert.FromBase64String(authHeader.Substring(6))).Split(':');
					Tuple<string, string> credentials = new Tuple<string, string>(authTokens[0], authTokens[1]);

					// The call is logged under this fixed company id; the CompanyId output from
					// authentication is not read.
					string companyId = "0";

					string ip = System.Web.HttpContext.Current?.Request?.UserHostAddress;

					var request = System.Web.HttpContext.Current?.Request;
					string requestMessage = request.HttpMethod + " " + request.Path + "\n";
					requestMessage += "\n";

					foreach (var key in request.Headers.AllKeys)
					{
						requestMessage += key + ": " + (string.Equals(key, "Authorization", StringComparison.OrdinalIgnoreCase) ? "***" : (request.Headers[key] ?? "").ToString()) + "\n";
					}
					requestMessage += "\n";

					foreach (var key in request.QueryString.AllKeys)
					{
						requestMessage += key + ": " + (request.QueryString[key] ?? "").ToString() + "\n";
					}
					requestMessage += "\n";

					// The posted object is serialized again, so the log stores its JSON form and
					// not the raw body.
					var requestData = Newtonsoft.Json.JsonConvert.SerializeObject(printJobStatus);

					try
					{
						using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionStringServices"] ?? "Server=db.example;Database=Nortefen_Services;User Id=DB_USER;Password=DB_PASSWORD;"))
						{
							conn.Open();

							using (SqlCommand cmd = new SqlCommand("APIServices_AuthenticateClient", conn))
							{
								cmd.CommandType = CommandType.StoredProcedure;
								cmd.Parameters.AddWithValue("@ClientId", credentials.Item1);
								cmd.Parameters.AddWithValue("@ClientSecret", credentials.Item2);
								cmd.Parameters.AddWithValue("@ServiceName", "ClientPrint");
								cmd.Parameters.Add(new SqlParameter("@CompanyId", SqlDbType.NVarChar, 50) { Direction = ParameterDirection.Output });
								cmd.Parameters.Add(new SqlParameter("@ErrorMessage", SqlDbType.NVarChar, 50) { Direction = ParameterDirection.Output });
								SqlParameter authenticatedParam = new SqlParameter("@Authenticated", SqlDbType.NVarChar, 50) { Direction = ParameterDirection.Output };
								cmd.Parameters.Add(authenticatedParam);
								cmd.Parameters.Add(new SqlParameter("@ServiceOk", SqlDbType.NVarChar, 50) { Direction = ParameterDirection.Output });

								cmd.ExecuteNonQuery();

								if (authenticatedParam.Value.ToString() != "1")
									throw new WebFaultException(HttpStatusCode.Unauthorized);
							}

							// success is set before logging, so the logged response already shows
							// true.
							json["success"] = true;

							using (SqlCommand cmd = new SqlCommand("APIServices_LogServiceCall", conn))
							{
								cmd.CommandType = CommandType.StoredProcedure;
								cmd.Parameters.AddWithValue("@CompanyId", companyId);
								cmd.Parameters.AddWithValue("@ServiceName", "ClientPrint");
								cmd.Parameters.AddWithValue("@Request", requestMessage);
								cmd.Parameters.AddWithValue("@RequestData", requestData);
								cmd.Parameters.AddWithValue("@Response", json.ToString());

								cmd.ExecuteNonQuery();
							}

							var ctx = WebOperationContext.Current;
							ctx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.OK;
							return ctx.CreateTextResponse(json.ToString(), "application/json");
						}
					}
					catch (WebFaultException)
					{
						throw;
					}
					catch (Exception ex)
					{
						string errorMessage = ex.Message;
						throw new WebFaultException(HttpStatusCode.BadRequest);
					}
				}
				else
				{
					//Handle what happens if the Authorization header is not set...
					WebOperationContext.Current.OutgoingResponse.Headers.Add("WWW-Authenticate: Basic realm=\"SendSMS\"");
					throw new WebFaultException(HttpStatusCode.Unauthorized);
				}
			}
			catch (Exception ex)
			{
				// Adds the exception text beside success false. For WebFaultExceptions this is the
				// framework's message, not a custom one.
				json.Add("response", ex.Message);
				var ctx = WebOperationContext.Current;
				ctx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.BadRequest;
				return ctx.CreateTextResponse(json.ToString(), "application/json");
			}
		}


		[OperationContract]
		[WebInvoke(Method = "GET")]
		public Message GetExternalIP()
		{
			var json = new Newtonsoft.Json.Linq.JObject();
			json.Add("success", true);
			// Reads the caller's address from HttpContext.Current, which exists only when ASP.NET
			// compatibility is enabled for the host.
			json.Add("ip-address", System.Web.HttpContext.Current.Request.UserHostAddress);

			var ctx = WebOperationContext.Current;
			ctx.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.OK;
			return ctx.CreateTextResponse(json.ToString(), "application/json");
		}

		private string GetDirectoryName(string path)
		{
			// Returns the last backslash-separated segment, so forward-slash paths are returned
			// whole.
			return path.Split('\\').Last();
		}

		private void LogRequest(string request, string ip)
		{
			// Appends one line per call to Log.txt in the application root, using a local-time
			// timestamp, the caller IP and the raw request text.
			string path = System.IO.Path.Combine(System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath, "Log.txt");
            try
			{
				// Any write failure is swallowed so that logging never stops GetCarrierInfo from
				// answering.
				File.AppendAllText(path,  $"{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")} - {ip} - {request}{Environment.NewLine}");
			}
			catch
			{
				// Nothing to do - should not crash...
			}
		}
	}
}
