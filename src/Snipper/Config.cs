/*
 * Holds the user's Snipper settings as public fields, saves them to a key=value text file beside
 * the executable, and supplies the paths of the per-source download and cache folders. SaveConfig
 * writes each field under its Key_ constant and LoadConfigSettings maps the same keys back, so the
 * two must be changed together. The download schedule has three modes: an hour interval, or one or
 * two fixed daily times. The three schedule properties keep at most one daily mode set, and a
 * positive interval clears both. Static path properties are recomputed on every read from
 * ApplicationDirectory or Environment.DocumentsFolder, InitializeSystem creates the news folders,
 * and the Delete methods empty them.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

namespace Snipper
{
	/// <summary>
	/// An instance starts with the field defaults below, and LoadConfigSettings overlays the saved
	/// file on them.
	/// </summary>
	public class Config
	{
		public const string SnipperVersion="1.1";
		/// <summary>
		/// This is a relative name that ConfigFile joins with ApplicationDirectory, so settings
		/// live next to the executable and not in the documents folder.
		/// </summary>
		private const string configFile="SnipperConfig.ini";

		public const string URLDataFile="SnipperURLs.dat";
		/// <summary>
		/// The same file name is used inside each source's news directory, which gives one articles
		/// file per source (see CNNArticlesFile and its siblings).
		/// </summary>
		public const string ArticleFile="SnipperArticles.dat";

		/// <summary>
		/// Key names are the text before '=' in the saved file. Renaming one makes values saved
		/// under the old name be ignored on load, because the switch in LoadConfigSettings has no
		/// default branch.
		/// </summary>
		private const string Key_UseCNN="UseCNN";
		private const string Key_DownloadCNNMainPicture="DownloadCNNMainPicture";	
		private const string Key_DownloadCNNTopNews="DownloadCNNTopNews";
		private const string Key_DownloadCNNUSNews="DownloadCNNUSNews";
		private const string Key_DownloadCNNWorldNews="DownloadCNNWorldNews";
		private const string Key_DownloadCNNTechnologyNews="DownloadCNNTechnologyNews";
		private const string Key_DownloadCNNEntertainmentNews="DownloadCNNEntertainmentNews";
		private const string Key_DownloadCNNPoliticsNews="DownloadCNNPoliticsNews";
		private const string Key_DownloadCNNLawNews="DownloadCNNLawNews";
		private const string Key_DownloadCNNHealthNews="DownloadCNNHealthNews";
		private const string Key_DownloadCNNScienceNews="DownloadCNNScienceNews";
		private const string Key_DownloadCNNTravelNews="DownloadCNNTravelNews";
		private const string Key_DownloadCNNEducationNews="DownloadCNNEducationNews";
		private const string Key_DownloadCNNSportsNews="DownloadCNNSportsNews";
		private const string Key_DownloadCNNBusinessNews="DownloadCNNBusinessNews";

		private const string Key_UseMSNBC="UseMSNBC";
		private const string Key_DownloadMSNBCMainPicture="DownloadMSNBCMainPicture";	
		private const string Key_DownloadMSNBCTopNews="DownloadMSNBCTopNews";
		private const string Key_DownloadMSNBCBusinessNews="DownloadMSNBCBusinessNews";
		private const string Key_DownloadMSNBCSportsNews="DownloadMSNBCSportsNews";
		private const string Key_DownloadMSNBCTechnologyNews="DownloadMSNBCTechnologyNews";
		private const string Key_DownloadMSNBCEntertainmentNews="DownloadMSNBCEntertainmentNews";
		private const string Key_DownloadMSNBCHealthNews="DownloadMSNBCHealthNews";
		private const string Key_DownloadMSNBCTVNews="DownloadMSNBCTVNews";
		private const string Key_DownloadMSNBCTravelNews="DownloadMSNBCTravelNews";
		private const string Key_DownloadMSNBCOpinionNews="DownloadMSNBCOpinionNews";
	
		private const string Key_UseJPost="UseJPost";
		private const string Key_DownloadJPostMainPicture="DownloadJPostMainPicture";		
		private const string Key_DownloadJPostTopNews="DownloadJPostTopNews";		
		private const string Key_DownloadJPostNationalNews="DownloadJPostNationalNews";		
		private const string Key_DownloadJPostSecurityNews="DownloadJPostSecurityNews";		
		private const string Key_DownloadJPostBusinessNews="DownloadJPostBusinessNews";		
		private const string Key_DownloadJPostWorldNews="DownloadJPostWorldNews";		
		private const string Key_DownloadJPostEntertainmentNews="DownloadJPostEntertainmentNews";		
		private const string Key_DownloadJPostColumnsNews="DownloadJPostColumnsNews";		
		private const string Key_DownloadJPostHealthNews="DownloadJPostHealthNews";		
		private const string Key_DownloadJPostSportsNews="DownloadJPostSportsNews";		
		private const string Key_DownloadJPostFeatureNews="DownloadJPostFeatureNews";		
		/// <summary>
		/// The last five JPost keys lack the "News" suffix that their fields carry, so each key is
		/// paired with its field only by the explicit cases in SaveConfig and LoadConfigSettings.
		/// </summary>
		private const string Key_DownloadJPostInJerusalem="DownloadJPostInJerusalem";		
		private const string Key_DownloadJPostJewishWorld="DownloadJPostJewishWorld";		
		private const string Key_DownloadJPostMusic="DownloadJPostMusic";		
		private const string Key_DownloadJPostMiddleEast="DownloadJPostMiddleEast";		
		private const string Key_DownloadJPostScience="DownloadJPostScience";		

		private const string Key_DownloadWeather="DownloadWeather";
		private const string Key_CNNWeatherCityCode="CNNWeatherCityCode";

		private const string Key_DownloadOffline="DownloadOffline";
		private const string Key_DownloadTimeInterval="DownloadTimeInterval";
		private const string Key_TimeForFirstDownload="TimeForFirstDownload";
		private const string Key_TimeForSecondDownload="TimeForSecondDownload";	
		private const string Key_TimeLastDownloaded="TimeLastDownloaded";

		/// <summary>
		/// The field initializers are the values used when no config file exists or when a key is
		/// absent from it.
		/// </summary>
		public bool UseCNN=true;
		public bool DownloadCNNMainPicture=false;	
		public bool DownloadCNNTopNews=true;
		public bool DownloadCNNUSNews=true;
		public bool DownloadCNNWorldNews=true;
		public bool DownloadCNNTechnologyNews=false;
		public bool DownloadCNNEntertainmentNews=false;
		public bool DownloadCNNPoliticsNews=false;
		public bool DownloadCNNLawNews=false;
		public bool DownloadCNNHealthNews=false;
		public bool DownloadCNNScienceNews=false;
		public bool DownloadCNNTravelNews=false;
		public bool DownloadCNNEducationNews=false;
		public bool DownloadCNNSportsNews=true;
		public bool DownloadCNNBusinessNews=true;
		
		public bool UseMSNBC=true;
		public bool DownloadMSNBCMainPicture=false;
		public bool DownloadMSNBCTopNews=true;
		public bool DownloadMSNBCBusinessNews=true;
		public bool DownloadMSNBCSportsNews=true;
		public bool DownloadMSNBCTechnologyNews=false;
		public bool DownloadMSNBCEntertainmentNews=false;
		public bool DownloadMSNBCHealthNews=false;
		public bool DownloadMSNBCTVNews=false;
		public bool DownloadMSNBCTravelNews=false;
		public bool DownloadMSNBCOpinionNews=false;

		public bool UseJPost=true;
		public bool DownloadJPostMainPicture=false;
		public bool DownloadJPostTopNews=true;		
		public bool DownloadJPostNationalNews=true;		
		public bool DownloadJPostSecurityNews=true;		
		public bool DownloadJPostBusinessNews=false;		
		public bool DownloadJPostWorldNews=true;		
		public bool DownloadJPostEntertainmentNews=false;		
		public bool DownloadJPostColumnsNews=false;		
		public bool DownloadJPostHealthNews=false;		
		public bool DownloadJPostSportsNews=false;		
		public bool DownloadJPostFeatureNews=false;		
		public bool DownloadJPostInJerusalemNews=false;		
		public bool DownloadJPostJewishWorldNews=false;		
		public bool DownloadJPostMusicNews=false;		
		public bool DownloadJPostMiddleEastNews=true;		
		public bool DownloadJPostScienceNews=false;		

		public bool DownloadWeather=true;
		/// <summary>
		/// This is saved as raw text rather than as a 1 or 0 flag, and the default applies until a
		/// file supplies the key.
		/// </summary>
		public string CNNWeatherCode="LLRD";

		/// <summary>
		/// The last-download time and all schedule lines are written only while this is true.
		/// </summary>
		public bool DownloadOffline=false;
		/// <summary>
		/// These are the backing fields for the schedule. When both daily flags are false, the hour
		/// interval is the active mode.
		/// </summary>
		private bool downloadOnceADay=false;
		private bool downloadTwiceADay=false;
		private int downloadHoursInterval=12;
	
		/// <summary>
		/// These are never initialized here, so they hold DateTime.MinValue until they are loaded
		/// or set. Only the hour and minute of the first two survive a save and load, because they
		/// are written as HH:mm.
		/// </summary>
		public DateTime TimeForFirstDownload;
		public DateTime TimeForSecondDownload;
		public DateTime TimeLastDownloaded;


		/// <summary>
		/// This is recomputed on every read, so it follows ApplicationDirectory.
		/// </summary>
		public static string ConfigFile
		{
			get
			{
				return Path.Combine(ApplicationDirectory,configFile);
			}
		}
		
		public static string WeatherPageFile
		{
			get
			{
				return Path.Combine(WeatherDirectory,"weather.htm");
			}
		}

		public static string CNNFrontPageFile
		{
			get
			{
				return Path.Combine(CNNNewsDirectory, "cnn.htm");
			}
		}

		public static string MSNBCFrontPageFile
		{
			get
			{
				return Path.Combine(MSNBCNewsDirectory, "msnbc.htm");
			}
		}

		public static string JPostFrontPageFile
		{
			get
			{
				return Path.Combine(JPostNewsDirectory, "jpost.htm");
			}
		}

		/// <summary>
		/// Setting a positive value switches to interval mode by clearing both daily flags. Zero or
		/// a negative value is stored but leaves the daily flags as they were. Example: with
		/// DownloadTwiceADay true, setting 6 makes both flags false, and SaveConfig then writes
		/// DownloadTimeInterval=6.
		/// </summary>
		public int TimeIntervalForDownload
		{
			get {return this.downloadHoursInterval; }
			set
			{
				downloadHoursInterval=value;
				if (downloadHoursInterval>0)
				{
					downloadOnceADay=false;
					downloadTwiceADay=false;
				}
			}
		}

		/// <summary>
		/// Setting true clears DownloadTwiceADay. Setting false clears only this flag, which
		/// returns to interval mode if twice-a-day was not set. The stored interval is untouched
		/// either way, so it is still there when interval mode returns.
		/// </summary>
		public bool DownloadOnceADay
		{
			get {return this.downloadOnceADay ;}
			set
			{
				downloadOnceADay=value;
				if (this.downloadOnceADay)
					downloadTwiceADay=false;
			}
		}

		/// <summary>
		/// This mirrors DownloadOnceADay: true clears the once-a-day flag, and false changes only
		/// this flag.
		/// </summary>
		public bool DownloadTwiceADay
		{
			get {return downloadTwiceADay;}
			set
			{
				downloadTwiceADay=value;
				if (downloadTwiceADay)
					downloadOnceADay=false;
			}
		}

		public static string CNNArticlesFile
		{
			get
			{
				return Path.Combine(CNNNewsDirectory, ArticleFile);
			}
		}

		
		public static string MSNBCArticlesFile
		{
			get
			{
				return Path.Combine(MSNBCNewsDirectory, ArticleFile);
			}
		}

		public static string JPostArticlesFile
		{
			get
			{
				return Path.Combine(JPostNewsDirectory, ArticleFile);
			}
		}

		/// <summary>
		/// Removes only the CNN articles file and leaves the rest of the CNN cache. Any exception
		/// is caught and discarded, so the caller gets no sign of failure.
		/// </summary>
		public static void DeleteCNNArticleFile()
		{
			try
			{
				string f=CNNArticlesFile;
				if (File.Exists(f))
				{
					File.Delete(f);
				}
			}
			catch(Exception e)
			{
				string s=e.Message;
			}
		}

		/// <summary>
		/// Empties the CNN news directory through DeleteFiles and returns true only if every file
		/// in it was deleted.
		/// </summary>
		public static bool DeleteCNNCache()
		{
			return DeleteFiles(CNNNewsDirectory);
		}

		public static bool DeleteMSNBCCache()
		{
			return DeleteFiles(MSNBCNewsDirectory);
		}

		public static bool DeleteJPostCache()
		{
			return DeleteFiles(JPostNewsDirectory);
		}

		/// <summary>
		/// Deletes the files directly inside the directory and leaves subdirectories alone. A
		/// failed delete does not stop the loop, so the remaining files are still tried and the
		/// result is false. An empty directory gives true, and a directory that cannot be listed,
		/// such as a missing one, gives false.
		/// </summary>
		private static bool DeleteFiles(string directory)
		{
			bool allSuccess=true;
			try
			{
				string[] files=Directory.GetFiles(directory);
				for(int i=0;i<files.Length;i++)
				{
					try
					{				
						File.Delete(files[i]);
					}
					catch(Exception e)
					{
						string s=e.Message;
						allSuccess=false;
					}
				}
				return allSuccess;
			}
			catch(Exception e)
			{
				string s=e.Message;
				return false;
			}
		}

		/// <summary>
		/// Writes one key=value line per setting, with flags as 1 or 0. The old file is deleted
		/// before the new one is opened, so a failure part way through leaves a partial file or
		/// none. The exception then propagates after finally closes the writer.
		/// </summary>
		public void SaveConfig()
		{
			StreamWriter sw=null;
			try
			{
				if (File.Exists(ConfigFile))
				{
					File.Delete(ConfigFile);
				}

				sw=new StreamWriter(ConfigFile);
				sw.WriteLine(Key_UseCNN+"="+(this.UseCNN?"1":"0"));
				sw.WriteLine(Key_DownloadCNNMainPicture+"="+(this.DownloadCNNMainPicture?"1":"0"));
				sw.WriteLine(Key_DownloadCNNTopNews+"="+(this.DownloadCNNTopNews?"1":"0"));
				sw.WriteLine(Key_DownloadCNNUSNews+"="+(this.DownloadCNNUSNews?"1":"0"));
				sw.WriteLine(Key_DownloadCNNWorldNews+"="+(this.DownloadCNNWorldNews?"1":"0"));
				sw.WriteLine(Key_DownloadCNNTechnologyNews+"="+(this.DownloadCNNTechnologyNews?"1":"0"));
				sw.WriteLine(Key_DownloadCNNEntertainmentNews+"="+(this.DownloadCNNEntertainmentNews?"1":"0"));
				sw.WriteLine(Key_DownloadCNNPoliticsNews+"="+(this.DownloadCNNPoliticsNews?"1":"0"));
				sw.WriteLine(Key_DownloadCNNLawNews+"="+(this.DownloadCNNLawNews?"1":"0"));
				sw.WriteLine(Key_DownloadCNNHealthNews+"="+(this.DownloadCNNHealthNews?"1":"0"));
				sw.WriteLine(Key_DownloadCNNScienceNews+"="+(this.DownloadCNNScienceNews?"1":"0"));
				sw.WriteLine(Key_DownloadCNNTravelNews+"="+(this.DownloadCNNTravelNews?"1":"0"));
				sw.WriteLine(Key_DownloadCNNEducationNews+"="+(this.DownloadCNNEducationNews?"1":"0"));
				sw.WriteLine(Key_DownloadCNNSportsNews+"="+(this.DownloadCNNSportsNews?"1":"0"));
				sw.WriteLine(Key_DownloadCNNBusinessNews+"="+(this.DownloadCNNBusinessNews?"1":"0"));
				

				sw.WriteLine(Key_UseMSNBC+"="+(this.UseMSNBC?"1":"0"));
				sw.WriteLine(Key_DownloadMSNBCMainPicture+"="+(this.DownloadMSNBCMainPicture?"1":"0"));
				sw.WriteLine(Key_DownloadMSNBCTopNews+"="+(this.DownloadMSNBCTopNews?"1":"0"));
				sw.WriteLine(Key_DownloadMSNBCBusinessNews+"="+(this.DownloadMSNBCBusinessNews?"1":"0"));
				sw.WriteLine(Key_DownloadMSNBCSportsNews+"="+(this.DownloadMSNBCSportsNews?"1":"0"));
				sw.WriteLine(Key_DownloadMSNBCTechnologyNews+"="+(this.DownloadMSNBCTechnologyNews?"1":"0"));
				sw.WriteLine(Key_DownloadMSNBCEntertainmentNews+"="+(this.DownloadMSNBCEntertainmentNews?"1":"0"));
				sw.WriteLine(Key_DownloadMSNBCHealthNews+"="+(this.DownloadMSNBCHealthNews?"1":"0"));
				sw.WriteLine(Key_DownloadMSNBCTVNews+"="+(this.DownloadMSNBCTVNews?"1":"0"));
				sw.WriteLine(Key_DownloadMSNBCTravelNews+"="+(this.DownloadMSNBCTravelNews?"1":"0"));
				sw.WriteLine(Key_DownloadMSNBCOpinionNews+"="+(this.DownloadMSNBCOpinionNews?"1":"0"));

				sw.WriteLine(Key_UseJPost+"="+(this.UseJPost?"1":"0"));
				sw.WriteLine(Key_DownloadJPostMainPicture+"="+(this.DownloadJPostMainPicture?"1":"0"));
				sw.WriteLine(Key_DownloadJPostTopNews+"="+(this.DownloadJPostTopNews?"1":"0"));
				sw.WriteLine(Key_DownloadJPostNationalNews+"="+(this.DownloadJPostNationalNews?"1":"0"));		
				sw.WriteLine(Key_DownloadJPostSecurityNews+"="+(this.DownloadJPostSecurityNews?"1":"0"));		
				sw.WriteLine(Key_DownloadJPostBusinessNews+"="+(this.DownloadJPostBusinessNews?"1":"0"));		
				sw.WriteLine(Key_DownloadJPostWorldNews+"="+(this.DownloadJPostWorldNews?"1":"0"));		
				sw.WriteLine(Key_DownloadJPostEntertainmentNews+"="+(this.DownloadJPostEntertainmentNews?"1":"0"));		
				sw.WriteLine(Key_DownloadJPostColumnsNews+"="+(this.DownloadJPostColumnsNews?"1":"0"));		
				sw.WriteLine(Key_DownloadJPostHealthNews+"="+(this.DownloadJPostHealthNews?"1":"0"));		
				sw.WriteLine(Key_DownloadJPostSportsNews+"="+(this.DownloadJPostSportsNews?"1":"0"));		
				sw.WriteLine(Key_DownloadJPostFeatureNews+"="+(this.DownloadJPostFeatureNews?"1":"0"));		
				sw.WriteLine(Key_DownloadJPostInJerusalem+"="+(this.DownloadJPostInJerusalemNews?"1":"0"));		
				sw.WriteLine(Key_DownloadJPostJewishWorld+"="+(this.DownloadJPostJewishWorldNews?"1":"0"));		
				sw.WriteLine(Key_DownloadJPostMusic+"="+(this.DownloadJPostMusicNews?"1":"0"));		
				sw.WriteLine(Key_DownloadJPostMiddleEast+"="+(this.DownloadJPostMiddleEastNews?"1":"0"));		
				sw.WriteLine(Key_DownloadJPostScience+"="+(this.DownloadJPostScienceNews?"1":"0"));		
		
				sw.WriteLine(Key_DownloadWeather+"="+(this.DownloadWeather?"1":"0"));
				sw.WriteLine(Key_CNNWeatherCityCode+"="+this.CNNWeatherCode);

				sw.WriteLine(Key_DownloadOffline+"="+(this.DownloadOffline?"1":"0"));
				// When DownloadOffline is off the saved file holds no schedule, and a later load
				// leaves those fields at their current values.
				if (this.DownloadOffline)
				{
					// The format runs from the four-digit year down to minutes, separated by
					// spaces, and LoadConfigSettings parses it with the same pattern.
					sw.WriteLine(Key_TimeLastDownloaded+"="+TimeLastDownloaded.ToString("yyyy MM dd HH mm"));
					
					// Writes exactly the lines that LoadConfigSettings needs to rebuild the mode:
					// one time for once a day, two for twice a day, otherwise only the interval.
					// Example: with DownloadOnceADay true, TimeForFirstDownload is written without
					// an interval, and reloading sets DownloadOnceADay.
					if (this.DownloadOnceADay || this.DownloadTwiceADay)
					{
						sw.WriteLine(Key_TimeForFirstDownload+"="+TimeForFirstDownload.ToString("HH:mm"));
						if (this.DownloadTwiceADay)
						{
							sw.WriteLine(Key_TimeForSecondDownload+"="+TimeForSecondDownload.ToString("HH:mm"));
						}
					}
					else
					{
						sw.WriteLine(Key_DownloadTimeInterval+"="+downloadHoursInterval.ToString());
					}
				}
				sw.Close();
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				if (sw!=null)
					sw.Close();
			}
		}
		/// <summary>
		/// Reads the file SaveConfig writes, each "key=value" line into the field it was written
		/// from. With no file the fields keep their initial values. The schedule comes back in the
		/// form it was stored: both times mean twice a day, only the first once a day, else the
		/// hour interval.
		/// </summary>
		public void LoadConfigSettings()
		{
			if (!File.Exists(ConfigFile))
				return;

			bool firstTime=false;
			bool secondTime=false;
			// The reader is opened before the try, so a failure to open throws without reaching
			// finally. Once it is open, finally always closes it.
			StreamReader sr=new StreamReader(ConfigFile);
			try
			{
				string line;
				while ((line=sr.ReadLine())!=null)
				{
					// Splits at the first '=', so a value may itself contain '=', and lines
					// without one are skipped.
					int pos=line.IndexOf('=');
					if (pos<0)
						continue;
					string key=line.Substring(0,pos).Trim();
					string value=line.Substring(pos+1).Trim();
					// Only the exact text 1 after trimming counts as true; "0", "true" or an empty
					// value all give false.
					bool flag=(value=="1");

					// Unknown keys fall through without effect, and a key repeated in the file
					// takes its last value.
					switch (key)
					{
						case Key_UseCNN: UseCNN=flag; break;
						case Key_DownloadCNNMainPicture: DownloadCNNMainPicture=flag; break;
						case Key_DownloadCNNTopNews: DownloadCNNTopNews=flag; break;
						case Key_DownloadCNNUSNews: DownloadCNNUSNews=flag; break;
						case Key_DownloadCNNWorldNews: DownloadCNNWorldNews=flag; break;
						case Key_DownloadCNNTechnologyNews: DownloadCNNTechnologyNews=flag; break;
						case Key_DownloadCNNEntertainmentNews: DownloadCNNEntertainmentNews=flag; break;
						case Key_DownloadCNNPoliticsNews: DownloadCNNPoliticsNews=flag; break;
						case Key_DownloadCNNLawNews: DownloadCNNLawNews=flag; break;
						case Key_DownloadCNNHealthNews: DownloadCNNHealthNews=flag; break;
						case Key_DownloadCNNScienceNews: DownloadCNNScienceNews=flag; break;
						case Key_DownloadCNNTravelNews: DownloadCNNTravelNews=flag; break;
						case Key_DownloadCNNEducationNews: DownloadCNNEducationNews=flag; break;
						case Key_DownloadCNNSportsNews: DownloadCNNSportsNews=flag; break;
						case Key_DownloadCNNBusinessNews: DownloadCNNBusinessNews=flag; break;

						case Key_UseMSNBC: UseMSNBC=flag; break;
						case Key_DownloadMSNBCMainPicture: DownloadMSNBCMainPicture=flag; break;
						case Key_DownloadMSNBCTopNews: DownloadMSNBCTopNews=flag; break;
						case Key_DownloadMSNBCBusinessNews: DownloadMSNBCBusinessNews=flag; break;
						case Key_DownloadMSNBCSportsNews: DownloadMSNBCSportsNews=flag; break;
						case Key_DownloadMSNBCTechnologyNews: DownloadMSNBCTechnologyNews=flag; break;
						case Key_DownloadMSNBCEntertainmentNews: DownloadMSNBCEntertainmentNews=flag; break;
						case Key_DownloadMSNBCHealthNews: DownloadMSNBCHealthNews=flag; break;
						case Key_DownloadMSNBCTVNews: DownloadMSNBCTVNews=flag; break;
						case Key_DownloadMSNBCTravelNews: DownloadMSNBCTravelNews=flag; break;
						case Key_DownloadMSNBCOpinionNews: DownloadMSNBCOpinionNews=flag; break;

						case Key_UseJPost: UseJPost=flag; break;
						case Key_DownloadJPostMainPicture: DownloadJPostMainPicture=flag; break;
						case Key_DownloadJPostTopNews: DownloadJPostTopNews=flag; break;
						case Key_DownloadJPostNationalNews: DownloadJPostNationalNews=flag; break;
						case Key_DownloadJPostSecurityNews: DownloadJPostSecurityNews=flag; break;
						case Key_DownloadJPostBusinessNews: DownloadJPostBusinessNews=flag; break;
						case Key_DownloadJPostWorldNews: DownloadJPostWorldNews=flag; break;
						case Key_DownloadJPostEntertainmentNews: DownloadJPostEntertainmentNews=flag; break;
						case Key_DownloadJPostColumnsNews: DownloadJPostColumnsNews=flag; break;
						case Key_DownloadJPostHealthNews: DownloadJPostHealthNews=flag; break;
						case Key_DownloadJPostSportsNews: DownloadJPostSportsNews=flag; break;
						case Key_DownloadJPostFeatureNews: DownloadJPostFeatureNews=flag; break;
						case Key_DownloadJPostInJerusalem: DownloadJPostInJerusalemNews=flag; break;
						case Key_DownloadJPostJewishWorld: DownloadJPostJewishWorldNews=flag; break;
						case Key_DownloadJPostMusic: DownloadJPostMusicNews=flag; break;
						case Key_DownloadJPostMiddleEast: DownloadJPostMiddleEastNews=flag; break;
						case Key_DownloadJPostScience: DownloadJPostScienceNews=flag; break;

						case Key_DownloadWeather: DownloadWeather=flag; break;
						case Key_CNNWeatherCityCode: CNNWeatherCode=value; break;

						case Key_DownloadOffline: DownloadOffline=flag; break;
						case Key_TimeLastDownloaded:
							// ParseExact throws on a value that does not fit this pattern. The
							// exception leaves the method with earlier fields already assigned and
							// the schedule flags not yet applied.
							TimeLastDownloaded=DateTime.ParseExact(value,"yyyy MM dd HH mm",System.Globalization.CultureInfo.InvariantCulture);
							break;
						case Key_TimeForFirstDownload:
							TimeForFirstDownload=DateTime.ParseExact(value,"HH:mm",System.Globalization.CultureInfo.InvariantCulture);
							// The time is only recorded here. The daily mode is chosen after the
							// loop, so the order of lines in the file does not matter.
							firstTime=true;
							break;
						case Key_TimeForSecondDownload:
							TimeForSecondDownload=DateTime.ParseExact(value,"HH:mm",System.Globalization.CultureInfo.InvariantCulture);
							secondTime=true;
							break;
						case Key_DownloadTimeInterval:
							// This goes through the property, so a positive value clears the daily
							// flags, but times read anywhere in the file still win because the
							// mode is applied after the loop. int.Parse throws on text that is not
							// a number.
							TimeIntervalForDownload=int.Parse(value);
							break;
					}
				}
			}
			finally
			{
				sr.Close();
			}

			// A second time without a first sets nothing. When neither time is found, the daily
			// flags keep whatever values they had before the load.
			if (firstTime && secondTime)
				DownloadTwiceADay=true;
			else if (firstTime)
				DownloadOnceADay=true;
		}

		/// <summary>
		/// Creates the CNN, MSNBC and JPost news directories, including any missing parents, and
		/// does nothing for one that already exists. Each is tried on its own, so a failure shows a
		/// warning and the others still run. The weather directory is not created here.
		/// </summary>
		public static void InitializeSystem()
		{
			try
			{
				Directory.CreateDirectory(CNNNewsDirectory);
			}
			catch(Exception e)
			{
				string s=e.Message;
				MessageBox.Show("The CNN directory could not be created.", "Snipper",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
			
			try
			{
				Directory.CreateDirectory(MSNBCNewsDirectory);
			}
			catch(Exception e)
			{
				string s=e.Message;
				MessageBox.Show("The MSNBC directory could not be created.", "Snipper",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}

			try
			{
				Directory.CreateDirectory(JPostNewsDirectory);
			}
			catch(Exception e)
			{
				string s=e.Message;
				MessageBox.Show("The JPost directory could not be created.", "Snipper",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Downloaded content goes under Environment.DocumentsFolder, in a News subfolder per
		/// source, while the *SourceDirectory properties below point into ApplicationDirectory.
		/// </summary>
		public static string WeatherDirectory
		{
			get
			{
				return Path.Combine(Environment.DocumentsFolder , @"News\Weather");
			}
		}

		public static string CNNNewsDirectory
		{
			get
			{
				return Path.Combine(Environment.DocumentsFolder , @"News\CNN");
			}
		}

		public static string MSNBCNewsDirectory
		{
			get
			{
				return Path.Combine(Environment.DocumentsFolder , @"News\MSNBC");
			}
		}

		public static string JPostNewsDirectory
		{
			get
			{
				return Path.Combine(Environment.DocumentsFolder , @"News\JPost");
			}
		}

		public static string WeatherSourceDirectory
		{
			get
			{
				return Path.Combine(ApplicationDirectory , "Weather");
			}
		}

		public static string CNNSourceDirectory
		{
			get
			{
				return Path.Combine(ApplicationDirectory , "CNN");
			}
		}

		public static string MSNBCSourceDirectory
		{
			get
			{
				return Path.Combine(ApplicationDirectory , "MSNBC");
			}
		}

		public static string JPostSourceDirectory
		{
			get
			{
				return Path.Combine(ApplicationDirectory , "JPost");
			}
		}
	
		/// <summary>
		/// Derived from the running assembly's location. If the directory comes back with the
		/// six-character "file:\" prefix, that prefix is dropped; for example "file:\Program
		/// Files\Snipper" becomes "\Program Files\Snipper", and Mono's "file:/dir" becomes "/dir". Any other result is returned unchanged.
		/// </summary>
		public static string ApplicationDirectory
		{
			get
			{
				// ConfigFile and every *SourceDirectory path start from this value, which is
				// recomputed on every read.
				string path=Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
				if (path.StartsWith(@"file:\"))
				{
					path=path.Substring(6);
				}
				// Mono gives "file:/dir" for "file:///dir/x.exe".
				else if (path.StartsWith("file:/"))
				{
					path=path.Substring(5);
				}
				return path;
			}
		}
	}
}
