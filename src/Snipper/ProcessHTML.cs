/*
 * Cleans, slices and localizes downloaded news HTML, and keeps a per-provider text index that maps
 * article URLs to local file IDs. Markup is handled by plain string scanning: searches that ignore
 * case run on a lowercased copy, and the slices are cut from the original at the indexes found.
 * The URL index holds one line per article, url>>>id.ext<<< followed by CRLF; AddUrlToUrlFile
 * writes these lines and GetLocalFileForURL and GetURLForLocalFile read them. Long loops raise
 * OnDataProcessed after each unit of work. Many methods swallow exceptions and return an empty
 * string or leave the input partly changed.
 */
namespace Snipper
{
	using System;
	using System.Windows.Forms;
	using System.IO;
	using System.Text.RegularExpressions;

	public class ProcessHTML : Snipper.IGui
	{	
		/// <summary>
		/// Raised after each image, copied file or skipped nested cell so a caller can follow
		/// progress. It is null when nobody has subscribed, hence the checks before each call.
		/// </summary>
		private OnDataProcessedEvent onDataProcessed;
		/// <summary>
		/// Set only by the parameterized constructor, and DownloadGraphics passes it to the
		/// downloader. The parameterless constructor leaves it at CNN, the enum's first value.
		/// </summary>
		private NewsProviders newsProviderType;
		public event OnDataProcessedEvent OnDataProcessed
		{
			add { onDataProcessed += value; }
			remove { onDataProcessed -= value; }
		}

		private OnArticleDownloadEvent onArticleDownload = null;
		public event OnArticleDownloadEvent OnArticleDownload
		{
			add { onArticleDownload += value; }
			remove { onArticleDownload -= value; }
		}
		private void DummyMethod()
		{
			onArticleDownload(0,false);
		}
		public enum NewsProviders
		{
			CNN,
			MSNBC,
			JPost
		}
		public ProcessHTML(NewsProviders newsProviderType)
		{
			this.newsProviderType = newsProviderType;
		}

		public ProcessHTML()
		{

		}
		/// <summary>
		/// Strips images, then every href attribute, then script blocks, in that order. Returns an
		/// empty string if any step throws.
		/// </summary>
		public string RemoveAllExternalLinks(string html)
		{
			try
			{
				this.RemoveAllGraphicsFromHTML(ref html);
				html = RemoveAttributeFromHTML(html, "href");
				html = RemoveAllScripts(html);
				return html;
			}
			catch(Exception e)
			{
				string msg = e.Message;
				return "";
			}
		}
		/// <summary>
		/// Repeatedly cuts the first &lt;script opening, matched without regard to case, through
		/// the next &lt;/script&gt; (9 characters). Stops when no opening is left, or when an
		/// opening has no closing after it, which leaves that rest in place.
		/// </summary>
		public string RemoveAllScripts(string html)
		{
			try
			{
				while(true)
				{
					Regex regEx = new Regex("<script", RegexOptions.IgnoreCase); 
					MatchCollection m = regEx.Matches(html);
					if(m.Count == 0)
						break;
					int startPos = m[0].Index;
					if(startPos < 0) break;
					// find closing: '</script>'
					int endPos = html.ToLower().IndexOf("</script>", startPos);
					if(endPos < 0)
						break;
					html = html.Remove(startPos, endPos - startPos + 9);
				}
				return html;
			}
			catch(Exception e)
			{
				string msg = e.Message;
				return "";
			}
		}
		/// <summary>
		/// Returns the outermost table that starts at the first &lt;table at or after startPos,
		/// closing tag included. It counts nesting depth: each opening tag raises the count and
		/// each closing tag lowers it, and the slice is cut when the count gets back to zero.
		/// Example: for &lt;table&gt;&lt;table&gt;&lt;/table&gt;&lt;/table&gt; from 0, the count
		/// goes 1, 2, 1, 0, and the slice is 22 + 8 = 30 characters, the whole string. The result
		/// is empty if the first tag found is a closing one, or if the tags run out first.
		/// </summary>
		public string GetTable(string html, int startPos)
		{
			try
			{
				string table = "";
				string htmlLower = html.ToLower();
				int tableCount = 0;
				bool gotTableStart = false;
				int tableStartPos = 0;
				while(true)
				{
					int curStartPos = htmlLower.IndexOf("<table", startPos);
					int curEndPos = htmlLower.IndexOf("</table", startPos);
					int loc;
					if(curStartPos >= 0 && curEndPos >= 0 && curStartPos < curEndPos)
					{
						loc = curStartPos;
						tableCount++;
						if(!gotTableStart)
						{
							gotTableStart = true;
							tableStartPos = curStartPos;
						}
					}
					else
						if(curStartPos >=0 && curEndPos >= 0 && curEndPos < curStartPos)
					{
						if(!gotTableStart)
							return "";
						loc = curEndPos;
						tableCount--;
					}
					else
						if(curStartPos >= 0)
					{
						loc = curStartPos;
						tableCount++;
						if(!gotTableStart)
						{
							gotTableStart = true;
							tableStartPos = curStartPos;
						}
					}
					else
						if(curEndPos >= 0)
					{
						if(!gotTableStart)
							return "";
						loc = curEndPos;
						tableCount--;
					}
					else
						return "";
					if(tableCount < 0 )
						return "";
					if(tableCount == 0)
					{
						table = html.Substring(tableStartPos, curEndPos - tableStartPos + 8);
						break;
					}
					// Resumes one character past the tag just counted so the same tag is not found
					// again.
					startPos = loc + 1;
				}
				return table;
			}
			catch(Exception e)
			{
				string msg = e.Message;
				return "";
			}
		}
		/// <summary>
		/// Removes each &lt;img tag through the first &gt; after it, searching again from the start
		/// of the string until none is left. On an exception the reference keeps the removals
		/// already made.
		/// </summary>
		public void RemoveAllGraphicsFromHTML(ref string html)
		{
			try
			{
				while(true)
				{
					int imgLoc = html.ToLower().IndexOf("<img");
					if(imgLoc < 0)
						return;
					int endLoc = html.IndexOf(">",imgLoc+1);
					if(endLoc < 0)
						return;
					html = html.Substring(0,imgLoc) +
						html.Substring(endLoc+1, html.Length - endLoc -1);
				}
			}
			catch(Exception e)
			{
				string msg = e.Message;
			}
		}
		
