using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;

namespace PathTrackingControlLib.Tests;

// Serves example/ with example/start.sh for the tests, as its users run it, and stops it after.
public sealed class ExampleSite : IDisposable
	{
	public static readonly string ExampleFolder = Path.Combine(SourceFolder(), "..", "example");
	public const string Root = "http://127.0.0.1:8080/";

	private readonly Process process;

	public ExampleSite()
		{
		this.process = Process.Start(new ProcessStartInfo("bash", Path.Combine(ExampleFolder, "start.sh")))!;
		using HttpClient client = new HttpClient();
		// Polls for up to 240 × 500 ms, about two minutes, while start.sh brings the site up; the
		// first success ends the constructor.
		for (int tries = 0; ; tries++)
			{
			try
				{
				client.GetAsync(Root + "Default.aspx").Result.EnsureSuccessStatusCode();
				return;
				}
			catch (Exception) when (tries < 240)
				{
				Thread.Sleep(500);
				}
			catch (Exception)
				{
				// A constructor that throws hands no object back, so nothing else could dispose
				// it; kill the server here before rethrowing.
				this.Dispose();
				throw;
				}
			}
		}

	// A visitor: keeps the session cookie and sends the page it comes from as the Referer, as a browser does.
	public sealed class Visitor
		{
		private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
		private string? current;

		public string Visit(string page, string? referer = null)
			{
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, Root + page);
			// An explicit referer overrides the page this visitor last fetched.
			referer ??= this.current;
			if (referer != null)
				request.Headers.Referrer = new Uri(Root + referer);
			HttpResponseMessage response = this.client.Send(request);
			response.EnsureSuccessStatusCode();
			// Set only after a success status, so a failed visit leaves the previous page as the
			// next Referer.
			this.current = page;
			return response.Content.ReadAsStringAsync().Result;
			}
		}

	public void Dispose()
		{
		Process.Start("kill", this.process.Id.ToString())!.WaitForExit(); // a TERM, as start.sh expects
		// The first wait is for kill itself; this one waits for start.sh to exit.
		this.process.WaitForExit();
		}

	/// <summary>
	/// CallerFilePath is fixed at compile time, so ExampleFolder is found next to tests/ whatever
	/// the working folder is.
	/// </summary>
	private static string SourceFolder([CallerFilePath] string path = "")
		{
		return Path.GetDirectoryName(path)!;
		}
	}
