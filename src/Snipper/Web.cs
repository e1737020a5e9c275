/*
 * Fetches web resources over HTTP while keeping a Windows Forms message loop running. GetResource
 * opens a raw socket to port 80 and sends a GET. Receive callbacks append the reply to hostData
 * until the server closes the connection, while the caller polls with Application.DoEvents.
 * GetResource then splits headers from body, joins chunked bodies, retries failed attempts and
 * follows 301/302 redirects. GetURLContent and GetPicture build on that reply, and GetPicture
 * replays it through a one-shot loopback listener on port 59501 so a WebRequest can read it back.
 * GetWebContent instead uses WebRequest directly, with retries and UTF-8 decoding.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.GZip;	

namespace Snipper
{
	public class Web
	{
		/// <summary>
		/// Raw reply text that LocalWebResponseThread sends to its first client; GetPicture sets it
		/// before starting that thread.
		/// </summary>
		private string httpResponse = "";
		/// <summary>
		/// Set by the listener thread once its listener has started; GetPicture waits on this or
		/// localWebResponseFinished before connecting.
		/// </summary>
		private bool localWebResponseServerStarted = false;
		/// <summary>
		/// Tells the listener thread it may close the served socket; the thread also sets it when
		/// it fails, which releases GetPicture's startup wait.
		/// </summary>
		private bool localWebResponseFinished = false;
		/// <summary>
		/// Kept as a field so GetPicture's cleanup can stop a listener still blocked in
		/// AcceptSocket.
		/// </summary>
		private TcpListener tcpListener = null;
		/// <summary>
		/// Outputs: headers with lowercased names, httpData as the status line plus headers plus
		/// body, content as the body, and contentType without parameters. All stay empty when no
		/// connection is made or no complete header block arrives.
		/// </summary>
		public void GetResource(string url, out Hashtable headers, out string httpData, out string content, out string contentType)
		{
			int  i, s, e;
			string statusCode = "", request = "";
			string statusLine;
			int parameterStart;
			TimeSpan ts ;
			DateTime dt ;
			StringBuilder sbHeaders = new StringBuilder();
			ICollection keyList;
			httpData = "";
			contentType = "";
			content = "";
			headers = new Hashtable();
			// Up to two passes, so a 301 or 302 from the first pass can be followed by the second.
			int tries = 2;
			try
			{
				// try for a while time out if necessary
				for(int t=0; t<tries;t++)
				{
					Uri uri = new Uri (url);
					httpData = "";
					contentType = "";
					headers = new Hashtable();
					// Up to three request attempts per pass; the loop stops early once the server
					// has closed the socket.
					int ntries = 3;
					try
					{
						for (int c=0;c<ntries;c++)
						{
							// Clears data from an earlier attempt, because receive callbacks only
							// append.
							hostData.Length = 0;
							int tryconnect = 3;
							for(int a=0; a<tryconnect;a++)
							{
								// Reset before connecting so OnRecievedData does not discard data
								// arriving on the new socket.
								socketClosed = false;
								this.ConnectToTCPServer(uri.Host, 80);
								if (this.sock.Connected)
								{
									break;
								}
								this.WaitSomeMilliseconds(15000);
								this.CloseConnection();
							}
							// After three failed connects the method returns with empty outputs;
							// the finally block still closes the connection.
							if (this.sock.Connected == false)
							{
								return;
							}
							// Connection: Close makes the server end the connection after
							// replying, and that close is what marks the end of the data here.
							request = "GET " + uri.PathAndQuery + " HTTP/1.1" + "\r\n" +
									"Accept: */*" + "\r\n" +
									"Host: " + uri.Host + "\r\n" +
									"Connection: Close" +"\r\n"+
									"\r\n";
							this.SendMessage(request);
							dt = DateTime.Now;
							// Waits up to 30 seconds for OnRecievedData to see the server close
							// the socket, pumping messages meanwhile.
							do
							{
								try
								{
									Application.DoEvents();
									if (this.socketClosed)
									{
										break;
									}
								}
								catch(Exception ex)
								{
									string mess1 = ex.Message;
									break;
								}
								ts = DateTime.Now - dt;
							}while(ts.TotalSeconds <30);
							// A closed socket means the whole reply arrived; otherwise the attempt
							// is dropped and retried after 3 seconds.
							if (this.socketClosed)
							{
								break;
							}
							this.CloseConnection();
							this.WaitSomeMilliseconds(3000);
						}
						this.CloseConnection();
						// Parses only when the blank line ending the header block is present.
						if (this.hostData.Length > 0 && this.hostData.ToString().IndexOf("\r\n\r\n") > 0)
						{
							this.ExtractHeaders(hostData.ToString(), ref headers);
							// The body starts 4 characters after the first CRLFCRLF.
							s = this.hostData.ToString().IndexOf("\r\n\r\n") + 4;
							content = this.hostData.ToString().Substring(s);

							if (headers.ContainsKey("transfer-encoding") && 
								headers["transfer-encoding"].ToString().ToLower() == "chunked")
							{
								content = this.JoinContentChunks(content);
							}
							i = this.hostData.ToString().IndexOf("\r\n");
							// The status line keeps its CRLF, e.g. "HTTP/1.1 200 OK\r\n".
							statusLine = this.hostData.ToString().Substring(0,i+2);
							keyList = headers.Keys;
							foreach (string key in keyList)
							{
								// transfer-encoding is left out because the body placed in
								// httpData is already dechunked.
								if (key != "transfer-encoding")
								{
									sbHeaders.Append(key+":"+headers[key]+"\r\n");
								}
							}
							httpData = statusLine+sbHeaders.ToString()+"\r\n"+content ;
							contentType = headers.ContainsKey("content-type") ? headers["content-type"].ToString() : "";

							// Drops parameters, e.g. "text/html; charset=utf-8" gives "text/html".
							parameterStart = contentType.IndexOf(";");
							if (parameterStart > 0)
							{
								contentType = contentType.Substring(0,parameterStart);
							}
							// Decompression happens after httpData is built, so httpData keeps the
							// compressed body while content gets the decompressed text.
							if (headers.ContainsKey("content-encoding") && headers["content-encoding"].ToString().ToLower() == "gzip")
							{
								content = GZipDecompress(content);
							}
						}
					}
					catch(Exception ex)
					{
						string mess1 = ex.Message;
					}
					// The status code sits between the first two spaces: for "HTTP/1.1 302 Found",
					// i is 8, e is 12 and Substring(9, 3) gives "302". With httpData empty,
					// Substring gets a negative length and throws into the outer catch, which ends
					// the passes.
					i = httpData.IndexOf(" ");
					e = httpData.IndexOf(" ",i+1);
					statusCode = httpData.Substring(i+1,e-i-1);
					if (statusCode == "200")
					{
						return;
					}
					// Any other status repeats the request with the same URL on the next pass.
					if (statusCode == "301" || statusCode =="302")
					{
						// Location is resolved against the current URL, so "/new" becomes
						// absolute; with no Location header the lookup yields null and ToString
						// throws into the outer catch.
						url =new Uri(new Uri(url), headers["location"].ToString()).ToString();
					}
				}
			}
			catch(Exception ex)
			{
				string mess1 = ex.Message;
			}
			finally
			{
				// Runs on every exit, including the early returns, so the socket gets shut down.
				this.CloseConnection();
			}
		}
		//-------------------------------------------------------------------------
		private string JoinContentChunks(string html)
		{
			// Decodes a chunked body in which each chunk is a hex size line, that many characters,
			// then CRLF. For "5\r\nhello\r\n0\r\n\r\n", p is 1, the size is 5, the chunk is
			// "hello", and scanp becomes 1+5+4 = 10, the start of "0", which ends the loop.
			StringBuilder sbHTML = new StringBuilder();
			string chunk = "";
			try
			{
				int p;
				int chunkSize;
				string ChunkSizeText;
				int scanp = 0;
				while(true)
				{
					p = html.IndexOf("\r\n", scanp);
					if (p < 0)
					{
						// With no CRLF after scanp, the original text is returned as given.
						return html;
					}
					ChunkSizeText = html.Substring(scanp,p-scanp).Trim();
					chunkSize = Convert.ToInt32(ChunkSizeText, 16);
					if (chunkSize == 0)
					{
						break;
					}
					chunk = html.Substring(p+2,chunkSize);
					sbHTML.Append(chunk);
					// Skips the CRLF after the size (2), the chunk data, and the CRLF after the
					// data (2).
					scanp = p + chunkSize + 4;
				}
				return sbHTML.ToString();
			}
			catch(Exception ex)
			{
				string mess1 = ex.Message;
				// A size that does not parse or a chunk running past the end returns what was
				// joined so far.
				return sbHTML.ToString();
			}
		}

		//-------------------------------------------------------------------------
		private void WaitSomeMilliseconds(int milliseconds)
		{
			// Busy-waits while pumping the message loop, so the form keeps handling events during
			// the delay.
			DateTime dtStart  = DateTime.Now;
			TimeSpan ts ;
			do
			{
				ts = DateTime.Now - dtStart ; 
				Application.DoEvents();
			}while(ts.TotalMilliseconds < milliseconds);
		}
		//-------------------------------------------------------------------------
		private void ExtractHeaders(string data, ref Hashtable headers)
		{
			try
			{
				// Reads lines up to the first empty one; the status line has no colon and is
				// skipped. Names are trimmed and lowercased, and a repeated header keeps its last
				// value.
				StringReader reader = new StringReader(data);

				while(true)
				{
					string line = reader.ReadLine();
					if (line.Length == 0)
					{
						return;
					}
					int a = line.IndexOf(":");
					if (a > 0)
					{
						headers[line.Substring(0,a).Trim().ToLower()] = line.Substring(a+1).Trim();
					}
				}
			}
			catch(Exception ex)
			{
				string mess1 = ex.Message;
			}
		}

		//-------------------------------------------------------------------------
		public string GZipDecompress(string compressedData)
		{
			try
			{
				StringBuilder sbUnCompressed = new StringBuilder();
				string sUnCompressedPart;
				// Turns the text back into bytes with code page 1252, the same code page
				// OnRecievedData uses to turn received bytes into text.
				byte[] compressedBytes = Encoding.GetEncoding(1252).GetBytes(compressedData);
				MemoryStream istr = new MemoryStream(compressedBytes);
				Stream gzipStream = new GZipInputStream(istr);
				int dataLength = 2 * 1024;
				byte[] data = new byte[2*1024];
				while (true)
				{
					// dataLength is reused as the next request size, so after a 500-byte read,
					// later reads ask for at most 500 bytes.
					dataLength = gzipStream.Read(data,0,dataLength);
					if (dataLength <= 0)
					{
						break;
					}
					sUnCompressedPart = Encoding.GetEncoding(1252).GetString(data,0,dataLength);
					sbUnCompressed.Append(sUnCompressedPart) ;
				}
				gzipStream.Close();
				return sbUnCompressed.ToString() ;
			}
			catch(Exception ex)
			{
				string mess1 = ex.Message;
				// Any failure, such as data that is not gzip, yields an empty string.
				return "";
			}
		}

		//-------------------------------------------------------------------------
		public void GetURLContent(string url, out string html, out string contentType)
		{
			// Both outputs stay empty when GetResource produced nothing or no header block.
			html = "";
			contentType = "";

			try
			{
				string httpData = "";
				int x,y;
				string content = "";
				Hashtable headers = null;
				GetResource(url, out headers, out httpData,out content ,out contentType);
				if (httpData.Length == 0)
				{
					return;
				}
				x = httpData.IndexOf("\r\n\r\n");
				if (x < 0)
				{
					return ;
				}
				// The body taken from httpData is dechunked but, for a gzip reply, still
				// compressed.
				html =  httpData.Substring(x + 4 );
				y = contentType.IndexOf("/");
				if (y > 0)
				{
					// Keeps only the subtype, e.g. "text/html" becomes "html".
					contentType = contentType.Substring(y+1).Trim();
				}
			}
			catch(Exception e)
			{
				string mess1 = e.Message;
			}
		}
		//-------------------------------------------------------------------------
		public void LocalWebResponseThread()
		{
			// Serves httpResponse once to the first client on loopback port 59501, then holds that
			// connection until GetPicture sets localWebResponseFinished.
			tcpListener = new TcpListener(IPAddress.Loopback, 59501);
			try
			{
				tcpListener.Start();
				localWebResponseServerStarted = true;
				Application.DoEvents();
				Byte[] bytes;
				// Blocks until one client connects, or until GetPicture's cleanup stops the
				// listener, which throws into the catch.
				Socket s = tcpListener.AcceptSocket();
				if (s.Connected) 
				{
					bytes = Encoding.GetEncoding(1252).GetBytes(httpResponse);
					s.Send(bytes, bytes.Length, 0);
					// Spins until GetPicture has finished reading the reply.
					while (this.localWebResponseFinished == false)
					{
						Application.DoEvents();
					}
					s.Shutdown(SocketShutdown.Both);
					s.Close();
				}
			}
			catch(Exception e)
			{
				string mess1 = e.Message ;
				// Also set here so GetPicture's startup wait ends when Start fails.
				this.localWebResponseFinished = true;
			}
			finally
			{
				try
				{
					tcpListener.Stop();
				}
				catch
				{
				}
			}
		}		
		//-------------------------------------------------------------------------
		private string CreateHTTPResponse(Hashtable headers, string content)
		{
			ICollection keys;
			string head;

			// Builds a 200 status line, one name:value line per header and the blank line ending
			// the header block; returns an empty string if that fails.
			StringBuilder sbResponse  = new StringBuilder();
			try
			{
				keys = headers.Keys;
				sbResponse.Append("HTTP/1.1 200 OK\r\n");
				foreach (string key in keys)
				{
					sbResponse.Append(key+":"+headers[key]+"\r\n");
				}
				sbResponse.Append("\r\n");
				head = sbResponse.ToString();
				return head ;
			}
			catch(Exception ex)
			{
				string mess1 = ex.Message ;
				return "";
			}
		}
		//-------------------------------------------------------------------------
		public void GetPicture(string url, out string pictureData, out string imageType)
		{
			// Fetches the picture with GetResource, replays the raw reply through
			// LocalWebResponseThread so WebRequest parses it, and reads back content.Length bytes
			// as code page 1252 text.
			pictureData = "";
			imageType = "";
			byte[] buffer;
			Hashtable headers = null;
			Thread localWebServer = null;
			WebRequest request = null;
			WebResponse response = null;
			Stream responseStream = null; 
			try
			{
				string httpData = "" , contentType = "";
				int bytesread ;
				StringBuilder sbPicture = new StringBuilder();
				string sValue;
				string content = "";
				int sofar = 0;
				GetResource(url, out headers, out httpData, out content, out contentType);
				this.httpResponse = httpData ;
				// Both flags are reset before the thread starts, so values left from an earlier
				// call cannot end the wait early.
				this.localWebResponseServerStarted = false;
				this.localWebResponseFinished = false;
				localWebServer = new Thread(new ThreadStart(LocalWebResponseThread));
				localWebServer.Start();
				// The server thread sets only the finished flag when its listener fails to start.
				while (this.localWebResponseServerStarted == false && this.localWebResponseFinished == false)
				{
					Application.DoEvents();
				}
				if (this.localWebResponseServerStarted == false)
				{
					return;
				}
				request = WebRequest.Create("http://127.0.0.1:59501");
				response = request.GetResponse();
				responseStream = response.GetResponseStream();
				// Reads are capped at the bytes still expected; an empty body gives a zero-length
				// buffer, whose read returns 0 and ends the loop.
				buffer = new Byte[content.Length];
				while(true) 
				{
					bytesread = responseStream.Read( buffer, 0, buffer.Length );
					if (bytesread == 0)
					{
						break;
					}
					sValue = Encoding.GetEncoding(1252).GetString(buffer, 0, bytesread);
					sbPicture.Append(sValue);
					sofar += bytesread;
					
					if (sofar == content.Length)
					{
						break;
					}
					buffer = new Byte[content.Length-sofar];
				}
				localWebResponseFinished = true;
				Application.DoEvents();
				pictureData = sbPicture.ToString();
				// Drops the 6-character "image/" prefix, so "image/png" gives "png".
				imageType = contentType.Substring(6).Trim();
			}
			catch (Exception ex)
			{
				string mess1 = ex.Message;
				return;
			}
			finally
			{
				// Set again here so the listener thread leaves its wait even when reading failed.
				localWebResponseFinished = true;
				Application.DoEvents();
				try
				{
					if (request != null)
					{
						request.Abort();
					}
				}
				catch
				{
				}
				Application.DoEvents();
				try
				{
					if (response != null)
					{
						response.Close();
					}
				}
				catch
				{
				}
				Application.DoEvents();
				try
				{
					if (responseStream != null)
					{
						responseStream.Close();
					}
				}
				catch
				{
				}
				Application.DoEvents();
				if (localWebServer != null)
				{
					// Stopping the listener ends an accept that no request reached; the join waits
					// until the port is free for the next picture's listener.
					try
					{
						tcpListener.Stop();
					}
					catch
					{
					}
					localWebServer.Join();
				}
				localWebServer = null;
				Application.DoEvents();
			}
		}
		//-------------------------------------------------------------------------
		public bool ConnectToTCPServer(string address, int port)
		{
			IPEndPoint ep = null;
			AsyncCallback callback = null;
			try
			{
				IPAddress ipAddress = null;
				if (address.ToLower().IndexOf("localhost") >= 0 || address == "127.0.0.1")
				{
					ipAddress = IPAddress.Loopback;
				}
				else if (IsAValidIPAddress(address))
				{
					ipAddress = IPAddress.Parse(address);
				}
				else
				{
					IPHostEntry hostEntry = Dns.GetHostByName(address);
					ipAddress = hostEntry.AddressList[0];
				}
				ep = new IPEndPoint(ipAddress, port);
				callback = new AsyncCallback(this.OnConnect);
				try
				{
					this.sock = null;
					// A new socket replaces sock on every call; OnConnect receives it as the async
					// state and starts receiving on it.
					this.sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
					sock.Blocking = true;
					sock.SetSocketOption(SocketOptionLevel.Socket , SocketOptionName.DontLinger, 1);
					sock.BeginConnect(ep, callback,sock );
					DateTime dt = System.DateTime.Now;
					TimeSpan ts1 ;
					// Polls up to 30 seconds for the asynchronous connect, pumping messages; the
					// result depends only on sock.Connected.
					do
					{
						ts1  = System.DateTime.Now - dt;
						Application.DoEvents();
					} while (ts1.TotalMilliseconds < 30000 && this.sock.Connected == false) ;
					if (this.sock.Connected == true)
					{
						return true;
					}
					return false;
				}
				catch(Exception ex)
				{
					string mess1 = ex.Message;
					return false;
				}
			}
			catch (Exception e)
			{
				string mess1 = e.Message;
				return false;
			}
		}
		//-------------------------------------------------------------------------
		private void OnConnect(IAsyncResult ar)
		{
			Socket aclient;
			aclient = (Socket) ar.AsyncState;
			try
			{
				if (aclient.Connected)
				{
					this.SetupRecieveCallback(aclient);
				}
			}
			catch(Exception ex)
			{
				string mess1 = ex.Message;
			}
		}

		private void SetupRecieveCallback(Socket sock)
		{
			try
			{
				AsyncCallback recieveData = new AsyncCallback(this.OnRecievedData);
				// Posts one receive into the shared buffer; OnRecievedData posts the next only
				// after copying out, so one receive is pending at a time.
				sock.BeginReceive(receivedDataBuffer, 0, receivedDataBuffer.Length, SocketFlags.None, recieveData, sock);
			}
			catch(Exception ex)
			{
				string mess1 = ex.Message;
			}
		}
		//-------------------------------------------------------------------------
		private void OnRecievedData(IAsyncResult ar)
		{
			string szData = "";
			// Once the socket is marked closed, late completions are ignored without calling
			// EndReceive.
			if (this.socketClosed == true)
			{
				return;
			}

			Socket sock = (Socket)ar.AsyncState;
			try
			{
				int nBytesRec = sock.EndReceive(ar);
				if (nBytesRec > 0)
				{
					// Code page 1252 maps each byte to one char, so the text's length matches the
					// byte count.
					szData = Encoding.GetEncoding(1252).GetString(receivedDataBuffer, 0, nBytesRec);
					hostData.Append(szData);
					SetupRecieveCallback(sock);
				}
				else
				{
					// Zero bytes means the server closed its side; setting socketClosed ends
					// GetResource's wait.
					sock.Shutdown(SocketShutdown.Both);
					sock.Close();
					this.socketClosed = true;
				}
			}
			catch(Exception ex)
			{
				string mess1 = ex.Message;
			}
		}
		//-------------------------------------------------------------------------
		public void SendMessage(string message)
		{
			try
			{
				// Sends synchronously; nothing is sent when sock is not connected, and a null sock
				// throws into the catch.
				if (this.sock.Connected == false)
				{
					return;
				}
				Byte[] outdata;
				outdata = Encoding.GetEncoding(1252).GetBytes(message);
				sock.Send(outdata, outdata.Length, 0);
			}
			catch(Exception ex)
			{
				string mess1 = ex.Message;
			}
		}

		//-------------------------------------------------------------------------
		public void CloseConnection()
		{
			try
			{
				// If sock is null or already closed, the exception is swallowed and socketClosed
				// keeps its value.
				sock.Shutdown(SocketShutdown.Both);
				sock.Close();
				this.socketClosed = true;
			}
			catch(Exception ex)
			{
				string mess1 = ex.Message;
			}
		}

		//-------------------------------------------------------------------------
		public bool IsAValidIPAddress(string ipAddress)
		{
			string IPs = ipAddress;

			string[] octets = IPs.Split(new char[] {'.'});
			if (octets.Length != 4)
			{
				return false;
			}
			for (int i=0; i<4; i++)
			{
				int j;
				try
				{
					j = Convert.ToInt32(octets[i]);
					if (j < 0 || j > 255)
					{
						return false;
					}
				}
				catch
				{
					return false;
				}
			}
			return true;
		}
		//-------------------------------------------------------------------------
		public bool IsAValidPort(string port)
		{
			try
			{
				// Accepts 0 to 65535; text that does not parse fails.
				int i=Convert.ToInt32(port);
				if (i < 0 || i > 65535)
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
			return true;
		}
		//-------------------------------------------------------------------------
		public string GetWebContent(string url)
		{
			WebRequest webRequest = null;
			WebResponse webResponse = null;
			Stream inputStream = null;
			try
			{
				StringBuilder sbContent = new StringBuilder();

				Byte[] buffer = new Byte[10000] ;
				// One decoder for the whole reply keeps a character split between two reads whole.
				Decoder utf8 = Encoding.UTF8.GetDecoder();
				// Sized for the most characters a full buffer can decode to, so GetChars cannot
				// overflow it.
				char[] chars = new char[Encoding.UTF8.GetMaxCharCount(buffer.Length)];
				int responses;
				// Up to five rounds; each round tries up to five times to create the request, 3
				// seconds apart, then makes one 10-second GetResponse, waiting 3 seconds after a
				// failure.
				for (int y=0; y<5;y++)
				{
					for (int x=0; x<5;x++)
					{
						try
						{
							webRequest = WebRequest.Create(url);
							break;
						}
						catch (Exception ex)
						{
							string mess1 = ex.Message;
						}
						WaitSomeMilliseconds(3000);
					}
					webRequest.Timeout = 10000;
					try
					{
						webResponse = webRequest.GetResponse();
						break;
					}
					catch (Exception ex)
					{
						string mess1 = ex.Message;
					}
					WaitSomeMilliseconds(3000);
				}
				// If every attempt failed, webRequest or webResponse is null, so a call throws and
				// the method returns an empty string.
				inputStream = webResponse.GetResponseStream();

				while(true)
				{
					responses = inputStream.Read( buffer, 0, buffer.Length );
					if (responses == 0)
					{
						break;
					}
					int sCont = utf8.GetChars(buffer, 0, responses, chars, 0);
					sbContent.Append( chars, 0, sCont );
				}
				return sbContent.ToString();

			}
			catch (Exception ex)
			{
				string mess1 = ex.Message;
				return "";
			}
			finally
			{
				try
				{
					if (webRequest != null)
					{
						webRequest.Abort();
					}
					if (webResponse != null)
					{
						webResponse.Close();
					}
					if (inputStream != null)
					{
						inputStream.Close();
					}
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// Receive buffer shared by all receives; each completion copies its bytes into hostData
		/// before the next receive reuses it.
		/// </summary>
		private byte[] receivedDataBuffer = new byte[1024];
		private Socket sock = null;
		/// <summary>
		/// Set when the server closes or CloseConnection succeeds; GetResource polls it and
		/// OnRecievedData stops on it.
		/// </summary>
		private bool socketClosed = false;
		/// <summary>
		/// Reply text built up by OnRecievedData; GetResource clears it before each request.
		/// </summary>
		private StringBuilder hostData = new StringBuilder() ;
	}
}