		public enum DocumentTypes
		{
			Article,
			NewsSection
		}
		public static string GetNewsProviderAsString(NewsProviders newsProviderType)
		{
			switch(newsProviderType)
			{
				case NewsProviders.CNN:
					return "CNN";
				case NewsProviders.MSNBC:
					return "MSNBC";
				case NewsProviders.JPost:
					return "JPost";
			}
			return "";
		}
		/// <summary>
		/// Needs an exact, case-sensitive match on the names that GetNewsProviderAsString produces.
		/// Any other name falls back to CNN.
		/// </summary>
		public static NewsProviders GetNewsProviderEnumValue(string providerName)
		{
			switch(providerName)
			{
				case "CNN":
					return NewsProviders.CNN;
				case "MSNBC":
					return NewsProviders.MSNBC;
				case "JPost":
					return NewsProviders.JPost;
			}
			return NewsProviders.CNN;
		}
		/// <summary>
		/// Maps a provider to its configured news directory, which holds the URL index and the
		/// article list files.
		/// </summary>
		public static string GetNewsProviderNewsDirectory(NewsProviders newsProviderType)
		{
			switch(newsProviderType)
			{
				case NewsProviders.CNN:
					return Config.CNNNewsDirectory;
				case NewsProviders.MSNBC:
					return Config.MSNBCNewsDirectory;
				case NewsProviders.JPost:
					return Config.JPostNewsDirectory;
			}
			return "";
		}

