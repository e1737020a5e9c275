using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Snipper.Tests
{
	public class WebTests : TestEnvironment
	{
		/// <summary>
		/// A web server of the test's own on a loopback address: each connection in turn reads the
		/// request line and is answered with the next of the given replies, split into parts sent
		/// a moment apart, one byte for each character; the request lines come back in the order
		/// they arrived.
		/// </summary>
		private static Task<string[]> Serve(TcpListener listener, params string[][] replies)
		{
			listener.Start();
			return Task.Run(() =>
			{
				var requests = new string[replies.Length];
				try
				{
					for (int i = 0; i < replies.Length; i++)
						using (var client = listener.AcceptTcpClient())
						using (var stream = client.GetStream())
						{
							requests[i] = new StreamReader(stream, Encoding.ASCII).ReadLine();
							foreach (var part in replies[i])
							{
								var bytes = Encoding.GetEncoding(28591).GetBytes(part);
								stream.Write(bytes, 0, bytes.Length);
								stream.Flush();
								Thread.Sleep(300);
							}
						}
				}
				catch (SocketException)
				{
				}
				finally
				{
					listener.Stop();
				}
				return requests;
			});
		}

		[Fact]
		public void ARelativeRedirectIsFollowed()
		{
			// Web always connects to port 80, so the server takes port 80 of a loopback address the stand-in sites leave free.
			var served = Serve(new TcpListener(IPAddress.Parse("127.0.0.2"), 80),
				new[] { "HTTP/1.1 302 Found\r\nLocation: new.htm\r\nContent-Length: 0\r\nConnection: close\r\n\r\n" },
				new[] { "HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: 5\r\nConnection: close\r\n\r\nmoved" });
			string html, contentType;
			new Web().GetURLContent("http://127.0.0.2/news/old.htm", out html, out contentType);
			Assert.Equal("moved", html);
			Assert.True(served.Wait(5000));
			Assert.Equal("GET /news/new.htm HTTP/1.1", served.Result[1]);
		}

		[Fact]
		public void ACharacterSplitBetweenTwoReadsStaysWhole()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			// The first part of the body ends with the first of the two bytes of "é" in UTF-8, at the
			// end of the 10000-byte buffer.
			string body = new string('a', 9999) + "éb";
			var served = Serve(listener, new[] { "HTTP/1.1 200 OK\r\nContent-Type: text/html; charset=utf-8\r\nContent-Length: 10002\r\nConnection: close\r\n\r\n",
				new string('a', 9999) + "\u00c3", "\u00a9b" });
			Assert.Equal(body, new Web().GetWebContent("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/"));
			served.Wait(5000);
		}

		[Fact]
		public void APageCanBeFetchedAgainAndAgain()
		{
			// Two connections to a host are all a program may hold at once.
			var fetch = Task.Run(() =>
			{
				for (int i = 0; i < 3; i++)
				{
					Stream page = new MemoryStream();
					HttpServer.GetWebPage("http://www.cnn.com/", ref page);
					Assert.True(page.Length > 0);
				}
			});
			Assert.True(fetch.Wait(20000), "the third fetch waits for a connection that is never given back");
		}

		[Fact]
		public void GetPictureGivesUpWhenItsLocalServerCannotStart()
		{
			var busy = new TcpListener(IPAddress.Loopback, 59501);
			busy.Start();
			try
			{
				string picture = null, type;
				var fetch = Task.Run(() => new Web().GetPicture("http://i.a.cnn.net/x.gif", out picture, out type));
				Assert.True(fetch.Wait(10000), "GetPicture still waits for its local server");
				Assert.Equal("", picture);
			}
			finally
			{
				busy.Stop();
			}
		}

		[Fact]
		public void EveryPictureIsStoredWithNoProgressSubscriber()
		{
			var section = new NewsSection { HTML = "<img src=\"http://i.a.cnn.net/a.gif\"><p><img src=\"http://i.cnn.net/b.jpg\">" };
			new ProcessHTML(ProcessHTML.NewsProviders.CNN).DownloadGraphics(ref section);
			Assert.DoesNotContain("http://", section.HTML);
			Assert.Equal(2, Directory.GetFiles(Config.CNNNewsDirectory, "*.gif").Length + Directory.GetFiles(Config.CNNNewsDirectory, "*.jpg").Length);
		}

		[Fact]
		public void ACellWithANestedCellComesWholeWithNoProgressSubscriber()
		{
			string cell = "<td class=\"x\">first<table><tr><td>inner</td></tr></table>last</td>";
			Assert.Equal(cell, new ProcessHTML().GetTableCell("<table><tr>" + cell + "</tr></table>", "first", -1, ProcessHTML.HtmlElements.TD));
		}
	}
}
