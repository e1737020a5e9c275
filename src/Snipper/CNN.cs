using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace Snipper
{
	/// <summary>
	/// Builds the offline CNN front page and article pages. Sections are collected in newsSections
	/// in the order they are parsed.
	/// </summary>
	public class CNN : INewsProvider, IGui
	{
		// Section titles to their category numbers, filled by HttpServer.DownloadArticles.
		public static Hashtable TopLevelTitles;
		/// <summary>
		/// ParseHTML and FormatNewsArticle clear the list before filling it, so FormatNewsArticle
		/// reads its own article at entry 0 and ParseHTML returns this same list.
		/// </summary>
		private ArrayList newsSections = new ArrayList();
		private bool downloadArticles = false;
		private bool cancel = false;
		private HttpServer httpServer = null;

		#region Events
		private OnDataProcessedEvent OnDataProcessedHandler;
		public event OnDataProcessedEvent OnDataProcessed
		{
			// Synchronized add and remove lock the instance, so handlers added from different
			// threads are not lost.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add{this.OnDataProcessedHandler = (OnDataProcessedEvent)System.Delegate.Combine(OnDataProcessedHandler, value);}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{this.OnDataProcessedHandler = (OnDataProcessedEvent)System.Delegate.Remove(OnDataProcessedHandler, value);}
		}

		private OnArticleDownloadEvent OnArticleDownloadHandler;
		public event OnArticleDownloadEvent OnArticleDownload
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add{this.OnArticleDownloadHandler = (OnArticleDownloadEvent)System.Delegate.Combine(OnArticleDownloadHandler, value);}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{this.OnArticleDownloadHandler = (OnArticleDownloadEvent)System.Delegate.Remove(OnArticleDownloadHandler, value);}
		}
		#endregion Events

		#region Cancel
		/// <summary>
		/// The flag is checked between sections in ParseHTML and once before the front page is
		/// written. Running article downloads are stopped through the server.
		/// </summary>
		public void Cancel()
		{
			cancel = true;
			if (httpServer != null)
			{
				httpServer.Cancel();
			}
		}
		#endregion Cancel

		#region FormatNewsArticle
		/// <summary>
		/// Set by FormatNewsArticle and GetFrontPage. The parsing helpers use it and need one of
		/// those to run first.
		/// </summary>
		private ProcessHTML parser;

		/// <summary>
		/// Writes two files in the same directory. The article with graphics stripped goes to file,
		/// and UnformattedArticle goes to a sibling "_original" file. An error reaches the caller,
		/// and either file may then be missing.
		/// </summary>
		public void FormatNewsArticle(string originalHtml, string file, ProcessHTML.NewsProviders newsProviderType,string docID)
		{
			StringBuilder nHTML = new StringBuilder();

			try
			{
				parser = new ProcessHTML(ProcessHTML.NewsProviders.CNN);

				// Extract the article from the original HTML.
				newsSections.Clear();
				ExtractArticleFromClickabilityFormat(originalHtml);
				
				// Format the article.
				NewsSection newsSection = ((NewsSection) newsSections[0]);
				// An empty link leaves out the link row, so the "_original" page has no links
				// back.
				string formattedArticle = CreateFormattedArticle(newsSection.UnformattedArticle, "" , newsProviderType, docID);

				// Create the file so we will have a name for the other article.
				string filenameNoextension = System.IO.Path.GetFileNameWithoutExtension(file);
				string extension = System.IO.Path.GetExtension(file);
				// For example, "\My Documents\a.htm" gives "a_original.htm", stored as "\My
				// Documents\a_original.htm".
				string otherFile = filenameNoextension + "_original" + extension;
				string filenameOriginal = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(file), otherFile);
				parser.StoreNewsFile(formattedArticle, filenameOriginal);

				// The link uses only the file name, which resolves because both files sit in the
				// same directory.
				formattedArticle = CreateFormattedArticle(newsSection.HTML, otherFile ,newsProviderType, docID);
				parser.StoreNewsFile(formattedArticle, file);
			}
			catch (Exception error)
			{
				string msg = error.Message;
				throw;
			}
		}


		/// <summary>
		/// The article text is inserted as-is inside a table row. The row with the two links is
		/// added only when linkToUnformattedArticle is non-empty.
		/// </summary>
		private string CreateFormattedArticle(string article, string linkToUnformattedArticle ,ProcessHTML.NewsProviders newsProviderType, string docID)
		{
			StringBuilder html = new StringBuilder();

			// Start the HTML page.
			html.Append(
				"<html>\r\n" +
				"  <head>\r\n" +
				"    <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n" +
				"    <meta http-equiv=\"Content-Language\" content=\"en-us\">\r\n" +
				"    <title>CNN</title>\r\n" +
				"  </head>\r\n" +
				"  <body>\r\n" +
				"    <table border=\"0\" width=\"100%\" cellspacing=\"0\" cellpadding=\"2\" style=\"font-family: Arial; font-size: 10pt\">\r\n" +
				"      <tr>\r\n" +
				"        <td valign=\"bottom\"><img border=\"0\" src=\"CNN.jpg\" width=\"83\" height=\"20\"><b><font color=\"#808080\" face=\"Arial\" size=\"1\">&nbsp; " +
				DateTime.Now.ToString("MMM dd, yyyy h:mm ") + DateTime.Now.ToString("tt").ToLower() + "</font></b></td>\r\n" +
				"      </tr>\r\n" +
				"    </table>\r\n");

			html.Append("      <table>\r\n");
			html.Append("      <tr>\r\n");
			html.Append(article + "\r\n");
			html.Append("      </tr>\r\n");
			html.Append("      </table>\r\n");

			// Add the link to the other version of the article.
			html.Append("    <table width=\"100%\">\r\n");

			if (linkToUnformattedArticle.Length > 0)
			{
				html.Append("      <tr>\r\n\r\n" +
					"        <td style=\"font-family: Arial; font-size: 10pt\"><p></p><p></p><p></p><hr>\r\n" +
					"<a href=\"" + linkToUnformattedArticle + "\">click here</a> to view the original article without graphics.<br>\r\n" + 
					"<a href=\"" + HttpServer.CreateURLForArticleReload(newsProviderType, docID ) + "\">click here</a> to reload the article.<p></p>\r\n        </td>\r\n      </tr>\r\n\r\n");
			}

			html.Append("      <tr>\r\n\r\n" +
				"        <td style=\"font-family: Arial; font-size: 10pt\">\r\n" +
				"<p><i>This page was created using Snipper 1.1. © " + DateTime.Now.Year.ToString() + " " + 
				"<a href=\"mailto:author@mail.example\"><u>Sam Carter</u></a></i>\r\n" +
				"</p><p></p>\r\n        </td>\r\n      </tr>\r\n" +
				"    </table>\r\n" +
				"  </body>\r\n" +
				"</html>\r\n");

			return html.ToString();
		}

		/// <summary>
		/// Always appends exactly one section through the finally block. UnformattedArticle is set
		/// before the markers are searched, so it survives when a marker is missing, but HTML then
		/// stays unset.
		/// </summary>
		private void ExtractArticleFromClickabilityFormat(string html)
		{
			NewsSection newsSection = new NewsSection();
			
			try
			{
				// Keep a copy of the original article.
				newsSection.UnformattedArticle = parser.RemoveAllExternalLinks(html);

				//****************************************************************
				// Find the section where the news article resides.

				// Get the beginning of the section.
				int sectionIndex = html.ToLower().IndexOf("<!--article goes here-->");
				// Indices found in the lowercased copy are applied to the original string, which
				// relies on lowercasing keeping the length.
				if (sectionIndex < 0)
				{
					return;
				}

				// Get the end of the section.
				int endSectionIndex = html.ToLower().IndexOf("<!--article end-->");
				// The +18 below is the length of "<!--article end-->", so the cut keeps the end
				// marker.
				if (endSectionIndex < 0)
				{
					return;
				}

				// Remove all the text out of the section but the news article.
				string article = html.Substring(sectionIndex, endSectionIndex - sectionIndex + 18);

				// Check if the news article comes from multiple cells.
				Regex tdTag = new Regex("<table");
				MatchCollection allTdTags = tdTag.Matches(article.ToLower());
				// This removes from the second "<table" through the second-to-last "</table>" (+8
				// covers that tag). For example, "<table>A<table>B</table>C</table>" becomes
				// "<table>AC</table>".
				if ( allTdTags.Count > 1 )
				{
					int firstCellTag = article.ToLower().IndexOf("<table");
					firstCellTag = article.ToLower().IndexOf("<table", firstCellTag + 1);
		
					int firstCellEndTag = article.ToLower().LastIndexOf("</table>");
					firstCellEndTag = article.ToLower().LastIndexOf("</table>", firstCellEndTag - 1);

					article = article.Remove(firstCellTag, firstCellEndTag - firstCellTag + 8);
				}

				// Insert the special header tag for the news article.
				int h1HeaderIndex = article.ToLower().IndexOf("<h1>");
				if (h1HeaderIndex < 0)
				{
					int h2HeaderIndex = article.ToLower().IndexOf("<h2>");
					if (h2HeaderIndex < 0)
					{
						// Check if there is a storysubheadline in the current position.
						int subHeadline = article.ToLower().IndexOf(@"<span class=""storysubheadline"">");
						// Runs only when neither <h1> nor <h2> exists. The +31 is the length of
						// the opening span tag, so <h2> goes right after it and </h2> right before
						// the following </span>.
						if (subHeadline >= 0)
						{
							article = article.Insert(subHeadline + 31, @"<h2>");
							int subHeadlineEnd = article.ToLower().IndexOf(@"</span>", subHeadline);
							article = article.Insert(subHeadlineEnd, @"</h2>");
						} 
					}
				}

				// Graphics are stripped only from HTML; UnformattedArticle is not touched by this
				// call.
				parser.RemoveAllGraphicsFromHTML(ref article);

				newsSection.HTML = article;
			}
			catch (Exception error)
			{
				string s = error.Message;
			}
			finally
			{
				newsSections.Add(newsSection);
			}

		}
		#endregion FormatNewsArticle

		#region GetFrontPage
		/// <summary>
		/// Returns the stored front page path, or "" on cancel; an error reaches the caller. With
		/// downloadArticles set, the call blocks until the server finishes the article downloads.
		/// </summary>
		public string GetFrontPage(ProcessHTML parser, bool downloadArticles)
		{
			ArrayList newsSections;
			string html = "";
			string htmlHeadlines = "";
			Web web;
			int maxArticles = 0;

			try
			{
				cancel = false;
				newsSections = new ArrayList();
				this.parser = parser;
				web = new Web();
				this.downloadArticles = downloadArticles;

				// Since we do not have an article number we must start this count new
				// every time the front page is loaded.
				if (this.downloadArticles)
				{
					Config.DeleteCNNArticleFile();
				}
			
				try
				{
					string contentType = null;
					web.GetURLContent("http://www.cnn.com", out html, out contentType);
					// An empty answer means the page could not be downloaded.
					if (html.Length == 0)
						throw new System.Net.WebException("The page http://www.cnn.com could not be downloaded.");

					newsSections = ParseHTML(html);

					// Check if anyone want to cancel the work.
					if (cancel)
					{
						return "";
					}

					htmlHeadlines = CreateHTMLHeadlines(newsSections, "CNN");
					string file = Config.CNNFrontPageFile;
					parser.StoreNewsFile(htmlHeadlines, file);
					parser.CopySupportingFiles(Config.CNNSourceDirectory, Config.CNNNewsDirectory);

					if (this.downloadArticles)
					{
						//
						// Create an http server in a seperate thread and then download the
						// articles.
						//
						httpServer = new HttpServer();
						// Download progress from the server is forwarded to this object's own
						// OnArticleDownload subscribers.
						httpServer.OnArticleDownload += new OnArticleDownloadEvent(OnArticleDownloaded);
						maxArticles = httpServer.DownloadArticles(ProcessHTML.NewsProviders.CNN, true);
						OnArticleDownloaded(maxArticles, true);

						// We must wait for every article to be downloaded, bec if we exit from this
						// function the http server maybe be terminated.
						httpServer.DownloadArticles(ProcessHTML.NewsProviders.CNN, false);
					}

					return file;

				}
				catch (Exception error)
				{
					string msg = error.Message;
					throw;
				}
			}
			catch (Exception error)
			{
				string msg = (error.Message);
				throw;
			}
		}
		#endregion GetFrontPage

		#region OnWebPageDownloaded
		/// <summary>
		/// No null check is made, so OnDataProcessed must have a subscriber before parsing starts.
		/// </summary>
		public void OnWebPageDownloaded()
		{
			OnDataProcessedHandler();
		}
		#endregion OnWebPageDownloaded

		#region OnArticleDownloaded
		/// <summary>
		/// No null check is made, so OnArticleDownload must have a subscriber when articles are
		/// downloaded.
		/// </summary>
		public void OnArticleDownloaded(int maxArticles, bool starting)
		{
			OnArticleDownloadHandler(maxArticles, starting);
		}
		#endregion OnArticleDownloaded

		#region CreateHTMLHeadlines
		/// <summary>
		/// Each section becomes one table row followed by a spacer row. Any exception here,
		/// including a missing OnDataProcessed subscriber, reaches GetFrontPage's caller.
		/// </summary>
		private string CreateHTMLHeadlines(ArrayList newsSections, string title)
		{
			StringBuilder html = new StringBuilder();
			
			// CNN constructs its page within tables, we reconstruct the page in the same way.
			html.Append("<html>\r\n  <head>\r\n    <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n");
			html.Append("    <meta http-equiv=\"Content-Language\" content=\"en-us\">\r\n    <title>");
			html.Append(title);
			html.Append("</title>\r\n  </head>\r\n  <body>\r\n");
			html.Append("    <table border=\"0\" width=\"100%\" cellspacing=\"0\" cellpadding=\"2\" style=\"font-family: Arial; font-size: 10pt\">\r\n");
			html.Append("      <tr>\r\n        <td valign=\"bottom\"><img border=\"0\" src=\"CNN.jpg\" width=\"83\" height=\"20\"><b><font color=\"#808080\" face=\"Arial\" size=\"1\">&nbsp; ");
			// The "tt" part is lowercased separately, giving text such as "Mar 05, 2004 3:07 pm".
			html.Append(DateTime.Now.ToString("MMM dd, yyyy h:mm "));

			html.Append(DateTime.Now.ToString("tt").ToLower());
			html.Append("</font></b></td>\r\n      </tr>\r\n");
			
			
			int inx;
			NewsSection newsSection;
			for (inx=0; inx < newsSections.Count; inx++)
			{
				newsSection = (NewsSection) newsSections[inx];

				// Add star images in the More Top Stories section.
				if (newsSection.Name == "MORE TOP STORIES")
				{
					html.Append("      <tr><td width=\"100%\" height=\"1\" ><img border=\"0\" src=\"MoreTopStories.gif\"></td></tr>\r\n");
				}
				
				html.Append("      <tr>\r\n");

				// If the section starts with a div tag, wrap it in a cell.
				if (newsSection.HTML.ToLower().StartsWith("<div"))
				{
					html.Append("      <td>\r\n");
				}

				html.Append(newsSection.HTML + "\r\n");

				// Close the cell around the div tag.
				if (newsSection.HTML.ToLower().StartsWith("<div"))
				{
					html.Append("      </td>\r\n");
				}
			
				html.Append("      </tr>\r\n");
				html.Append("      <tr><td width=\"100%\" height=\"1\" ><font size=\"2\">&nbsp;</font></td></tr>\r\n");
				OnDataProcessedHandler();
			}

			html.Append("      <tr>\r\n        <td style=\"font-family: Arial; font-size: 10pt\">© ");
			html.Append(DateTime.Now.Year.ToString());
			html.Append(" Cable News Network LP, LLLP.\r\n<p>\r\nThis page was created using Snipper 1.1. \r\n© ");
			html.Append(DateTime.Now.Year.ToString());
			html.Append(" <a href=\"mailto:author@mail.example\"><u>Sam Carter</u></a>\r\n</p><p></p>\r\n        </td>\r\n      </tr>\r\n");
			html.Append("    </table>\r\n  </body>\r\n</html>\r\n");

			// Remove the background color.
			html = html.Replace("style=\"background-color:#fff;\"", "");
			return html.ToString();
		}
		#endregion CreateHTMLHeadlines

		#region RemoveRadioVideoSection
		private string RemoveRadioVideoSection(string html)
		{
			try
			{
				// Remove the Radio and Video section.
				int radioVideoBegin = html.IndexOf("<!-- =========== CNN Radio/Video Box =========== -->");
				if (radioVideoBegin < 0)
					return html;

				int radioVideoEnd = html.IndexOf("<!-- =========== /CNN Radio/Video Box =========== -->");
				if (radioVideoEnd < 0)
					return html;
		
				// Both markers are case-sensitive, and the end marker is searched from the start
				// of the page. The +53 is the end marker's length, so it is removed too. If either
				// marker is missing, the page is returned unchanged.
				string newHtml = html.Remove(radioVideoBegin, radioVideoEnd - radioVideoBegin + 53);
		
				return newHtml;
			}
			catch (Exception error)
			{
				string msg = error.Message;
				return html;
			}
			
		}
		#endregion RemoveRadioVideoSection

		#region ParseHTML
		/// <summary>
		/// The call order here fixes the section order on the page. A cancel returns the sections
		/// gathered so far.
		/// </summary>
		public ArrayList ParseHTML(string html)
		{
			NewsSection newsSection = new NewsSection();
			newsSections.Clear();
			html = RemoveRadioVideoSection(html);

			// Get the Top news section.
			GetNewsSection(html, "Top News", @"<h2>", "");
			
			// Get the More Top Stories section.
			try
			{
				if (cancel)
				{
					return newsSections;
				}

				newsSection = new NewsSection();
				newsSection.Name = "MORE TOP STORIES";
				// Located by the "cnnSectT2s" marker inside a DIV. The finally block appends the
				// section even when parsing fails.
				newsSection.HTML = parser.GetTableCell(html, "cnnSectT2s",
					-1, ProcessHTML.HtmlElements.DIV);

				ReplaceURLs(ref newsSection);
				parser.DownloadGraphics(ref newsSection);
			}
			catch (Exception error)
			{
				string msg = error.Message;
			}
			finally
			{
				newsSections.Add(newsSection);
			}

			// Get the U.S. section.
			if (cancel)
			{
				return newsSections;
			}

			// Each section is located by its header image URL.
			GetNewsSection(html, "U.S.", @"http://i.a.cnn.net/cnn/.element/img/1.0/main/", "us.gif");

			// Get the World section.
			if (cancel)
			{
				return newsSections;
			}
			GetNewsSection(html, "WORLD", @"http://i.a.cnn.net/cnn/.element/img/1.0/main/", "world.gif");
			
			// Get the Technology section.
			if (cancel)
			{
				return newsSections;
			}

			// Found this value in the html code of the page.
			GetNewsSection(html, "TECHNOLOGY", @"http://i.a.cnn.net/cnn/.element/img/1.0/main/", "technology.gif");

			// Get the Entertainment section.
			if (cancel)
			{
				return newsSections;
			}
			GetNewsSection(html, "ENTERTAINMENT", @"http://i.a.cnn.net/cnn/.element/img/1.0/main/", "entertainment.gif");

			// Get the Politics section.
			if (cancel)
			{
				return newsSections;
			}
			GetNewsSection(html, "POLITICS", @"http://i.a.cnn.net/cnn/.element/img/1.0/main/", "politics.gif");

			// Get the Law section.
			if (cancel)
			{
				return newsSections;
			}
			GetNewsSection(html, "LAW", @"http://i.a.cnn.net/cnn/.element/img/1.0/main/", "law.gif");

			// Get the Health section.
			if (cancel)
			{
				return newsSections;
			}
			GetNewsSection(html, "HEALTH", @"http://i.a.cnn.net/cnn/.element/img/1.0/main/", "health.gif");

			// Get the Science and Space section.
			if (cancel)
			{
				return newsSections;
			}
			GetNewsSection(html, "SCIENCE & SPACE", @"http://i.a.cnn.net/cnn/.element/img/1.0/main/", "space.gif");
			
			// Get the Travel section.
			if (cancel)
			{
				return newsSections;
			}
			GetNewsSection(html, "TRAVEL", @"http://i.a.cnn.net/cnn/.element/img/1.0/main/", "travel.gif");

			// Get the Education section.
			if (cancel)
			{
				return newsSections;
			}
			GetNewsSection(html, "EDUCATION", @"http://i.a.cnn.net/cnn/.element/img/1.0/main/", "education.gif");

			// Get the Sports section.
			if (cancel)
			{
				return newsSections;
			}
			GetNewsSection(html, "SPORTS", @"http://i.a.cnn.net/cnn/.element/img/1.0/main/", "sports.gif");

			// Get the Business section.
			if (cancel)
			{
				return newsSections;
			}
			GetNewsSection(html, "BUSINESS", @"http://i.a.cnn.net/cnn/.element/img/1.0/main/", "business.gif");

			return newsSections;
		}
	
		/// <summary>
		/// Always appends one section, even on error. Settings are reloaded on every call. For "Top
		/// News", spacerGIF is "&lt;h2&gt;", so the image-attribute block below is skipped.
		/// </summary>
		private void GetNewsSection(string html, string sectionName, string pathToGraphic,string graphicFile)
		{
			NewsSection newsSection = new NewsSection();

			try
			{
				//
				// Parse the news section.
				//
				string pictureURL = "";
				Config config = new Config();
				config.LoadConfigSettings();


				// Set the full graphic URL as the spacer graphic.
				string spacerGIF = pathToGraphic + graphicFile;
				newsSection.Name = sectionName;

				// Get the section content.
				newsSection.HTML = parser.GetTableCell(html, spacerGIF,
					-1, ProcessHTML.HtmlElements.TD);

				// Check if we should download the CNN picture.
				if (config.DownloadCNNMainPicture && sectionName == "Top News")
				{
					// The picture and its caption are searched only between the T1 markers. They
					// are put in front of the section only when the section does not already
					// contain that URL. The +6 skips ` src="`.
					int indexT1 = html.IndexOf("<!-- T1 -->");
					if (indexT1 >= 0)
					{
						int indexT1End = html.IndexOf("<!-- /T1 -->", indexT1);
						if (indexT1End >= 0)
						{
							int indexImage = html.IndexOf("<img ", indexT1, indexT1End - indexT1);
							if (indexImage >= 0)
							{
								int indexImageEnd = html.IndexOf(">", indexImage);
								if (indexImageEnd >= 0)
								{
									int indexSource = html.IndexOf(" src=\"", indexImage);
									int indexSourceEnd = html.IndexOf("\"", indexSource + 6);

									// Found the URL to the picture.
									pictureURL =  html.Substring(indexSource + 6, indexSourceEnd - indexSource - 6);
						
									// Check if the picture tag is already in the top news section.
									if (newsSection.HTML.IndexOf(pictureURL) < 0)
									{
										string caption = "";

										int indexCaption = html.IndexOf(@"class=""cnnIndexCaption""", indexT1, indexT1End - indexT1);
										if (indexCaption >= 0)
										{
											// Find the beginning of the caption.
											indexCaption = html.IndexOf(">", indexCaption);	

											// Find the end of the caption.
											int indexCaptionEnd = html.IndexOf("<", indexCaption + 1);		
								
											// The caption is the text between the first ">" after
											// the class attribute and the next "<".
											caption = "<tr><td><font face=\"Arial\" size=\"1\">" + html.Substring(indexCaption + 1, indexCaptionEnd - indexCaption - 1) + "</font></td></tr>";
										}
										newsSection.HTML = "<tr><td><img src=\"" + pictureURL + "\"></td></tr>" +
											caption + "\r\n" + newsSection.HTML;
									}
								}
							}
						}
					}
				}

				// Replace all the URLs of the section with the print version of CNN.
				ReplaceURLs(ref newsSection);

				// Check if we got the full path to the graphic.
				if (spacerGIF.StartsWith("http://"))
				{
					// Remove the image SIZE attribute.
					RemoveAttributeFromImageTag(ref newsSection, pathToGraphic, "width");
					// These calls must run before the Replace below, because they match the full
					// URL that the Replace turns into a bare file name.
					RemoveAttributeFromImageTag(ref newsSection, pathToGraphic, "height");
					newsSection.HTML = newsSection.HTML.Replace(spacerGIF, graphicFile);
				}

				// Replace all the h2 tags with h3 tags with align=center
				newsSection.HTML = newsSection.HTML.Replace("<h2>", "<h3 align=\"center\">");
				
				// Remove size atrribute from the td/div tags to reduce size.
				RemoveAttributeFromCell(ref newsSection, "td", "width");
				RemoveAttributeFromCell(ref newsSection, "td", "rowspan");
				
				RemoveAttributeFromCell(ref newsSection, "div", "width");
				RemoveAttributeFromCell(ref newsSection, "div", "rowspan");
				

				// Check if should remove the main picture from the Top News section.
				if (!config.DownloadCNNMainPicture && sectionName == "Top News")
				{
					RemoveMainPicture(ref newsSection);
				}

				if (sectionName == "Top News")
				{
					// Only Top News graphics are downloaded. The other sections keep their header
					// image as a bare file name.
					parser.DownloadGraphics(ref newsSection);
				}
			}
			catch (Exception error)
			{
				string s = error.Message;
			}
			finally
			{
				newsSections.Add(newsSection);
			}
		}
				
		/// <summary>
		/// Removes one image at most: the first one after the first "&lt;/h2&gt;" whose file name
		/// is not "1.gif". For example, ".../photo.jpg" gives "photo.jpg" and is removed.
		/// </summary>
		private void RemoveMainPicture(ref NewsSection newsSection)
		{
			// Search for the picture after the </h2> tag.
			int indextr = (newsSection.HTML.ToLower()).IndexOf("</h2>");
			if (indextr < 0)
			{
				return;
			}

			int indeximage; 
			int indexsource; 
			int indexsourceend;
			string picture;
			int lastslash;
			int indexImageEnd;
			string fileType;
			int inx;

			for (inx = indextr; true;)
			{
				// Get the next image tag.
				indeximage = (newsSection.HTML.ToLower()).IndexOf("<img ", inx);
				
				if (indeximage < 0)
				{
					return;
				}

				// Get the TAG end.
				indexImageEnd = (newsSection.HTML.IndexOf(">", indeximage));
				if (indexImageEnd < 0)
					return;

				indexsource = (newsSection.HTML.ToLower()).IndexOf(" src=", indeximage);
				if (indexsource < 0)
				{
					return;
				}

			
				indexsourceend = newsSection.HTML.IndexOf("\"", indexsource + 6);
				if (indexsourceend < 0)
				{
					return;
				}

				// Get the URL for the picture of the article.
				picture = newsSection.HTML.Substring(indexsource + 6, indexsourceend - indexsource - 6);

				// Get the last index of / (forwards slash).
				lastslash = picture.LastIndexOf("/");
				if (lastslash < 0)
				{
					return;
				}

				// Get the picture type name.
				fileType = picture.Substring(lastslash + 1);

				// Check if the picture is not a 1.gif file - spacer.
				if (fileType.ToLower() != "1.gif")
				{
					// Remove the picture.
					newsSection.HTML = newsSection.HTML.Remove(indeximage, indexImageEnd - indeximage + 1);
					return;
				}

				// Check the next picture if any.
				inx = indeximage + 1;
			}
		}

		/// <summary>
		/// The search runs on lowercased text, so imageURL must be lowercase to match. The loop
		/// stops at the first matching image without the attribute, and later images keep theirs.
		/// </summary>
		private void RemoveAttributeFromImageTag(ref NewsSection newsSection, string imageURL, string attribute)
		{
			try
			{
				int indeximage;
				int indexImageEnd;
				int indexAttribute;
				int indexAttributeEnd;
				int q;

				for (q = 0; true;)
				{
					// Get the image.
					indeximage = (newsSection.HTML.ToLower()).IndexOf("<img src=\"" + imageURL, q);
					if (indeximage < 0)
						return;
				
					// Get the TAG end.
					indexImageEnd = (newsSection.HTML.IndexOf(">", indeximage));

					// Get the attribute.
					indexAttribute = (newsSection.HTML.ToLower()).IndexOf(" " + attribute  + "=", indeximage, indexImageEnd - indeximage);
					if (indexAttribute < 0)
						return;

					// Get the attribute value end.
					indexAttributeEnd = (newsSection.HTML.ToLower()).IndexOf("\"", indexAttribute + attribute.Length + 3);

					// Remove the attribute.
					newsSection.HTML = newsSection.HTML.Remove(indexAttribute, indexAttributeEnd - indexAttribute + 1);
				
					// Check for more images.
					q = indeximage + 1;

					OnDataProcessedHandler();
				}
			}
			catch (Exception error)
			{
				string msg = error.Message;
			}
		}
		#endregion ParseHTML
	
		#region RemoveAttributeFromCell
		/// <summary>
		/// Only tags written as "&lt;tag " with a space are matched. The loop stops at the first
		/// such tag without the attribute. The value is skipped with name length + 3, so for width
		/// the value starts 8 past the space and ` width="100%"` is removed.
		/// </summary>
		private void RemoveAttributeFromCell(ref NewsSection newsSection, string tag, string attribute)
		{
			try
			{
				int indextable;
				int indextableend;
				int indexsize;
				int indexsizeend;
				int q;

				for (q = 0; true;)
				{
					// Get the tag.
					indextable = (newsSection.HTML.ToLower()).IndexOf("<" + tag + " ", q);
					if (indextable < 0)
						return;
				
					// Get the TAG end.
					indextableend = (newsSection.HTML.IndexOf(">", indextable));

					// Get the attribute
					indexsize = (newsSection.HTML.ToLower()).IndexOf(" " + attribute + "=", indextable, indextableend - indextable + 1);
					if (indexsize < 0)
						return;

					// Get the attribute value end.
					indexsizeend = (newsSection.HTML.IndexOf("\"", indexsize + attribute.Length + 3));
					// Remove the attribute.
					newsSection.HTML = newsSection.HTML.Remove(indexsize, indexsizeend - indexsize + 1);
				
					OnDataProcessedHandler();

					// Check the next tag.
					q = indextable + 1;
				}
			}
			catch (Exception error)
			{
				string msg = error.Message;
			}


		}
		#endregion RemoveAttributeFromCell

		#region ReplaceURLs
		public void ReplaceURLs(ref NewsSection newsSection)
		{
			try
			{
				//
				// Replace all hyperlinks of format <a href=.. >.. </a> with CNN URL pointing
				// to the HttpServer class.
				//
				int aHREFIndex = 0;
				int endAHREFIndex;
				int endAHREFTag;
				string normalURL;
				string printURL;
				string newsSectionName = "";

				if (downloadArticles)
				{
					newsSectionName = newsSection.Name;
				}

				for (int inx = 0; true; inx++)
				{
					aHREFIndex = (newsSection.HTML.ToLower()).IndexOf(@"<a href=""", aHREFIndex); 
					if (aHREFIndex < 0)
						return;
					
					// Check if this is the last index of the HTML code.
					endAHREFIndex = (newsSection.HTML.ToLower()).IndexOf("</a>", aHREFIndex);
					if (endAHREFIndex < 0)
						return;
					
					// 9 is the length of `<a href="`.
					int indexhref = aHREFIndex + 9;

					// Get the URL.
					endAHREFTag = (newsSection.HTML.IndexOf("\"", indexhref)) - 1;
					normalURL = newsSection.HTML.Substring(indexhref, endAHREFTag - indexhref + 1);

				
					// Only handle relative URLs and http URLs.
					if (normalURL.StartsWith("/") || normalURL.ToLower().StartsWith("http://"))
					{
						printURL = GetCNNPrintURL(ProcessHTML.DocumentTypes.Article, normalURL, newsSectionName);
						newsSection.HTML = newsSection.HTML.Substring(0, indexhref) + printURL  + newsSection.HTML.Substring(endAHREFTag + 1);
					}

					// The next search starts one character later. The rewritten link is not
					// matched again, because a match needs `<a href="` at its start.
					aHREFIndex = aHREFIndex + 1;

					OnDataProcessedHandler();
				}
			}
			catch (Exception error)
			{
				string msg = error.Message;
			}
		}

		/// <summary>
		/// Makes root-relative URLs absolute, wraps them in the print-service URL, and registers
		/// the result in the URL file. On error it returns "", which leaves an empty href.
		/// </summary>
		private string GetCNNPrintURL(ProcessHTML.DocumentTypes documentType, string normalURL, string newsSectionName)
		{
			try
			{
				// Check if we got the full path.
				if (normalURL.StartsWith("/"))
				{
					normalURL = "http://www.cnn.com" + normalURL;
				}

				string clickabilityURL =
					"http://cnn.worldnews.printthis.clickability.com/pt/printThis?" +
					"clickMap=printThis" +
					"&fb=Y" +
					"&url=" + normalURL.Replace("&", "%26") + 
					"&title=CNN" +
					"&random=12345678" +
					"&partnerID=YOUR_PARTNER_ID" +
					"&expire=11/7/2050";

				string filename = ProcessHTML.AddUrlToUrlFile(ProcessHTML.NewsProviders.CNN, 
					clickabilityURL ,"htm", newsSectionName);

				return HttpServer.CreateURLForHttpServer(ProcessHTML.NewsProviders.CNN, documentType,filename);
			}

			catch (Exception error)
			{
				string msg = error.Message;
				return "";
			}
		}

		#endregion ReplaceURLs
	}
}