		/// <summary>
		/// These short names are reversed by GetDocumentTypeByName. Unknown input falls back to
		/// Article in both directions.
		/// </summary>
		public static string GetParameterNameForDocumentType(DocumentTypes documentType)
		{
			switch(documentType)
			{
				case DocumentTypes.Article:
					return "a";
				case DocumentTypes.NewsSection:
					return "ns";
			}
			return "a";
		}
		public static DocumentTypes GetDocumentTypeByName(string name)
		{
			switch(name)
			{
				case "a":
					return DocumentTypes.Article;
				case "ns":
					return DocumentTypes.NewsSection;
			}
			return DocumentTypes.Article;
		}
		public static string GetURLForLocalFile(NewsProviders newsProviderType, string documentID)
		{
			try
			{
				string fileURLs = Path.Combine(GetNewsProviderNewsDirectory(newsProviderType), Config.URLDataFile);
				if(!File.Exists(fileURLs))
					return "";
				StreamReader sr = new StreamReader(fileURLs);
				string urlText = sr.ReadToEnd();
				sr.Close();
				if(urlText == null || urlText.Length == 0)
					return "";
				int loc = urlText.ToLower().IndexOf(">>>" + documentID + ".htm<<<\r\n");
				if(loc < 0)
					return "";
				// start search
				int strLoc = urlText.LastIndexOf("\r\n",loc);
				if(strLoc < 0)
					return urlText.Substring(0,loc);
				// Adding 2 skips the CRLF that ends the line before.
				return urlText.Substring(strLoc+2, loc - strLoc - 2);
			}
			catch(Exception e)
			{
				string msg = e.Message;
				return "";
			}
		}
		/// <summary>
		/// Finds the URL anywhere in the index, ignoring case. Returns the text between the next
		/// &gt;&gt;&gt; and the following &lt;&lt;&lt; plus CRLF, which is the stored file name
		/// with its extension, such as 123.htm. Empty if any part is missing.
		/// </summary>
		public static string GetLocalFileForURL(NewsProviders newsProviderType, string url)
		{
			try
			{
				string fileURLs = Path.Combine(GetNewsProviderNewsDirectory(newsProviderType), Config.URLDataFile);
				if(!File.Exists(fileURLs))
					return "";
				StreamReader sr = new StreamReader(fileURLs);
				string urlText = sr.ReadToEnd();
				sr.Close();
				if(urlText == null || urlText.Length == 0)
					return "";
				int loc = urlText.ToLower().IndexOf(url.ToLower());
				if(loc < 0)
					return "";
				// start search
				string newsFileName;
				int fileLoc = urlText.IndexOf(">>>", loc+url.Length);
				if(fileLoc < 0) return "";
				int fileEndLoc = urlText.IndexOf("<<<\r\n", fileLoc);
				if(fileEndLoc < 0) return "";
				newsFileName = urlText.Substring(fileLoc+3,fileEndLoc-fileLoc-3);
				return newsFileName;
			}
			catch(Exception e)
			{
				string msg = e.Message;
				return "";
			}
		}
		/// <summary>
		/// Returns the article ID for a URL. It reuses the ID from an existing index entry (that
		/// file's name without extension); otherwise it draws a new random ID and appends a
		/// url&gt;&gt;&gt;id.extension&lt;&lt;&lt; line. A non-empty section name also appends a
		/// section;id line to the article file, even for a URL already known. Returns an empty
		/// string on any exception.
		/// </summary>
		public static string AddUrlToUrlFile(NewsProviders newsProviderType, string url, string extension, string newsSectionName)
		{
			try
			{
				string articleID;
				string localFile = GetLocalFileForURL(newsProviderType, url);
				if(localFile.Length > 0)
				{
					articleID = Path.GetFileNameWithoutExtension(localFile);
				}
				else
				{
					articleID = ProcessHTML.GetRandomFileName();
					string fileURLs = Path.Combine(GetNewsProviderNewsDirectory(newsProviderType), Config.URLDataFile);
					StreamWriter sw = new StreamWriter(fileURLs, true);
					// The readers search for "<<<\r\n", so lines end with "\r\n" on every host.
					sw.NewLine = "\r\n";
					sw.WriteLine(url + ">>>" + articleID + "." + extension + "<<<");
					sw.Close();
				}
				if(newsSectionName.Length > 0)
				{
					string fileArticles = Path.Combine(GetNewsProviderNewsDirectory(newsProviderType), Config.ArticleFile);
					StreamWriter sw = new StreamWriter(fileArticles, true);
					sw.WriteLine(newsSectionName + ";" + articleID);
					sw.Close();
				}
				return articleID;
			}
			catch(Exception e)
			{
				string msg = e.Message;
				return "";
			}
		}
		/// <summary>
		/// Pumps the message loop until the clock reading differs from t1. It then seeds Random
		/// with the low 32 bits of t1's ticks, scales one double in [0,1) to the UInt32 range and
		/// returns the result as decimal text.
		/// </summary>
		public static string GetRandomFileName()
		{
			DateTime t1 = System.DateTime.Now;
			DateTime t2;
			do
			{
				Application.DoEvents();
				t2 = System.DateTime.Now;
				// don't exit until time passes
			}while(t2.Ticks == t1.Ticks);
			Random rand = new Random((int)t1.Ticks);
			return Convert.ToUInt32(rand.NextDouble()*UInt32.MaxValue).ToString();
		}

