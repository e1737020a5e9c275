using System;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Snipper.Tests
{
	/// <summary>
	/// Points the device's "My Documents" value at a fresh folder of the tests' own, and starts
	/// each test with no settings file, so each test sees the program as newly installed; the stored folder comes back afterwards.
	/// </summary>
	public abstract class TestEnvironment : IDisposable
	{
		protected readonly string Documents;
		private readonly object storedDocuments;

		protected TestEnvironment()
		{
			Documents = Path.Combine(Path.GetTempPath(), "SnipperTests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Documents);
			using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Explorer\Shell Folders"))
			{
				storedDocuments = key.GetValue("My Documents");
				key.SetValue("My Documents", Documents);
			}
			File.Delete(Config.ConfigFile);
			Config.InitializeSystem();
		}

		public virtual void Dispose()
		{
			File.Delete(Config.ConfigFile);
			if (storedDocuments != null)
				using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Explorer\Shell Folders"))
					key.SetValue("My Documents", storedDocuments);
		}

		/// <summary>The article server's answer to a browser's GET of http://127.0.0.1:59500/ + path.</summary>
		protected static string Get(string path)
		{
			using (var client = new TcpClient("127.0.0.1", HttpServer.HttpServerPort))
			using (var stream = client.GetStream())
			{
				var request = System.Text.Encoding.ASCII.GetBytes("GET /" + path + " HTTP/1.1\r\nHost: 127.0.0.1\r\n\r\n");
				stream.Write(request, 0, request.Length);
				return new StreamReader(stream).ReadToEnd();
			}
		}

		/// <summary>
		/// Starts the main window, as the program starts, and follows an article link as a browser
		/// does; returns the Location of the server's 301 answer.
		/// </summary>
		protected static string ArticleLocation(string link)
		{
			var form = new frmSnipper();
			form.Show();
			try
			{
				var answer = Get(link.Substring(link.IndexOf("/np=") + 1));
				Assert.StartsWith("HTTP/1.1 301 Moved Permanently\r\n", answer);
				return Regex.Match(answer, "Location: (.*)\r\n").Groups[1].Value;
			}
			finally
			{
				form.Close();
			}
		}

		/// <summary>
		/// Builds a site's front page twice on one provider and formats two of its articles on that
		/// same provider: the page keeps its number of links (matched by link), and each article file
		/// holds group 1 of headline, read from its own page at articleUrl with the id for {0}.
		/// </summary>
		internal static void AssertOneProviderBuildsEachPageAfresh(INewsProvider provider, ProcessHTML.NewsProviders site, string frontPage,
			string link, string articleUrl, string headline, params string[] ids)
		{
			var parser = new ProcessHTML(site);
			provider.OnDataProcessed += () => { };
			parser.OnDataProcessed += () => { };
			provider.GetFrontPage(parser, false);
			var links = Regex.Matches(File.ReadAllText(frontPage), link).Count;
			provider.GetFrontPage(parser, false);
			Assert.Equal(links, Regex.Matches(File.ReadAllText(frontPage), link).Count);
			foreach (var id in ids)
			{
				var page = new System.Net.WebClient().DownloadString(string.Format(articleUrl, id));
				var file = Path.Combine(ProcessHTML.GetNewsProviderNewsDirectory(site), id + ".htm");
				provider.FormatNewsArticle(page, file, site, id);
				Assert.Contains(Regex.Match(page, headline).Groups[1].Value, File.ReadAllText(file));
			}
		}

		/// <summary>Sets a private field of the program, as its own menus and threads do.</summary>
		protected static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		/// <summary>Calls a private member of the program, as its own menus and threads do.</summary>
		protected static object Call(object target, string method, params object[] args)
		{
			try
			{
				return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}
	}
}
