/*
 * Starts the site for the test run and gives the tests a Browser that posts pages back the way a
 * user would. As the xUnit collection fixture, Site runs "bash start" from the nearest folder
 * above the test output that holds a start file. It polls the stylesheet once a second for up to
 * three minutes, and Dispose kills that process. Browser keeps one cookie session along with the
 * last page's URL and HTML, and Click rebuilds its form from that HTML, so Open must come first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Xunit;

namespace Welririx.Billing.Tests
{
	/// <summary>The site, started with the start script on a port of its own for the tests.</summary>
	public sealed class Site : IDisposable
	{
		/// <summary>
		/// The port of this root is passed to the start script through PORT.
		/// </summary>
		public static readonly Uri Root = new Uri("http://127.0.0.1:18080/");
		private readonly Process m_start;

		public Site()
		{
			// The loop below walks up from the test output folder to the first folder that
			// contains a file named start.
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(folder, "start"))) folder = Path.GetDirectoryName(folder);
			ProcessStartInfo info = new ProcessStartInfo("bash", "start") { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
			info.EnvironmentVariables["PORT"] = Root.Port.ToString();
			m_start = Process.Start(info);
			// Draining both redirected pipes keeps the child from blocking on a full pipe.
			m_start.BeginOutputReadLine();
			m_start.BeginErrorReadLine();
			using (HttpClient client = new HttpClient())
			{
				// A refused connection surfaces as an AggregateException through .Result and is
				// retried; the loop also stops early once the script exits.
				for (DateTime end = DateTime.Now.AddMinutes(3); DateTime.Now < end && !m_start.HasExited; Thread.Sleep(1000))
				{
					try { if (client.GetAsync(new Uri(Root, "Billing.css")).Result.IsSuccessStatusCode) return; }
					catch (AggregateException) { }
				}
			}
			// A constructor that throws leaves no fixture to dispose, so the process is stopped
			// here.
			Dispose();
			throw new InvalidOperationException("The site did not start.");
		}

		public void Dispose()
		{
			// Sends kill to the script's process, then waits up to 30 seconds for it to end.
			Process.Start("kill", m_start.Id.ToString()).WaitForExit();
			m_start.WaitForExit(30000);
		}
	}

	[CollectionDefinition("site")]
	public class SiteCollection : ICollectionFixture<Site> { }

	/// <summary>Opens pages with one session and posts their form back as a browser does on a click.</summary>
	public sealed class Browser
	{
		/// <summary>
		/// The cookie container carries the site's session across every request of this Browser.
		/// </summary>
		private readonly HttpClient m_client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
		/// <summary>
		/// Address of the last loaded page, against which relative URLs resolve; Open falls back to
		/// Root before anything has loaded.
		/// </summary>
		private Uri m_url;

		public string Html { get; private set; }

		public string Open(string url) { return Load(m_client.GetAsync(new Uri(m_url ?? Site.Root, url)).Result); }

		/// <param name="eventValue">The value of the clicked control's "__event" button.</param>
		/// <param name="fields">Fields changed before the click, as "name=value".</param>
		public string Click(string eventValue, params string[] fields)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (Match input in Regex.Matches(Html, "<input [^>]*>"))
			{
				// Radio buttons are posted only when checked, and every other input always posts
				// its value.
				if (!Regex.IsMatch(input.Value, "type=\"radio\"") || input.Value.Contains(" checked")) form[Attribute(input.Value, "name")] = Attribute(input.Value, "value");
			}
			foreach (Match select in Regex.Matches(Html, "<select name=\"([^\"]*)\".*?</select>", RegexOptions.Singleline))
			{
				// Each select posts the value of its option marked selected, or an empty string if
				// none is marked.
				form[select.Groups[1].Value] = Regex.Match(select.Value, "<option selected=\"selected\" value=\"([^\"]*)\"").Groups[1].Value;
			}
			// Given fields override the scraped values, for example
			// "RefundLookupApplet$ddStatus=SUBMITTED".
			foreach (string field in fields) form[field.Split('=')[0]] = field.Split('=')[1];
			form["__event"] = eventValue;
			// The form's action is HTML-decoded and resolved against the current page's address.
			Uri action = new Uri(m_url, HttpUtility.HtmlDecode(Attribute(Regex.Match(Html, "<form [^>]*>").Value, "action")));
			return Load(m_client.PostAsync(action, new FormUrlEncodedContent(form)).Result);
		}

		/// <summary>Follows the window that the page opens.</summary>
		public string OpenWindow() { return Open(Regex.Match(Html, @"window\.open\('([^']*)'").Groups[1].Value); }

		/// <summary>The texts of the grid's cells, a row a list.</summary>
		public List<List<string>> Grid(string id)
		{
			// The id only has to end with the given text, so prefixed ids of nested controls
			// match; the header row is skipped and any tags inside cells are stripped.
			string table = Regex.Match(Html, "<table class=\"grid\" id=\"[^\"]*" + id + "\".*?</table>").Value;
			return Regex.Matches(table, "<tr>(.*?)</tr>").Cast<Match>().Skip(1).Select(row =>
				Regex.Matches(row.Value, "<td[^>]*>(.*?)</td>").Cast<Match>().Select(cell => HttpUtility.HtmlDecode(Regex.Replace(cell.Groups[1].Value, "<[^>]*>", ""))).ToList()).ToList();
		}

		private static string Attribute(string tag, string name)
		{
			// The leading space keeps a name from matching the tail of a longer attribute name; a
			// missing attribute yields an empty string.
			return HttpUtility.HtmlDecode(Regex.Match(tag, " " + name + "=\"([^\"]*)\"").Groups[1].Value);
		}

		private string Load(HttpResponseMessage response)
		{
			// Any status other than OK fails the test; after redirects, RequestUri holds the final
			// page's address.
			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			m_url = response.RequestMessage.RequestUri;
			return Html = response.Content.ReadAsStringAsync().Result;
		}
	}
}
