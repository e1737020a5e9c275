/*
 * Builds local HTML pages from a news site's front page and from its printer-version article
 * pages, using plain string searches over the downloaded markup. GetFrontPage downloads the front
 * page and hands it to ParseHTML. ParseHTML cuts out a picture block, the top story and a fixed
 * list of named sections. Their links are rewritten by ReplaceURLs to local HTTP server addresses,
 * and CreateHTMLHeadlines joins the results into one stored headline page. FormatNewsArticle turns
 * one printer-version page into a formatted file plus an unformatted copy. The methods share the
 * newsSections list, the parser, and the cancel and downloadArticles flags, and the parser must be
 * set before ParseHTML runs.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Runtime.CompilerServices;

namespace Snipper
{
	public class JPost:INewsProvider, IGui
	{
		// Section titles to their category numbers, filled by HttpServer.DownloadArticles.
		public static Hashtable TopLevelTitles;
		/// <summary>
		/// Raised with no arguments as a progress tick, once per processed section, tag or link,
		/// from CreateHTMLHeadlines, RemoveAttributeFromCell and ReplaceURLs.
		/// </summary>
		event OnDataProcessedEvent dataProcessed;
		/// <summary>
		/// The synchronized accessors lock on this instance, so handlers added or removed from
		/// different threads do not race on the delegate field.
		/// </summary>
		public event OnDataProcessedEvent OnDataProcessed 
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { dataProcessed += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { dataProcessed -= value; }
		}
		event OnArticleDownloadEvent articleDownload;
		public event OnArticleDownloadEvent OnArticleDownload 
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { articleDownload += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { articleDownload -= value; }
		}

		/// <summary>
		/// The flag is only read by ParseHTML between its steps. The HTTP server is told to stop
		/// only once GetFrontPage has created one.
		/// </summary>
		public void Cancel()
		{
			cancel = true;
			if (httpServer != null) httpServer.Cancel();
		}
		public void OnWebPageDownloaded()
		{
			dataProcessed();
		}
		/// <summary>
		/// Subscribed to the HTTP server's own download event in GetFrontPage, and also called
		/// directly there with the article count.
		/// </summary>
		public void OnArticleDownloaded(int maxArticles, bool starting)
		{
			articleDownload(maxArticles, starting);
		}

		/// <summary>
		/// Result list shared by ParseHTML, GetNewsSection and ExtractArticleFromPrintVersion; each
		/// of the first and last clears it before filling it.
		/// </summary>
		private ArrayList  newsSections = new ArrayList();
		/// <summary>
		/// Copied from GetFrontPage's argument; when true, ReplaceURLs passes the section name on
		/// with each rewritten link.
		/// </summary>
		private bool downloadArticles = false;
		private bool cancel = false;
		/// <summary>
		/// Set from the caller in GetFrontPage, or replaced by a fresh instance in
		/// FormatNewsArticle.
		/// </summary>
		private ProcessHTML parser;
		private HttpServer httpServer = null;


		/// <summary>
		/// Writes the unformatted copy first, then the formatted page. Any failure reaches the
		/// caller, and files after the failing step are not written.
		/// </summary>
		public void FormatNewsArticle(string originalHtml, string file, ProcessHTML.NewsProviders newsProviderType, string docID)
		{
			StringBuilder sb = new StringBuilder();

			try
			{
				// A new parser replaces any instance left by GetFrontPage, so this method does not
				// depend on a prior front-page run.
				parser = new ProcessHTML(ProcessHTML.NewsProviders.JPost);

				newsSections.Clear();
				ExtractArticleFromPrintVersion(originalHtml);

				// ExtractArticleFromPrintVersion adds to the cleared list in its finally block, so
				// the list holds this article's entry alone here.
				NewsSection newsSection = (NewsSection) newsSections[0];

				string htmlUnformattedArticle = CreateFormattedArticle(newsSection.UnformattedArticle, "", newsProviderType, docID);
				// For a file "a.htm" this gives "a_original.htm", stored in the same directory as
				// the formatted page.
				string filenameUnformattedArticle = Path.GetFileNameWithoutExtension(file) + "_original" + Path.GetExtension(file);
				string unformattedArticleFullPath = Path.Combine(Path.GetDirectoryName(file), filenameUnformattedArticle);
				parser.StoreNewsFile(htmlUnformattedArticle, unformattedArticleFullPath);

				// The formatted page links to the copy by bare file name, which resolves because
				// both files share a directory.
				string html = CreateFormattedArticle(newsSection.HTML, filenameUnformattedArticle, newsProviderType, docID);
				parser.StoreNewsFile(html, file);
			}
			catch(Exception exc)
			{
				string msg = exc.Message;
				throw;
			}
		}

		private string CreateFormattedArticle(string article, string linkToUnformattedArticle, ProcessHTML.NewsProviders newsProviderType, string docID)
		{
			StringBuilder sb = new StringBuilder();

			// Header stamped with the time of generation, in 24-hour form.
			sb.Append("<html>\r\n" +
					  "  <head>\r\n" +
					  "    <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n" +
					  "    <meta http-equiv=\"Content-Language\" content=\"en-us\">\r\n" +
					  "    <title>Jerusalem Post</title>\r\n" +
					  "  </head>\r\n" +
					  "  <body>\r\n" +
					  "    <table border=\"0\" width=\"100%\" cellspacing=\"0\" cellpadding=\"2\" style=\"font-family: Arial; font-size: 10pt\">\r\n" +
					  "      <tr>\r\n" +
					  "        <td valign=\"bottom\"><img border=\"0\" src=\"jpost.jpg\"><b><font color=\"#808080\" face=\"Arial\" size=\"1\">&nbsp; " + System.DateTime.Now.ToString("MMM dd, yyyy HH:mm ") + "</font></b></td>\r\n" +
					  "      </tr>\r\n" +
					  "    </table>\r\n");
			
			sb.Append(article + "\r\n");
			
			// Only the formatted page gets the two links; the unformatted copy is built with an
			// empty link and so gets none.
			if (linkToUnformattedArticle.Length > 0)
			{
				sb.Append("         <p></p><p></p><p></p><hr>\r\n" + 
						  "<a href=\"" + linkToUnformattedArticle + "\">click here</a> to view the original article without graphics.<br>\r\n" +
						  "<a href=\"" + HttpServer.CreateURLForArticleReload(newsProviderType, docID) + "\">click here</a> to reload the article.<p></p><p></p>\r\n");
			}

			sb.Append("<p><i>This page was created using Snipper1.1. © " + System.DateTime.Now.Year.ToString() + " <a href=\"mailto:author@mail.example\"><u>Sam Sample, Israel</u></a></i>\r\n</p><p></p>\r\n" +
					  "  </body>\r\n"+
					   "</html>\r\n");

			return sb.ToString();
		}
		
		
		private void ExtractArticleFromPrintVersion(string html)
		{
			NewsSection newsSection = new NewsSection();

			try
			{
				// remove all external links first
				newsSection.UnformattedArticle = parser.RemoveAllExternalLinks(html);

				// The headline paragraph's opening tag is matched exactly and case-sensitively;
				// without it HTML is left as NewsSection sets it.
				int printerHeadlineStart = html.IndexOf("<P CLASS=\"printer_headline\">");

				if (printerHeadlineStart >= 0)
				{
					// If this end marker is absent, IndexOf gives -1, the length turns negative
					// and Substring throws. The catch below swallows it, so the entry is added
					// with only UnformattedArticle set.
					int printerHeadlineEnd = html.IndexOf("<HR SIZE=\"1\"><SCRIPT LANGUAGE=\"JavaScript\">");
					string section = html.Substring(printerHeadlineStart, (printerHeadlineEnd - printerHeadlineStart));
					parser.RemoveAllGraphicsFromHTML(ref section);

					// format article a little
					section = section.Insert(28, "<h3 align=\"center\"><b><font color=\"#0000FF\">");
					// The insert at 28 lands just after the 28-character opening paragraph tag.
					// Closing the heading before the first closing paragraph tag wraps the
					// headline text alone.
					int closingP = section.IndexOf("</P>");
					section = section.Insert(closingP, "</b></h3>");

					newsSection.HTML = section;
				}

			}
			catch(Exception exc)
			{
				string msg = exc.Message;
			}
			finally
			{
				newsSections.Add(newsSection);
			}
		}

		public string GetFrontPage(ProcessHTML parser, bool downloadArticles)
		{
			try
			{
				// Cleared on each run so a Cancel from an earlier run does not stop this one.
				cancel = false;
				ArrayList newsSections = new ArrayList();
				string html = "";
				string htmlHeadlines = "";
				// ParseHTML and the helpers it calls use this field, so it must be assigned before
				// parsing.
				this.parser = parser;

				Web web = new Web();
				int newArticles = 0;
				this.downloadArticles = downloadArticles;

				try
				{
					string contentType = null;
					web.GetURLContent("http://www.jpost.com", out html, out contentType);
					// An empty answer means the page could not be downloaded.
					if (html.Length == 0)
						throw new System.Net.WebException("The page http://www.jpost.com could not be downloaded.");

					// ParseHTML returns its shared field list, so this local refers to the same
					// list the helpers fill.
					newsSections = ParseHTML(html);

					// On cancel nothing is stored, and callers get an empty string instead of a
					// path.
					if (cancel) return "";

					htmlHeadlines = CreateHTMLHeadlines(newsSections, "JPost");

					string htmlFile = Config.JPostFrontPageFile;
					parser.StoreNewsFile(htmlHeadlines, htmlFile);

					parser.CopySupportingFiles(Config.JPostSourceDirectory, Config.JPostNewsDirectory);

					if (this.downloadArticles)
					{
						this.httpServer = new HttpServer();
						httpServer.OnArticleDownload += new OnArticleDownloadEvent(OnArticleDownloaded);
						// The count from the first pass is reported through OnArticleDownloaded
						// before the second pass runs.
						newArticles = httpServer.DownloadArticles(ProcessHTML.NewsProviders.JPost, true);
						OnArticleDownloaded(newArticles, true);
						httpServer.DownloadArticles(ProcessHTML.NewsProviders.JPost, false);
					}

					// Callers get the headline file path, or an empty string on cancel; a failure
					// reaches them.
					return htmlFile;
				}
				catch(Exception exc)
				{
					string msg = exc.Message;
					throw;
				}
			}
			catch(Exception exc)
			{
				string msg = exc.Message;
				throw;
			}
		}
		
		private string CreateHTMLHeadlines(ArrayList newsSections, string title)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("<html>\r\n" +
				"  <head>\r\n" +
				"    <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n" +
				"    <meta http-equiv=\"Content-Language\" content=\"en-us\">\r\n" +
				"    <title>" + title + "</title>\r\n" +
				"  </head>\r\n" +
				"  <body>\r\n" +
				"    <table border=\"0\" width=\"100%\" cellspacing=\"0\" cellpadding=\"2\" style=\"font-family: Arial; font-size: 10pt\">\r\n" +
				"      <tr>\r\n" +
				"        <td valign=\"bottom\"><img border=\"0\" src=\"jpost.jpg\" align=\"bottom\"><b><font color=\"#808080\" face=\"Arial\" size=\"1\">&nbsp; " + System.DateTime.Now.ToString("MMM d, yyyy hh:mm") + "</font></b></td>\r\n" +
				"      </tr>\r\n");

			// Each section becomes one row followed by a blank spacer row, in list order.
			for (int i=0; i<newsSections.Count; i++)
			{
				NewsSection newsSection = (NewsSection) newsSections[i];

				sb.Append("      <tr>\r\n");

				// Sections whose markup already starts with a table cell, in any case, are not
				// wrapped in another cell.
				if (!newsSection.HTML.ToLower().StartsWith("<td"))
				{
					sb.Append("      <td>\r\n");
				}

				sb.Append(newsSection.HTML + "\r\n");

				if (!newsSection.HTML.ToLower().StartsWith("<td"))
				{
					sb.Append("      </td>\r\n");
				}

				sb.Append("      </tr>\r\n");
				sb.Append("      <tr><td width=\"100%\" height=\"1\" ><font size=\"2\">&nbsp;</font></td></tr>\r\n");

				// fire event
				dataProcessed();
			}

			
			sb.Append("      <tr>\r\n" +
					  "        <td style=\"font-family: Arial; font-size: 10pt\">© 1995 - " + System.DateTime.Now.Year.ToString() + " The Jerusalem Post. All rights reserved.\r\n" +
					  "<p>\r\nThis page was created using Snipper 1.1 \r\n" +
					  "© " + System.DateTime.Now.Year.ToString() + " <a href=\"mailto:author@mail.example\"><u>Sam Sample, Israel</u></a>\r\n" +
					  "</p><p></p>\r\n" +
					  "        </td>\r\n" +
					  "      </tr>\r\n" +
					  "    </table>\r\n" +
					  "  </body>\r\n"+
					  "</html>\r\n");

			// Strips this inline background style wherever it appears in the finished page.
			sb = sb.Replace("style=\"background-color:#fff;\"", "");

			return sb.ToString();
		}

		public ArrayList ParseHTML(string html)
		{
			NewsSection newsSection = new NewsSection();
			// Clears the shared list, so results from a previous parse are dropped.
			newsSections.Clear();
			Config config = new Config();
			config.LoadConfigSettings();

			// download main picture (if needed)
			if (config.DownloadJPostMainPicture)
			{
				// this is the top picture on main page
				try
				{
					if (cancel) return newsSections;

					newsSection = new NewsSection();
					newsSection.Name = "Top News";
					// Takes the table cell matched by this marker; an empty result is still kept
					// as a section.
					newsSection.HTML = parser.GetTableCell(html, "JPImageSpotlight", -1, ProcessHTML.HtmlElements.TD);
					RemoveEverythingAfterMainPicture(ref newsSection);
					RemoveAttributeFromCell(ref newsSection, "td", "width");
					ReplaceURLs(ref newsSection);
					AddDomainToGraphics(ref newsSection);


					// we don't know the exact filename of picture, so we delete the stored picture before downloading
					string url = @"http://www.jpost.com/servlet/Satellite?ssbinary=true&cachecontrol=*%3A2%2C12%2C22%2C32%2C42%2C52%3A10+*%2F*%2F*&blobtable=JPImageSpotlight&blobcol=urlimage&blobwhere=1064202589132&blobkey=id&blobheader=image/jpeg";
					// An empty result means no local file is known for the picture, so there is
					// nothing to delete.
					string filePath = ProcessHTML.GetLocalFileForURL(ProcessHTML.NewsProviders.JPost, url);
					if (filePath.Length > 0)
					{
						filePath = Path.Combine(Config.JPostNewsDirectory, filePath);

						try
						{
							// Delete failures are ignored so that the picture download below still
							// runs.
							if (File.Exists(filePath)) File.Delete(filePath);
						}
						catch
						{
						}
					}
				

					parser.DownloadGraphics(ref newsSection);
				}
				catch(Exception exc)
				{
					string msg = exc.Message;
				}
				finally
				{
					// Added even when a step above throws, so the picture entry keeps its place at
					// the head of the list.
					newsSections.Add(newsSection);
				}
			}
			
			// main news
			try
			{
				if (cancel) return newsSections;
				newsSection = new NewsSection();
				newsSection.Name = "Top News";
				newsSection.HTML = parser.GetTableCell(html, "CLASS=\"topstory\"", -1, ProcessHTML.HtmlElements.TD);
				RemoveAttributeFromCell(ref newsSection, "td", "width");

				// add index to his section ("+ More general news" section)
				string s = parser.GetTableCell(html, "CLASS=\"indexHead\"", -1, ProcessHTML.HtmlElements.TD);
				// The index cell is added as an extra row of the top story section when it is
				// found.
				if (s.Length > 0)
				{
					newsSection.HTML += "\r\n<tr>" + s + "</tr>\r\n";
				}

				ReplaceURLs(ref newsSection);
				// Width is removed a second time so that the index cell appended above is also
				// cleaned.
				RemoveAttributeFromCell(ref newsSection, "td", "width");
				RemoveAttributeFromCell(ref newsSection, "td", "rowspan");
				RemoveAttributeFromCell(ref newsSection, "div", "width");
				RemoveAttributeFromCell(ref newsSection, "div", "rowspan");
				AddHeadingElementToFirstArticle(ref newsSection);
			}
			catch(Exception exc)
			{
				string msg = exc.Message;
			}
			finally
			{
				this.newsSections.Add(newsSection);
			}
            
			// Each check returns the list as gathered so far, so a cancelled parse still yields
			// the sections already done.
			if (cancel) return newsSections;
			// Sections are fetched in this fixed order, which becomes their order on the headline
			// page.
			GetNewsSection(html, "NATIONAL");
	
			if (cancel) return newsSections;
			GetNewsSection(html, "ISRAEL");
	
			if (cancel) return newsSections;
			GetNewsSection(html, "MIDDLE EAST");
	
			if (cancel) return newsSections;
			GetNewsSection(html, "WORLD");
	
			if (cancel) return newsSections;
			GetNewsSection(html, "INTERNATIONAL");
	
			if (cancel) return newsSections;
			GetNewsSection(html, "SECURITY-DIPLOMACY");
	
			if (cancel) return newsSections;
			GetNewsSection(html, "BUSINESS NEWS");

			if (cancel) return newsSections;
			GetNewsSection(html, "JEWISH WORLD");
	
			if (cancel) return newsSections;
			GetNewsSection(html, "SPORTS");
	
			if (cancel) return newsSections;
			GetNewsSection(html, "MUSIC");

			if (cancel) return newsSections;
			GetNewsSection(html, "ENTERTAINMENT");

			if (cancel) return newsSections;
			GetNewsSection(html, "COLUMNS");

			if (cancel) return newsSections;
			GetNewsSection(html, "IN JERUSALEM");
			
			if (cancel) return newsSections;
			GetNewsSection(html, "SCIENCE NEWS");

			if (cancel) return newsSections;
			GetNewsSection(html, "HEALTH");

			if (cancel) return newsSections;
			GetNewsSection(html, "FEATURES");
	
	
			return newsSections;
		}

		private void AddHeadingElementToFirstArticle(ref NewsSection newsSection)
		{
			// add a <h3> tag before and after the first article
			int aTagStart = newsSection.HTML.ToLower().IndexOf("<a href=");

			// With no link, or no closing tag, the markup is left unchanged.
			if (aTagStart < 0) return;

			int aTagEnd = newsSection.HTML.ToLower().IndexOf("</a>", aTagStart);

			if (aTagEnd < 0) return;

			// The 4 added to the end covers the closing anchor tag, so the whole first link, tag
			// and text, sits inside the heading.
			newsSection.HTML = newsSection.HTML.Substring(0, aTagStart) + "<h3 align=\"center\">" +
				newsSection.HTML.Substring(aTagStart, aTagEnd - aTagStart + 4) + "</h3>" + newsSection.HTML.Substring(aTagEnd + 4);
		}

		private void RemoveEverythingAfterMainPicture(ref NewsSection newsSection)
		{
			int captionClass = newsSection.HTML.ToLower().IndexOf("class=\"caption\"");

			if (captionClass < 0) return;

			int breakTag = newsSection.HTML.ToLower().IndexOf("<br>", captionClass);

			if (breakTag < 0) return;

			// Cuts at the first line break after the caption and closes the span and cell left
			// open by the cut.
			newsSection.HTML = newsSection.HTML.Substring(0, breakTag) + "</span></td>";
		}

		private void GetNewsSection(string html, string sectionName)
		{
			NewsSection newsSection = new NewsSection();
			try
			{
				newsSection.Name = sectionName;
				// An empty string from GetSection still produces a named, empty entry.
				newsSection.HTML = GetSection(html, sectionName);

				ReplaceURLs(ref newsSection);
				RemoveAttributeFromCell(ref newsSection, "td", "width");
				RemoveAttributeFromCell(ref newsSection, "td", "rowspan");
				RemoveAttributeFromCell(ref newsSection, "div", "width");
				RemoveAttributeFromCell(ref newsSection, "div", "rowspan");

				parser.DownloadGraphics(ref newsSection);
			}
			catch(Exception exc)
			{
				string msg = exc.Message;
			}
			finally
			{
				// Added in finally, so a failing section keeps its place in the list.
				newsSections.Add(newsSection);
			}
		}

		private string GetSection(string html, string sectionName)
		{
			try
			{
				int sectionNameStart;
				int omktStart;
				int omktEnd;
				int startSearch = 0;
				// Searches run on a lowercased copy, and the same positions are used to cut the
				// original text.
				string htmlLower = html.ToLower();
				string section;
				StringBuilder sb = new StringBuilder();

				while(true)
				{
					section = "";
					// A name counts only as a whole element text, between a closing and an opening
					// angle bracket.
					sectionNameStart = htmlLower.IndexOf(">" + sectionName.ToLower() + "<", startSearch);
					if (sectionNameStart < 0) break;

					// The nearest block start before the name marks the block that should contain
					// it.
					omktStart = htmlLower.LastIndexOf("<!--omkt-->", sectionNameStart);
					if (omktStart < 0) break;

					omktEnd = htmlLower.IndexOf("<!--/omkt-->", omktStart);
					if (omktEnd < 0) break;

					// A name past the block's end lies outside every block and is passed over.
					if (omktEnd < sectionNameStart)
					{
						startSearch = sectionNameStart + 1;
						continue;
					}


					// The first match keeps its whole block; each later match adds only the first
					// table after the name.
					if (sb.Length > 0)
					{
						// there was a previous match
						int tableStart = htmlLower.IndexOf("<table", sectionNameStart);
						if (tableStart >= 0)
						{
							int tableEnd = htmlLower.IndexOf("</table>", tableStart);
							if (tableEnd >= 0)
							{
								section = "\r\n<p>\r\n" + html.Substring(tableStart, tableEnd - tableStart + 8) + "\r\n";
							}
						}
					}
					else
					{
						// The 12 added is the length of the block end marker, so that marker is
						// kept in the result.
						section = html.Substring(omktStart, (omktEnd - omktStart) + 12) + "<p>\r\n";
					}

					sb.Append(section);

					// Searching resumes after this block, so each block is used at most once.
					startSearch = omktEnd + 1;
				}


				if (sb.Length > 0)
				{
					section = sb.ToString().Replace("<TD BGCOLOR=\"#333333\">", "<TD BGCOLOR=\"#333333\" height=\"2\">");
					section = RemoveImagesAndCellsAfterSectionName(section, sectionName);
					// Bold tags are removed only in their uppercase form.
					section = section.Replace("<B>", "");
					section = section.Replace("</B>", "");
					return section;
				}
				else
				{
					return "";
				}
			}
				
			
			catch(Exception exc)
			{
				string msg = exc.Message;
				return "";
			}
		}

		private string RemoveImagesAndCellsAfterSectionName(string html, string sectionName)
		{
			try
			{
				while(true)
				{
					// delete image and complete table cell after the section name

					int sectionNamePos = html.ToLower().IndexOf(">" + sectionName.ToLower());
					// The name is matched in any case, as GetSection matched it. If it fails,
					// IndexOf gets a start of -1 and throws, and the method returns an empty string.
					int imgPos = html.ToLower().IndexOf("<img ", sectionNamePos);
					int tablePos, s;
			
					// The loop ends once no image follows the name; each pass removes one image or
					// cell.
					if (imgPos < 0) break;

					// Looks back from the image to the nearest cell start, which may lie before
					// the name.
					tablePos = html.ToLower().LastIndexOf("<td", imgPos);

					// With no cell before it, only the image tag itself, up to its closing
					// bracket, is removed.
					if (tablePos < 0)
					{
						s = html.ToLower().IndexOf(">", imgPos);
						html = html.Remove(imgPos, s - imgPos + 1);
					}
					else
					{
						s = html.ToLower().IndexOf("</td>", tablePos);
						// The 5 added covers the closing cell tag, so the whole cell is removed.
						html = html.Remove(tablePos, s - tablePos + 5);
					}
				}

				return html;
			}
			catch(Exception exc)
			{
				string msg = exc.Message;
				return "";
			}
		}


		private void RemoveAttributeFromCell(ref NewsSection newsSection, string tag, string attribute)
		{
			try
			{
				int tagStart;
				int tagEnd;
				int pos = 0;
				int attributeStart;
				int attributeEnd;

				while(true)
				{
					// The space after the tag name keeps, for example, a "tdx" tag from matching
					// "td".
					tagStart = newsSection.HTML.ToLower().IndexOf("<" + tag + " ", pos);
					if (tagStart < 0) return;

					tagEnd = newsSection.HTML.IndexOf(">", tagStart);

					// The attribute is looked for only inside this tag, up to and including its
					// closing bracket.
					attributeStart = newsSection.HTML.ToLower().IndexOf(" " + attribute + "=", tagStart, tagEnd - tagStart + 1);
					if (attributeStart > 0)
					{
						// For width="100", the search starts just past the opening quote, and
						// Remove takes out the leading space through the closing quote.
						attributeEnd = newsSection.HTML.IndexOf("\"", attributeStart + attribute.Length + 3);
						newsSection.HTML = newsSection.HTML.Remove(attributeStart, attributeEnd - attributeStart + 1);
					}

					// fire event
					dataProcessed();
		
					// Moving one past the tag start reaches the next tag even when the removal
					// shortened the text.
					pos = tagStart + 1;
				}
			}
			catch(Exception exc)
			{
				string msg = exc.Message;
			}
		}

		public void ReplaceURLs(ref NewsSection newsSection)
		{
			try
			{
				int pos = 0;
				int hrefStart;
				int hrefEnd;
				int aTagEnd;
				string URL;
				int urlStart;
				string newURL;
				string newsSectionName = "";

				// Without article downloads, an empty section name is passed on with each link.
				if (downloadArticles)
				{
					newsSectionName = newsSection.Name;
				}

				while(true)
				{
					pos = newsSection.HTML.ToLower().IndexOf("<a href=\"", pos);

					if (pos < 0) return;

					aTagEnd = newsSection.HTML.ToLower().IndexOf("</a>", pos);
			
					if (aTagEnd < 0) return;
			
					// 9 is the length of the opening anchor text up to and including the quote, so
					// urlStart is the first character of the address.
					urlStart = pos + 9;
					hrefEnd = newsSection.HTML.IndexOf("\"", urlStart) - 1;
					URL = newsSection.HTML.Substring(urlStart, hrefEnd - urlStart + 1);

					// Only site-relative and http addresses are rewritten; other links, such as
					// mailto, stay as they are.
					if (URL.StartsWith("/") || URL.ToLower().StartsWith("http://"))
					{
						// replace following URL:
						//     http://www.jpost.com/servlet/Satellite?pagename=JPost/JPArticle/ShowFull&cid=1055953403819
						// with
						//     http://www.jpost.com/servlet/Satellite?pagename=JPost/JPArticle/Printer&cid=1055953403819

						newURL = GetJPostPrintURL(ProcessHTML.DocumentTypes.Article, URL, newsSectionName);
						// When GetJPostPrintURL returns an empty string, because the address has
						// no "showfull", the href becomes empty.
						newsSection.HTML = newsSection.HTML.Substring(0, urlStart) + newURL + newsSection.HTML.Substring(hrefEnd + 1);
					}
			
					// Moving one past the anchor start makes the next search find the following
					// link.
					pos++;

					// fire event
					dataProcessed();
				}
			}
			catch(Exception exc)
			{
				string msg = exc.Message;
			}
		}
		

		private string GetJPostPrintURL(ProcessHTML.DocumentTypes documentType, string normalURL, string newsSectionName)
		{
			// Site-relative addresses get the site's domain prepended before the page-type swap.
			if (normalURL.StartsWith("/"))
			{
				normalURL = "http://www.jpost.com" + normalURL;
			}

			int showFull = normalURL.ToLower().IndexOf("showfull");
			
			if (showFull < 0)
			{
				return "";
			}

			// The 8 skipped is the length of "showfull", so ".../ShowFull&cid=1" becomes
			// ".../Printer&cid=1".
			string printerVersionURL = normalURL.Substring(0, showFull) + "Printer" + normalURL.Substring(showFull + 8);

			// we replace the normal URL with a URL that is handled by our HTTP server
			// we need to convert the original URL into words to make it into a file name
			// we also place this URL in a file LOCALLY so we can retrieve it when requested by HTTP server

			string defaultFileName = ProcessHTML.AddUrlToUrlFile(ProcessHTML.NewsProviders.JPost, printerVersionURL, "htm", newsSectionName);
			// The returned address points at the local HTTP server, which looks up the stored URL
			// by the file name made above.
			return HttpServer.CreateURLForHttpServer(ProcessHTML.NewsProviders.JPost, documentType, defaultFileName);
		}


		private void AddDomainToGraphics(ref NewsSection newsSection)
		{
			int imgSrc;
			int closingTag;
			int pos = 0;
			int widthAttr;
			int widthClose;

			while(true)
			{
				// The search starts at 0 on every pass; this ends only because each rewritten
				// source no longer starts with a slash.
				imgSrc = newsSection.HTML.ToLower().IndexOf("<img src=\"/", pos);
			
				if (imgSrc < 0) return;

				// Offset 10 is the slash after the quote, so the domain goes right before the
				// site-relative path.
				newsSection.HTML = newsSection.HTML.Insert(imgSrc + 10, "http://www.jpost.com");

				// delete width attribute
				closingTag = newsSection.HTML.IndexOf(">", imgSrc);
				if (closingTag < 0) return;

				// The width search is limited to the current image tag.
				widthAttr = newsSection.HTML.ToLower().IndexOf(" width=", imgSrc, closingTag - imgSrc + 1);

				if (widthAttr >= 0)
				{
					// Skipping the 8 characters of " width=" and the quote finds the closing
					// quote, and the text from the space through it is cut.
					widthClose = newsSection.HTML.IndexOf("\"", widthAttr + 8);

					if (widthClose < 0) return;

					newsSection.HTML = newsSection.HTML.Substring(0, widthAttr) + newsSection.HTML.Substring(widthClose + 1);
				}
			}
		}
	}
}
