/*
 * Checks the Jerusalem Post provider end to end. Every full-article link on the live front page is
 * rewritten to a local id that maps to the article's printer page. The sections, the spotlight
 * picture and the formatted and original article files are checked as well. The last test runs the
 * section search on a task with a deadline, so a search that never ends fails the test instead of
 * hanging it.
 */
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Snipper.Tests
{
	public class JPostTests : TestEnvironment
	{
		/// <summary>
		/// The site's markup uses uppercase tags, so the pattern matches uppercase A HREF; group 1
		/// is the local id.
		/// </summary>
		private const string Link = "<A HREF=\"http://127\\.0\\.0\\.1:59500/np=JPost&doctype=a&id=(\\d+)\">";

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void GetJerusalemPostWritesTheSectionsWithEachHeadlineLinkedToItsPrintPage(bool mainPicture)
		{
			new Config { DownloadJPostMainPicture = mainPicture }.SaveConfig();
			var newsFile = new object[] { "" };
			Call(new frmSnipper(), "GetJPostFrontPage", newsFile);
			Assert.Equal(Config.JPostFrontPageFile, newsFile[0]);
			var page = File.ReadAllText(Config.JPostFrontPageFile);

			var site = new WebClient().DownloadString("http://www.jpost.com/");
			// Group 1 is the path up to "JPArticle/", group 2 is "&cid=" with its number, and
			// group 3 is the headline text.
			var headlines = Regex.Matches(site, "<A HREF=\"(/servlet/Satellite\\?pagename=JPost/JPArticle/)ShowFull(&cid=\\d+)\">([^<]+)</A>");
			// The "[^<]" after the link counts only links followed directly by text, leaving out
			// links that wrap a picture.
			Assert.Equal(headlines.Count, Regex.Matches(page, Link + "[^<]").Count);
			foreach (Match headline in headlines)
			{
				var link = Regex.Match(page, Link + Regex.Escape(headline.Groups[3].Value) + "</A>");
				Assert.True(link.Success, headline.Groups[3].Value);
				// The printer page comes from putting "Printer" in place of "ShowFull", so
				// ".../JPArticle/ShowFull&cid=5" maps to ".../JPArticle/Printer&cid=5".
				Assert.Equal("http://www.jpost.com" + headline.Groups[1].Value + "Printer" + headline.Groups[2].Value,
					ProcessHTML.GetURLForLocalFile(ProcessHTML.NewsProviders.JPost, link.Groups[1].Value));
			}
			// Each section keeps its title and its rule's picture, stored locally, and loses the picture after its title.
			foreach (var section in new[] { "NATIONAL", "SECURITY-DIPLOMACY", "MIDDLE EAST", "BUSINESS NEWS" })
				Assert.Matches("<TD BGCOLOR=\"#333333\" height=\"2\"><IMG SRC=\"\\d+\\.gif\"[^>]*></TD></TR>\\s*<TR><TD CLASS=\"sectionHead\">" + section + "</TD></TR>", page);
			Assert.Contains("+ More general news", page);
			// The lead story stays a centred heading that links through the local server.
			Assert.Matches("<h3 align=\"center\">" + Link + "Cabinet approves", page);

			// The spotlight picture is downloaded and kept, with its caption's first line, only when the option is on.
			var picture = Regex.Match(page, "<IMG SRC=\"(\\d+\\.jpg)\" HEIGHT=\"150\" BORDER=\"0\"></A><BR><SPAN CLASS=\"caption\">Workers at the new Ashkelon plant.</span></td>");
			Assert.Equal(mainPicture, picture.Success);
			Assert.Equal(mainPicture, picture.Success && File.Exists(Path.Combine(Config.JPostNewsDirectory, picture.Groups[1].Value)));
		}

		[Fact]
		public void TheArticleServerAnswersAHeadlineLinkWithItsFormattedArticle()
		{
			var link = (string)Call(new JPost(), "GetJPostPrintURL", ProcessHTML.DocumentTypes.Article, "/servlet/Satellite?pagename=JPost/JPArticle/ShowFull&cid=1067300000122", "");
			// The stored file is named after the id taken from the link, as in "id=3" giving
			// "3.htm".
			var file = Path.Combine(Config.JPostNewsDirectory, link.Substring(link.IndexOf("id=") + 3) + ".htm");
			Assert.Equal("file://" + file, ArticleLocation(link));
			var article = File.ReadAllText(file);
			Assert.Contains("<P CLASS=\"printer_headline\"><h3 align=\"center\"><b><font color=\"#0000FF\">Allenby crossing extends its opening hours</b></h3></P>", article);
			Assert.Contains("until midnight on weekdays", article);
			// The formatted article must drop every image and the printer footer.
			Assert.DoesNotContain("<IMG", article);
			Assert.DoesNotContain("printer_footer", article);
			var original = File.ReadAllText(Path.ChangeExtension(file, null) + "_original.htm");
			Assert.Contains("until midnight on weekdays", original);
			// The unformatted copy keeps the text but has its scripts removed.
			Assert.DoesNotContain("<SCRIPT", original);
		}

		[Fact]
		public void OneJPostBuildsTheFrontPageTwiceAndFormatsEachArticleFromItsOwnPage()
		{
			AssertOneProviderBuildsEachPageAfresh(new JPost(), ProcessHTML.NewsProviders.JPost, Config.JPostFrontPageFile, Link,
				"http://www.jpost.com/servlet/Satellite?pagename=JPost/JPArticle/Printer&cid={0}", "printer_headline\">([^<]+)", "1067300000111", "1067300000122");
		}

		[Fact]
		public void ASectionIsFoundInAnyCaseAndANameOutsideEveryBlockIsPassedOver()
		{
			const string block = "<!--omkt--><TABLE><TR><TD CLASS=\"sectionHead\">National</TD></TR><TR><TD>Rail link to Eilat</TD></TR></TABLE><!--/omkt-->";
			// The block's title is "National" while the search asks for "NATIONAL", so this match
			// shows the search ignores case.
			Assert.Contains("Rail link to Eilat", (string)Call(new JPost(), "GetSection", block, "NATIONAL"));
			// The extra paragraph carries the section name outside every block; the call runs on a
			// task so a search that loops forever cannot block the test run.
			var section = System.Threading.Tasks.Task.Run(() => (string)Call(new JPost(), "GetSection", block + "<P><A HREF=\"/national\">National</A></P>", "NATIONAL"));
			// Wait returns false after 5000 ms, which fails the test with the message instead of
			// waiting forever.
			Assert.True(section.Wait(5000), "GetSection did not end");
			Assert.Contains("Rail link to Eilat", section.Result);
		}
	}
}
