/*
 * Checks that building the news site's front page rewrites every headline link on the live front
 * page into a local article-server link, and that each local id maps back to that article's print
 * page. It also checks the article server's answer for one headline, and that one provider
 * instance can build the page twice. The Theory runs once with the main-picture option off and
 * once with it on. Each run saves that option first, because the front-page builder reads the
 * stored settings.
 */
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Snipper.Tests
{
	public class CNNTests : TestEnvironment
	{
		/// <summary>
		/// Matches one rewritten headline link to the local article server; group 1 captures the
		/// numeric id that the server later maps back to a remote URL.
		/// </summary>
		private const string Link = "<a href=\"http://127\\.0\\.0\\.1:59500/np=CNN&doctype=a&id=(\\d+)\">";

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void GetCNNWritesTheSectionsWithEachHeadlineLinkedToItsPrintPage(bool mainPicture)
		{
			new Config { DownloadCNNMainPicture = mainPicture }.SaveConfig();
			// The one-element array carries the method's path argument, and the test expects its
			// first element to be set to the front page file afterwards.
			var newsFile = new object[] { "" };
			Call(new frmSnipper(), "GetCNNFrontPage", newsFile);
			Assert.Equal(Config.CNNFrontPageFile, newsFile[0]);
			var page = File.ReadAllText(Config.CNNFrontPageFile);

			var site = new WebClient().DownloadString("http://www.cnn.com/");
			var headlines = Regex.Matches(site, "<a href=\"([^\"]+)\">([^<]+)</a>");
			// Equal counts mean every headline link on the site becomes exactly one local link,
			// with none dropped or doubled.
			Assert.Equal(headlines.Count, Regex.Matches(page, Link).Count);
			foreach (Match headline in headlines)
			{
				// Appending the escaped headline text and the closing tag finds the local link
				// whose text is exactly this headline, so its id group belongs to the right story.
				var link = Regex.Match(page, Link + Regex.Escape(headline.Groups[2].Value) + "</a>");
				Assert.True(link.Success, headline.Groups[2].Value);
				// Site-relative hrefs such as "/a/index.html" get the site's origin put in front;
				// absolute hrefs are used as they are.
				var url = (headline.Groups[1].Value.StartsWith("/") ? "http://www.cnn.com" : "") + headline.Groups[1].Value;
				// The trailing "&" requires the article URL to end the url parameter, with more
				// parameters following it.
				Assert.StartsWith("http://cnn.worldnews.printthis.clickability.com/pt/printThis?clickMap=printThis&fb=Y&url=" + url + "&",
					ProcessHTML.GetURLForLocalFile(ProcessHTML.NewsProviders.CNN, link.Groups[1].Value));
			}
			// The section headers lose their size, and the More Top Stories block keeps its whole closing tag.
			foreach (var section in new[] { "us.gif\" alt=\"U.S.", "world.gif\" alt=\"WORLD", "sports.gif\" alt=\"SPORTS", "business.gif\" alt=\"BUSINESS" })
				Assert.Contains("<img src=\"" + section + "\" border=\"0\">", page);
			// Equal opening and closing div counts show that no block lost its closing tag in the
			// rewrite.
			Assert.Equal(Regex.Matches(page, "<div").Count, Regex.Matches(page, "</div>").Count);
			Assert.Contains("src=\"MoreTopStories.gif\"", page);

			// The top story's picture is downloaded and kept only when the option is on.
			var picture = Regex.Match(page, "<img src=\"(\\d+\\.jpg)\"");
			Assert.Equal(mainPicture, picture.Success);
			// The picture must also be stored in the news folder under the same numeric name, not
			// just referenced.
			Assert.Equal(mainPicture, picture.Success && File.Exists(Path.Combine(Config.CNNNewsDirectory, picture.Groups[1].Value)));
		}

		[Fact]
		public void TheArticleServerAnswersAHeadlineLinkWithItsFormattedArticle()
		{
			var link = (string)Call(new CNN(), "GetCNNPrintURL", ProcessHTML.DocumentTypes.Article, "/2004/US/03/05/school.levy/index.html", "");
			// The id after "id=" names the stored article, so a link ending in "id=7" expects
			// "7.htm" in the news folder.
			var file = Path.Combine(Config.CNNNewsDirectory, link.Substring(link.IndexOf("id=") + 3) + ".htm");
			Assert.Equal("file://" + file, ArticleLocation(link));
			var article = File.ReadAllText(file);
			Assert.Contains("<h1>Voters back school levy in close count</h1>", article);
			Assert.Contains("the county board said Friday after a recount.", article);
			Assert.Contains("<img border=\"0\" src=\"CNN.jpg\"", article);
			Assert.DoesNotContain("Find this article at", article);
			// ChangeExtension with null strips ".htm", so "7.htm" becomes "7" and the unformatted
			// copy is "7_original.htm".
			Assert.Contains("county board said Friday", File.ReadAllText(Path.ChangeExtension(file, null) + "_original.htm"));
		}

		[Fact]
		public void OneCNNBuildsTheFrontPageTwiceAndFormatsEachArticleFromItsOwnPage()
		{
			AssertOneProviderBuildsEachPageAfresh(new CNN(), ProcessHTML.NewsProviders.CNN, Config.CNNFrontPageFile, Link,
				"http://cnn.worldnews.printthis.clickability.com/pt/printThis?url=/{0}/index.html", "(<h1>[^<]+</h1>)", "school.levy", "flu.season");
		}
	}
}
