/*
 * Reuses a service that already answers GetExternalIP; otherwise it runs start.sh from the folder
 * found by climbing up from the test binaries. It then polls about once a second until the service
 * answers. Tests share the Client and use Post and Text to build requests and read replies.
 * Journal reads log files under run in the same root. Dispose stops the script only if this
 * fixture launched it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Xunit;

namespace RalvoTo.Tests
{
	// Starts start.sh (the service behind nginx with its stand-ins) once for all tests, and stops it after them.
	public class ServiceFixture : IDisposable
	{
		/// <summary>
		/// The trailing slash matters: HttpClient joins relative URIs after the last slash, so
		/// "GetExternalIP" becomes …/RalvoTo.svc/GetExternalIP instead of replacing RalvoTo.svc.
		/// </summary>
		public const string Url = "http://127.0.0.1:8080/RalvoTo.svc/";
		public static readonly string Root = FindRoot();
		/// <summary>
		/// Stays null when a service was already answering, which tells Dispose to leave that
		/// service running.
		/// </summary>
		readonly Process start;

		public ServiceFixture()
		{
			if (Answers())
				return;
			start = Process.Start(new ProcessStartInfo("bash", "start.sh") { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
			// Empty handlers plus the Begin…ReadLine calls keep draining the redirected pipes, so
			// the script cannot stall on a full output buffer.
			start.OutputDataReceived += (s, e) => { };
			start.ErrorDataReceived += (s, e) => { };
			start.BeginOutputReadLine();
			start.BeginErrorReadLine();
			// Allows up to 180 tries, and each probe can itself wait up to 30 seconds. If the
			// service never answers, the constructor returns anyway, and the tests fail on their
			// own requests.
			for (int i = 0; i < 180 && !Answers(); i++)
			{
				if (start.HasExited)
					throw new InvalidOperationException("start.sh ended with " + start.ExitCode);
				Thread.Sleep(1000);
			}
		}

		public HttpClient Client { get; } = new HttpClient { BaseAddress = new Uri(Url), Timeout = TimeSpan.FromSeconds(60) };

		static string FindRoot()
		{
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(folder, "start.sh")))
				folder = Path.GetDirectoryName(folder.TrimEnd('/'));
			return folder;
		}

		static bool Answers()
		{
			try
			{
				using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
					return client.GetAsync(Url + "GetExternalIP").Result.IsSuccessStatusCode;
			}
			catch (AggregateException)
			{
				return false;
			}
		}

		/// <summary>
		/// The authorization text, such as "user:pass", is ASCII-encoded and Base64-encoded under
		/// the Basic scheme. When it is null, no header is sent.
		/// </summary>
		public HttpResponseMessage Post(string operation, string body, string contentType = "application/json", string authorization = null)
		{
			var request = new HttpRequestMessage(HttpMethod.Post, operation) { Content = new StringContent(body, Encoding.UTF8, contentType) };
			if (authorization != null)
				request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(authorization)));
			return Client.SendAsync(request).Result;
		}

		public static string Text(HttpResponseMessage response)
		{
			return response.Content.ReadAsStringAsync().Result;
		}

		// The lines of a stand-in's journal (sql-journal.log or carriers.log) that contain the text.
		public static string[] Journal(string file, string text)
		{
			// Matches are plain substrings, so a short text can match unrelated lines. A missing
			// file throws.
			return File.ReadAllLines(Path.Combine(Root, "run", file)).Where(l => l.Contains(text)).ToArray();
		}

		public void Dispose()
		{
			if (start == null)
				return;
			// The TERM signal goes only to the script's own process id. The fixture then waits up
			// to 30 seconds for it to end.
			Process.Start("kill", "-TERM " + start.Id).WaitForExit();
			start.WaitForExit(30000);
		}
	}

	/// <summary>
	/// Binds the name "Service" to ServiceFixture, so every class marked with that collection gets
	/// the same instance.
	/// </summary>
	[CollectionDefinition("Service")]
	public class ServiceCollection : ICollectionFixture<ServiceFixture>
	{
	}
}
