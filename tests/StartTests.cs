/*
 * Checks that showing the main window recreates the per-site news folders and opens the article
 * server's port, and that closing the window closes it again.
 */
using System.IO;
using System.Net.Sockets;
using Xunit;

namespace Snipper.Tests
{
	public class StartTests : TestEnvironment
	{
		[Fact]
		public void MainWindowCreatesTheNewsFoldersAndStartsTheArticleServer()
		{
			// The News folder is deleted first, so the window must create each site folder itself.
			Directory.Delete(Path.Combine(Documents, "News"), true);
			var form = new frmSnipper();
			form.Show();
			try
			{
				foreach (var site in new[] { "CNN", "MSNBC", "JPost" })
					Assert.True(Directory.Exists(Path.Combine(Documents, "News", site)), site);
				using (var client = new TcpClient())
				{
					client.Connect("127.0.0.1", HttpServer.HttpServerPort);
					Assert.True(client.Connected);
				}
			}
			finally
			{
				form.Close();
			}
			using (var client = new TcpClient())
				Assert.Throws<SocketException>(() => client.Connect("127.0.0.1", HttpServer.HttpServerPort));
		}
	}
}
