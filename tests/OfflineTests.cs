/*
 * Checks the offline download. The schedule dialog loads and saves through the stored settings.
 * The timer runs a download only when the schedule says it is due. A download stores the articles
 * of checked sections only. The article server serves, caches and reloads articles and refuses ids
 * that point outside the site folder. Private fields are reached by reflection. Due runs are
 * detected through a marker line that only a fresh save removes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Snipper.Tests
{
	public class OfflineTests : TestEnvironment
	{
		private static T Field<T>(object target, string name)
		{
			// Reads a non-public instance field by name, used to reach the dialog's controls
			// without showing it.
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		private static Config Stored()
		{
			var config = new Config();
			config.LoadConfigSettings();
			return config;
		}

		[Fact]
		public void TheOfflineDialogShowsTheStoredScheduleAndOkStoresTheNewOneCancelNothing()
		{
			// Twice a day, with the first download at 7.5 hours past midnight (07:30) and the
			// second at 19:00.
			new Config { DownloadOffline = true, DownloadTwiceADay = true, TimeForFirstDownload = DateTime.Today.AddHours(7.5), TimeForSecondDownload = DateTime.Today.AddHours(19) }.SaveConfig();
			var dialog = new frmOfflineOptions();
			Call(dialog, "frmOfflineOptions_Load", null, EventArgs.Empty);
			Assert.True(Field<CheckBox>(dialog, "chkEnableOfflineDownloading").Checked);
			Assert.True(Field<RadioButton>(dialog, "optTwiceADay").Checked);
			// The dialog shows 12-hour times, so 07:30 appears as "07:30 am" and 19:00 as "07:00
			// pm".
			Assert.Equal("07:30 am 07:00 pm", Field<ComboBox>(dialog, "cboFirstDownloadTime").Text + " " + Field<ComboBox>(dialog, "cboFirstDownloadAmPm").Text
				+ " " + Field<ComboBox>(dialog, "cboSecondDownloadTime").Text + " " + Field<ComboBox>(dialog, "cboSecondDownloadAmPm").Text);

			Field<RadioButton>(dialog, "optEverySomeManyHours").Checked = true;
			Field<ComboBox>(dialog, "cboHours").Text = "1";
			Call(dialog, "btnCancel_Click", null, EventArgs.Empty);
			// Cancel must leave the stored twice-a-day schedule even though an interval was picked
			// in the dialog.
			Assert.True(Stored().DownloadTwiceADay);

			dialog = new frmOfflineOptions();
			Call(dialog, "frmOfflineOptions_Load", null, EventArgs.Empty);
			Field<RadioButton>(dialog, "optOnceADay").Checked = true;
			Field<ComboBox>(dialog, "cboFirstDownloadTime").Text = "06:30";
			Field<ComboBox>(dialog, "cboFirstDownloadAmPm").Text = "pm";
			Call(dialog, "btnOK_Click", null, EventArgs.Empty);
			var stored = Stored();
			Assert.True(stored.DownloadOffline && stored.DownloadOnceADay);
			// "06:30" with "pm" must be stored as 18:30.
			Assert.Equal("18:30", stored.TimeForFirstDownload.ToString("HH:mm"));
		}

		[Theory]
		[InlineData("every hour", "2 hours ago", true)]
		[InlineData("every hour", "30 minutes ago", false)]
		[InlineData("once at 00:00", "yesterday", true)]
		[InlineData("once at 00:00", "at midnight", false)]
		[InlineData("twice at 00:00 and 23:59", "yesterday", true)]
		[InlineData("twice at 00:00 and now", "yesterday", true)]
		[InlineData("twice at 00:00 and now", "now", false)]
		[InlineData("every hour, with no weather page", "2 hours ago", false)]
		public void TheScheduledDownloadRunsOnlyWhenDue(string schedule, string lastDownloaded, bool due)
		{
			var now = DateTime.Now;
			// Drops seconds from now, so 14:37:52 becomes 14:37:00; due checks compare against
			// this minute.
			var minute = now.Date.AddHours(now.Hour).AddMinutes(now.Minute);
			// "yesterday" is one minute before today's midnight, so a midnight download time has
			// already passed since then.
			var times = new Dictionary<string, DateTime> { { "2 hours ago", now.AddHours(-2) }, { "30 minutes ago", now.AddMinutes(-30) },
				{ "yesterday", DateTime.Today.AddMinutes(-1) }, { "at midnight", DateTime.Today }, { "now", minute } };
			// Only the weather is fetched, so a due pass is quick and shows nothing.
			var config = new Config { UseCNN = false, UseMSNBC = false, UseJPost = false, DownloadOffline = true, TimeLastDownloaded = times[lastDownloaded] };
			// A failed pass is not stored as a download.
			if (schedule.EndsWith("no weather page"))
				config.CNNWeatherCode = "NONE";
			if (schedule.StartsWith("every"))
				config.TimeIntervalForDownload = 1;
			else
			{
				config.DownloadOnceADay = schedule.StartsWith("once");
				config.DownloadTwiceADay = schedule.StartsWith("twice");
				config.TimeForFirstDownload = DateTime.Today;
				// The second time is either the current minute or 23:59. A last download at "now"
				// has already covered the current minute, so nothing is due.
				config.TimeForSecondDownload = schedule.EndsWith("now") ? minute : DateTime.Today.AddMinutes(23 * 60 + 59);
			}
			config.SaveConfig();
			// SaveConfig writes the file anew only after a download, which drops this line.
			File.AppendAllText(Config.ConfigFile, "NotDownloaded=1\n");

			var form = new frmSnipper();
			_ = form.Handle; // the timer runs the download on the window's thread
			// The timer fires once after one second and sets the stop flag, so the schedule loop
			// returns; disposing the timer keeps it from firing after the test.
			using (new System.Threading.Timer(_ => Set(form, "terminateDownloadThread", true), null, 1000, Timeout.Infinite))
				Call(form, "ThreadOfflineTimer");
			Assert.Equal(due, !File.ReadAllText(Config.ConfigFile).Contains("NotDownloaded"));
			// A due run moves the last-download time to this minute or later. The "now" case
			// already sits at this minute, so it is excluded to keep that check meaningful.
			Assert.Equal(due, Stored().TimeLastDownloaded >= minute && lastDownloaded != "now");
		}

		[Fact]
		public void DownloadOfflineStoresTheArticlesOfTheCheckedSectionsOnly()
		{
			new Config { UseMSNBC = false, UseJPost = false, DownloadWeather = false, DownloadCNNUSNews = false }.SaveConfig();
			var form = new frmSnipper();
			// Download Offline Now as the scheduled download runs it: without the closing message and the shell.
			Set(form, "silentDownload", true);
			Set(form, "downloadArticles", true);
			Call(form, "DownloadNews");
			var news = Path.Combine(Documents, "News", "CNN");
			// Each line of the article list is "section;id".
			var articles = File.ReadAllLines(Path.Combine(news, "SnipperArticles.dat")).Select(line => line.Split(';')).ToList();
			Assert.Contains(articles, a => a[0] == "U.S.");
			Assert.Contains(articles, a => a[0] == "WORLD");
			foreach (var a in articles)
				foreach (var file in new[] { a[1] + ".htm", a[1] + "_original.htm" })
					Assert.True(File.Exists(Path.Combine(news, file)) == (a[0] != "U.S."), a[0] + " " + file);
		}

		[Fact]
		public void ABatchLeavesTheArticleListClosed()
		{
			File.WriteAllText(Config.CNNArticlesFile, "U.S.;1\r\n");
			// The list holds a single entry, and the batch is expected to report 1.
			Assert.Equal(1, new HttpServer().DownloadArticles(ProcessHTML.NewsProviders.CNN, true));
			// Opening with FileShare.None throws if any handle to the list is still open, so
			// getting here proves the batch closed it.
			using (File.Open(Config.CNNArticlesFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
			{
			}
		}

		/// <summary>Starts the article server as frmSnipper_Load does.</summary>
		private static HttpServer StartServer()
		{
			var server = new HttpServer();
			server.StartHttpServer();
			// The thread is marked background so it cannot keep the process alive once the test
			// ends.
			new Thread(server.HttpServerThread) { IsBackground = true }.Start();
			return server;
		}

		[Fact]
		public void TheServerAnswersAHeadlineWithTheStoredArticleAndReloadFetchesItAgain()
		{
			var server = StartServer();
			try
			{
				Call(new frmSnipper(), "GetCNNFrontPage", "");
				var news = Config.CNNNewsDirectory;
				// Group 1 is the server query, group 2 the id and group 3 the headline text.
				var link = Regex.Match(File.ReadAllText(Config.CNNFrontPageFile), "http://127\\.0\\.0\\.1:59500/(np=CNN&doctype=a&id=(\\d+))\">([^<]+)<");
				var article = Path.Combine(news, link.Groups[2].Value + ".htm");
				var answer = "HTTP/1.1 301 Moved Permanently\r\nLocation: file://" + article + "\r\n";

				Assert.StartsWith(answer, Get(link.Groups[1].Value));
				Assert.Contains(link.Groups[3].Value, File.ReadAllText(article));
				File.WriteAllText(article, "stored");
				// Overwriting the stored file and asking again must return the same redirect and
				// leave "stored" in place, which shows the server serves the stored copy.
				Assert.StartsWith(answer, Get(link.Groups[1].Value));
				Assert.Equal("stored", File.ReadAllText(article));
				// The reload command must fetch the article again, bringing the headline back into
				// the file.
				Assert.StartsWith(answer, Get("np=CNN&cmd=reload&id=" + link.Groups[2].Value));
				Assert.Contains(link.Groups[3].Value, File.ReadAllText(article));
			}
			finally
			{
				server.TerminateThread();
			}
		}

		[Fact]
		public void TheServerRefusesAnIdLeadingOutsideTheSiteFolder()
		{
			var server = StartServer();
			try
			{
				foreach (var id in new[] { "../outside", "..\\..\\outside" })
					Assert.StartsWith("HTTP/1.1 301 Moved Permanently\r\nLocation: file://\r\n", Get("np=MSNBC&doctype=a&id=" + id));
				// No file named "outside" may appear anywhere under the documents folder.
				Assert.Empty(Directory.GetFiles(Documents, "outside*", SearchOption.AllDirectories));
			}
			finally
			{
				server.TerminateThread();
			}
		}
	}
}
