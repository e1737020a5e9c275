/*
 * Runs the application's main window: menu commands download front pages from up to three news
 * providers and a weather page, write them as local HTML files and open the result through
 * SystemShell. Each provider download builds an INewsProvider and a ProcessHTML and wires their
 * progress events to the progress bar. The download runs on the window's thread and pumps messages
 * with Application.DoEvents, so the Cancel button can still be clicked. On load the window starts
 * an HttpServer on its own thread and, when offline downloads are enabled, a scheduler thread that
 * checks the saved schedule about every two seconds and hands a silent DownloadNews to the
 * window's thread with Invoke. The cancel, downloadArticles and silentDownload flags are shared by
 * the menu handlers, DownloadNews and the scheduler, and terminateDownloadThread tells the
 * scheduler to stop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Reflection;
using System.Text;

namespace Snipper
{
	public class frmSnipper : System.Windows.Forms.Form
	{
		public const string MessageBoxTitle = "Snipper";

		private int processEventCount = 0;

		/// <summary>
		/// Created in frmSnipper_Load after httpServer.StartHttpServer, and stopped in
		/// frmSnipper_Closing.
		/// </summary>
		private System.Threading.Thread threadHttpServer;
		private HttpServer httpServer;
		/// <summary>
		/// Holds the provider built by the most recent Get...FrontPage call, so btnCancel_Click can
		/// ask it to stop.
		/// </summary>
		private INewsProvider newsProvider;

		/// <summary>
		/// Passed to each provider's GetFrontPage. Set to true only for "Download Offline Now" and
		/// scheduled runs, and cleared again in DownloadNews' finally.
		/// </summary>
		private bool downloadArticles = false;
		/// <summary>
		/// Set by the Cancel button. DownloadNews and each Get...FrontPage check it after the work
		/// they started returns, and each Get...FrontPage clears it on entry.
		/// </summary>
		private bool cancel = false;
		
		private System.Windows.Forms.MainMenu mnuHeadlines;
		private System.Windows.Forms.MenuItem mnuOptions;
		private System.Windows.Forms.PictureBox picCNN;
		private System.Windows.Forms.ProgressBar pbarStatus;
		private System.Windows.Forms.MenuItem mnuGoGetIt;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuHelpAbout;
		private System.Windows.Forms.MenuItem mnuHelpHowToUse;
		private System.Windows.Forms.PictureBox picJPost;
		private System.Windows.Forms.PictureBox picBackground;
		private System.Windows.Forms.MenuItem mnuOptionsCNN;
		private System.Windows.Forms.MenuItem mnuOptionsMSNBC;
		private System.Windows.Forms.MenuItem mnuOptionsJPost;
		private System.Windows.Forms.MenuItem mnuOptionsOffline;
		private System.Windows.Forms.MenuItem mnuDownloadOfflineNow;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.MenuItem mnuShow;
		private System.Windows.Forms.MenuItem mnuShowCNN;
		private System.Windows.Forms.MenuItem mnuShowMSNBC;
		private System.Windows.Forms.MenuItem mnuShowJPost;
		private System.Windows.Forms.PictureBox picMSNBC;
		private System.Windows.Forms.MenuItem mnuOptionsWeather;
		private System.Windows.Forms.MenuItem mnuOptionsGetWeather;
		private System.Windows.Forms.PictureBox picWeather;
		private System.Windows.Forms.MenuItem mnuShowWeather;
		private System.Windows.Forms.MenuItem mnuOptionsSeparator1;
		private System.Windows.Forms.MenuItem mnuOptionsSeparator3;
		private System.Windows.Forms.MenuItem mnuOptionsGetCNN;
		private System.Windows.Forms.MenuItem mnuOptionsGetMSNBC;
		private System.Windows.Forms.MenuItem mnuOptionsGetJPost;
		private System.Windows.Forms.MenuItem mnuOptionsSeparator2;
		
		/// <summary>
		/// Null means no scheduler thread is running; mnuOptionsOffline_Click relies on this to
		/// start or stop it.
		/// </summary>
		private System.Threading.Thread threadOfflineDownloading = null;
		/// <summary>
		/// Polled by ThreadOfflineTimer and WaitSomeSeconds, so setting it ends the scheduler
		/// within about 100 ms of its next check.
		/// </summary>
		private bool terminateDownloadThread = false;
		/// <summary>
		/// When true, DownloadNews shows no completion message, opens no page and rethrows errors
		/// to its caller instead of showing them.
		/// </summary>
		private bool silentDownload = false;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmSnipper()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Set before the window exists: changing it later remakes the window, which under
			// Mono shows it again and runs Load a second time.
			ShowInTaskbar = !(System.Environment.GetCommandLineArgs().Length > 1 && System.Environment.GetCommandLineArgs()[1].ToLower() == "/h");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmSnipper));
			this.mnuHeadlines = new System.Windows.Forms.MainMenu();
			this.mnuOptions = new System.Windows.Forms.MenuItem();
			this.mnuOptionsCNN = new System.Windows.Forms.MenuItem();
			this.mnuOptionsMSNBC = new System.Windows.Forms.MenuItem();
			this.mnuOptionsJPost = new System.Windows.Forms.MenuItem();
			this.mnuOptionsSeparator1 = new System.Windows.Forms.MenuItem();
			this.mnuOptionsGetCNN = new System.Windows.Forms.MenuItem();
			this.mnuOptionsGetMSNBC = new System.Windows.Forms.MenuItem();
			this.mnuOptionsGetJPost = new System.Windows.Forms.MenuItem();
			this.mnuOptionsSeparator2 = new System.Windows.Forms.MenuItem();
			this.mnuOptionsWeather = new System.Windows.Forms.MenuItem();
			this.mnuOptionsGetWeather = new System.Windows.Forms.MenuItem();
			this.mnuOptionsSeparator3 = new System.Windows.Forms.MenuItem();
			this.mnuOptionsOffline = new System.Windows.Forms.MenuItem();
			this.mnuDownloadOfflineNow = new System.Windows.Forms.MenuItem();
			this.mnuGoGetIt = new System.Windows.Forms.MenuItem();
			this.mnuShow = new System.Windows.Forms.MenuItem();
			this.mnuShowCNN = new System.Windows.Forms.MenuItem();
			this.mnuShowMSNBC = new System.Windows.Forms.MenuItem();
			this.mnuShowJPost = new System.Windows.Forms.MenuItem();
			this.mnuShowWeather = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuHelpHowToUse = new System.Windows.Forms.MenuItem();
			this.mnuHelpAbout = new System.Windows.Forms.MenuItem();
			this.picCNN = new System.Windows.Forms.PictureBox();
			this.pbarStatus = new System.Windows.Forms.ProgressBar();
			this.picBackground = new System.Windows.Forms.PictureBox();
			this.picJPost = new System.Windows.Forms.PictureBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.picMSNBC = new System.Windows.Forms.PictureBox();
			this.picWeather = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// mnuHeadlines
			// 
			this.mnuHeadlines.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.mnuOptions,
																						 this.mnuGoGetIt,
																						 this.mnuShow,
																						 this.mnuHelp});
			// 
			// mnuOptions
			// 
			this.mnuOptions.Index = 0;
			this.mnuOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuOptionsCNN,
																					   this.mnuOptionsMSNBC,
																					   this.mnuOptionsJPost,
																					   this.mnuOptionsSeparator1,
																					   this.mnuOptionsGetCNN,
																					   this.mnuOptionsGetMSNBC,
																					   this.mnuOptionsGetJPost,
																					   this.mnuOptionsSeparator2,
																					   this.mnuOptionsWeather,
																					   this.mnuOptionsGetWeather,
																					   this.mnuOptionsSeparator3,
																					   this.mnuOptionsOffline,
																					   this.mnuDownloadOfflineNow});
			this.mnuOptions.Text = "Options";
			this.mnuOptions.Click += new System.EventHandler(this.mnuOptions_Click);
			// 
			// mnuOptionsCNN
			// 
			this.mnuOptionsCNN.Index = 0;
			this.mnuOptionsCNN.Text = "CNN...";
			this.mnuOptionsCNN.Click += new System.EventHandler(this.mnuOptionsCNN_Click);
			// 
			// mnuOptionsMSNBC
			// 
			this.mnuOptionsMSNBC.Index = 1;
			this.mnuOptionsMSNBC.Text = "MSNBC...";
			this.mnuOptionsMSNBC.Click += new System.EventHandler(this.mnuOptionsMSNBC_Click);
			// 
			// mnuOptionsJPost
			// 
			this.mnuOptionsJPost.Index = 2;
			this.mnuOptionsJPost.Text = "Jerusalem Post...";
			this.mnuOptionsJPost.Click += new System.EventHandler(this.mnuOptionsJPost_Click);
			// 
			// mnuOptionsSeparator1
			// 
			this.mnuOptionsSeparator1.Index = 3;
			this.mnuOptionsSeparator1.Text = "-";
			// 
			// mnuOptionsGetCNN
			// 
			this.mnuOptionsGetCNN.Index = 4;
			this.mnuOptionsGetCNN.Text = "Get CNN";
			this.mnuOptionsGetCNN.Click += new System.EventHandler(this.mnuOptionsGetCNN_Click);
			// 
			// mnuOptionsGetMSNBC
			// 
			this.mnuOptionsGetMSNBC.Index = 5;
			this.mnuOptionsGetMSNBC.Text = "Get MSNBC";
			this.mnuOptionsGetMSNBC.Click += new System.EventHandler(this.mnuOptionsGetMSNBC_Click);
			// 
			// mnuOptionsGetJPost
			// 
			this.mnuOptionsGetJPost.Index = 6;
			this.mnuOptionsGetJPost.Text = "Get Jerusalem Post";
			this.mnuOptionsGetJPost.Click += new System.EventHandler(this.mnuOptionsGetJPost_Click);
			// 
			// mnuOptionsSeparator2
			// 
			this.mnuOptionsSeparator2.Index = 7;
			this.mnuOptionsSeparator2.Text = "-";
			// 
			// mnuOptionsWeather
			// 
			this.mnuOptionsWeather.Index = 8;
			this.mnuOptionsWeather.Text = "Weather...";
			this.mnuOptionsWeather.Click += new System.EventHandler(this.mnuOptionsWeather_Click);
			// 
			// mnuOptionsGetWeather
			// 
			this.mnuOptionsGetWeather.Index = 9;
			this.mnuOptionsGetWeather.Text = "Get Weather";
			this.mnuOptionsGetWeather.Click += new System.EventHandler(this.mnuOptionsGetWeather_Click);
			// 
			// mnuOptionsSeparator3
			// 
			this.mnuOptionsSeparator3.Index = 10;
			this.mnuOptionsSeparator3.Text = "-";
			// 
			// mnuOptionsOffline
			// 
			this.mnuOptionsOffline.Index = 11;
			this.mnuOptionsOffline.Text = "Offline...";
			this.mnuOptionsOffline.Click += new System.EventHandler(this.mnuOptionsOffline_Click);
			// 
			// mnuDownloadOfflineNow
			// 
			this.mnuDownloadOfflineNow.Index = 12;
			this.mnuDownloadOfflineNow.Text = "Download Offline Now";
			this.mnuDownloadOfflineNow.Click += new System.EventHandler(this.mnuDownloadOfflineNow_Click);
			// 
			// mnuGoGetIt
			// 
			this.mnuGoGetIt.Index = 1;
			this.mnuGoGetIt.Text = "Go Get It";
			this.mnuGoGetIt.Click += new System.EventHandler(this.mnuGoGetIt_Click);
			// 
			// mnuShow
			// 
			this.mnuShow.Index = 2;
			this.mnuShow.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuShowCNN,
																					this.mnuShowMSNBC,
																					this.mnuShowJPost,
																					this.mnuShowWeather});
			this.mnuShow.Text = "Show";
			// 
			// mnuShowCNN
			// 
			this.mnuShowCNN.Index = 0;
			this.mnuShowCNN.Text = "CNN";
			this.mnuShowCNN.Click += new System.EventHandler(this.mnuShowCNN_Click);
			// 
			// mnuShowMSNBC
			// 
			this.mnuShowMSNBC.Index = 1;
			this.mnuShowMSNBC.Text = "MSNBC";
			this.mnuShowMSNBC.Click += new System.EventHandler(this.mnuShowMSNBC_Click);
			// 
			// mnuShowJPost
			// 
			this.mnuShowJPost.Index = 2;
			this.mnuShowJPost.Text = "Jerusalem Post";
			this.mnuShowJPost.Click += new System.EventHandler(this.mnuShowJPost_Click);
			// 
			// mnuShowWeather
			// 
			this.mnuShowWeather.Index = 3;
			this.mnuShowWeather.Text = "Weather";
			this.mnuShowWeather.Click += new System.EventHandler(this.mnuShowWeather_Click);
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 3;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuHelpHowToUse,
																					this.mnuHelpAbout});
			this.mnuHelp.Text = "Help";
			// 
			// mnuHelpHowToUse
			// 
			this.mnuHelpHowToUse.Index = 0;
			this.mnuHelpHowToUse.Text = "How to use Snipper...";
			this.mnuHelpHowToUse.Click += new System.EventHandler(this.mnuHelpHowToUse_Click);
			// 
			// mnuHelpAbout
			// 
			this.mnuHelpAbout.Index = 1;
			this.mnuHelpAbout.Text = "About Snipper...";
			this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);
			// 
			// picCNN
			// 
			this.picCNN.Image = ((System.Drawing.Image)(resources.GetObject("picCNN.Image")));
			this.picCNN.Location = new System.Drawing.Point(149, 274);
			this.picCNN.Name = "picCNN";
			this.picCNN.Size = new System.Drawing.Size(88, 20);
			this.picCNN.TabIndex = 2;
			this.picCNN.TabStop = false;
			this.picCNN.Visible = false;
			// 
			// pbarStatus
			// 
			this.pbarStatus.Location = new System.Drawing.Point(3, 296);
			this.pbarStatus.Name = "pbarStatus";
			this.pbarStatus.Size = new System.Drawing.Size(235, 16);
			this.pbarStatus.TabIndex = 3;
			this.pbarStatus.Visible = false;
			// 
			// picBackground
			// 
			this.picBackground.Image = ((System.Drawing.Image)(resources.GetObject("picBackground.Image")));
			this.picBackground.Location = new System.Drawing.Point(0, 0);
			this.picBackground.Name = "picBackground";
			this.picBackground.Size = new System.Drawing.Size(240, 352);
			this.picBackground.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picBackground.TabIndex = 4;
			this.picBackground.TabStop = false;
			// 
			// picJPost
			// 
			this.picJPost.Image = ((System.Drawing.Image)(resources.GetObject("picJPost.Image")));
			this.picJPost.Location = new System.Drawing.Point(130, 270);
			this.picJPost.Name = "picJPost";
			this.picJPost.Size = new System.Drawing.Size(107, 24);
			this.picJPost.TabIndex = 5;
			this.picJPost.TabStop = false;
			this.picJPost.Visible = false;
			// 
			// btnCancel
			// 
			this.btnCancel.BackColor = System.Drawing.SystemColors.ControlLight;
			this.btnCancel.Location = new System.Drawing.Point(5, 269);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(64, 24);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Visible = false;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// picMSNBC
			// 
			this.picMSNBC.Image = ((System.Drawing.Image)(resources.GetObject("picMSNBC.Image")));
			this.picMSNBC.Location = new System.Drawing.Point(185, 257);
			this.picMSNBC.Name = "picMSNBC";
			this.picMSNBC.Size = new System.Drawing.Size(52, 37);
			this.picMSNBC.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picMSNBC.TabIndex = 7;
			this.picMSNBC.TabStop = false;
			this.picMSNBC.Visible = false;
			// 
			// picWeather
			// 
			this.picWeather.Image = ((System.Drawing.Image)(resources.GetObject("picWeather.Image")));
			this.picWeather.Location = new System.Drawing.Point(179, 252);
			this.picWeather.Name = "picWeather";
			this.picWeather.Size = new System.Drawing.Size(58, 42);
			this.picWeather.TabIndex = 8;
			this.picWeather.TabStop = false;
			this.picWeather.Visible = false;
			// 
			// frmSnipper
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(240, 315);
			this.Controls.Add(this.picWeather);
			this.Controls.Add(this.picMSNBC);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.pbarStatus);
			this.Controls.Add(this.picJPost);
			this.Controls.Add(this.picCNN);
			this.Controls.Add(this.picBackground);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mnuHeadlines;
			this.Name = "frmSnipper";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = frmSnipper.MessageBoxTitle;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmSnipper_Closing);
			this.Load += new System.EventHandler(this.frmSnipper_Load);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Blocks on the STA thread's message loop until the window closes.
			Application.Run(new frmSnipper());
		}

		/// <summary>
		/// Shared handler for provider and ProcessHTML progress events. The cap keeps Value within
		/// Maximum when more events arrive than the fixed estimate, because ProgressBar throws when
		/// Value goes past Maximum; extra events just leave the bar full.
		/// </summary>
		private void OnDataProcessed()
		{
			processEventCount++;
			if (pbarStatus.Value < pbarStatus.Maximum)
				pbarStatus.Value += 1;
		}

		/// <summary>
		/// With starting true the bar switches from front-page progress to article progress: it
		/// shows full for half a second, then restarts at zero with one step per article. For
		/// example, maxArticles 12 gives Maximum 12, and each later call with starting false adds
		/// one step.
		/// </summary>
		private void OnArticleDownload(int maxArticles, bool starting)
		{
			if (starting) 
			{
				// Complete, blink and start over
				pbarStatus.Value = pbarStatus.Maximum;
				// Repaints the full bar before the UI thread sleeps, since nothing is drawn during
				// the sleep.
				Application.DoEvents();
				System.Threading.Thread.Sleep(500);
				pbarStatus.Maximum = maxArticles;
				pbarStatus.Value = 0;
				Application.DoEvents();
			}
			else
			{
				if (pbarStatus.Value < pbarStatus.Maximum)
					pbarStatus.Value += 1;
			}
		}

		/// <summary>
		/// Called from each Get...FrontPage finally block, so the logo and bar are hidden after
		/// success, cancel or error alike.
		/// </summary>
		private void CompleteProgressBar(PictureBox picture)
		{
			// Complete the progress bar
			pbarStatus.Value = pbarStatus.Maximum;
			Application.DoEvents();
			System.Threading.Thread.Sleep(500);
			picture.Visible = false;
			pbarStatus.Visible = false;
		}
		
		private void mnuGoGetIt_Click(object sender, System.EventArgs e)
		{
			// Interactive mode: DownloadNews shows the result or the error itself.
			silentDownload = false;
			DownloadNews();
		}

		/// <summary>
		/// Reads the settings fresh each run and calls the selected sources in a fixed order: CNN,
		/// MSNBC, JPost, then weather. newsFile ends up as the first page produced, and the weather
		/// page is used only when no front page was fetched. For example, with only MSNBC and JPost
		/// selected, MSNBC fills newsFile, JPost leaves it alone, and the MSNBC page is opened.
		/// </summary>
		private void DownloadNews()
		{
			try
			{
				Config config = new Config();
				string newsFile = "";

				cancel = false;
				mnuGoGetIt.Enabled = false;
				btnCancel.Visible = true;
				config.LoadConfigSettings();

				// See whether at least one news source is selected
				if (!config.UseCNN 
					&& !config.UseMSNBC 
					&& !config.UseJPost 
					&& !config.DownloadWeather) 
				{
					// This message appears in interactive and silent runs alike. The return still
					// passes through finally, which re-enables the menu.
					MessageBox.Show("No web sites have been selected. Select them from the options menu.", MessageBoxTitle);
					return;
				}

				if (config.UseCNN)
					GetCNNFrontPage(ref newsFile);
				// After a cancel the method returns with no completion message and no page opened.
				if (cancel) return;

				if (config.UseMSNBC)
					GetMSNBCFrontPage(ref newsFile);
				if (cancel) return;

				if (config.UseJPost)
					GetJPostFrontPage(ref newsFile);
				if (cancel) return;

				if (config.DownloadWeather)
				{
					GetWeather();
					if (cancel) return;
					if (newsFile.Length == 0)
						newsFile = Config.WeatherPageFile;
				}

				if (!silentDownload)
				{
					btnCancel.Visible = false;

					MessageBox.Show("News download completed. Make sure to refresh your browser.");

					// Open the downloaded page
					SystemShell shell = new SystemShell();
					// newsFile may still be empty here if a provider returned an empty string.
					shell.Execute(newsFile);
				}
				
			}
			catch (System.Exception err)
			{
				if (!silentDownload)
					MessageBox.Show(err.Message, MessageBoxTitle);
				else
					// A scheduled run passes the error on, so the failed pass is not stored as a download.
					throw;
			}
			finally
			{
				// Runs on every exit path. Clearing downloadArticles here makes a later "Go Get
				// It" fetch front pages only.
				mnuGoGetIt.Enabled = true;
				btnCancel.Visible = false;
				downloadArticles = false;
			}
		}

		/// <summary>
		/// Unlike the MSNBC and JPost methods, this one always overwrites newsFile; DownloadNews
		/// calls it first, while newsFile is still empty.
		/// </summary>
		private void GetCNNFrontPage(ref string newsFile)
		{
			try
			{
				cancel = false;
				mnuGoGetIt.Enabled = false;
				btnCancel.Visible = true;
				picCNN.Visible = true;

				pbarStatus.Value = 0;
				// A fixed estimate of the number of progress events; OnDataProcessed stops at this
				// value, and OnArticleDownload replaces it once article downloads start.
				pbarStatus.Maximum = 160;
				pbarStatus.Visible = true;
				// Lets the logo, bar and Cancel button paint before the blocking download begins.
				Application.DoEvents();
				
				Application.DoEvents();
				Application.DoEvents();

				newsProvider = new CNN();
				newsProvider.OnDataProcessed +=new OnDataProcessedEvent(OnDataProcessed);
				newsProvider.OnArticleDownload +=new OnArticleDownloadEvent(OnArticleDownload);

				// Download the CNN front page
				ProcessHTML processHtml = new ProcessHTML(ProcessHTML.NewsProviders.CNN);
				// Both the provider and the HTML processor report to OnDataProcessed, so the bar
				// counts steps from each.
				processHtml.OnDataProcessed +=new OnDataProcessedEvent(OnDataProcessed);
				// Get the downloaded file, could be offline or online
				newsFile = newsProvider.GetFrontPage(processHtml, downloadArticles);
				if (cancel) return;
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				// The menu is re-enabled and Cancel hidden here, but inside DownloadNews the next
				// Get... call disables and shows them again.
				CompleteProgressBar(picCNN);
				
				mnuGoGetIt.Enabled = true;
				btnCancel.Visible = false;
			}
		}

		private void GetMSNBCFrontPage(ref string newsFile)
		{
			try
			{
				string msnbcFrontPage = "";

				cancel = false;
				mnuGoGetIt.Enabled = false;
				btnCancel.Visible = true;
				picMSNBC.Visible = true;

				pbarStatus.Value = 0;
				// A smaller fixed progress estimate than CNN's 160.
				pbarStatus.Maximum = 80;
				pbarStatus.Visible = true;
				Application.DoEvents();

				// Download the MSNBC front page
				newsProvider = new MSNBC();
				newsProvider.OnDataProcessed +=new OnDataProcessedEvent(OnDataProcessed);
				newsProvider.OnArticleDownload +=new OnArticleDownloadEvent(OnArticleDownload);
				ProcessHTML processHtml = new ProcessHTML(ProcessHTML.NewsProviders.MSNBC);
				processHtml.OnDataProcessed +=new OnDataProcessedEvent(OnDataProcessed);
				// Get the downloaded file, could be offline or online
				msnbcFrontPage = newsProvider.GetFrontPage(processHtml, downloadArticles);
				if (cancel) return;
				// Keeps a page already produced by an earlier source as the one DownloadNews
				// opens.
				if (newsFile.Length == 0) newsFile = msnbcFrontPage;
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				CompleteProgressBar(picMSNBC);
				
				mnuGoGetIt.Enabled = true;
				btnCancel.Visible = false;
			}
		}


		private void GetJPostFrontPage(ref string newsFile)
		{
			try
			{
				string jpostFrontPage = "";

				cancel = false;
				mnuGoGetIt.Enabled = false;
				btnCancel.Visible = true;
				picJPost.Visible = true;

				pbarStatus.Value = 0;
				// A fixed progress estimate for this source.
				pbarStatus.Maximum = 60;
				pbarStatus.Visible = true;
				Application.DoEvents();
				
				Application.DoEvents();
				Application.DoEvents();

				// Download Jerusalem Post top news
				newsProvider = new JPost();
				newsProvider.OnDataProcessed +=new OnDataProcessedEvent(OnDataProcessed);
				newsProvider.OnArticleDownload +=new OnArticleDownloadEvent(OnArticleDownload);
				ProcessHTML processHtml = new ProcessHTML(ProcessHTML.NewsProviders.JPost);
				processHtml.OnDataProcessed +=new OnDataProcessedEvent(OnDataProcessed);
				// Get the downloaded file, could be offline or online
				jpostFrontPage = newsProvider.GetFrontPage(processHtml, downloadArticles);
				if (cancel) return;
				// Same rule as for MSNBC: the first page produced wins.
				if (newsFile.Length == 0) newsFile = jpostFrontPage;
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				CompleteProgressBar(picJPost);

				mnuGoGetIt.Enabled = true;
				btnCancel.Visible = false;
			}
		}

		private void mnuHelpAbout_Click(object sender, System.EventArgs e)
		{
			frmAbout frm = new frmAbout();
			frm.ShowDialog();
		}

		private void frmSnipper_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Set before the aborts so that the scheduler loop and WaitSomeSeconds stop at their
			// next check.
			terminateDownloadThread = true;

			if (threadOfflineDownloading != null)
			{
				// Thread.Abort raises ThreadAbortException inside ThreadOfflineTimer.
				threadOfflineDownloading.Abort();
			}

			// The server is asked to stop its loop before its thread is aborted. Any exception is
			// ignored, and e.Cancel is never set, so the window always closes.
			if (threadHttpServer != null && threadHttpServer.IsAlive)
			{
				try
				{
					httpServer.TerminateThread();
					threadHttpServer.Abort();
				}
				catch
				{
				}
			}
		}

		private void frmSnipper_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Determine whether to hide or show the window
				string[] args = System.Environment.GetCommandLineArgs();
				if (args.Length > 1)
				{
					// "/h" is matched without regard to case and starts the form hidden (the
					// constructor keeps it out of the taskbar). Load runs before the form is shown,
					// so the form is hidden once it is.
					if (args[1].ToLower() == "/h")
					{
						this.BeginInvoke(new MethodInvoker(this.Hide));
					}
				}

				// Sets the height at run time, beyond the designer's client size.
				Height = 360;
				picBackground.Top = 0;

				Config config = new Config();
				config.LoadConfigSettings();
				// Called after the settings are loaded.
				Config.InitializeSystem();

				httpServer = new HttpServer();
				// The server is started on this thread, and then its loop runs on
				// threadHttpServer.
				httpServer.StartHttpServer();
				threadHttpServer = new Thread(new ThreadStart(httpServer.HttpServerThread));
				threadHttpServer.Start();

				// Start the offline download thread if necessary
				if (config.DownloadOffline)
					StartThreadForOfflineDownloading();
			}
			catch (Exception err)
			{
				string error = err.Message;
				// Only a generic message is shown, without err's text. A failure before this point
				// also leaves the later steps undone, for example the scheduler is not started.
				MessageBox.Show("There was a problem loading Snipper.", MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}	
		}

		private void mnuOptionsCNN_Click(object sender, System.EventArgs e)
		{
			frmCNNOptions frm = new frmCNNOptions();
			frm.ShowDialog();
		}

		/// <summary>
		/// After the dialog closes, the saved setting decides the scheduler's state: start it if it
		/// is enabled and none is running, or stop it if it is disabled.
		/// </summary>
		private void mnuOptionsOffline_Click(object sender, System.EventArgs e)
		{
			frmOfflineOptions frm = new frmOfflineOptions();
			frm.ShowDialog();

			Config config = new Config();
			config.LoadConfigSettings();
			if (config.DownloadOffline)
			{
				if (threadOfflineDownloading == null)
					StartThreadForOfflineDownloading();
			}
			else
			{
				if (threadOfflineDownloading != null)
				{
					// Setting the flag and pumping once gives the loop a chance to see it before
					// the abort. Resetting the field to null lets a later enable start a fresh
					// thread.
					terminateDownloadThread = true;
					Application.DoEvents();
					threadOfflineDownloading.Abort();
					threadOfflineDownloading = null;
				}
			}
		}

		private void mnuDownloadOfflineNow_Click(object sender, System.EventArgs e)
		{
			try
			{
				silentDownload = false;
				// Asks the providers for articles as well as front pages. DownloadNews runs in
				// interactive mode, so it reports its own errors and does not rethrow.
				downloadArticles = true;
				DownloadNews();
			}
			catch (Exception err)
			{
				string error = err.Message;
			}
			finally
			{
				// Cleared again here as well as in DownloadNews.
				downloadArticles = false;
			}
		}

		private void mnuOptionsJPost_Click(object sender, System.EventArgs e)
		{
			frmJPostOptions frm = new frmJPostOptions();
			frm.ShowDialog();
		}

		private void mnuOptions_Click(object sender, System.EventArgs e)
		{
		
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// The download runs on the window's thread, so this handler only runs while that work
			// pumps messages, as the Application.DoEvents call in OnArticleDownload does.
			cancel = true;
			// No provider has been made when only the weather is being fetched.
			if (newsProvider != null)
				newsProvider.Cancel();
		}

		private void StartThreadForOfflineDownloading()
		{
			// A stop or a window close leaves the flag set; without clearing it the new loop would
			// exit on its first check.
			terminateDownloadThread = false;
			threadOfflineDownloading = new Thread(new ThreadStart(ThreadOfflineTimer));
			threadOfflineDownloading.Start();
		}

		/// <summary>
		/// Runs on the scheduler thread. The elapsed time is measured before each 100 ms sleep, so
		/// a request for 2 seconds returns after about 2.1 seconds, or as soon as
		/// terminateDownloadThread is seen.
		/// </summary>
		private void WaitSomeSeconds(int seconds)
		{
			DateTime now = DateTime.Now;
			TimeSpan timeSpent;

			do
			{
				timeSpent = DateTime.Now - now;
				Application.DoEvents();
				Thread.Sleep(100);

				if (terminateDownloadThread)
					return;

			} while (timeSpent.TotalSeconds < seconds);
		}

		/// <summary>
		/// Scheduler loop. Each pass reloads the settings, decides whether a download is due, runs
		/// it on the window's thread if so, records the time and then waits about two seconds.
		/// </summary>
		private void ThreadOfflineTimer()
		{
			Config config = new Config();

			try
			{

				while (true)
				{
					try
					{
						if (terminateDownloadThread) break;

						// Reload the config to check whether any changes have been made
						config.LoadConfigSettings();
					
						bool downloadThisTime = false;
						TimeSpan timeSinceLastDownload;

						// Only the time of day in TimeForFirstDownload and TimeForSecondDownload
						// is used. Once-a-day takes priority when both flags are set, and the
						// interval mode is used only when neither is set.
						if (config.DownloadOnceADay || config.DownloadTwiceADay)
						{
							if (config.DownloadOnceADay)
							{
								// Once a day: download after the first time if the last download's
								// date is not today. Before that time nothing happens, even if
								// yesterday was missed.
								if (DateTime.Now.TimeOfDay.TotalHours >= config.TimeForFirstDownload.TimeOfDay.TotalHours)
								{
									// See if we downloaded already today
									if (config.TimeLastDownloaded.Day != DateTime.Now.Day
										|| config.TimeLastDownloaded.Month != DateTime.Now.Month
										|| config.TimeLastDownloaded.Year != DateTime.Now.Year) 
									{
										downloadThisTime = true;
									}
								}							
							}
							else // Twice a day
							{
								// Between the two times: download once if nothing has been
								// downloaded today.
								if (DateTime.Now.TimeOfDay.TotalHours >= config.TimeForFirstDownload.TimeOfDay.TotalHours 
										&& DateTime.Now.TimeOfDay.TotalHours < config.TimeForSecondDownload.TimeOfDay.TotalHours)
								{
									// See if we downloaded already today
									if (config.TimeLastDownloaded.Day != DateTime.Now.Day
										|| config.TimeLastDownloaded.Month != DateTime.Now.Month
										|| config.TimeLastDownloaded.Year != DateTime.Now.Year) 
									{
										downloadThisTime = true;
									}
								}							

								// After the second time: download again if the last download was
								// before today's second time. With first 07:00, second 18:00 and a
								// last download at 07:05, a check at 18:01 downloads, and the
								// saved 18:01 stops any further download until 07:00 tomorrow.
								if (DateTime.Now.TimeOfDay.TotalHours >= config.TimeForSecondDownload.TimeOfDay.TotalHours
										&& DateTime.Now.TimeOfDay.TotalHours < 24)
								{
									// See if we downloaded since the second time today
									if (config.TimeLastDownloaded < DateTime.Today + config.TimeForSecondDownload.TimeOfDay) 
									{
										downloadThisTime = true;
									}
								}
							}
						}
						else
						{
							// Interval mode: for example, with TimeIntervalForDownload 6 and a
							// last download at 08:00, a check at 14:00 gives 6.0 hours and
							// downloads.
							timeSinceLastDownload = DateTime.Now - config.TimeLastDownloaded;

							if (timeSinceLastDownload.TotalHours >= config.TimeIntervalForDownload)
								downloadThisTime = true;
						}

						if (downloadThisTime)
						{
							// Run on the window's thread, which owns the progress bar, the menus and
							// the flags that the window's own downloads set.
							Invoke(new MethodInvoker(delegate { silentDownload = true; downloadArticles = true; DownloadNews(); }));

							// Save the last time we downloaded the news
							config.LoadConfigSettings();
							// Invoke returns only after DownloadNews finishes. A silent failure is
							// rethrown through Invoke and skips this save, so the download is
							// retried on the next pass. A cancelled run returns normally and is
							// recorded.
							config.TimeLastDownloaded = DateTime.Now;
							config.SaveConfig();
						}

						// Wait the required number of milliseconds so we don't use up all
						// of the CPU
						WaitSomeSeconds(2);
					}
					catch (Exception err)
					{
						// Any failure in a pass, including a rethrown silent download, is absorbed
						// here, and the loop tries again after a two-second wait.
						string error = err.Message;
						WaitSomeSeconds(2);
					}
				}
			}
			catch (Exception err)
			{
				// Reached when an abort ends the thread: ThreadAbortException is raised again at
				// the end of each catch block, so the inner catch cannot keep the loop running.
				string error = err.Message;
			}
		}

		private void mnuShowCNN_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Opens the last saved page from its fixed path. Any failure to open it is ignored
				// without a message.
				SystemShell shell = new SystemShell();
				shell.Execute(Config.CNNFrontPageFile);
			}
			catch (Exception err)
			{
				string error = err.Message;
			}
		}

		private void mnuShowJPost_Click(object sender, System.EventArgs e)
		{
			try
			{
				SystemShell shell = new SystemShell();
				shell.Execute(Config.JPostFrontPageFile);
			}
			catch (Exception err)
			{
				string error = err.Message;
			}
		}

		private void mnuHelpHowToUse_Click(object sender, System.EventArgs e)
		{
			// The help page is expected in Config.ApplicationDirectory.
			string snipperHelpFileName = System.IO.Path.Combine(Config.ApplicationDirectory, "Snipper.htm");
			SystemShell shell = new SystemShell();
			shell.Execute(snipperHelpFileName);
		}

		private void mnuOptionsMSNBC_Click(object sender, System.EventArgs e)
		{
			frmMSNBCOptions frm = new frmMSNBCOptions();
			frm.ShowDialog();		
		}

		private void mnuShowMSNBC_Click(object sender, System.EventArgs e)
		{
			try
			{
				SystemShell shell = new SystemShell();
				shell.Execute(Config.MSNBCFrontPageFile);
			}
			catch (Exception err)
			{
				string error = err.Message;
			}
		}

		private void mnuOptionsWeather_Click(object sender, System.EventArgs e)
		{
			frmWeatherOptions frm = new frmWeatherOptions();
			frm.ShowDialog();
		}

		private void mnuOptionsGetWeather_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Fetches only the weather page. This path does not disable "Go Get It" or show
				// the Cancel button.
				silentDownload = false;
				GetWeather();
				PromptToRefreshBrowser();
				SystemShell shell = new SystemShell();
				shell.Execute(Config.WeatherPageFile);
			}
			catch (System.Exception err)
			{
				MessageBox.Show(err.Message, MessageBoxTitle);
			}
		}

		private void PromptToRefreshBrowser()
		{
			MessageBox.Show("Make sure to refresh your browser.", MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Downloads the forecast page for the configured location code and fills the embedded
		/// template's {...} placeholders by plain text scanning. Each field is found by a marker
		/// and cut out up to the next '&lt;'. If a marker is missing, IndexOf returns -1 and the
		/// following IndexOf or Substring throws, which ends the method with an error.
		/// </summary>
		private void GetWeather()
		{
			try
			{
				// Declarations
				Config config = new Config();
				Web web = new Web();
				string cnnWeatherURL;
				string weatherContent;
				string mimeType;
				string currentWeatherF;
				string currentWeatherC;
				string currentWeatherPicture;
				int resultPos;
				int currentTempFPos;
				int startPos;
				int lastPos;
				string result;
				string dayForecastPicture;
				string location;
				byte[] template;
				Stream stream;
				Assembly assemblyInfo;
				string htmlContent;
				string dayName;
				string dayTempHiF;
				string dayTempHiC;
				string dayTempLowF;
				string dayTempLowC;
				int day2StartPos, day3StartPos, day4StartPos, day5StartPos;
				StreamWriter sw;
				ProcessHTML processHtml = new ProcessHTML();

				picWeather.Visible = true;
				pbarStatus.Visible = true;
				pbarStatus.Value = 0;
				// Sixteen single steps follow, and then a final jump to Maximum.
				pbarStatus.Maximum = 17;
				Application.DoEvents();

				// First load config settings
				config.LoadConfigSettings();
				pbarStatus.Value += 1;

				// Download weather page
				cnnWeatherURL = "http://weather.cnn.com/weather/forecast.jsp?locCode=" + config.CNNWeatherCode;
				// The location code from the settings is appended to the forecast address.
				web.GetURLContent(cnnWeatherURL, out weatherContent, out mimeType);

				// Load Snipper template for weather
				assemblyInfo = Assembly.GetExecutingAssembly();
				stream = assemblyInfo.GetManifestResourceStream("Snipper.SnipperWeatherTemplate.htm");
				template = new Byte[stream.Length];
				// The whole resource is read into a buffer sized by the stream's length. It is
				// decoded as code page 1252 here and written back in the same encoding, so the
				// template's characters round-trip.
				stream.Read(template, 0, template.Length);
				stream.Close();

				// Replace variables in HTML
				htmlContent = System.Text.Encoding.GetEncoding(1252).GetString(template);

				// Replace date
				htmlContent = htmlContent.Replace("{Date}", DateTime.Now.ToString("MMM dd, yyyy h:mm "));
				pbarStatus.Value += 1;

				// Get location
				result = "<title>";
				resultPos = weatherContent.IndexOf(result);
				// Skips to just past the first '-' in the title, then past the second '-' and one
				// more character. For "<title>Site - Weather - Springfield, IL</title>" this gives
				// "Springfield, IL".
				resultPos = weatherContent.IndexOf("-", resultPos) + 1;
				resultPos = weatherContent.IndexOf("-", resultPos) + 2;
				lastPos = weatherContent.IndexOf("<", resultPos);
				location = weatherContent.Substring(resultPos, lastPos - resultPos);
				htmlContent = htmlContent.Replace("{Location}", location);
				pbarStatus.Value += 1;

				// Current weather (Fahrenheit)
				result = "&deg;F";
				currentTempFPos = weatherContent.IndexOf(result);
				// The reading runs from the last '>' before the "&deg;F" marker to the next '<',
				// so the unit stays in the text. For ">72&deg;F<" this gives "72&deg;F".
				startPos = weatherContent.LastIndexOf(">", currentTempFPos) + 1;
				lastPos = weatherContent.IndexOf("<", startPos);
				currentWeatherF = weatherContent.Substring(startPos, lastPos - startPos);
				htmlContent = htmlContent.Replace("{CurrentTempF}", currentWeatherF);
				pbarStatus.Value += 1;

				// Current weather (Celsius)
				result = "&deg;C";
				// resultPos stays at the Celsius marker, and the conditions search starts from
				// there.
				resultPos = weatherContent.IndexOf(result);
				startPos = weatherContent.LastIndexOf(">", resultPos) + 1;
				lastPos = weatherContent.IndexOf("<", startPos);
				currentWeatherC = weatherContent.Substring(startPos, lastPos - startPos);
				htmlContent = htmlContent.Replace("{CurrentTempC}", currentWeatherC);
				pbarStatus.Value += 1;

				// Conditions
				result = "<b>";
				// Adding 3 skips the "<b>" tag itself.
				startPos = weatherContent.IndexOf(result, resultPos) + 3;
				lastPos = weatherContent.IndexOf("<", startPos);
				string conditions = weatherContent.Substring(startPos, lastPos - startPos);
				htmlContent = htmlContent.Replace("{Conditions}", conditions);
				pbarStatus.Value += 1;

				// Humidity
				startPos = weatherContent.IndexOf(result, startPos + 1) + 3;
				lastPos = weatherContent.IndexOf("<", startPos);
				string humidity = weatherContent.Substring(startPos, lastPos - startPos);
				htmlContent = htmlContent.Replace("{Humidity}", humidity);
				pbarStatus.Value += 1;

				// Wind
				startPos = weatherContent.IndexOf(result, startPos + 1) + 3;
				lastPos = weatherContent.IndexOf("<", startPos);
				string wind = weatherContent.Substring(startPos, lastPos - startPos);
				htmlContent = htmlContent.Replace("{Wind}", wind);
				pbarStatus.Value += 1;

				// Sunrise
				startPos = weatherContent.IndexOf(result, startPos + 1) + 3;
				lastPos = weatherContent.IndexOf("<", startPos);
				string sunrise = weatherContent.Substring(startPos, lastPos - startPos);
				htmlContent = htmlContent.Replace("{Sunrise}", sunrise);
				pbarStatus.Value += 1;

				// Sunset
				startPos = weatherContent.IndexOf(result, startPos + 1) + 3;
				lastPos = weatherContent.IndexOf("<", startPos);
				string sunset = weatherContent.Substring(startPos, lastPos - startPos);
				htmlContent = htmlContent.Replace("{Sunset}", sunset);
				pbarStatus.Value += 1;

				// Barometric pressure
				startPos = weatherContent.IndexOf(result, startPos + 1) + 3;
				lastPos = weatherContent.IndexOf("<", startPos);
				string barPressure = weatherContent.Substring(startPos, lastPos - startPos);
				htmlContent = htmlContent.Replace("{BarometricPressure}", barPressure);
				pbarStatus.Value += 1;

				// Day 1 forecast
				result = "5 DAY FORECAST";
				startPos = weatherContent.IndexOf(result);			
				// The end position returned for each day is used both as the next day's start and
				// as the point from which that day's image is searched.
				GetForecastWeather(weatherContent, startPos, out dayName, out dayTempHiF, out dayTempHiC, out dayTempLowF, out dayTempLowC, out day2StartPos);
				htmlContent = htmlContent.Replace("{Day1}", dayName);
				htmlContent = htmlContent.Replace("{Day1TempHiF}", dayTempHiF);
				htmlContent = htmlContent.Replace("{Day1TempHiC}", dayTempHiC);
				htmlContent = htmlContent.Replace("{Day1TempLowF}", dayTempLowF);
				htmlContent = htmlContent.Replace("{Day1TempLowC}", dayTempLowC);
				// The image for day one is the first "src=" after day one's low temperature.
				dayForecastPicture = GetForecastImage(weatherContent, day2StartPos);
				htmlContent = htmlContent.Replace("{Day1Picture}", dayForecastPicture);
				pbarStatus.Value += 1;

				// Day 2 forecast
				GetForecastWeather(weatherContent, day2StartPos, out dayName, out dayTempHiF, out dayTempHiC, out dayTempLowF, out dayTempLowC, out day3StartPos);
				htmlContent = htmlContent.Replace("{Day2}", dayName);
				htmlContent = htmlContent.Replace("{Day2TempHiF}", dayTempHiF);
				htmlContent = htmlContent.Replace("{Day2TempHiC}", dayTempHiC);
				htmlContent = htmlContent.Replace("{Day2TempLowF}", dayTempLowF);
				htmlContent = htmlContent.Replace("{Day2TempLowC}", dayTempLowC);
				dayForecastPicture = GetForecastImage(weatherContent, day3StartPos);
				htmlContent = htmlContent.Replace("{Day2Picture}", dayForecastPicture);
				pbarStatus.Value += 1;

				// Day 3 forecast
				GetForecastWeather(weatherContent, day3StartPos, out dayName, out dayTempHiF, out dayTempHiC, out dayTempLowF, out dayTempLowC, out day4StartPos);
				htmlContent = htmlContent.Replace("{Day3}", dayName);
				htmlContent = htmlContent.Replace("{Day3TempHiF}", dayTempHiF);
				htmlContent = htmlContent.Replace("{Day3TempHiC}", dayTempHiC);
				htmlContent = htmlContent.Replace("{Day3TempLowF}", dayTempLowF);
				htmlContent = htmlContent.Replace("{Day3TempLowC}", dayTempLowC);
				dayForecastPicture = GetForecastImage(weatherContent, day4StartPos);
				htmlContent = htmlContent.Replace("{Day3Picture}", dayForecastPicture);
				pbarStatus.Value += 1;

				// Day 4 forecast
				GetForecastWeather(weatherContent, day4StartPos, out dayName, out dayTempHiF, out dayTempHiC, out dayTempLowF, out dayTempLowC, out day5StartPos);
				htmlContent = htmlContent.Replace("{Day4}", dayName);
				htmlContent = htmlContent.Replace("{Day4TempHiF}", dayTempHiF);
				htmlContent = htmlContent.Replace("{Day4TempHiC}", dayTempHiC);
				htmlContent = htmlContent.Replace("{Day4TempLowF}", dayTempLowF);
				htmlContent = htmlContent.Replace("{Day4TempLowC}", dayTempLowC);
				dayForecastPicture = GetForecastImage(weatherContent, day5StartPos);
				htmlContent = htmlContent.Replace("{Day4Picture}", dayForecastPicture);
				pbarStatus.Value += 1;

				// Day 5 forecast
				GetForecastWeather(weatherContent, day5StartPos, out dayName, out dayTempHiF, out dayTempHiC, out dayTempLowF, out dayTempLowC, out resultPos);
				htmlContent = htmlContent.Replace("{Day5}", dayName);
				htmlContent = htmlContent.Replace("{Day5TempHiF}", dayTempHiF);
				htmlContent = htmlContent.Replace("{Day5TempHiC}", dayTempHiC);
				htmlContent = htmlContent.Replace("{Day5TempLowF}", dayTempLowF);
				htmlContent = htmlContent.Replace("{Day5TempLowC}", dayTempLowC);
				dayForecastPicture = GetForecastImage(weatherContent, resultPos);
				htmlContent = htmlContent.Replace("{Day5Picture}", dayForecastPicture);
				pbarStatus.Value += 1;

				// Current weather picture
				currentWeatherPicture = GetForecastImage(weatherContent, currentTempFPos);

				// Need to read the big picture for the main weather display
				currentWeatherPicture = System.IO.Path.GetFileNameWithoutExtension(currentWeatherPicture) + ".big" + System.IO.Path.GetExtension(currentWeatherPicture);
				htmlContent = htmlContent.Replace("{CurrentWeatherPicture}", currentWeatherPicture);

				// Version
				htmlContent = htmlContent.Replace("{SnipperVersion}", Config.SnipperVersion);

				// Year
				htmlContent = htmlContent.Replace("{Year}", DateTime.Now.Year.ToString());
				
				// Write file to folder
				Directory.CreateDirectory(Config.WeatherDirectory);
				// Overwrites any earlier page. Directory.CreateDirectory does nothing if the
				// folder already exists.
				using (sw = new StreamWriter(Config.WeatherPageFile, false, Encoding.GetEncoding(1252)))
					sw.Write(htmlContent);

				// Copy the supporting files to the same directory
				processHtml.CopySupportingFiles(Config.WeatherSourceDirectory, Config.WeatherDirectory);

				// Finish the progress bar
				pbarStatus.Value = pbarStatus.Maximum;
				Thread.Sleep(300);
				pbarStatus.Value = 0;
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				// Hides the logo and the bar whether the page was written or an error is passing
				// up.
				picWeather.Visible = false;
				pbarStatus.Visible = false;
			}
		}

		/// <summary>
		/// Returns the file name from the first src attribute at or after startPos. The +5 skips
		/// the four characters "src=" and the opening quote, so src="/img/icons/rain.gif" gives
		/// "rain.gif". A value with no '/' is returned whole, and any exception gives "".
		/// </summary>
		private string GetForecastImage(string html, int startPos)
		{
			try
			{
				int iStart;
				int iEnd;
				string sResult;
			
				// Get the forecast image
				iStart = html.IndexOf("src=", startPos) + 5;
				iEnd = html.IndexOf("\"", iStart);
				sResult = html.Substring(iStart, iEnd - iStart);

				// Just get the filename
				int pos = sResult.LastIndexOf("/") + 1;
				return sResult.Substring(pos);
			}
			catch (Exception err)
			{
				string error = err.Message;
				return "";
			}
		}

		/// <summary>
		/// Reads one forecast day as a sequence of "&lt;b&gt;" fields. For
		/// "&lt;b&gt;Mon&lt;/b&gt;&lt;b&gt;75&lt;/b&gt;24&lt;br&gt;&lt;b&gt;55&lt;/b&gt;13&lt;" the
		/// results are "Mon", "75", "24", "55" and "13", and lastPos is the '&lt;' after "13".
		/// </summary>
		private void GetForecastWeather(string html, int startPos, out string dayName, out string hiTempF, out string hiTempC, out string lowTempF, out string lowTempC, out int lastPos)
		{	
			// The outputs are cleared before parsing. If the page does not match, the error reaches
			// the caller, so no day is read again from the start of the page.
			dayName = "";
			hiTempF = "";
			hiTempC = "";
			lowTempF = "";
			lowTempC = "";
			lastPos = 0;

			try
			{
				int posOpenTag;
				int posClosingTag;
				int posOpenTemp;
				int posEndHiTempF;
				int posOpenLow;
				int posEndLowTempF;

				// Get the day name
				posOpenTag = html.IndexOf("<b>", startPos) + 3;
				posClosingTag = html.IndexOf("<", posOpenTag);
				dayName = html.Substring(posOpenTag, posClosingTag - posOpenTag);

				// Get high temp in Fahrenheit
				posOpenTemp = html.IndexOf("<b>", posOpenTag) + 3;
				posEndHiTempF = html.IndexOf("<", posOpenTemp);
				hiTempF = html.Substring(posOpenTemp, posEndHiTempF - posOpenTemp);

				// Get high temp in Celsius
				int posHiTempCOpenTag = html.IndexOf(">", posOpenTemp) + 1;
				int posHiTempCCloseTag = html.IndexOf("<", posHiTempCOpenTag);
				hiTempC = html.Substring(posHiTempCOpenTag, posHiTempCCloseTag - posHiTempCOpenTag);

				// Get low temp in Fahrenheit
				posOpenLow = html.IndexOf("<b>", posHiTempCOpenTag) + 3;
				posEndLowTempF = html.IndexOf("<", posOpenLow);
				lowTempF = html.Substring(posOpenLow, posEndLowTempF - posOpenLow);

				// Get low temp in Celsius
				int posLowTempCOpenTag = html.IndexOf(">", posOpenLow) + 1;
				int posLowTempCCloseTag = html.IndexOf("<", posLowTempCOpenTag);
				lowTempC = html.Substring(posLowTempCOpenTag, posLowTempCCloseTag - posLowTempCOpenTag);

				// Return the new pos
				lastPos = posLowTempCCloseTag;
			}
			catch (Exception)
			{
				throw;
			}
		}

		private void mnuShowWeather_Click(object sender, System.EventArgs e)
		{
			try
			{
				SystemShell shell = new SystemShell();
				shell.Execute(Config.WeatherPageFile);
			}
			catch (Exception err)
			{
				string error = err.Message;
			}
		}

		private void mnuOptionsGetCNN_Click(object sender, System.EventArgs e)
		{
			try
			{
				string newsFile = "";
				silentDownload = false;
				// The returned file is discarded; the page is opened by its fixed path through
				// mnuShowCNN_Click, which does not use its arguments.
				GetCNNFrontPage(ref newsFile);
				PromptToRefreshBrowser();
				mnuShowCNN_Click(null, null);
			}
			catch (System.Exception err)
			{
				MessageBox.Show(err.Message, MessageBoxTitle);
			}
		}

		private void mnuOptionsGetMSNBC_Click(object sender, System.EventArgs e)
		{
			try
			{
				string newsFile = "";
				silentDownload = false;
				// Same flow as the CNN item: download, prompt, then open the fixed path.
				GetMSNBCFrontPage(ref newsFile);
				PromptToRefreshBrowser();
				mnuShowMSNBC_Click(null, null);
			}
			catch (System.Exception err)
			{
				MessageBox.Show(err.Message, MessageBoxTitle);
			}		
		}

		private void mnuOptionsGetJPost_Click(object sender, System.EventArgs e)
		{
			try
			{
				string newsFile = "";
				silentDownload = false;
				// Same flow as the CNN item. downloadArticles is false outside the offline paths,
				// so only the front page is fetched.
				GetJPostFrontPage(ref newsFile);
				PromptToRefreshBrowser();
				mnuShowJPost_Click(null, null);
			}
			catch (System.Exception err)
			{
				MessageBox.Show(err.Message, MessageBoxTitle);
			}
		}
	}
}
