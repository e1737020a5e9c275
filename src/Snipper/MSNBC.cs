/*
 * Builds a local, offline copy of a news site's front page and of the articles it links to.
 * GetFrontPage downloads the page and hands it to ParseHTML, which cuts it into NewsSection
 * objects in the shared newsSections list: an optional main picture, the top stories, then a fixed
 * series of named sections. While parsing, links are rewritten to local-server URLs and graphics
 * are downloaded. CreateHTMLHeadlines stacks the sections into one page that is saved to disk, and
 * HttpServer may then fetch the linked articles, each of which FormatNewsArticle saves as a
 * formatted and an "_original" copy. Progress goes out through OnDataProcessed and
 * OnArticleDownload, and Cancel sets a flag that parsing checks between sections.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace Snipper
{
	public class MSNBC : INewsProvider, IGui
	{
		// Section titles to their category numbers, filled by HttpServer.DownloadArticles.
		public static Hashtable TopLevelTitles;
		#region event OnDataProcessed
		/// <summary>
		/// Raised directly, with no null check, by the parsing helpers and CreateHTMLHeadlines, so
		/// a subscriber must be attached before GetFrontPage or FormatNewsArticle runs; in helpers
		/// whose catch swallows exceptions, a missing subscriber just ends that helper early.
		/// </summary>
		private OnDataProcessedEvent onDataProcessed;

		public event OnDataProcessedEvent OnDataProcessed
		{
			add
			{
				onDataProcessed += value;
			}
			remove
			{
				onDataProcessed -= value;
			}
		}
		#endregion

		#region event OnArticleDownload
		/// <summary>
		/// Raised through OnArticleDownloaded, which also serves as the handler this class attaches
		/// to HttpServer's own article event, so the server's progress is relayed to this class's
		/// subscribers.
		/// </summary>
		private OnArticleDownloadEvent onArticleDownload;

		public event OnArticleDownloadEvent OnArticleDownload
		{
			add
			{
				onArticleDownload += value;
			}
			remove
			{
				onArticleDownload -= value;
			}
		}
		#endregion

		/// <summary>
		/// Shared by every helper that downloads graphics, stores files or extracts tables;
		/// GetFrontPage takes the caller's instance, and FormatNewsArticle creates a new one for
		/// each article.
		/// </summary>
		private ProcessHTML parser;
		/// <summary>
		/// One list reused for every parse: ParseHTML and FormatNewsArticle clear it, the section
		/// helpers add to it in their finally blocks, and ParseHTML returns this same list object.
		/// </summary>
		private ArrayList newsSections = new ArrayList();
		/// <summary>
		/// When set, ReplaceURLs records each link under its section name, and GetFrontPage goes on
		/// to download the articles after saving the front page.
		/// </summary>
		private bool downloadArticles = false;
		/// <summary>
		/// Cleared at the start of GetFrontPage and set by Cancel; ParseHTML checks it before each
		/// section and returns whatever has been collected so far.
		/// </summary>
		private bool cancel = false;
		/// <summary>
		/// Created only when articles are downloaded, so Cancel forwards to it only once article
		/// download has begun.
		/// </summary>
		private HttpServer httpServer = null;

		#region Cancel
		/// <summary>
		/// Sets the flag first so parsing stops at its next check, then stops any article download
		/// already running.
		/// </summary>
		public void Cancel() 
		{
			cancel = true;

			if (httpServer != null)
			{
				httpServer.Cancel();
			}
		}
		#endregion

		#region OnWebPageDownloaded
		/// <summary>
		/// Public callback that simply raises OnDataProcessed.
		/// </summary>
		public void OnWebPageDownloaded()
		{
			onDataProcessed();
		}
		#endregion
			
		#region OnArticleDownloaded
		/// <summary>
		/// Relays the article count and the starting flag unchanged to OnArticleDownload
		/// subscribers.
		/// </summary>
		public void OnArticleDownloaded(int maxArticles, bool starting)
		{
			onArticleDownload(maxArticles, starting);
		}
		#endregion

		#region FormatNewsArticle
		/// <summary>
		/// Saves two pages for one article: first an "_original" copy without links or graphics,
		/// then the formatted page at the given path with a link back to that copy. Exceptions are
		/// rethrown, so a failed store reaches the caller.
		/// </summary>
		public void FormatNewsArticle
			(string originalHtml, string file, 
			ProcessHTML.NewsProviders newsProviderType,
			string docID)
		{
			StringBuilder unformattedArticle = new StringBuilder();

			try
			{
				// Turns the string back into its code page 1252 bytes and reads those bytes as
				// UTF-8, so UTF-8 text that was read one byte per character is rebuilt as proper
				// characters.
				byte[] buffer = Encoding.GetEncoding(1252).GetBytes(originalHtml);
				string html = Encoding.UTF8.GetString(buffer, 0, buffer.Length);

				parser = new ProcessHTML(ProcessHTML.NewsProviders.MSNBC);
				newsSections.Clear();
				ExtractArticleFromPrintVersion(html);

				//
				// store unformatted article
				//
				NewsSection ns = (NewsSection) newsSections[0];
				// Index 0 always exists here, because the list was just cleared and
				// ExtractArticleFromPrintVersion adds its section in a finally block even when
				// extraction fails.
				string unformattedArticleHTML = 
					CreateFormattedArticle(ns.UnformattedArticle, "", newsProviderType, docID);
				// Example: for a path ending in "news/123.htm" the copy is named
				// "123_original.htm" and stored in the same directory, so the bare file name is
				// enough as the relative link used below.
				string file2 =
					Path.GetFileNameWithoutExtension(file)
					+ "_original"
					+ Path.GetExtension(file);
				string unformattedArticlePath =
					Path.Combine(Path.GetDirectoryName(file), file2);
				parser.StoreNewsFile(unformattedArticleHTML,
					unformattedArticlePath);

				//
				// store formatted article
				//
				string formattedArticleHTML = 
					CreateFormattedArticle(
						ns.HTML, file2, newsProviderType, docID);
				// The formatted page is written after the copy, and it receives the copy's file
				// name as its link target.
				parser.StoreNewsFile(formattedArticleHTML,
					file);
			}
			catch (System.Exception exc)
			{
				// Keeps the message for inspection; the bare throw rethrows the original exception
				// with its stack trace intact.
				string s = exc.Message;
				throw;
			}
		}
		#endregion

		#region CreateFormattedArticle
		/// <summary>
		/// Appends the page-closing footer and body/html end tags to the article text. With an
		/// empty link, as for the "_original" copy, the horizontal rule and both links are left
		/// out.
		/// </summary>
		private string CreateFormattedArticle
			(string article, string linkToUnformattedArticle,
			ProcessHTML.NewsProviders newsProviderType, string docID)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(article + "\r\n");
			if (linkToUnformattedArticle.Length > 0)
			{
				sb.Append(@"         <p></p><p></p><p></p><hr>" + "\r\n");
				sb.Append(@"<a href=""" + linkToUnformattedArticle
					+ @""">click here</a> to view the original " + 
					"article without graphics.<br>\r\n");
				// The reload link comes from HttpServer, built from the provider type and document
				// id, so it points at the local server rather than at a file.
				sb.Append(@"<a href=""" 
					+ HttpServer.CreateURLForArticleReload(newsProviderType, docID)
					+ @""">click here</a> to reload the article." + 
					"<p></p><p></p>\r\n");
			}
			// The year is read from the clock when the page is built.
			sb.Append(@"<p><i>This page was created using Snipper 1.1. © "
						+ DateTime.Now.Year.ToString() +
						@" <a href=""mailto:author@mail.example""><u>Jane " + 
						"Doe</u></a></i>\r\n</p>" + "<p></p>\r\n" + 
						"  </body>\r\n</html>\r\n");

			return sb.ToString();
		}
		#endregion

		#region ExtractArticleFromPrintVersion
		/// <summary>
		/// Fills a single NewsSection from an article's printable page: UnformattedArticle gets a
		/// stripped copy, HTML gets the page with its first script block removed and the banner
		/// image pointed at a local file.
		/// </summary>
		private void ExtractArticleFromPrintVersion(string html)
		{
			NewsSection newsSection = new NewsSection();
			try
			{
				// The plain copy is taken before the script removal below; RemoveAllExternalLinks
				// strips its graphics, links and scripts.
				newsSection.UnformattedArticle = parser.RemoveAllExternalLinks(html);


				// Only the first script block is removed. Example: "<script" at 10 and "</script>"
				// at 40 gives Remove(10, 39), which deletes characters 10 through 48 and so
				// includes the 9-character end tag.
				int indexScriptTag = html.IndexOf("<script");
				if (indexScriptTag >= 0)
				{
					int indexEndScriptTag = html.IndexOf("</script>", indexScriptTag);
					if (indexEndScriptTag >= 0)
					{
						html = html.Remove
							(indexScriptTag, indexEndScriptTag - indexScriptTag + 9);
					}
				}

				// Points the banner at the local "msnbc.gif", the same file name the front page
				// header uses.
				html = html.Replace("/images/MSNBC/msnbc_ban.gif", "msnbc.gif");
	
				newsSection.HTML = html;


			}
			catch (System.Exception exc)
			{
				string s = exc.Message;
			}
			finally
			{
				// Runs on success or failure, so exactly one section is added per call; after a
				// failure its HTML may be unset.
				newsSections.Add(newsSection);
			}
		}
		#endregion

		#region GetFrontPage
		/// <summary>
		/// Returns the path of the saved front page, or "" when cancelled during parsing. A
		/// download that comes back empty throws WebException, and every exception is rethrown to
		/// the caller.
		/// </summary>
		public string GetFrontPage(ProcessHTML parser, bool downloadArticles)
		{
			try
			{
				cancel = false;

				// This local shadows the field, but it is assigned the list that ParseHTML
				// returns, which is the field's own list object.
				ArrayList newsSections = new ArrayList();
				string allHTML = "";
				string formattedHTML = "";
				this.parser = parser;

				Web web = new Web();
	
				this.downloadArticles = downloadArticles;

				string contentType = null;
				web.GetURLContent(
					"http://www.msnbc.msn.com/",
					out allHTML,
					out contentType);
				// An empty answer means the page could not be downloaded.
				if (allHTML.Length == 0)
					throw new System.Net.WebException("The page http://www.msnbc.msn.com/ could not be downloaded.");
				// ParseHTML needs this.parser, which is why the parser is assigned above before
				// parsing starts.
				newsSections = ParseHTML(allHTML);
				if (cancel) 
				{
					return "";
				}

				// create the top html document
				formattedHTML = CreateHTMLHeadlines(newsSections, "MSNBC");

				string file = Config.MSNBCFrontPageFile;
				// Same 1252-to-UTF-8 reinterpretation as in FormatNewsArticle, applied to the
				// whole assembled page, whose meta tag declares utf-8.
				byte[] buffer = Encoding.GetEncoding(1252).GetBytes(formattedHTML);
				formattedHTML = Encoding.UTF8.GetString(buffer, 0, buffer.Length);
				parser.StoreNewsFile(formattedHTML, file);

				// Copies the files from the source directory into the news directory after the
				// page is stored.
				parser.CopySupportingFiles
					(Config.MSNBCSourceDirectory, Config.MSNBCNewsDirectory);


				if (this.downloadArticles)
				{
					httpServer = new HttpServer();
					httpServer.OnArticleDownload += new OnArticleDownloadEvent(OnArticleDownloaded);
					// The first call, with true, returns the number that is reported as
					// maxArticles with starting set; the second call, with false, performs the run
					// that Cancel can interrupt through httpServer.
					int maxArticles 
						= httpServer.DownloadArticles(ProcessHTML.NewsProviders.MSNBC, true);
					OnArticleDownloaded(maxArticles, true);
					httpServer.DownloadArticles(ProcessHTML.NewsProviders.MSNBC, false);
				}


				return file;
			}
			catch (System.Exception exc)
			{
				string s = exc.Message;
				throw;
			}
		}
		#endregion

		#region CreateHTMLHeadlines
		/// <summary>
		/// Builds the whole front page as one table: a header row with the logo and the current
		/// time, then one row per section followed by a one-pixel spacer row, then a footer row.
		/// OnDataProcessed is raised once per section.
		/// </summary>
		private string CreateHTMLHeadlines(ArrayList newsSections, string title)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(
				@"<html>" + "\r\n" +
				@"  <head>" + "\r\n" +
				@"    <meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8"">" + "\r\n" +
				@"    <meta http-equiv=""Content-Language"" content=""en-us"">" + "\r\n" +
				@"    <title>" + title + @"</title>" + "\r\n" +
				@"  </head>" + "\r\n" +
				@"  <body>" + "\r\n" +
				@"    <table border=""0"" width=""100%"" cellspacing=""0"" cellpadding=""2"" style=""font-family: Arial; font-size: 10pt"">" + "\r\n" +
				@"      <tr>" + "\r\n" +
				@"        <td valign=""bottom""><img border=""0"" src=""msnbc.gif"" " +
				@"align=""bottom""><b><font color=""#808080"" face=""Arial"" " + 
				@"size=""1"">&nbsp; " + DateTime.Now.ToString("MMM d, yyyy hh:mm tt")
				+ @"</font></b></td>" + "\r\n" +
				@"      </tr>" + "\r\n");

			for (int i = 0; i < newsSections.Count; i++)
			{
				NewsSection newsSection = (NewsSection) newsSections[i];

				sb.Append(@"      <tr>" + "\r\n");
				// Section HTML that already begins with a cell ("<td", in any case) goes straight
				// into the row; anything else is wrapped in its own td so the row stays valid.
				if (!newsSection.HTML.ToLower().StartsWith("<td"))
				{
					sb.Append(@"      <td>" + "\r\n");
				}
				sb.Append(newsSection.HTML + "\r\n");
				if (!newsSection.HTML.ToLower().StartsWith("<td"))
				{
					sb.Append(@"      </td>" + "\r\n");
				}
				sb.Append(@"      </tr>" + "\r\n");
				sb.Append(@"      <tr><td width=""100%"" height=""1"" ><font size=""2"">&nbsp;</font></td></tr>" + "\r\n");
				onDataProcessed();
			}

			sb.Append(
				@"      <tr>" + "\r\n" +
				@"        <td style=""font-family: Arial; font-size: 10pt"">" + 
				@"Â© " + 
				DateTime.Now.Year.ToString() + 
				@" MSNBC.com All rights reserved." + "\r\n" +
				@"<p>" + "\r\n" +
				@"This page was created using Snipper 1.1. " + "\r\n" +
				@"Â© " + DateTime.Now.Year.ToString() +
				@" <a href=""mailto:author@mail.example""><u>Jane Doe</u></a>" + "\r\n" +
				@"</p><p></p>" + "\r\n" +
				@"        </td>" + "\r\n" +
				@"      </tr>" + "\r\n" +
				@"    </table>" + "\r\n" +
				@"  </body>" + "\r\n" +
				@"</html>" + "\r\n" );

			string strHTML = sb.ToString();

			// Removes that exact inline white-background style wherever it occurs in the copied
			// section markup.
			strHTML = strHTML.Replace(@"style=""background-color:#fff;""", "");


			return strHTML;
		}
		#endregion

		#region ParseHTML
		/// <summary>
		/// Clears and refills the shared list in a fixed order, with a cancel check before each
		/// step, so a cancelled parse returns the sections built so far. Config is reloaded on
		/// every call to read the main-picture setting.
		/// </summary>
		public ArrayList ParseHTML(string html)
		{
			NewsSection newsSection = new NewsSection();
			newsSections.Clear();

			Config config = new Config();
			config.LoadConfigSettings();

			if (config.DownloadMSNBCMainPicture==true)
			{
				try
				{
					if (cancel) 
					{	
						return newsSections;
					}
					newsSection = new NewsSection();
					newsSection.Name = "Top News";
					newsSection.HTML = GetMainPicture(html);
					ReplaceURLs(ref newsSection);
					AddDomainToGraphics(ref newsSection);
					parser.DownloadGraphics(ref newsSection);
				}
				
				catch (System.Exception exc)
				{
					string s = exc.Message;
				}
				finally
				{
					// The finally block adds the picture section even if a step above throws, so
					// the list can hold a section whose HTML is partly processed.
					newsSections.Add(newsSection);
				}
			}


			try
			{
				if (cancel) 
				{	
					return newsSections;
				}
				newsSection = new NewsSection();
				newsSection.Name = "Top News";
				newsSection.HTML = GetTopNews(html);
				
				// Each of these three appends its own heading and table, or nothing if its title
				// is not found, so the top-stories section can grow from zero to three extra
				// blocks.
				newsSection.HTML = 
					newsSection.HTML 
					+ "\r\n" +
					GetNonStandardNewsSection(html, "MORE TOP STORIES") +
					GetNonStandardNewsSection(html, "OTHER TOP STORIES") + 
					GetNonStandardNewsSection(html, "INSIDE MSNBC.COM");


				// Table widths are removed before links are rewritten and graphics downloaded, the
				// same order used for the main picture except that AddDomainToGraphics runs after
				// ReplaceURLs.
				RemoveAttributeFromHTML(ref newsSection, "table", "width");
				ReplaceURLs(ref newsSection);
				AddDomainToGraphics(ref  newsSection);
				parser.DownloadGraphics(ref newsSection);
			}
			catch (System.Exception exc)
			{
				string s = exc.Message;
			}
			finally
			{
				newsSections.Add(newsSection);
			}

			if (cancel) 
			{	
				return newsSections;
			}
			GetNewsSection(html, "NEWS");

			if (cancel) 
			{	
				return newsSections;
			}
			GetNewsSection(html, "BUSINESS");

			if (cancel) 
			{	
				return newsSections;
			}
			GetNewsSection(html, "SPORTS");

			if (cancel) 
			{	
				return newsSections;
			}
			GetNewsSection(html, "ENTERTAINMENT");

			if (cancel) 
			{	
				return newsSections;
			}
			GetNewsSection(html, "TECH AND SCIENCE");

			if (cancel) 
			{	
				return newsSections;
			}
			GetNewsSection(html, "HEALTH");

			if (cancel) 
			{	
				return newsSections;
			}
			GetNewsSection(html, "TV NEWS");

			if (cancel) 
			{	
				return newsSections;
			}
			GetNewsSection(html, "TRAVEL");

			if (cancel) 
			{	
				return newsSections;
			}
			GetNewsSection(html, "OPINIONS");

			if (cancel) 
			{	
				return newsSections;
			}

			return newsSections;
	}
		#endregion

		#region GetNonStandardNewsSection
		/// <summary>
		/// Finds a block headed by the title text immediately followed by "&lt;/div", takes the
		/// next table after it through parser.GetTable, and puts a small red heading above it.
		/// Returns "" when the title is missing or anything throws.
		/// </summary>
		private string GetNonStandardNewsSection(string html, string title)
		{
			try
			{
				string strHTML = "";
				int indexMST = html.IndexOf(title + "</div");
				if (indexMST >= 0)
				{
					// The lower-cased copy keeps the same length as the original, so the index
					// found in it can be used on the original html.
					int indexTableStart = html.ToLower().IndexOf("<table", indexMST);
					if (indexMST >= 0)
					{
						strHTML = 
							"<p><b><font face=\"Tahoma\" color=\"#CC0000\" size=\"1\">"
							+ title + 
							"</font></b><br>\r\n" + 
							parser.GetTable(html, indexTableStart)
							+ "<p>\r\n";
					}
				}
				return strHTML;
			}
			catch (System.Exception exc)
			{
				string s = exc.Message;
				return "";
			}
		}
		#endregion

		#region GetTopNews
		/// <summary>
		/// Cuts the top-stories markup from the first small (or, failing that, large) reverse
		/// headline span through the closing tag of the last bold list span, and returns "" if any
		/// marker is missing.
		/// </summary>
		private string GetTopNews(string html)
		{
			try
			{
				int indexTopNews = 
					html.IndexOf(@"<span class=""tsmHeadlineSmallReverse"">");
				if (indexTopNews < 0)
				{
					indexTopNews = 
						html.IndexOf(@"<span class=""tsmHeadlineLargeReverse"">");
					if (indexTopNews < 0)
					{
						return "";
					}
				}

				int indexEndTopNews = 
					html.LastIndexOf(@"<span class=""tsmHeadlineList1ReverseBold"">");
				if (indexEndTopNews < 0) 
				{
					return "";
				}
				indexEndTopNews = html.IndexOf("</span>", indexEndTopNews);
				if (indexEndTopNews < 0)
				{
					return "";
				}

				// The +7 is the length of "</span>", so the closing tag is included in the cut.
				string topNews = 
					html.Substring(indexTopNews, 
						indexEndTopNews - indexTopNews + 7);
				topNews = "<table>\r\n" + 
					topNews.Replace("Â", "") 
					+ "</table>\r\n";
				
				topNews = topNews.Replace("â€¢", "â€¢&nbsp;");
				topNews = topNews.Replace("|", " |");

				// Only the first "<br>" becomes "<p>"; +4 skips the four characters of the
				// replaced tag.
				int indexBR = topNews.IndexOf("<br>");
				if (indexBR >= 0)
				{
					topNews =
						topNews.Substring(0, indexBR)
						+ "<p>" + topNews.Substring(indexBR + 4);
				}

				// After "<h3>" is inserted, the first "</span>" found is the one that closes the
				// first span, so "</h3>" goes right after it and only the lead headline is made a
				// heading.
				int indexFirstSpanTag = topNews.IndexOf("<span");
				if (indexFirstSpanTag >= 0)
				{
					topNews = topNews.Insert(indexFirstSpanTag , "<h3>");
					int indexLastSpanTag = topNews.IndexOf("</span>");
					topNews = topNews.Insert(indexLastSpanTag + 7, "</h3>");
				}

				return topNews;
			}
			catch (System.Exception exc)
			{
				string s = exc.Message;
				return "";
			}
		}
		#endregion

		#region GetMainPicture
		/// <summary>
		/// Builds a one-cell table holding the image map found before the main image, the tag just
		/// before the image, and the image tag itself. Returns "" if the marker class, the image or
		/// its closing "&gt;" cannot be found.
		/// </summary>
		private string GetMainPicture(string html)
		{
			try
			{
				string mapTag = "";
				string imgTag = "";

				int indexTSM = html.IndexOf(@"class=""tsm""");
				if (indexTSM < 0)
				{
					indexTSM = html.IndexOf(@"class=""tsmLinkList""");
					if (indexTSM < 0)
					{
						return "";
					}
				}

				int indexImg = html.IndexOf(@"<img ", indexTSM);
				if (indexImg < 0)
				{
					return "";
				}

				int indexImgOver = html.IndexOf(">", indexImg);
				if (indexImgOver < 0) 
				{
					return "";
				}

				// Searches backwards from the image, so this picks the closest "<map" that starts
				// before the image; +6 includes the "</map>" end tag.
				int indexMap = html.LastIndexOf(@"<map", indexImg);
				if (indexMap >= 0)
				{
					int indexEndMapTag = html.IndexOf(@"</map>", indexMap);
					if (indexEndMapTag >= 0)
					{
						mapTag = html.Substring(indexMap, indexEndMapTag - indexMap + 6);
					}
				}

				// Finds the tag just before the image, such as a link opening it, and searches for
				// its ">" only in the span before the image, so that the image's own ">" is never
				// matched.
				int indexStartImgHrefTag = html.LastIndexOf("<", indexImg - 1);
				if (indexStartImgHrefTag >= 0)
				{
					int indexEndImgHrefTag = html.IndexOf(">", indexStartImgHrefTag, indexImg - indexStartImgHrefTag);
					if (indexEndImgHrefTag >= 0)
					{
						imgTag = html.Substring(indexStartImgHrefTag, indexEndImgHrefTag - indexStartImgHrefTag + 1);
					}
				}

				html = "<table><tr><td>\r\n"
					+ mapTag 
					+ imgTag 
					+ html.Substring(indexImg, indexImgOver - indexImg + 1)
					+ "</td></tr></table>\r\n";

				return html;
			}
			catch (System.Exception exc)
			{
				string s = exc.Message;
				return "";
			}
		}
		#endregion

		#region AddHeadingElementToFirstArticle
		/// <summary>
		/// Wraps the first link, from "&lt;a href=" through its "&lt;/a&gt;" (+4 for that tag), in
		/// a centered h3 and leaves the HTML unchanged if either marker is missing.
		/// </summary>
		private void AddHeadingElementToFirstArticle(ref NewsSection newsSection)
		{
			int indexStartHrefTag = 
				newsSection.HTML.ToLower().IndexOf("<a href=");
			if (indexStartHrefTag < 0)
			{
				return;
			}
			int indexHrefTag = 
				newsSection.HTML.ToLower().IndexOf("</a>", indexStartHrefTag);
			if (indexHrefTag < 0)
			{
				return;
			}

			newsSection.HTML = 
				newsSection.HTML.Substring(0, indexStartHrefTag)
				+ "<h3 align=\"center\">"
				+ newsSection.HTML.Substring(indexStartHrefTag, indexHrefTag - indexStartHrefTag + 4)
				+ "</h3>" 
				+ newsSection.HTML.Substring(indexHrefTag + 4);
		}
		#endregion 

		#region RemoveEverythingAfterMainPicture
		/// <summary>
		/// Cuts the HTML at the first "&lt;br&gt;" after the caption class and closes the open span
		/// and cell; it does nothing if either marker is missing.
		/// </summary>
		private void RemoveEverythingAfterMainPicture(ref NewsSection newsSection)
		{
			int indexMainPicture = 
				newsSection.HTML.ToLower().IndexOf("class=\"caption\"");
			if (indexMainPicture < 0) 
			{
				return;
			}

			int indexArticle = 
				newsSection.HTML.ToLower().IndexOf("<br>", indexMainPicture);
			if (indexArticle < 0)
			{
				return;
			}

			newsSection.HTML = 
				newsSection.HTML.Substring(0, indexArticle) + 
				"</span></td>";
		}
		#endregion

		#region GetNewsSection
		/// <summary>
		/// Builds one named section: cuts its table with GetSection, rewrites links, strips width
		/// and rowspan from td and div tags, downloads graphics, and only then puts the colored
		/// title bar on top.
		/// </summary>
		private void GetNewsSection(string html, string sectionName)
		{
			NewsSection newsSection = new NewsSection();

			try
			{
				newsSection.Name = sectionName;

				newsSection.HTML = 
					GetSection(html, sectionName);
				// The return still runs the finally block, so a section that is not found is added
				// with its name and empty HTML, which gives an empty row on the front page.
				if (newsSection.HTML.Length == 0)
				{
					return;
				}

				ReplaceURLs(ref newsSection);
				RemoveAttributeFromHTML(ref newsSection, "td", "width");
				RemoveAttributeFromHTML(ref newsSection, "td", "rowspan");
				RemoveAttributeFromHTML(ref newsSection, "div", "width");
				RemoveAttributeFromHTML(ref newsSection, "div", "rowspan");
				parser.DownloadGraphics (ref newsSection);


				newsSection.HTML =
					@"<table border=""0"" width=""100%"" cellspacing=""0"" cellpadding=""0"">
  <tr>
    <td width=""3%"" bgcolor=""#7788AA"" valign=""middle"">
      <p style=""margin-left: 3""><img border=""0"" src=""peacock.gif"" width=""25"" height=""20""></td>
    <td width=""97%"" bgcolor=""#7788AA"" valign=""middle""><b><font color=""#FFFFFF"" face=""Arial"" size=""2"">"
					+ sectionName + @"</font></b></td>
  </tr>
</table>
" + newsSection.HTML; 
			}
			catch (System.Exception exc)
			{
				string s = exc.Message;
			}
			finally
			{
				newsSections.Add(newsSection);
			}
		}
		#endregion


	#region GetSection
		/// <summary>
		/// Locates the section by "&gt;" followed by its name, preferring the second match when
		/// there is one. From there it skips the first table, starts at the second "&lt;table", and
		/// ends at the second "&lt;/table&gt;" after that start.
		/// </summary>
		private string GetSection(string html, string sectionName)
		{
			try
			{
				StringBuilder sb = new StringBuilder();
				int indexSectionBegin, indexTableBegin, indexTableEnd;
				string newsTableHTML = "";

				indexSectionBegin = html.IndexOf(">" + sectionName);
				if (indexSectionBegin < 0)
				{
					return "";
				}
				// Searching from one past the first match finds a later occurrence of the same
				// label, which then replaces the first.
				int i = html.IndexOf(">" + sectionName, indexSectionBegin + 1);
				if (i >= 0)  // this is a sport section
				{
					indexSectionBegin = i;
				}

				indexTableBegin = html.IndexOf("<table", indexSectionBegin );
				if (indexTableBegin < 0)
				{
					return "";
				}
				indexTableBegin = html.IndexOf("<table", indexTableBegin + 1);
				if (indexTableBegin < 0)
				{
					return "";
				}
				indexTableEnd = html.IndexOf("</table>", indexTableBegin);
				if (indexTableEnd < 0)
				{
					return "";
				}
				indexTableEnd = html.IndexOf("</table>", indexTableEnd + 1);
				if (indexTableEnd < 0)
				{
					return "";
				}

				// +8 includes the eight characters of the final "</table>".
				newsTableHTML = 
					html.Substring(indexTableBegin, indexTableEnd - indexTableBegin + 8)
					+ "<p>\r\n";

				// Puts a line break after every span so the headlines stack vertically.
				newsTableHTML = newsTableHTML.Replace("</span>", "</span><br>");

				return newsTableHTML;
			}
			catch (System.Exception exc)
			{
				string s = exc.Message;
				return "";
			}

		}
		#endregion

		#region RemoveImagesAndCellsAfterSectionName
		/// <summary>
		/// Repeatedly removes images after the section label: the whole enclosing cell when a
		/// "&lt;td" comes before the image, otherwise only the img tag, and it searches again after
		/// every removal.
		/// </summary>
		private string RemoveImagesAndCellsAfterSectionName(string html, string sectionName)
		{
			try
			{
				while (true)
				{
					int indexSectionNameFont = html.IndexOf(">" + sectionName + "<");
					int indexImage = html.ToLower().IndexOf("<img ", indexSectionNameFont);
					if (indexImage < 0)
					{
						break;
					}
					int indexStart = html.ToLower().LastIndexOf("<td", indexImage);
					if (indexStart < 0)
					{
						int indexEnd = html.ToLower().IndexOf(">", indexImage);
						html = html.Remove(indexImage, indexEnd - indexImage + 1);
						continue; 
					}
					int indexEndMarker = html.ToLower().IndexOf("</td>", indexStart);
					html = html.Remove(indexStart, indexEndMarker - indexStart + 5);
				}

				return html;
			}
			catch (System.Exception exc)
			{
				string s = exc.Message;
				return "";
			}
		}
		#endregion


		#region RemoveAttributeFromHTML
		/// <summary>
		/// Deletes the named attribute from each matching tag, at most one occurrence per tag. The
		/// value must be in double quotes, because the deletion runs to the first quote after the
		/// opening one.
		/// </summary>
		private void RemoveAttributeFromHTML(ref NewsSection newsSection, string tag, string attribute)
		{
			try
			{
				int posStart = 0;
				while (true)
				{
					int indexStartTag = newsSection.HTML.ToLower().IndexOf("<" + tag + " ", posStart);
					if (indexStartTag < 0)
					{
						return;
					}
					int indexEndTag = newsSection.HTML.IndexOf(">", indexStartTag);

					// The search is limited to the tag's own characters so that an attribute
					// belonging to a later tag is never removed.
					int indexAttribute = 
						newsSection.HTML.ToLower().IndexOf(" " + attribute + "=", indexStartTag, indexEndTag - indexStartTag + 1);
					if (indexAttribute > 0)
					{
						// Example: for ' width="50"' the start is the space, and length+3 skips
						// the space, "=" and the opening quote, landing on "5"; the next quote
						// closes the value, and the removal includes it.
						int indexAttributeEndQuote = 
							newsSection.HTML.IndexOf("\"", indexAttribute + attribute.Length + 3);
						newsSection.HTML =
							newsSection.HTML.Remove(indexAttribute, indexAttributeEndQuote - indexAttribute + 1);
					}

					onDataProcessed();
					// Moving past the tag start avoids finding the same tag again, whether or not
					// it was changed.
					posStart = indexStartTag + 1;

				}

			}
			catch (System.Exception exc)
			{
				string s = exc.Message;
			}
		}
		#endregion

		#region RemoveAttributeFromImageTag
		/// <summary>
		/// Removes an attribute from img tags whose src begins with the given URL. The whole scan
		/// stops at the first matching tag that lacks the attribute.
		/// </summary>
		private void RemoveAttributeFromImageTag(ref NewsSection newsSection, string imageURL, string attribute)
		{
			try
			{
				int posStart = 0;
				while (true)
				{
					int indexStartTag = newsSection.HTML.ToLower().IndexOf("<img src=\"" + imageURL, posStart);
					if (indexStartTag < 0)
					{
						return;
					}
					int indexEndTag = newsSection.HTML.IndexOf(">", indexStartTag);

					int indexAttribute = 
						newsSection.HTML.ToLower().IndexOf(" " + attribute + "=", indexStartTag, indexEndTag - indexStartTag);
					if (indexAttribute < 0)
					{
						return;
					}
					int indexAttributeEndQuote = 
						newsSection.HTML.ToLower().IndexOf("\"", indexAttribute + 8);
					newsSection.HTML =
						newsSection.HTML.Remove(indexAttribute, indexAttributeEndQuote - indexAttribute + 1);

					posStart = indexStartTag + 1;

					onDataProcessed();


				}

			}
			catch (System.Exception exc)
			{
				string s = exc.Message;
			}
		}
		#endregion

		#region ReplaceURLs
		public void ReplaceURLs(ref NewsSection newsSection)
		{
			try
			{

				
				int startPos = 0;
				string newsSectionName = "";
				// The section name is recorded with each link only when articles will be
				// downloaded; otherwise an empty name is passed.
				if (downloadArticles)
				{
					newsSectionName = newsSection.Name;
				}
				

				
				while (true)
				{
					// The +7 used below is the length of ' href="', so the URL runs from just
					// after the opening quote to the next quote.
					startPos = newsSection.HTML.ToLower().IndexOf(" href=\"", startPos);
					if (startPos < 0)
					{
						return;
					}

					int endPos = newsSection.HTML.ToLower().IndexOf("\"", startPos + 7);
					if (endPos < 0)
					{
						return;
					}

					string documentURL = 
						newsSection.HTML.Substring(startPos + 7, endPos - startPos - 7);
					if (documentURL.StartsWith("/")
						|| documentURL.ToLower().StartsWith("http://"))
					{
						string printURL = GetMSNBCPrintURL
							(ProcessHTML.DocumentTypes.Article, 
							documentURL,
							newsSectionName);

						newsSection.HTML = 
							newsSection.HTML.Substring(0, startPos + 7) 
							+ printURL
							+ newsSection.HTML.Substring(endPos);
					}

					// Advancing by one moves past this href, since the rewritten value still sits
					// at the same position.
					startPos++;
					onDataProcessed();
				}
			}

			catch (System.Exception exc)
			{
				string s = exc.Message;
			}
		}
		#endregion

		#region GetMSNBCPrintURL
		/// <summary>
		/// Makes the link absolute, appends the printable-view path, registers that URL with
		/// ProcessHTML under the section name to get a document id, and returns the local-server
		/// URL for that id. Example: "/id/5/" becomes the site host plus
		/// "/id/5/print/1/displaymode/1098/".
		/// </summary>
		private string GetMSNBCPrintURL(
			ProcessHTML.DocumentTypes documentType, 
			string normalURL, 
			string newsSectionName)
		{
			if (normalURL.StartsWith("/"))
			{
				normalURL = "http://www.msnbc.msn.com" + normalURL;
			}
			string documentPrintURL = 
				normalURL
				+ "print/1/displaymode/1098/";

			string documentID = 
				ProcessHTML.AddUrlToUrlFile
				(ProcessHTML.NewsProviders.MSNBC, 
				documentPrintURL, 
				"htm",
				newsSectionName);

			return HttpServer.CreateURLForHttpServer(ProcessHTML.NewsProviders.MSNBC,
				documentType, documentID);
		}
		#endregion

		#region AddDomainToGraphics
		/// <summary>
		/// Prefixes the site host to each root-relative image source and removes that image's width
		/// attribute.
		/// </summary>
		private void AddDomainToGraphics(ref NewsSection newsSection)
		{
			int startPos = 0;
			while (true)
			{
				int indexScr = 
					newsSection.HTML.ToLower().IndexOf("<img src=\"/", startPos);
				if (indexScr < 0) 
				{
					return;
				}
				// +10 is the length of '<img src="', so the host goes just before the "/". The src
				// then no longer matches '<img src="/', which is why rescanning from position 0
				// ends once every such image has been changed.
				newsSection.HTML = 
					newsSection.HTML.Insert(indexScr + 10, "http://www.msnbc.msn.com");

				//
				// remove width attribute
				//
				int indexImgTagOver = newsSection.HTML.IndexOf(">", indexScr);
				if (indexImgTagOver < 0) 
				{
					return;
				}
				int indexWidth =
					newsSection.HTML.ToLower().IndexOf(" width=", indexScr, indexImgTagOver - indexScr + 1);
				if (indexWidth >= 0)
				{
					// +8 skips ' width="' to reach the value; the removal runs through the closing
					// quote.
					int indexEndQuote = 
						newsSection.HTML.IndexOf("\"", indexWidth + 8);
					if (indexEndQuote < 0) 
					{
						return;
					}
					newsSection.HTML = 
						newsSection.HTML.Substring(0, indexWidth)
						+ newsSection.HTML.Substring(indexEndQuote + 1);
				}


			}
		}
		#endregion

	}
}
