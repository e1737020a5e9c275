/*
 * Checks that the MSNBC front page lists each section's headlines in order, each linked through
 * the local article server to its print URL. It checks that the main picture is kept only when
 * chosen, and that fetching again keeps the same ids. It also checks that the article server
 * answers a headline link with the formatted article. GetMSNBC is the shared step: it builds the
 * page and reads back a map from headline text to local id.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Snipper.Tests
{
	/// <summary>Options > Get MSNBC and its headline links, against the stand-in www.msnbc.msn.com.</summary>
	public class MSNBCTests : TestEnvironment
	{
		// One headline of each section of the stand-in front page, with its article.
		static readonly string[,] Headlines = {
			{ "5100101", "River towns brace as flood crest nears" }, { "5100103", "Forecasters expect a quieter storm season" },
			{ "5100105", "Volunteers restore century-old lighthouse" }, { "5100201", "State reopens bridge after repairs finish early" },
			{ "5100302", "Mortgage rates edge lower for third week" }, { "5100401", "Harbor City rallies late to win opener" },
			{ "5100502", "Clinics extend hours for flu shots" } };

		// Options > Get MSNBC as frmSnipper does it; returns the headline page's text and each headline's id.
		string GetMSNBC(frmSnipper form, out Dictionary<string, string> ids)
		{
			// The one-element array carries the path argument, and its first element is expected
			// to come back as the front page file.
			var args = new object[] { "" };
			Call(form, "GetMSNBCFrontPage", args);
			Assert.Equal(Config.MSNBCFrontPageFile, args[0]);
			string html = File.ReadAllText(Config.MSNBCFrontPageFile);
			ids = new Dictionary<string, string>();
			// A headline text that appears twice keeps the id of its last link, since later
			// entries overwrite earlier ones.
			foreach (Match m in Regex.Matches(html, "<a href=\"http://127\\.0\\.0\\.1:59500/np=MSNBC&doctype=a&id=(\\d+)\">([^<]+)</a>"))
				ids[m.Groups[2].Value] = m.Groups[1].Value;
			return html;
		}

		[Fact]
		public void GetMSNBCWritesEachSectionsHeadlinesLinkedToTheirPrintURLs()
		{
			string html = GetMSNBC(new frmSnipper(), out var ids);
			// Searching starts at the first headline, and each section must be found after the one
			// before it, so the order of sections is checked as well as their presence.
			int at = html.IndexOf("River towns");
			foreach (string section in new[] { "MORE TOP STORIES", "NEWS", "BUSINESS", "SPORTS", "HEALTH" })
				Assert.True((at = html.IndexOf(">" + section + "<", at)) > 0, section);
			// Thirteen distinct ids means no two different links were given the same id.
			Assert.Equal(13, new HashSet<string>(ids.Values).Count);
			for (int i = 0; i < Headlines.GetLength(0); i++)
				Assert.Equal("http://www.msnbc.msn.com/id/" + Headlines[i, 0] + "/print/1/displaymode/1098/",
					ProcessHTML.GetURLForLocalFile(ProcessHTML.NewsProviders.MSNBC, ids[Headlines[i, 1]]));
		}

		[Fact]
		public void MainPictureIsKeptOnlyWhenChosenAndGettingAgainKeepsTheIds()
		{
			// With the picture option at its default, no image map may appear in the page.
			Assert.DoesNotContain("usemap", GetMSNBC(new frmSnipper(), out var ids));
			new Config { DownloadMSNBCMainPicture = true }.SaveConfig();
			string html = GetMSNBC(new frmSnipper(), out var again);
			// The second fetch must give every headline the same id as the first, so links handed
			// out earlier still work.
			Assert.Equal(ids, again);
			Match picture = Regex.Match(html, "<img src=\"(\\d+\\.gif)\" height=\"180\" border=\"0\" usemap=\"#tsmMap\"");
			Assert.True(File.Exists(Path.Combine(Config.MSNBCNewsDirectory, picture.Groups[1].Value)));
			// The picture with its image map must come before the first headline.
			Assert.True(html.IndexOf("usemap") < html.IndexOf("River towns"));
		}

		[Fact]
		public void HeadlineLinkFromTheArticleServerGivesTheFormattedArticle()
		{
			var form = new frmSnipper();
			// Showing the form is what starts the article server, and closing it in finally stops
			// it even when a step fails.
			form.Show();
			string answer, id;
			try
			{
				GetMSNBC(form, out var ids);
				id = ids["State reopens bridge after repairs finish early"];
				answer = Get("np=MSNBC&doctype=a&id=" + id);
			}
			finally
			{
				form.Close();
			}
			string file = Path.Combine(Config.MSNBCNewsDirectory, id + ".htm");
			// The server answers with a permanent redirect to the stored formatted file, not with
			// the article body.
			Assert.StartsWith("HTTP/1.1 301 Moved Permanently\r\nLocation: file://" + file + "\r\n", answer);
			string article = File.ReadAllText(file), original = File.ReadAllText(Path.Combine(Config.MSNBCNewsDirectory, id + "_original.htm"));
			foreach (string page in new[] { article, original })
				Assert.Contains("The Elm Street bridge reopened to traffic on Monday", page);
			Assert.Contains("<h1>State reopens bridge after repairs finish early</h1>", article);
			Assert.Contains("<img src=\"msnbc.gif\"", article);
			// The formatted page carries a reload link for its own id.
			Assert.Contains("cmd=reload&id=" + id, article);
			Assert.DoesNotContain("<script", article);
			Assert.DoesNotContain("<img", original);
		}

		[Fact]
		public void OneMSNBCBuildsTheFrontPageTwiceAndFormatsEachArticleFromItsOwnPage()
		{
			// The link here is plain text rather than a capturing pattern, and the print URL keeps
			// "{0}" where each article's id goes.
			AssertOneProviderBuildsEachPageAfresh(new MSNBC(), ProcessHTML.NewsProviders.MSNBC, Config.MSNBCFrontPageFile, "np=MSNBC&doctype=a&id=",
				"http://www.msnbc.msn.com/id/{0}/print/1/displaymode/1098/", "(<h1>[^<]+</h1>)", "5100201", "5100302");
		}
	}
}
