// Starts the stand-ins: the SQL Server stand-in on 127.0.0.1:14330 and the carrier stand-in on 127.0.0.1:8090.
// The one argument is the folder for their journals (sql-journal.log, carriers.log).
using Stubs;
using Stubs.Carriers;
using Stubs.SqlServer;

string runFolder = args.Length > 0 ? args[0] : ".";
Directory.CreateDirectory(runFolder);
var journal = new Journal(Path.Combine(runFolder, "sql-journal.log"));
var database = new Procedures(Path.Combine(AppContext.BaseDirectory, "SqlServer", "data.json"), journal);
var sqlServer = new TdsServer(database, 14330);
var carriers = new CarrierServer(Path.Combine(AppContext.BaseDirectory, "Carriers", "carriers.json"), new Journal(Path.Combine(runFolder, "carriers.log")), "http://127.0.0.1:8090/");
new Thread(sqlServer.Run) { IsBackground = true }.Start();
Console.WriteLine("SQL Server stand-in on 127.0.0.1:14330, carrier stand-in on 127.0.0.1:8090");
carriers.Run();

namespace Stubs
{
	// Appends one line a call to a file, begun anew at each start, so that a run can see what reached the stand-in.
	public class Journal
	{
		static readonly System.Text.Json.JsonSerializerOptions Options = new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly string path;
		readonly object gate = new object();

		public Journal(string path) { this.path = path; File.WriteAllText(path, ""); }

		public void Write(string what, object details)
		{
			lock (gate)
				File.AppendAllText(path, what + " " + System.Text.Json.JsonSerializer.Serialize(details, Options) + Environment.NewLine);
		}
	}
}