		/// <summary>
		/// Overwrites the file with the HTML. A failure is shown in a message box instead of being
		/// thrown.
		/// </summary>
		public void StoreNewsFile(string html, string filename)
		{
			try
			{
				StreamWriter fileOut = new StreamWriter(filename);
				fileOut.Write(html);
				fileOut.Close();
			}
			catch(Exception e)
			{
				string msg = e.Message;
				MessageBox.Show("Couldn't save to: " + filename, "Snipper");
			}
		}
		/// <summary>
		/// Rewrites the src value of each &lt;img tag in the section's HTML to the location that
		/// HttpServer.DownloadGraphic returns, and raises OnDataProcessed after each image. The
		/// loop ends at the first &lt;img tag without a quoted src, which leaves the images after
		/// it unchanged.
		/// </summary>
		public void DownloadGraphics(ref NewsSection newsSection)
		{
			try
			{
				int imgLoc, endTag, srcLoc, endLoc;
				int startPos = 0;
				string graphicSource;
				HttpServer httpServer = new HttpServer();
				while(true)
				{
					imgLoc = newsSection.HTML.ToLower().IndexOf("<img ",startPos);
					if(imgLoc < 0)
						return;
					endTag = newsSection.HTML.IndexOf(">", imgLoc);
					if(endTag < 0)
						return;
					// The count argument covers imgLoc through the closing >, so a src in a later
					// tag is not matched. The offset 6 used below is the length of a space, src, =
					// and the opening quote.
					srcLoc = newsSection.HTML.ToLower().IndexOf(" src=\"", imgLoc, endTag - imgLoc + 1);
					if(srcLoc < 0)
						return;
					endLoc = newsSection.HTML.IndexOf("\"", srcLoc + 6);
					if(endLoc < 0)
						return;
					graphicSource = newsSection.HTML.Substring(srcLoc + 6, endLoc - srcLoc - 6);
					string fileLocation;
					httpServer.DownloadGraphic(this.newsProviderType, graphicSource, out fileLocation);
					newsSection.HTML = newsSection.HTML.Substring(0,srcLoc + 6) + fileLocation + newsSection.HTML.Substring(endLoc);
					// Resuming just after this tag's start stays correct because the replacement
					// only changes text after srcLoc.
					startPos = imgLoc + 1;
					if(onDataProcessed != null)
						onDataProcessed();
				}
			}
			catch(Exception e)
			{
				string msg = e.Message;
			}
		}
		/// <summary>
		/// Copies each file that sits directly in sourceDir (not in its subdirectories) into
		/// destDir, overwriting existing files. An exception silently stops the remaining copies.
		/// </summary>
		public void CopySupportingFiles(string sourceDir, string destDir)
		{
			try
			{
				string[] files = Directory.GetFiles(sourceDir);
				for(int i=0;i<files.Length;++i)
				{
					string destFile = Path.Combine(destDir, Path.GetFileName(files[i]));
					File.Copy(files[i], destFile, true);
					if(onDataProcessed != null)
						onDataProcessed();
				}
			}
			catch(Exception e)
			{
				string msg = e.Message;
			}
		}
		/// <summary>
		/// Removes each occurrence of the attribute, from its name through the quote that closes
		/// its value. The attribute text is used as a case-insensitive regular expression, so
		/// characters with regex meaning are interpreted as such. On an exception the partly
		/// stripped html is returned.
		/// </summary>
		public string RemoveAttributeFromHTML(string html, string attribute)
		{
			try
			{
				while(true)
				{
					Regex regEx = new Regex(attribute, RegexOptions.IgnoreCase); 
					MatchCollection m = regEx.Matches(html);
					if(m.Count <= 0)
						break;
					// The quote search starts past the name and the two characters = and quote.
					// Example: for href="a.htm" at 0, it starts at 6, finds the quote at 11 and
					// removes 12 characters.
					int startPos = m[0].Index;

					// find first '"'
					int locQuote1 = html.IndexOf("\"",startPos + attribute.Length + 2);
					// remove tag plus characters until second '"'
					html = html.Remove(startPos, locQuote1 - startPos + 1);
				}
				return html;
			}
			catch(Exception e)
			{
				string msg = e.Message;
				return html;
			}
		}
		public enum HtmlElements
		{
			TD,
			DIV
		}
		/// <summary>
		/// Returns the TD or DIV element that holds the first occurrence of token at or after
		/// startPos; a negative startPos searches from 0. It backs up to the nearest opening tag
		/// before the token, then walks the closing tags. A closing tag with another opening tag
		/// before it is taken to close a nested cell and is skipped.
		/// </summary>
		public string GetTableCell(string html, string token, int startPos, HtmlElements sectionElement)
		{
			try
			{
				if(startPos < 0 )
					startPos = html.IndexOf(token);
				else
					startPos = html.IndexOf(token, startPos);
				if(startPos < 0)
					return "";
				if(!FindCellStartBeforeLocation(html,ref startPos, sectionElement))
					return "";
				int cellStart = startPos + 1;
				int cellEnd = startPos;
				while(true)
				{
					if(sectionElement == HtmlElements.TD)
						cellEnd = html.ToLower().IndexOf("</td>",cellEnd);
					else
						cellEnd = html.ToLower().IndexOf("</div>",cellEnd);
					// A closing tag at index 0 counts as none found and gives an empty result.
					if(cellEnd > 0)
					{
						if(!FindCellStartAfterLocation(html,ref cellStart, sectionElement))
							break;
						else
						if(cellEnd < cellStart)
							break;
						else
						{
							// Example: for <td><td>x</td></td> from 0, the first </td> at 9 comes
							// after the inner opening at 4, so it is skipped. The next one, at 14,
							// has no opening before it, and the slice is 14 + 5 = 19 characters,
							// the whole string.
							cellEnd++;
							cellStart = cellEnd;
							if(onDataProcessed != null)
								onDataProcessed();
						}
					}
					else
						return "";
				}
				// Adds the length of "</td>" or "</div>".
				return html.Substring(startPos, cellEnd - startPos + (sectionElement == HtmlElements.TD ? 5 : 6));
			}
			catch(Exception e)
			{
				string msg = e.Message;
				return "";
			}
		}
		/// <summary>
		/// Of the two opening forms (bare, or with attributes), picks whichever lies closest to
		/// startPos, searching back from it. Returns false when neither occurs.
		/// </summary>
		private bool FindCellStartBeforeLocation(string html, ref int startPos, HtmlElements sectionElement)
		{	// find the <td> or <div> nearest the startPos
			int tdPos;
			int tdParmsPos;
			if(sectionElement == HtmlElements.TD)
			{
				tdPos = html.ToLower().LastIndexOf("<td>",startPos);
				tdParmsPos = html.ToLower().LastIndexOf("<td ",startPos);
			}
			else
			{
				tdPos = html.ToLower().LastIndexOf("<div>",startPos);
				tdParmsPos = html.ToLower().LastIndexOf("<div ",startPos);
			}
			if(tdPos < 0 && tdParmsPos < 0)
				return false;
			if(tdPos < 0)
				startPos = tdParmsPos;
			else
			if(tdParmsPos < 0)
				startPos = tdPos;
			else
			if(tdPos < tdParmsPos)
				startPos = tdParmsPos;
			else
				startPos = tdPos;
			return true;
		}
		/// <summary>
		/// Picks whichever opening form appears first at or after startPos. Returns false when
		/// neither does.
		/// </summary>
		private bool FindCellStartAfterLocation(string html, ref int startPos, HtmlElements sectionElement)
		{	// find the <td> or <DIV> nearest the startPos
			int tdPos;
			int tdParmsPos;
			if(sectionElement == HtmlElements.TD)
			{
				tdPos = html.ToLower().IndexOf("<td>",startPos);
				tdParmsPos = html.ToLower().IndexOf("<td ",startPos);
			}
			else
			{
				tdPos = html.ToLower().IndexOf("<div>",startPos);
				tdParmsPos = html.ToLower().IndexOf("<div ",startPos);
			}
			if(tdPos < 0 && tdParmsPos < 0)
				return false;
			if(tdPos < 0)
				startPos = tdParmsPos;
			else
			if(tdParmsPos < 0)
				startPos = tdPos;
			else
			if(tdPos < tdParmsPos)
				startPos = tdPos;
			else
				startPos = tdParmsPos;
			return true;
		}
		public Anchors FindAnchors(string html)
		{
			Anchors anchors = new Anchors();
			int startPos, curEndPos, locQuote1, locLink;
			try
			{
				startPos = 0;
				while(true)
				{
					startPos = html.ToLower().IndexOf("<a href=\"",startPos);
					if(startPos < 0)
						return anchors;
					curEndPos = html.ToLower().IndexOf("</a>",startPos);
					if(curEndPos < 0)
						return anchors;
					Anchor anchor = new Anchor();
					anchor.StartPosition = startPos;
					anchor.EndPosition = curEndPos + 3;
					string anchorString = html.Substring(startPos, curEndPos - startPos + 4);
					// 9 is the length of <a href=" so the href value runs from there to the next
					// quote.
					locQuote1 = anchorString.IndexOf("\"", 9);
					anchor.HRef = anchorString.Substring(9,locQuote1-9);
					// add all anchors that start with a "/" or "http://" (i.e., relative and external)
					if(anchor.HRef.StartsWith("/") || anchor.HRef.ToLower().StartsWith("http://"))
					{
						locLink = anchorString.IndexOf(">");
						anchor.Text = anchorString.Substring(locLink+1, anchorString.Length - locLink - 5);
						anchors.Add(anchor);
					}
					// Moving one character forward passes the current opening so the next search
					// finds the following link.
					startPos++;
				}
			}
			catch(Exception e)
			{
				string msg = e.Message;
				return anchors;
			}
		}
	}
}
