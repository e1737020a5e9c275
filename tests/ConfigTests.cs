/*
 * Checks that the settings object reads back each value under the key it was saved with. Every
 * round trip saves, then loads into a fresh instance, so no value can carry over in memory.
 * Interval, once-a-day and twice-a-day schedules are each checked, along with the rule that no
 * schedule is stored while offline download is off.
 */
using System;
using Xunit;

namespace Snipper.Tests
{
	public class ConfigTests : TestEnvironment
	{
		/// <summary>
		/// A new instance is loaded so only what was written to storage can show up in the result.
		/// </summary>
		private static Config SaveAndLoad(Config saved)
		{
			saved.SaveConfig();
			var loaded = new Config();
			loaded.LoadConfigSettings();
			return loaded;
		}

		[Fact]
		public void WithNoFileTheDefaultsStay()
		{
			// Loading with nothing stored must leave the constructor's values, including the
			// 12-hour interval.
			var config = new Config();
			config.LoadConfigSettings();
			Assert.True(config.UseCNN);
			Assert.Equal("LLRD", config.CNNWeatherCode);
			Assert.Equal(12, config.TimeIntervalForDownload);
		}

		[Fact]
		public void SettingsComeBackUnderTheirOwnKeys()
		{
			// True and false values are mixed across related keys, so two keys swapped in storage
			// would make one assertion fail.
			var saved = new Config { UseCNN = false, DownloadMSNBCTVNews = true, DownloadJPostInJerusalemNews = true, DownloadJPostMiddleEastNews = false, CNNWeatherCode = "EGLL" };
			var loaded = SaveAndLoad(saved);
			Assert.False(loaded.UseCNN);
			Assert.True(loaded.DownloadMSNBCTVNews);
			Assert.True(loaded.DownloadJPostInJerusalemNews);
			Assert.False(loaded.DownloadJPostMiddleEastNews);
			Assert.Equal("EGLL", loaded.CNNWeatherCode);
		}

		[Fact]
		public void AnIntervalScheduleComesBack()
		{
			var saved = new Config { DownloadOffline = true, TimeLastDownloaded = new DateTime(2026, 3, 4, 5, 6, 0) };
			saved.TimeIntervalForDownload = 3;
			var loaded = SaveAndLoad(saved);
			Assert.True(loaded.DownloadOffline);
			// An interval schedule must come back with neither daily flag set, or it would be read
			// as a daily schedule.
			Assert.False(loaded.DownloadOnceADay);
			Assert.False(loaded.DownloadTwiceADay);
			Assert.Equal(3, loaded.TimeIntervalForDownload);
			Assert.Equal(new DateTime(2026, 3, 4, 5, 6, 0), loaded.TimeLastDownloaded);
		}

		[Fact]
		public void AOnceADayScheduleComesBack()
		{
			var saved = new Config { DownloadOffline = true, DownloadOnceADay = true, TimeForFirstDownload = new DateTime(2000, 1, 1, 18, 30, 0) };
			var loaded = SaveAndLoad(saved);
			Assert.True(loaded.DownloadOnceADay);
			Assert.False(loaded.DownloadTwiceADay);
			// Only hour and minute are compared, since the day part of a daily time is not part of
			// the schedule.
			Assert.Equal("18:30", loaded.TimeForFirstDownload.ToString("HH:mm"));
		}

		[Fact]
		public void ATwiceADayScheduleComesBack()
		{
			var saved = new Config { DownloadOffline = true, DownloadTwiceADay = true, TimeForFirstDownload = new DateTime(2000, 1, 1, 7, 5, 0), TimeForSecondDownload = new DateTime(2000, 1, 1, 19, 45, 0) };
			var loaded = SaveAndLoad(saved);
			Assert.True(loaded.DownloadTwiceADay);
			Assert.False(loaded.DownloadOnceADay);
			Assert.Equal("07:05", loaded.TimeForFirstDownload.ToString("HH:mm"));
			Assert.Equal("19:45", loaded.TimeForSecondDownload.ToString("HH:mm"));
		}

		[Fact]
		public void WithNoShellFoldersKeyTheDocumentsFolderIsEmpty()
		{
			// With the registry key gone, the documents folder is expected to be an empty string
			// rather than an exception.
			Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(@"Explorer\Shell Folders");
			Assert.Equal("", Snipper.Environment.DocumentsFolder);
		}

		[Fact]
		public void TheScheduleIsNotStoredWhileOfflineDownloadIsOff()
		{
			var saved = new Config { DownloadOffline = false };
			saved.TimeIntervalForDownload = 3;
			var loaded = SaveAndLoad(saved);
			Assert.False(loaded.DownloadOffline);
			// The interval of 3 is not kept, so loading falls back to the default of 12.
			Assert.Equal(12, loaded.TimeIntervalForDownload);
		}
	}
}
