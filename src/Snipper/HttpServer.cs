/*
 * Runs a small HTTP server on the loopback interface that a browser hits through URLs built by
 * CreateURLForHttpServer and CreateURLForArticleReload, and it also handles batch article
 * downloads and single-graphic downloads. StartHttpServer must run before HttpServerThread, which
 * loops accepting one request per connection. Each request line is parsed into provider, id and
 * command, handed to DownloadArticle, and answered with a 301 redirect to the formatted local .htm
 * file. DownloadArticles reads the provider's article list file and calls the same DownloadArticle
 * for each line whose section is enabled in Config. The terminateServer and cancel flags are
 * shared with these loops so that TerminateThread and Cancel can stop them.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Collections;

namespace Snipper
{
	public class HttpServer : IGui
	{
		#region private member variables

		//-----------------------------------------------------------------------
		private			TcpListener						httpServer;
		/// <summary>
		/// Callers subscribe through OnDataProcessed; the synchronized accessors guard changes to
		/// this delegate.
		/// </summary>
		private 		OnDataProcessedEvent			onDataProcessedEvent = null;
		/// <summary>
		/// Raised with (0, false) after each article that DownloadArticles fetches.
		/// </summary>
		private         OnArticleDownloadEvent			onArticleDownloadEvent;
		/// <summary>
		/// Set by TerminateThread and polled by HttpServerThread and DownloadArticle's retry loop
		/// so they stop early.
		/// </summary>
		private			bool							terminateServer = false;
		/// <summary>
		/// Polled once per list line by DownloadArticles; nothing shown here clears it again.
		/// </summary>
		private			bool							cancel = false;
		//-----------------------------------------------------------------------

		#endregion

		#region public constants

		//-----------------------------------------------------------------------
		public	const int			HttpServerPort = 59500;
		//-----------------------------------------------------------------------

		#endregion
		
		#region public members
 
		//-----------------------------------------------------------------------
		public event OnDataProcessedEvent OnDataProcessed
		{
			// Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls
			// are serialized.
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { onDataProcessedEvent += value; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { onDataProcessedEvent -= value; }
		}
		//-----------------------------------------------------------------------
		public event OnArticleDownloadEvent OnArticleDownload
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { onArticleDownloadEvent += value; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { onArticleDownloadEvent -= value; }
		}
		/// <summary>
		/// Start the Http Server
		/// </summary>
		//-----------------------------------------------------------------------
		public void StartHttpServer()
		{
			// Binding to IPAddress.Loopback means only processes on this machine can connect, on
			// port 59500.
			httpServer = new TcpListener(IPAddress.Loopback, HttpServerPort);

			httpServer.Start();
		}
		/// <summary>
		/// Because this component processes a large number of news articles, we want cancel operations to be as complete
		/// and as fast as possible. This variable is continually tested by looping procedures throughout this
		/// component. 
		/// </summary>
		//-----------------------------------------------------------------------
		public void Cancel()
		{
			// DownloadArticles checks this before reading each line and returns the count reached
			// so far.
			cancel = true;
		}
		//-----------------------------------------------------------------------
		void DummyMethod()
		{
			onDataProcessedEvent();
		}

		/// <summary>
		/// Create the URL which this http will substitute when it processes a news article.
		/// </summary>
		/// <param name="newsProviderType">Type of the news provider.</param>
		/// <param name="documentType">Type of the document.</param>
		/// <param name="docID">The doc ID.</param>
		/// <returns>URL for the local system's http server</returns>
		//-----------------------------------------------------------------------
		public static string CreateURLForHttpServer(ProcessHTML.NewsProviders newsProviderType, ProcessHTML.DocumentTypes documentType, string docID)
		{
			return "http://127.0.0.1:"
				+ HttpServer.HttpServerPort.ToString() + "/np="
				+ ProcessHTML.GetNewsProviderAsString(newsProviderType) + "&doctype=" + ProcessHTML.GetParameterNameForDocumentType(documentType) + "&id=" + docID;
		}
		//-----------------------------------------------------------------------
		public static string CreateURLForArticleReload(ProcessHTML.NewsProviders newsProviderType, string docID)
		{
			// The cmd=reload pair makes DownloadArticle fetch and reformat the article even if its
			// .htm file is already cached.
			return "http://127.0.0.1:" + HttpServer.HttpServerPort.ToString() + "/np=" + ProcessHTML.GetNewsProviderAsString(newsProviderType) + "&cmd=reload&id=" + docID;
		}
		/// <summary>
		/// Downloads the jpeg graphic located at the given URL and save it to the local system.
		/// </summary>
		/// <param name="url">The URL for the jpeg.</param>
		/// <param name="localFile">(OUTPUT) The full path to the local system where the jpeg wa downloaded. Otherwise, empty
		/// string is returned.</param>
		public void DownloadGraphic(ProcessHTML.NewsProviders newsProviderType, string url, out string localFile)
		{
			// Cleared first, so every early exit, including the catch, leaves either a file name
			// or an empty string.
			localFile = "";

			try
			{
				string inStr = "", pathAndFilename = "";
				StreamWriter outFile;
				string ext = "";

				// A URL already recorded in the URL file maps to a local name; if that file is on
				// disk the method returns at once with that name and skips the download.
				localFile = ProcessHTML.GetLocalFileForURL(newsProviderType, url);

				if (localFile.Length > 0)
				{
					pathAndFilename = Path.Combine(ProcessHTML.GetNewsProviderNewsDirectory(newsProviderType), localFile);
					if (File.Exists(pathAndFilename))
						return;
				}

				Web web = new Web();
				
				web.GetPicture(url, out inStr, out ext);

				// The comparison is lowercased but only "jpeg" is rewritten, so "JPEG" also
				// becomes "jpg" while other extensions keep the case returned by GetPicture.
				if (ext.ToLower() == "jpeg")
					ext = "jpg";
				
				if (inStr.Length > 0)
				{
					// Registers the URL and builds the name from the returned base plus the
					// extension, e.g. base "17" and ext "jpg" give "17.jpg" inside the provider's
					// news directory.
					localFile = ProcessHTML.AddUrlToUrlFile(newsProviderType, url, ext, "") + "." + ext;

					pathAndFilename = Path.Combine(ProcessHTML.GetNewsProviderNewsDirectory(newsProviderType), localFile);
				}
				else
				{
					localFile = "";
					return;
				}
				
				// The picture arrives as a string, so it is written through a Windows-1252 writer;
				// the existing file is overwritten because append is false.
				outFile = new StreamWriter(pathAndFilename, false, Encoding.GetEncoding("Windows-1252"));
				
				outFile.Write(inStr);

				outFile.Close();
			}
			catch (Exception e)
			{
				string str = e.Message;
				// Any failure in lookup, download or write reports the result as an empty
				// localFile instead of throwing.
				localFile = "";
			}
		}

		/// <summary>
		/// Copies the response body of url into the caller's stream in chunks of up to 10000 bytes;
		/// streamOut is neither rewound nor closed here, and exceptions reach the caller after the
		/// response is closed.
		/// </summary>
		public static void GetWebPage(string url, ref Stream streamOut)
		{
			StringBuilder pageData = new StringBuilder("");
			byte[] buffer = new byte[10000];
			WebResponse webResponse = null;
			
			try
			{
				int bytesCopied;
				int bytesToRead;

				WebRequest webRequest = WebRequest.Create(url);
				webResponse = webRequest.GetResponse();
				Stream inStream = webResponse.GetResponseStream();
				
				bytesToRead = buffer.Length;

				do
				{
					// Read returns 0 only at end of stream, so the final pass writes zero bytes
					// and ends the loop.
					bytesCopied = inStream.Read(buffer, 0, bytesToRead);
					streamOut.Write(buffer, 0, bytesCopied);  
				}
				while (bytesCopied != 0);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				// Closing the response closes its stream too.
				if (webResponse != null)
					webResponse.Close();
			}
		}

		/// <summary>
		/// Stops the Http server and signals the server thread to end.
		/// </summary>
		//-----------------------------------------------------------------------
		public void TerminateThread()
		{
			try
			{
				// Stopping the listener makes a blocked AcceptSocket throw, so the server thread
				// reaches its catch and then sees terminateServer at the top of the loop.
				httpServer.Stop();

				terminateServer = true;
				// Pumps pending Windows messages so the UI stays responsive while the server
				// thread winds down.
				Application.DoEvents();
			}
			catch
			{
			}
		}
		/// <summary>
		/// The Http thread continually process input from Internet Explorer.
		/// It accepts http requests from I. E. 
		/// that look like: GET /file.html HTTP/1.1               from I.E.
		/// the http server then take the request and see if a corresponding
		/// local file does exist. If it does, the http thread returns a
		/// redirect to the file. Else, the http thread downloads
		/// the file specified in the request first. This achieves caching of IE files.
		/// </summary>
		//-----------------------------------------------------------------------
		public void HttpServerThread()
		{
			string rawData;
			string[] tok;
			ProcessHTML.NewsProviders newsProviderType = ProcessHTML.NewsProviders.CNN;
			string docID = "";
			string command = "";

			// Handles one request per accepted socket; the finally closes the socket whether the
			// reply was sent or an exception was swallowed.
			while (true)
			{
				Socket socket = null;

				try
				{
					if (terminateServer)
						break;

					StringBuilder inStr = new StringBuilder();
					StringBuilder outStr = new StringBuilder();
					byte[] buffer = new byte[10000];

					Application.DoEvents();

					// Blocks until a browser connects or the listener is stopped.
					socket = httpServer.AcceptSocket();
					
					if (terminateServer)
						break;

					if (socket.Connected)
					{
						int i;
						string rawIn, filePathAndName;
						
						do
						{
							if (terminateServer)
								return;

							// Reading stops at the first Receive that returns fewer than 10000
							// bytes, so a request that fills the buffer triggers another read.
							i = socket.Receive(buffer, buffer.Length, 0);
							rawIn = Encoding.ASCII.GetString(buffer, 0, i);
							inStr.Append(rawIn);
						}
						while (i >= buffer.Length);

						StringReader inStream = new StringReader(inStr.ToString());

						rawData = inStream.ReadLine();

						int pos1;
						// Example: "GET /np=CNN&id=42 HTTP/1.1" gives pos1 = 17, and Substring(5,
						// 12) below keeps "np=CNN&id=42", dropping the five characters of "GET /".
						pos1 = rawData.ToLower().IndexOf(" http/");
						
						/* find file name */
						rawData = rawData.Substring(5, pos1-5);

						command = "";

						foreach (string line in rawData.Split('&'))
						{
							tok = line.Split('=');

							// IsInterned returns the pooled instance or null; keys that match no
							// case label, including null, are ignored, and a matched key with no
							// '=' throws at tok[1] and is caught below with no reply sent.
							switch(string.IsInterned(tok[0]))
							{
								case "np" :
									newsProviderType = ProcessHTML.GetNewsProviderEnumValue(tok[1]);
									break;
								case "doctype" :
									ProcessHTML.GetDocumentTypeByName(tok[1]);
									break;
								case "id" :
									docID = tok[1];
									break;
								case "cmd" :
									command = tok[1];
									break;
							}
						}

						
						filePathAndName = DownloadArticle(newsProviderType, command, docID);
						
						// The browser follows this redirect and opens the formatted file straight
						// from disk instead of receiving it over the socket.
						outStr.Append("HTTP/1.1 301 Moved Permanently\r\n");
						outStr.Append("Location: file://" + filePathAndName.Replace(" " , "%20") + "\r\n");
						outStr.Append("Content-Type: text/html\r\n\r\n");

						byte[] msg = Encoding.ASCII.GetBytes(outStr.ToString());
						
						socket.Send(msg, msg.Length, 0);
						socket.Close();
					}
				}
				catch (Exception e)
				{
					// Any parse, socket or download error is swallowed so the loop keeps serving
					// later requests.
					string s = e.Message;
				}
				finally
				{
					if (socket != null)
						socket.Close();
				}
			}
		}

		/// <summary>
		/// Busy-waits while pumping messages; a seconds value of zero or less returns after a
		/// single pass.
		/// </summary>
		public void DelaySomeSeconds(int seconds)
		{
			DateTime time1;
			TimeSpan elapsed;
			
			time1 = DateTime.Now;

			do 
			{
				Application.DoEvents();

				elapsed = DateTime.Now - time1;
			}
			while (elapsed.TotalSeconds < seconds);
		}

		/// <summary>
		/// BATCH download of news articles.
		/// </summary>
		public int DownloadArticles(ProcessHTML.NewsProviders newsProviderType, bool returnArticleCountOnly)
		{
			// The MSNBC check runs only inside this JPost branch and the CNN check only inside the
			// MSNBC branch. Each Hashtable maps a section title to the number tested in the
			// provider switch below.
			if (JPost.TopLevelTitles == null)
			{
				Hashtable TopLevelJPostTitles = new Hashtable();

				// Keys are compared case-sensitively by the default Hashtable comparer, so field 0
				// of a list line must match these strings exactly.
				TopLevelJPostTitles.Add("Top News", 0);
				TopLevelJPostTitles.Add("NATIONAL", 1);
				TopLevelJPostTitles.Add("ISRAEL", 2);
				TopLevelJPostTitles.Add("SECURITY-DIPLOMACY", 3);
				TopLevelJPostTitles.Add("MIDDLE EAST", 4);
				TopLevelJPostTitles.Add("BUSINESS NEWS", 5);
				TopLevelJPostTitles.Add("BUSINESS", 6);
				TopLevelJPostTitles.Add("WORLD", 7);
				TopLevelJPostTitles.Add("INTERNATIONAL", 8);
				TopLevelJPostTitles.Add("JEWISH WORLD", 9);
				TopLevelJPostTitles.Add("ENTERTAINMENT", 10);
				TopLevelJPostTitles.Add("COLUMNS", 11);
				TopLevelJPostTitles.Add("HEALTH", 12);
				TopLevelJPostTitles.Add("SPORTS", 13);
				TopLevelJPostTitles.Add("MUSIC", 14);
				TopLevelJPostTitles.Add("IN JERUSALEM", 15);
				TopLevelJPostTitles.Add("SCIENCE NEWS", 16);
				TopLevelJPostTitles.Add("FEATURES", 17);

				JPost.TopLevelTitles = TopLevelJPostTitles;
				
				if (MSNBC.TopLevelTitles == null)
				{
					Hashtable TopLevelMSNBCTitles = new Hashtable();
					
					TopLevelMSNBCTitles.Add("Top News", 0);
					TopLevelMSNBCTitles.Add("MORE TOP STORIES", 1);
					TopLevelMSNBCTitles.Add("NEWS", 2);
					TopLevelMSNBCTitles.Add("BUSINESS", 3);
					TopLevelMSNBCTitles.Add("SPORTS", 4);
					TopLevelMSNBCTitles.Add("TECHNOLOGY", 5);
					TopLevelMSNBCTitles.Add("ENTERTAINMENT", 6);
					TopLevelMSNBCTitles.Add("TECH AND SCIENCE", 7);
					TopLevelMSNBCTitles.Add("HEALTH", 8);
					TopLevelMSNBCTitles.Add("TV NEWS", 9);
					TopLevelMSNBCTitles.Add("TRAVEL", 10);
					TopLevelMSNBCTitles.Add("OPINIONS", 11);

					MSNBC.TopLevelTitles = TopLevelMSNBCTitles;

					if (CNN.TopLevelTitles == null)
					{
						Hashtable TopLevelCNNTitles = new Hashtable();

						TopLevelCNNTitles.Add("Top News", 0);
						TopLevelCNNTitles.Add("OTHER TOP STORIES", 1);
						TopLevelCNNTitles.Add("MORE TOP STORIES", 2);
						TopLevelCNNTitles.Add("U.S.", 3);
						TopLevelCNNTitles.Add("WORLD", 4);
						TopLevelCNNTitles.Add("TECHNOLOGY", 5);
						TopLevelCNNTitles.Add("ENTERTAINMENT", 6);
						TopLevelCNNTitles.Add("POLITICS", 7);
						TopLevelCNNTitles.Add("LAW", 8);
						TopLevelCNNTitles.Add("HEALTH", 9);
						TopLevelCNNTitles.Add("SCIENCE & SPACE", 10);
						TopLevelCNNTitles.Add("TRAVEL", 11);
						TopLevelCNNTitles.Add("EDUCATION", 12);
						TopLevelCNNTitles.Add("SPORTS", 13);
						TopLevelCNNTitles.Add("BUSINESS", 14);

						CNN.TopLevelTitles = TopLevelCNNTitles;
					}
				}
			}
			
			int articleCount = 0;
			string localFilePathAndName;
			string url;
			string[] tok;
			string sectionTitle;

			bool download;

			Config workingConfig;
			StreamReader inFile = null;

			try
			{
				localFilePathAndName = "";

				workingConfig = new Config();
				workingConfig.LoadConfigSettings();

				// A provider other than these three leaves the path empty, so File.Exists fails
				// and the count 0 is returned.
				switch (newsProviderType)
				{
					case ProcessHTML.NewsProviders.CNN:
						localFilePathAndName = Config.CNNArticlesFile;
						break;
					case ProcessHTML.NewsProviders.MSNBC:
						localFilePathAndName = Config.MSNBCArticlesFile;
						break;
					case ProcessHTML.NewsProviders.JPost:
						localFilePathAndName = Config.JPostArticlesFile;
						break;
				}

				// With no list file there is nothing to process, and 0 is returned.
				if (File.Exists(localFilePathAndName) == false)
					return articleCount;

				// Each line is "title;id...", in the UTF-8 that ProcessHTML.AddUrlToUrlFile writes.
				// Field 0 picks the category and field 1 is passed on as the docID.
				inFile = new StreamReader(localFilePathAndName, Encoding.UTF8);

				while (true)
				{
					if (cancel)
						return articleCount;

					string line;
					line = inFile.ReadLine();

					if (line == null)
						break;
					
					if (line.Length <= 0)
						continue;
					
					tok = line.Split(';');
				
					// A line without its id field is skipped, so it cannot end the batch.
					if (tok.Length < 2)
						continue;

					sectionTitle = tok[0];
				
					download = false;

					switch (newsProviderType)
					{
						case ProcessHTML.NewsProviders.CNN:
							// A title missing from the table yields null, which as int? ?? -1
							// turns into -1 and matches no case, so download stays false; e.g.
							// "HEALTH" gives 9 and reads DownloadCNNHealthNews.
							switch (CNN.TopLevelTitles[sectionTitle] as int? ?? -1)
							{
								case 0:
								case 1:
								case 2:
									download = workingConfig.DownloadCNNTopNews;
									break;
								case 3:
									download = workingConfig.DownloadCNNUSNews;
									break;
								case 4:
									download = workingConfig.DownloadCNNWorldNews;
									break;
								case 5:
									download = workingConfig.DownloadCNNTechnologyNews;
									break;
								case 6:
									download = workingConfig.DownloadCNNEntertainmentNews;
									break;
								case 7:
									download = workingConfig.DownloadCNNPoliticsNews;
									break;
								case 8:
									download = workingConfig.DownloadCNNLawNews;
									break;
								case 9:
									download = workingConfig.DownloadCNNHealthNews;
									break;
								case 10:
									download = workingConfig.DownloadCNNScienceNews;
									break;
								case 11:
									download = workingConfig.DownloadCNNTravelNews;
									break;
								case 12:
									download = workingConfig.DownloadCNNEducationNews;
									break;
								case 13:
									download = workingConfig.DownloadCNNSportsNews;
									break;
								case 14:
									download = workingConfig.DownloadCNNBusinessNews;
									break;
							}
							break;

						case ProcessHTML.NewsProviders.MSNBC:
							switch (MSNBC.TopLevelTitles[sectionTitle] as int? ?? -1)
							{
								case 0:
								case 1:
								case 2:
									download = workingConfig.DownloadMSNBCTopNews;
									break;

								case 3:
									download = workingConfig.DownloadMSNBCBusinessNews;
									break;

								case 4:
									download = workingConfig.DownloadMSNBCSportsNews;
									break;

								case 5:
									download = workingConfig.DownloadMSNBCTechnologyNews;
									break;

								case 6:
									download = workingConfig.DownloadMSNBCEntertainmentNews;
									break;

								case 7:
									// "TECH AND SCIENCE" shares the technology setting with
									// "TECHNOLOGY".
									download = workingConfig.DownloadMSNBCTechnologyNews;
									break;

								case 8:
									download = workingConfig.DownloadMSNBCHealthNews;
									break;

								case 9:
									download = workingConfig.DownloadMSNBCTVNews;
									break;

								case 10:
									download = workingConfig.DownloadMSNBCTravelNews;
									break;

								case 11:
									download = workingConfig.DownloadMSNBCOpinionNews;
									break;
							}
							break;

						case ProcessHTML.NewsProviders.JPost:
							switch (JPost.TopLevelTitles[sectionTitle] as int? ?? -1)
							{
								case 0:
									download = workingConfig.DownloadJPostTopNews;
									break;
								case 1:
								case 2:
									download = workingConfig.DownloadJPostNationalNews;
									break;
								case 3:
									download = workingConfig.DownloadJPostSecurityNews;
									break;
								case 4:
									download = workingConfig.DownloadJPostMiddleEastNews;
									break;
								case 5:
								case 6:
									download = workingConfig.DownloadJPostBusinessNews;
									break;
								case 7:
								case 8:
									download = workingConfig.DownloadJPostWorldNews;
									break;
								case 9:
									download = workingConfig.DownloadJPostJewishWorldNews;
									break;
								case 10:
									download = workingConfig.DownloadJPostEntertainmentNews;
									break;
								case 11:
									download = workingConfig.DownloadJPostColumnsNews;
									break;
								case 12:
									download = workingConfig.DownloadJPostHealthNews;
									break;
								case 13:
									download = workingConfig.DownloadJPostSportsNews;
									break;
								case 14:
									download = workingConfig.DownloadJPostMusicNews;
									break;
								case 15:
									download = workingConfig.DownloadJPostInJerusalemNews;
									break;
								case 16:
									download = workingConfig.DownloadJPostScienceNews;
									break;
								case 17:
									download = workingConfig.DownloadJPostFeatureNews;
									break;
							}
							break;
					}

					// Every enabled line is counted even when returnArticleCountOnly is true, so
					// the same call can size a progress display without downloading.
					if (download)
					{
						articleCount++;

						if (!returnArticleCountOnly)
						{
							url = tok[1];

							DownloadArticle(newsProviderType, "", url);
							// The delegate is read without the lock used by the event accessors.
							if (onArticleDownloadEvent != null)
								onArticleDownloadEvent(0, false);
						}
					}
				}

				return articleCount;
			}
			catch (Exception e)
			{
				// On any error the articles counted before it are still returned.
				string s = e.Message;

				return articleCount;
			}
			finally
			{
				if (inFile != null)
					inFile.Close();
			}
		}

		/// <summary>
		/// Request data download and conversion to HTML/XML format.
		/// </summary>
		//-----------------------------------------------------------------------
		private string DownloadArticle(ProcessHTML.NewsProviders newsProviderType, string cmd, string docID)
		{
			// Returns the path of "<docID>.htm" in the provider's news directory, downloading and
			// formatting it first when it is missing or cmd is "reload", and returns "" on
			// failure.
			string filePathAndName = "";

			try
			{
				string url = "";
				string downloadDir;
				string localHTMLFile;
				string rawInput;
				INewsProvider np;
				Web web;
				
				rawInput = "";
				np = null;
				
				web = new Web();
				
				downloadDir = ProcessHTML.GetNewsProviderNewsDirectory(newsProviderType);
				filePathAndName = Path.Combine(downloadDir, docID + ".htm");

				// Rejects ids such as "..\x" that would place the file outside the provider
				// directory; see IsInsideDirectory.
				if (!IsInsideDirectory(downloadDir, filePathAndName))
					return "";

				// A cached file is returned without any network access unless a reload is
				// requested.
				if (!File.Exists(filePathAndName) || cmd == "reload")
				{
					url = ProcessHTML.GetURLForLocalFile(newsProviderType, docID);
					// Up to 10 attempts, 2 seconds apart, so a dead URL costs roughly 20 seconds;
					// after the last failure rawInput is still "".
					const int MaxRetries = 10;
					int retries = 0;

					while (retries < MaxRetries)
					{
						if (terminateServer)
							return "";

						try
						{
							string contentType;

							web.GetURLContent(url, out rawInput, out contentType);
							
							break;
						}
						catch (Exception ee)
						{
							string s = ee.Message;
							
							DelaySomeSeconds(2);
							
							retries++;
						}
					}

					localHTMLFile = Path.Combine(downloadDir, docID + ".htm");
					
					switch (newsProviderType)
					{
						case ProcessHTML.NewsProviders.CNN:
							np = new CNN();
							break;
						case ProcessHTML.NewsProviders.JPost:
							np = new JPost();
							break;
						case ProcessHTML.NewsProviders.MSNBC:
							np = new MSNBC();
							break;
					}
					
					// The old file is deleted only when new content arrived, so a failed reload
					// keeps the previous copy.
					if (File.Exists(localHTMLFile) && cmd == "reload")
					{
						if (rawInput.Length > 0)
						{
							try
							{
								File.Delete(localHTMLFile);
							}
							catch
							{
							}
						}
					}

					// A provider without a case above leaves np null, and the resulting exception
					// is caught below.
					np.FormatNewsArticle(rawInput, localHTMLFile, newsProviderType, docID);
				}
					
				return filePathAndName;
			}
			catch (Exception e)
			{
				string s = e.Message;

				return "";
			}
		}

		//-----------------------------------------------------------------------
		private static bool IsInsideDirectory(string directory, string path)
		{
			// Example: directory "C:\News" becomes "C:\News\", and path "C:\News\..\x.htm"
			// resolves to "C:\x.htm", which does not start with it, so the result is false.
			string baseDir = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);

			// The trailing separator keeps a sibling such as "C:\NewsOld\a.htm" from passing the
			// prefix test against "C:\News".
			if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
				baseDir += Path.DirectorySeparatorChar;

			return Path.GetFullPath(path).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
		}
		#endregion
	}

	//---------------------------------------------------------------------------
}
