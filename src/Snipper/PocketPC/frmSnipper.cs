/*
 * Runs the main Snipper window. Menu items download front pages from several news providers, and
 * build a weather page, into local files, then open them through SystemShell. A local HttpServer
 * runs on its own thread the whole time. DownloadNews drives a full pass: it calls the provider
 * steps in a fixed order and keeps the first page produced as the one to open. All steps share one
 * progress bar, the Cancel button and the cancel flag, and each hides its logo and bar in a
 * finally block. An optional background loop, ThreadOfflineTimer, re-reads Config every minute and
 * runs DownloadNews silently, with article download on, whenever the schedule says a download is
 * due.
 */
namespace Snipper
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Threading;
	using System.Windows.Forms;

	/// <summary>
	/// The main Snipper form.
	/// </summary>
	public class frmSnipper : System.Windows.Forms.Form
	{
		/// <summary>
		/// Used as the form caption and as the title of the message boxes.
		/// </summary>
		public const string MessageBoxTitle = "Snipper";

		/// <summary>
		/// Runs httpServer.HttpServerThread. It is non-null only once Load has got that far, and
		/// the closing handler takes that as the sign that the server must be stopped.
		/// </summary>
		private System.Threading.Thread		threadHttpServer;
		private HttpServer					httpServer;
		/// <summary>
		/// Provider of the step in progress. It is replaced at the start of each provider step so
		/// that btnCancel_Click can forward a cancel to it.
		/// </summary>
		private INewsProvider				newsProvider;
		private int							processEventCount = 0;
		/// <summary>
		/// Passed to each provider's GetFrontPage. The offline menu item and the scheduler set it,
		/// and DownloadNews clears it in its finally block, so it lasts exactly one pass.
		/// </summary>
		private bool						downloadArticles = false;		
		/// <summary>
		/// Only the Exit menu item sets this; the closing handler cancels every other close.
		/// </summary>
		private bool						manuallyClosing = false;
		/// <summary>
		/// Set by the Cancel button and cleared at the start of each provider step. DownloadNews
		/// checks it after each step to end the pass early.
		/// </summary>
		private bool						cancel = false;
		private System.Threading.Thread		threadOfflineDownloading = null;
		/// <summary>
		/// Polled by ThreadOfflineTimer and WaitSomeSeconds; once true, both return at their next
		/// check.
		/// </summary>
		private bool						terminateDownloadThread = false;
		/// <summary>
		/// True for scheduled passes. DownloadNews then shows no messages, opens no page and
		/// rethrows errors.
		/// </summary>
		private bool						silentDownload = false;
		private System.Windows.Forms.MainMenu mnuHeadlines;
		private System.Windows.Forms.MenuItem mnuOptions;
		private System.Windows.Forms.MenuItem mnuOptionsExit;
		private System.Windows.Forms.ProgressBar pbarStatus;
		private System.Windows.Forms.MenuItem mnuGoGetIt;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuHelpAbout;
		private System.Windows.Forms.MenuItem mnuHelpHowToUse;
		private System.Windows.Forms.PictureBox picBackground;
		private System.Windows.Forms.MenuItem mnuCNNOptions;
		private System.Windows.Forms.MenuItem mnuOptionsJPost;
		private System.Windows.Forms.MenuItem mnuDownloadOfflineNow;
		private System.Windows.Forms.MenuItem mnuOptionsSeparator1;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.PictureBox picCNN;
		private System.Windows.Forms.MenuItem mnuShow;
		private System.Windows.Forms.MenuItem mnuShowCNN;
		private System.Windows.Forms.MenuItem mnuShowJPost;
		private System.Windows.Forms.MenuItem mnuOptionsMSNBC;
		private System.Windows.Forms.MenuItem mnuShowMSNBC;
		private System.Windows.Forms.PictureBox picMSNBC;
		private System.Windows.Forms.MenuItem mnuOptionsGetCNN;
		private System.Windows.Forms.MenuItem mnuOptionsGetMSNBC;
		private System.Windows.Forms.MenuItem mnuOptionsGetJPost;
		private System.Windows.Forms.MenuItem mnuOptionsSeparator2;
		private System.Windows.Forms.MenuItem mnuOptionsWeather;
		private System.Windows.Forms.MenuItem mnuOptionsGetWeather;
		private System.Windows.Forms.MenuItem mnuOptionsSeparator4;
		private System.Windows.Forms.MenuItem mnuOptionsSeparator3;
		private System.Windows.Forms.MenuItem mnuShowWeather;
		private System.Windows.Forms.PictureBox picWeather;
		private System.Windows.Forms.PictureBox picJPost;

		public frmSnipper()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		/// <summary>
		/// Entry point; Application.Run pumps messages until the form has closed.
		/// </summary>
		static void Main() 
		{
			System.Windows.Forms.Application.Run(new frmSnipper());
		} // Main
		
		#region Designer code
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmSnipper));
			this.mnuHeadlines = new System.Windows.Forms.MainMenu();
			this.mnuOptions = new System.Windows.Forms.MenuItem();
			this.mnuOptionsExit = new System.Windows.Forms.MenuItem();
			this.mnuOptionsSeparator1 = new System.Windows.Forms.MenuItem();
			this.mnuCNNOptions = new System.Windows.Forms.MenuItem();
			this.mnuOptionsMSNBC = new System.Windows.Forms.MenuItem();
			this.mnuOptionsJPost = new System.Windows.Forms.MenuItem();
			this.mnuDownloadOfflineNow = new System.Windows.Forms.MenuItem();
			this.mnuGoGetIt = new System.Windows.Forms.MenuItem();
			this.mnuShow = new System.Windows.Forms.MenuItem();
			this.mnuShowCNN = new System.Windows.Forms.MenuItem();
			this.mnuShowMSNBC = new System.Windows.Forms.MenuItem();
			this.mnuShowJPost = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuHelpHowToUse = new System.Windows.Forms.MenuItem();
			this.mnuHelpAbout = new System.Windows.Forms.MenuItem();
			this.picBackground = new System.Windows.Forms.PictureBox();
			this.pbarStatus = new System.Windows.Forms.ProgressBar();
			this.picJPost = new System.Windows.Forms.PictureBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.picCNN = new System.Windows.Forms.PictureBox();
			this.picMSNBC = new System.Windows.Forms.PictureBox();
			this.mnuOptionsGetCNN = new System.Windows.Forms.MenuItem();
			this.mnuOptionsGetMSNBC = new System.Windows.Forms.MenuItem();
			this.mnuOptionsGetJPost = new System.Windows.Forms.MenuItem();
			this.mnuOptionsSeparator2 = new System.Windows.Forms.MenuItem();
			this.mnuOptionsWeather = new System.Windows.Forms.MenuItem();
			this.mnuOptionsGetWeather = new System.Windows.Forms.MenuItem();
			this.mnuOptionsSeparator4 = new System.Windows.Forms.MenuItem();
			this.mnuOptionsSeparator3 = new System.Windows.Forms.MenuItem();
			this.mnuShowWeather = new System.Windows.Forms.MenuItem();
			this.picWeather = new System.Windows.Forms.PictureBox();
			this.mnuHeadlines.MenuItems.Add(this.mnuOptions);
			this.mnuHeadlines.MenuItems.Add(this.mnuGoGetIt);
			this.mnuHeadlines.MenuItems.Add(this.mnuShow);
			this.mnuHeadlines.MenuItems.Add(this.mnuHelp);
			this.mnuOptions.MenuItems.Add(this.mnuOptionsExit);
			this.mnuOptions.MenuItems.Add(this.mnuOptionsSeparator1);
			this.mnuOptions.MenuItems.Add(this.mnuCNNOptions);
			this.mnuOptions.MenuItems.Add(this.mnuOptionsMSNBC);
			this.mnuOptions.MenuItems.Add(this.mnuOptionsJPost);
			this.mnuOptions.MenuItems.Add(this.mnuOptionsSeparator2);
			this.mnuOptions.MenuItems.Add(this.mnuOptionsGetCNN);
			this.mnuOptions.MenuItems.Add(this.mnuOptionsGetMSNBC);
			this.mnuOptions.MenuItems.Add(this.mnuOptionsGetJPost);
			this.mnuOptions.MenuItems.Add(this.mnuOptionsSeparator3);
			this.mnuOptions.MenuItems.Add(this.mnuOptionsWeather);
			this.mnuOptions.MenuItems.Add(this.mnuOptionsGetWeather);
			this.mnuOptions.MenuItems.Add(this.mnuOptionsSeparator4);
			this.mnuOptions.MenuItems.Add(this.mnuDownloadOfflineNow);
			this.mnuOptions.Text = "Options";
			this.mnuOptionsExit.Text = "Exit";
			this.mnuOptionsExit.Click += new System.EventHandler(this.mnuOptionsExit_Click);
			this.mnuOptionsSeparator1.Text = "-";
			this.mnuCNNOptions.Text = "CNN...";
			this.mnuCNNOptions.Click += new System.EventHandler(this.mnuCNNOptions_Click);
			this.mnuOptionsMSNBC.Text = "MSNBC...";
			this.mnuOptionsMSNBC.Click += new System.EventHandler(this.mnuOptionsMSNBC_Click);
			this.mnuOptionsJPost.Text = "Jerusalem Post...";
			this.mnuOptionsJPost.Click += new System.EventHandler(this.mnuOptionsJPost_Click);
			this.mnuDownloadOfflineNow.Text = "Download Offline Now";
			this.mnuDownloadOfflineNow.Click += new System.EventHandler(this.mnuDownloadOfflineNow_Click);
			this.mnuGoGetIt.Text = " Go Get It ";
			this.mnuGoGetIt.Click += new System.EventHandler(this.mnuGoGetIt_Click);
			this.mnuShow.MenuItems.Add(this.mnuShowCNN);
			this.mnuShow.MenuItems.Add(this.mnuShowMSNBC);
			this.mnuShow.MenuItems.Add(this.mnuShowJPost);
			this.mnuShow.MenuItems.Add(this.mnuShowWeather);
			this.mnuShow.Text = "Show";
			this.mnuShowCNN.Text = "CNN";
			this.mnuShowCNN.Click += new System.EventHandler(this.mnuShowCNN_Click);
			this.mnuShowMSNBC.Text = "MSNBC";
			this.mnuShowMSNBC.Click += new System.EventHandler(this.mnuShowMSNBC_Click);
			this.mnuShowJPost.Text = "Jerusalem Post";
			this.mnuShowJPost.Click += new System.EventHandler(this.mnuShowJPost_Click);
			this.mnuHelp.MenuItems.Add(this.mnuHelpHowToUse);
			this.mnuHelp.MenuItems.Add(this.mnuHelpAbout);
			this.mnuHelp.Text = "Help";
			this.mnuHelpHowToUse.Text = "How to use Snipper...";
			this.mnuHelpHowToUse.Click += new System.EventHandler(this.mnuHelpHowToUse_Click);
			this.mnuHelpAbout.Text = "About Snipper...";
			this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);
			this.picBackground.Image = ((System.Drawing.Image) resources.GetObject("picBackground.Image"));
			this.picBackground.Size = new System.Drawing.Size(240, 272);
			this.picBackground.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbarStatus.Location = new System.Drawing.Point(1, 252);
			this.pbarStatus.Size = new System.Drawing.Size(238, 16);
			this.pbarStatus.Visible = false;
			this.picJPost.Image = ((System.Drawing.Image) resources.GetObject("picJPost.Image"));
			this.picJPost.Location = new System.Drawing.Point(130, 226);
			this.picJPost.Size = new System.Drawing.Size(107, 24);
			this.picJPost.Visible = false;
			this.btnCancel.Location = new System.Drawing.Point(4, 226);
			this.btnCancel.Size = new System.Drawing.Size(72, 24);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Visible = false;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.picCNN.Image = ((System.Drawing.Image) resources.GetObject("picCNN.Image"));
			this.picCNN.Location = new System.Drawing.Point(152, 230);
			this.picCNN.Size = new System.Drawing.Size(85, 20);
			this.picCNN.Visible = false;
			this.picMSNBC.Image = ((System.Drawing.Image) resources.GetObject("picMSNBC.Image"));
			this.picMSNBC.Location = new System.Drawing.Point(185, 213);
			this.picMSNBC.Size = new System.Drawing.Size(52, 37);
			this.picMSNBC.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picMSNBC.Visible = false;
			this.mnuOptionsGetCNN.Text = "Get CNN";
			this.mnuOptionsGetCNN.Click += new System.EventHandler(this.mnuOptionsGetCNN_Click);
			this.mnuOptionsGetMSNBC.Text = "Get MSNBC";
			this.mnuOptionsGetMSNBC.Click += new System.EventHandler(this.mnuOptionsGetMSNBC_Click);
			this.mnuOptionsGetJPost.Text = "Get Jerusalem Post";
			this.mnuOptionsGetJPost.Click += new System.EventHandler(this.mnuOptionsGetJPost_Click);
			this.mnuOptionsSeparator2.Text = "-";
			this.mnuOptionsWeather.Text = "Weather...";
			this.mnuOptionsWeather.Click += new System.EventHandler(this.mnuOptionsWeather_Click);
			this.mnuOptionsGetWeather.Text = "Get Weather";
			this.mnuOptionsGetWeather.Click += new System.EventHandler(this.mnuOptionsGetWeather_Click);
			this.mnuOptionsSeparator4.Text = "-";
			this.mnuOptionsSeparator3.Text = "-";
			this.mnuShowWeather.Text = "Weather";
			this.mnuShowWeather.Click += new System.EventHandler(this.mnuShowWeather_Click);
			this.picWeather.Image = ((System.Drawing.Image) resources.GetObject("picWeather.Image"));
			this.picWeather.Location = new System.Drawing.Point(179, 208);
			this.picWeather.Size = new System.Drawing.Size(58, 42);
			this.picWeather.Visible = false;
			this.Controls.Add(this.picWeather);
			this.Controls.Add(this.picMSNBC);
			this.Controls.Add(this.picJPost);
			this.Controls.Add(this.picCNN);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.pbarStatus);
			this.Controls.Add(this.picBackground);
			this.Icon = ((System.Drawing.Icon) resources.GetObject("$this.Icon"));
			this.Menu = this.mnuHeadlines;
			this.Text = frmSnipper.MessageBoxTitle;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmSnipper_Closing);
			this.Load += new System.EventHandler(this.frmSnipper_Load);

		}
		#endregion

		private void mnuOptionsWebsites_Click(object sender, System.EventArgs e)
		{
			frmWebsites formWebsites = new frmWebsites();
			formWebsites.Show();
		} // mnuOptionsWebsites


		private void mnuOptionsExit_Click(object sender, System.EventArgs e)
		{
			// Setting this before Close is what lets frmSnipper_Closing accept the close instead
			// of cancelling it.
			manuallyClosing = true;
			this.Close();
		} // mnuOptionsExit


		/// <summary>
		/// Steps the shared bar by one per processed item and never past Maximum, so surplus events
		/// leave it full.
		/// </summary>
		private void OnDataProcessed()
		{
			processEventCount++;
			if( pbarStatus.Value < pbarStatus.Maximum )
			{
				pbarStatus.Value = pbarStatus.Value + 1;
			}
		} // OnDataProcessed


		/// <summary>
		/// Article events reuse the same bar. A starting call shows it full for half a second, then
		/// rescales it to maxArticles and resets it to zero. Later calls step it by one up to that
		/// limit; with maxArticles 25, the 26th step and beyond leave it at 25.
		/// </summary>
		private void OnArticleDownload(int maxArticles, bool starting)
		{
			if( starting )
			{
				pbarStatus.Value = pbarStatus.Maximum;
				Application.DoEvents();
				Thread.Sleep(500);
				pbarStatus.Maximum = maxArticles;
				pbarStatus.Value = 0;
				Application.DoEvents();
				return;
			}

			if( pbarStatus.Value < pbarStatus.Maximum )
			{
				pbarStatus.Value = pbarStatus.Value + 1;
			}
		} // OnArticleDownload


		/// <summary>
		/// Fills the bar, lets it repaint, holds it for half a second, then hides it with the given
		/// logo. Each provider step calls it from its finally block, so it also runs after cancels
		/// and errors.
		/// </summary>
		private void CompleteProgressBar(PictureBox picture)
		{
			pbarStatus.Value = pbarStatus.Maximum;
			Application.DoEvents();
			Thread.Sleep(500);
			picture.Visible = false;
			pbarStatus.Visible = false;
		} // CompleteProgressBar


		private void mnuGoGetIt_Click(object sender, System.EventArgs e)
		{
			this.silentDownload = false;
			DownloadNews();
		} // mnuGoGetIt_Click


		/// <summary>
		/// Runs one full pass over the selected sources in the order GetCNNFrontPage,
		/// GetMSNBCFrontPage, GetJPostFrontPage, GetWeather. It disables Go Get It and shows Cancel
		/// for the whole pass.
		/// </summary>
		private void DownloadNews()
		{
			try
			{
				Config config = new Config();
				this.cancel = false;
				mnuGoGetIt.Enabled = false;
				btnCancel.Visible = true;
				config.LoadConfigSettings();

				// With nothing selected the pass ends here with a message; the finally block still
				// re-enables the menu and hides Cancel.
				if( config.UseCNN == false &&
					config.UseMSNBC == false &&
					config.UseJPost == false &&
					config.DownloadWeather == false )
				{
					MessageBox.Show("No web sites have been selected. Select them from the options menu.", frmSnipper.MessageBoxTitle);
					return;
				} // if

				// Empty means no page yet. GetCNNFrontPage always overwrites it, but the later
				// steps fill it only while it is still empty, so the page opened is the first one
				// produced. With only UseMSNBC and DownloadWeather on, for example, the page from
				// GetMSNBCFrontPage is opened.
				string newsFile = "";
				
				if( config.UseCNN )
				{
					GetCNNFrontPage(ref newsFile);
				} // if

				// Each step resets cancel when it starts, so this check only sees a cancel pressed
				// during the step just run. Returning here skips the later sources and the
				// completion message.
				if( this.cancel )
				{
					return;
				} // if

				if( config.UseMSNBC )
				{
					GetMSNBCFrontPage(ref newsFile);
				} // if

				if( this.cancel )
				{
					return;
				} // if

				if( config.UseJPost )
				{
					GetJPostFrontPage(ref newsFile);
				} // if

				if( this.cancel )
				{
					return;
				} // if

				if( config.DownloadWeather )
				{
					GetWeather();
					if( this.cancel )
					{
						return;
					} // if
					
					if( newsFile.Length == 0 )
					{
						newsFile = Config.WeatherPageFile;
					} // if
				} // if

				// An interactive pass announces completion and opens the chosen page; a scheduled
				// pass skips all of this.
				if( this.silentDownload == false )
				{
					btnCancel.Visible = false;
					MessageBox.Show("News download completed. Make sure to refresh your browser.");
					SystemShell systemShell = new SystemShell();
					systemShell.Execute(newsFile);
				} // if
			}
			catch( Exception exc )
			{
				if( this.silentDownload == false )
				{
					MessageBox.Show(exc.Message, frmSnipper.MessageBoxTitle);
				} // if
				else
				{
					// A scheduled run passes the error on, so the failed pass is not stored as a download.
					throw;
				} // else
			}
			finally
			{
				// Runs on every exit, early returns included. It leaves the form ready for another
				// pass with article download off.
				mnuGoGetIt.Enabled = true;
				btnCancel.Visible = false;
				downloadArticles = false;
			}
		} // DownloadNews


		/// <summary>
		/// Downloads this provider's front page with the bar scaled to 160 steps. Both the
		/// provider's and ProcessHTML's events feed the shared bar, and the returned file replaces
		/// newsFile whatever it held.
		/// </summary>
		private void GetCNNFrontPage(ref string newsFile)
		{
			try
			{
				this.cancel = false;
				mnuGoGetIt.Enabled = false;
				btnCancel.Visible = true;
				picCNN.Visible = true;
				pbarStatus.Value = 0;
				pbarStatus.Maximum = 160;
				pbarStatus.Visible = true;
				// Lets the logo, bar and Cancel button paint before the blocking download starts.
				Application.DoEvents();

				Application.DoEvents();
				Application.DoEvents();

				newsProvider = new CNN();
				newsProvider.OnDataProcessed += new OnDataProcessedEvent(OnDataProcessed);
				newsProvider.OnArticleDownload += new OnArticleDownloadEvent(OnArticleDownload);

				ProcessHTML html = new ProcessHTML(ProcessHTML.NewsProviders.CNN);
				html.OnDataProcessed += new OnDataProcessedEvent(OnDataProcessed);

				// The provider gets downloadArticles as it stands, so articles are fetched only in
				// passes that set it.
				newsFile = newsProvider.GetFrontPage(html, downloadArticles);
				if( this.cancel )
				{
					return;
				} // if
			}
			catch
			{
				throw;
			}
			finally
			{
				CompleteProgressBar(picCNN);
				mnuGoGetIt.Enabled = true;
				btnCancel.Visible = false;
			}
		} // GetCNNFrontPage


		/// <summary>
		/// Same steps as GetCNNFrontPage with an 80-step bar. The result goes to a local and is
		/// copied to newsFile only if the step was not cancelled and no earlier step set a page.
		/// </summary>
		private void GetMSNBCFrontPage(ref string newsFile)
		{
			try
			{
				string msnbcFile = "";

				this.cancel = false;
				mnuGoGetIt.Enabled = false;
				btnCancel.Visible = true;
				picMSNBC.Visible = true;
				pbarStatus.Value = 0;
				pbarStatus.Maximum = 80;
				pbarStatus.Visible = true;
				Application.DoEvents();

				newsProvider = new MSNBC();
				newsProvider.OnDataProcessed += new OnDataProcessedEvent(OnDataProcessed);
				newsProvider.OnArticleDownload += new OnArticleDownloadEvent(OnArticleDownload);

				ProcessHTML html = new ProcessHTML(ProcessHTML.NewsProviders.MSNBC);
				html.OnDataProcessed += new OnDataProcessedEvent(OnDataProcessed);

				msnbcFile = newsProvider.GetFrontPage(html, downloadArticles);

				if( this.cancel )
				{
					return;
				} // if
			
				if( newsFile.Length == 0 )
				{
					newsFile = msnbcFile;
				} // if
			}
			catch
			{
				throw;
			}
			finally
			{
				CompleteProgressBar(picMSNBC);
				mnuGoGetIt.Enabled = true;
				btnCancel.Visible = false;
			}
		} // GetMSNBCFrontPage


		/// <summary>
		/// Same steps as GetMSNBCFrontPage with a 60-step bar; newsFile is filled only while it is
		/// still empty.
		/// </summary>
		private void GetJPostFrontPage(ref string newsFile)
		{
			try
			{
				string musalahFile = "";

				this.cancel = false;
				mnuGoGetIt.Enabled = false;
				btnCancel.Visible = true;
				picJPost.Visible = true;
				pbarStatus.Value = 0;
				pbarStatus.Maximum = 60;
				pbarStatus.Visible = true;
				Application.DoEvents();
				Application.DoEvents();
				Application.DoEvents();

				newsProvider = new JPost();
				newsProvider.OnDataProcessed += new OnDataProcessedEvent(OnDataProcessed);
				newsProvider.OnArticleDownload += new OnArticleDownloadEvent(OnArticleDownload);

				ProcessHTML html = new ProcessHTML(ProcessHTML.NewsProviders.JPost);
				html.OnDataProcessed += new OnDataProcessedEvent(OnDataProcessed);

				musalahFile = newsProvider.GetFrontPage(html, downloadArticles);

				if( this.cancel )
				{
					return;
				} // if
			
				if( newsFile.Length == 0 )
				{
					newsFile = musalahFile;
				} // if

			}
			catch
			{
				throw;
			}
			finally
			{
				CompleteProgressBar(picJPost);
				mnuGoGetIt.Enabled = true;
				btnCancel.Visible = false;
			}
		} // GetJPostFrontPage


		private void mnuHelpAbout_Click(object sender, System.EventArgs e)
		{
			frmAbout formAbout = new frmAbout();
			formAbout.ShowDialog();
		} // mnuHelpAbout_Click


		private void mnuHelpHowToUse_Click(object sender, System.EventArgs e)
		{
			// Help is the Snipper.htm page in the application directory, opened through the system
			// shell.
			string				file = System.IO.Path.Combine(Config.ApplicationDirectory, "Snipper.htm");
			SystemShell			systemShell = new SystemShell();
			systemShell.Execute(file);
		} // mnuHelpHowToUse_Click


		/// <summary>
		/// Loads settings and runs Config.InitializeSystem. It then starts the HTTP server and runs
		/// its HttpServerThread loop on a new thread. Any failure shows one generic warning and
		/// leaves the form open; if the failure came before the thread started, no server thread
		/// exists.
		/// </summary>
		private void frmSnipper_Load(object sender, System.EventArgs e)
		{
			
			try
			{
				Config config = new Config();
				config.LoadConfigSettings();
				Config.InitializeSystem();

				httpServer = new HttpServer();
				httpServer.StartHttpServer();
				threadHttpServer = new System.Threading.Thread(new ThreadStart(httpServer.HttpServerThread));
				threadHttpServer.Start();
			}
			catch(Exception exc)
			{
				string excep = exc.Message;

				MessageBox.Show("There was a problem loading Snipper.", frmSnipper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
		} // event that happens when the form loads.


		private void frmSnipper_Closing(object sender, CancelEventArgs e)
		{
			// This is set before the check, so even a cancelled close makes the offline loop stop
			// at its next check.
			terminateDownloadThread = true;
			
			// Any close not started from Exit is cancelled, and the form stays open.
			if( this.manuallyClosing == false )
			{
				e.Cancel = true;
				return;
			} // if

			if( this.threadHttpServer != null )
			{
				try
				{
					// Stops the server loop. Errors are ignored so that they cannot hold up the
					// close.
					httpServer.TerminateThread();
				}
				catch
				{
				}
			}
		} // Event that happens when the form is closing.


		private void mnuCNNOptions_Click(object sender, System.EventArgs e)
		{
			frmCNNOptions formCNNOptions = new frmCNNOptions();
			formCNNOptions.ShowDialog();
		} // mnuCNNOptions_Click


		private void mnuOptionsJPost_Click(object sender, System.EventArgs e)
		{
			frmJPostOptions formJPostOptions = new frmJPostOptions();
			formJPostOptions.ShowDialog();
		} // mnuOptionsJPost_Click


		/// <summary>
		/// Runs a full interactive pass with article download on. DownloadNews shows its own errors
		/// for non-silent passes; the finally block turns article download off again.
		/// </summary>
		private void mnuDownloadOfflineNow_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.silentDownload = false;
				downloadArticles = true;
				DownloadNews();
			}
			catch( Exception exc )
			{
				string excep = exc.Message;
			}
			finally
			{
				downloadArticles = false;
			}
		} // mnuDownloadOfflineNow_Click


		private void mnuOptionsOffline_Click(object sender, System.EventArgs e)
		{
			frmOfflineOptions		formOfflineOptions = new frmOfflineOptions();
			formOfflineOptions.ShowDialog();

			Config					config = new Config();
			config.LoadConfigSettings();
			if( config.DownloadOffline )
			{
				if( this.threadOfflineDownloading == null )
				{
					StartThreadForOfflineDownloading();
				}
			}
			else
			{
				if( this.threadOfflineDownloading != null )
				{
					this.terminateDownloadThread = true;
					Application.DoEvents();
					threadOfflineDownloading = null;
				}
			}
		} // mnuOptionsOffline_Click


		/// <summary>
		/// Sets the flag DownloadNews checks between steps and asks the current provider to stop
		/// its own work.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			cancel = true;
			if( newsProvider != null )
			{
				newsProvider.Cancel();
			}
		} // btnCancel_Click


		private void StartThreadForOfflineDownloading()
		{
			// Clearing the flag first means a stop request left over from an earlier thread does
			// not end the new one at once.
			this.terminateDownloadThread = false;
			threadOfflineDownloading = new System.Threading.Thread(new ThreadStart(this.ThreadOfflineTimer));
			threadOfflineDownloading.Start();
		} // StartThreadForOfflineDownloading


		/// <summary>
		/// Waits the given number of seconds in 100 ms sleeps, pumping messages, and returns early
		/// once terminateDownloadThread is set. Elapsed time is measured before each sleep, so the
		/// wait can run one step past the limit.
		/// </summary>
		private void WaitSomeSeconds(int seconds)
		{
			DateTime	time = DateTime.Now;
			TimeSpan	span;

			do
			{
				span = DateTime.Now - time;
				Application.DoEvents();
				Thread.Sleep(100);
				if( terminateDownloadThread )
				{
					return;
				} // if
			}while( span.TotalSeconds < seconds );
		} // WaitSomeSeconds


		/// <summary>
		/// Scheduler loop. Each round reloads the settings and decides whether a download is due.
		/// If so, it runs a silent pass with articles and records the time; either way it then
		/// waits 60 seconds. An error in a round, including one rethrown by DownloadNews, skips
		/// recording the time and retries after another minute.
		/// </summary>
		private void ThreadOfflineTimer()
		{
			Config		config = new Config();
			try
			{
				while( true )
				{
					try
					{
						if( terminateDownloadThread )
						{
							break;
						}

						config.LoadConfigSettings();
						bool					download = false;
						TimeSpan				span;

						// Once-a-day mode wins when both schedule options are set; if neither is
						// set, the interval rule below applies.
						if( config.DownloadOnceADay || config.DownloadTwiceADay )
						{
							if( config.DownloadOnceADay )
							{
								// Once a day: due when today's first download time has passed and
								// the last download was on an earlier date. For example, with a
								// first time of 07:00, now 09:30 and the last download yesterday,
								// a download runs.
								if( DateTime.Now.TimeOfDay.TotalHours >= config.TimeForFirstDownload.TimeOfDay.TotalHours )
								{
									if( config.TimeLastDownloaded.Date != DateTime.Now.Date )
									{
										download = true;
									}
								}
							}
							else
							{
								// First window of two: due from the first time up to the second
								// time if nothing has been downloaded today.
								if( DateTime.Now.TimeOfDay.TotalHours >= config.TimeForFirstDownload.TimeOfDay.TotalHours )
								{
									if( DateTime.Now.TimeOfDay.TotalHours < config.TimeForSecondDownload.TimeOfDay.TotalHours )
									{
										if( config.TimeLastDownloaded.Date != DateTime.Now.Date )
										{
											download = true;
										}
									}
								}

								// Second window, until midnight. Due if the last download was on
								// an earlier date, or was today at or after the first time but
								// before the second. With times 07:00 and 18:00, a last download
								// today at 08:15 and now 18:05 gives a download; a last download
								// today at 18:02 does not.
								if( DateTime.Now.TimeOfDay.TotalHours >= config.TimeForSecondDownload.TimeOfDay.TotalHours )
								{
									if( DateTime.Now.TimeOfDay.TotalHours < 24 )
									{
										if( config.TimeLastDownloaded.Date != DateTime.Now.Date || config.TimeLastDownloaded.TimeOfDay.TotalHours >= config.TimeForFirstDownload.TimeOfDay.TotalHours )
										{
											if( config.TimeLastDownloaded.Date != DateTime.Now.Date || config.TimeLastDownloaded.TimeOfDay.TotalHours < config.TimeForSecondDownload.TimeOfDay.TotalHours )
											{
												download = true;
											}
										}
									}
								}
							}
						}
						else
						{
							// Interval mode: due once the hours since the last download reach
							// TimeIntervalForDownload. With an interval of 4, a last download at
							// 08:00 and now 12:30, the span is 4.5 hours and a download runs.
							span = DateTime.Now - config.TimeLastDownloaded;
							if( span.TotalHours >= config.TimeIntervalForDownload )
							{
								download = true;
							}
						}

						if( download )
						{
							silentDownload = true;
							downloadArticles = true;
							DownloadNews();
							// Reloads before stamping the time, so the values written back are the
							// ones current after the download rather than the copy read before it.
							config.LoadConfigSettings();
							config.TimeLastDownloaded = DateTime.Now;
							config.SaveConfig();
						}

						WaitSomeSeconds(60);
					}
					catch(Exception exc)
					{
						string excep = exc.Message;
						WaitSomeSeconds(60);
					}
				}
			}
			catch(Exception exc)
			{
				string excep = exc.Message;
			}
		} // ThreadOfflineTimer


		/// <summary>
		/// Opens the stored page through the system shell; any error is ignored.
		/// </summary>
		private void mnuShowCNN_Click(object sender, System.EventArgs e)
		{
			try
			{
				SystemShell systemShell = new SystemShell();
				systemShell.Execute(Config.CNNFrontPageFile);
			}
			catch(Exception exc)
			{
				string excep = exc.Message;
			}
		} // mnuShowCNN_Click


		private void mnuShowJPost_Click(object sender, System.EventArgs e)
		{
			try
			{
				SystemShell systemShell = new SystemShell();
				systemShell.Execute(Config.JPostFrontPageFile);
			}
			catch(Exception exc)
			{
				string excep = exc.Message;
			}
		} // mnuShowJPost_Click


		private void mnuShowMSNBC_Click(object sender, System.EventArgs e)
		{
			try
			{
				SystemShell systemShell = new SystemShell();
				systemShell.Execute(Config.MSNBCFrontPageFile);
			}
			catch(Exception exc)
			{
				string excep = exc.Message;
			}		
		} // mnuShowMSNBC_Click


		private void mnuOptionsMSNBC_Click(object sender, System.EventArgs e)
		{
			frmMSNBCOptions		formMSNBCOptions = new frmMSNBCOptions();
			formMSNBCOptions.ShowDialog();
		} // mnuOptionsMSNBC_Click


		/// <summary>
		/// Downloads one provider with downloadArticles as it stands, which is false outside
		/// offline passes, and prompts to refresh. It then opens the stored page by calling the
		/// Show handler directly; that handler does not use its null arguments.
		/// </summary>
		private void mnuOptionsGetCNN_Click(object sender, System.EventArgs e)
		{
			try
			{
				string		newsFile = "";

				silentDownload = false;
				GetCNNFrontPage(ref newsFile);
				PromptToRefreshBrowser();
				mnuShowCNN_Click(null, null);
			}
			catch(Exception exc)
			{
				MessageBox.Show(exc.Message, MessageBoxTitle);
			}
		} // mnuOptionsGetCNN_Click


		private void mnuOptionsGetMSNBC_Click(object sender, System.EventArgs e)
		{
			try
			{
				string		newsFile = "";

				silentDownload = false;
				GetMSNBCFrontPage(ref newsFile);
				PromptToRefreshBrowser();
				mnuShowMSNBC_Click(null, null);
			}
			catch(Exception exc)
			{
				MessageBox.Show(exc.Message, MessageBoxTitle);
			}
		} // mnuOptionsGetMSNBC_Click


		private void mnuOptionsGetJPost_Click(object sender, System.EventArgs e)
		{
			try
			{
				string		newsFile = "";

				silentDownload = false;
				GetJPostFrontPage(ref newsFile);
				PromptToRefreshBrowser();
				mnuShowJPost_Click(null, null);
			}
			catch(Exception exc)
			{
				MessageBox.Show(exc.Message, MessageBoxTitle);
			}		
		} // mnuOptionsGetJPost_Click


		private void mnuOptionsWeather_Click(object sender, System.EventArgs e)
		{
			// Warns because the options dialog loads its city list slowly. Cancel skips the
			// dialog, and DoEvents lets the message box clear before that load starts.
			if( MessageBox.Show("It will take several seconds to load the cities.", MessageBoxTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Cancel )
			{
				return;
			} // if

			Application.DoEvents();

			frmWeatherOptions	formOptions = new frmWeatherOptions();
			formOptions.ShowDialog();
		} // mnuOptionsWeather_Click


		private void mnuOptionsGetWeather_Click(object sender, System.EventArgs e)
		{
			try
			{
				silentDownload = false;
				// Builds the weather page, prompts to refresh, then opens the written file; any
				// error is shown in a message box.
				GetWeather();
				PromptToRefreshBrowser();

				SystemShell systemShell = new SystemShell();
				systemShell.Execute(Config.WeatherPageFile);
			}
			catch(Exception exc)
			{
				MessageBox.Show(exc.Message, MessageBoxTitle);
			}
		} // mnuOptionsGetWeather_Click


		private void PromptToRefreshBrowser()
		{
			MessageBox.Show("Make sure to refresh your browser.", MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
		} // PromptToRefreshBrowser



		private void mnuShowWeather_Click(object sender, System.EventArgs e)
		{
			try
			{
				SystemShell systemShell = new SystemShell();
				systemShell.Execute(Config.WeatherPageFile);
			}
			catch(Exception exc)
			{
				string excep = exc.Message;
			}
		} // mnuShowWeather_Click


		/// <summary>
		/// Builds the weather page. It fetches the forecast page for config.CNNWeatherCode and
		/// fills placeholders in an embedded HTML template with text cut from that page by
		/// position. It then writes the result to Config.WeatherPageFile and copies the supporting
		/// files beside it. Every extraction depends on the page layout, so a missing marker
		/// throws; the finally block still hides the logo and bar.
		/// </summary>
		private void GetWeather()
		{
			try
			{
				picWeather.Visible = true;
				pbarStatus.Visible = true;
				pbarStatus.Value = 0;
				// 17 steps: one for settings, one for the date, nine for current-condition fields
				// and five for forecast days make 16, and the final fill to Maximum makes 17.
				pbarStatus.Maximum = 17;
				Application.DoEvents();

				Config config = new Config();
				config.LoadConfigSettings();
				pbarStatus.Value += 1;

				string url = @"http://weather.cnn.com/weather/forecast.jsp?locCode=" + config.CNNWeatherCode;
				Web web = new Web();

				string html, srcFile;
				web.GetURLContent(url, out html, out srcFile);

				System.Reflection.Assembly	assembly = System.Reflection.Assembly.GetExecutingAssembly();
				// Reads the whole embedded template with one Read of stream.Length bytes and
				// decodes it with code page 1252, the same encoding used when writing the page.
				System.IO.Stream stream = assembly.GetManifestResourceStream("Snipper.SnipperWeatherTemplate.htm");
				byte[]							bytes = new byte[stream.Length];
				stream.Read(bytes, 0, bytes.Length);
				stream.Close();
				string							template = System.Text.Encoding.GetEncoding(1252).GetString(bytes, 0, bytes.Length);

				template = template.Replace("{Date}", DateTime.Now.ToString("MMM dd, yyyy h:mm "));
				pbarStatus.Value += 1;

				// The location is the title text after its second dash, skipping the dash and one
				// more character, up to the next tag. A title "A - B - Springfield", for example,
				// gives "Springfield".
				int i = html.IndexOf("<title>");
				i = html.IndexOf("-", i) + 1;
				i = html.IndexOf("-", i) + 2;
				int j = html.IndexOf("<", i);
				string location = html.Substring(i, j - i);
				template = template.Replace("{Location}", location);
				pbarStatus.Value += 1;

				// Each temperature is the text between the nearest ">" before the first Fahrenheit
				// or Celsius entity and the next "<". tempF is kept to locate the
				// current-conditions picture later.
				int tempF = html.IndexOf("&deg;F");
				i = html.LastIndexOf(">", tempF) + 1;
				j = html.IndexOf("<", i);
				string currentTempF = html.Substring(i, j - i);
				template = template.Replace("{CurrentTempF}", currentTempF);
				pbarStatus.Value += 1;

				int tempC = html.IndexOf("&deg;C");
				i = html.LastIndexOf(">", tempC) + 1;
				j = html.IndexOf("<", i);
				string currentTempC = html.Substring(i, j - i);
				template = template.Replace("{CurrentTempC}", currentTempC);
				pbarStatus.Value += 1;

				// The next six fields are the texts of consecutive <b> elements after the Celsius
				// marker, in the order conditions, humidity, wind, sunrise, sunset and pressure.
				// Each search starts one past the previous match.
				int k = html.IndexOf("<b>", tempC) + 3;
				j = html.IndexOf("<", k);
				string conditions = html.Substring(k, j - k);
				template = template.Replace("{Conditions}", conditions);
				pbarStatus.Value += 1;

				int l = html.IndexOf("<b>", k + 1) + 3;
				j = html.IndexOf("<", l);
				string humidity = html.Substring(l, j - l);
				template = template.Replace("{Humidity}", humidity);
				pbarStatus.Value += 1;

				int m = html.IndexOf("<b>", l + 1) + 3;
				j = html.IndexOf("<", m);
				string wind = html.Substring(m, j - m);
				template = template.Replace("{Wind}", wind);
				pbarStatus.Value += 1;

				int n = html.IndexOf("<b>", m + 1) + 3;
				j = html.IndexOf("<", n);
				string sunrise = html.Substring(n, j - n);
				template = template.Replace("{Sunrise}", sunrise);
				pbarStatus.Value += 1;

				int o = html.IndexOf("<b>", n + 1) + 3;
				j = html.IndexOf("<", o);
				string sunset = html.Substring(o, j - o);
				template = template.Replace("{Sunset}", sunset);
				pbarStatus.Value += 1;

				int p = html.IndexOf("<b>", o + 1) + 3;
				j = html.IndexOf("<", p);
				string baro = html.Substring(p, j - p);
				template = template.Replace("{BarometricPressure}", baro);
				pbarStatus.Value += 1;

				// Forecast days are read in sequence from the "5 DAY FORECAST" heading. Each
				// GetForecastWeather call returns lastPos, which both locates that day's image and
				// starts the next day's search.
				int q = html.IndexOf("5 DAY FORECAST");
				string day1;
				string dayTempHiF;
				string dayTempHiC;
				string dayTempLowF;
				string dayTempLowC;
				int lastPos;

				GetForecastWeather(html, q, out day1, out dayTempHiF, out dayTempHiC, out dayTempLowF, out dayTempLowC, out lastPos);

				template = template.Replace("{Day1}", day1);
				template = template.Replace("{Day1TempHiF}", dayTempHiF);
				template = template.Replace("{Day1TempHiC}", dayTempHiC);
				template = template.Replace("{Day1TempLowF}", dayTempLowF);
				template = template.Replace("{Day1TempLowC}", dayTempLowC);

				string forecastImage = GetForecastImage(html, lastPos);
				template = template.Replace("{Day1Picture}", forecastImage);
				pbarStatus.Value += 1;

				string day2;
				GetForecastWeather(html, lastPos, out day2, out dayTempHiF, out dayTempHiC, out dayTempLowF, out dayTempLowC, out lastPos);

				template = template.Replace("{Day2}", day2);
				template = template.Replace("{Day2TempHiF}", dayTempHiF);
				template = template.Replace("{Day2TempHiC}", dayTempHiC);
				template = template.Replace("{Day2TempLowF}", dayTempLowF);
				template = template.Replace("{Day2TempLowC}", dayTempLowC);

				forecastImage = GetForecastImage(html, lastPos);
				template = template.Replace("{Day2Picture}", forecastImage);
				pbarStatus.Value += 1;

				string day3;
				GetForecastWeather(html, lastPos, out day3, out dayTempHiF, out dayTempHiC, out dayTempLowF, out dayTempLowC, out lastPos);

				template = template.Replace("{Day3}", day3);
				template = template.Replace("{Day3TempHiF}", dayTempHiF);
				template = template.Replace("{Day3TempHiC}", dayTempHiC);
				template = template.Replace("{Day3TempLowF}", dayTempLowF);
				template = template.Replace("{Day3TempLowC}", dayTempLowC);

				forecastImage = GetForecastImage(html, lastPos);
				template = template.Replace("{Day3Picture}", forecastImage);
				pbarStatus.Value += 1;

				string day4;
				GetForecastWeather(html, lastPos, out day4, out dayTempHiF, out dayTempHiC, out dayTempLowF, out dayTempLowC, out lastPos);

				template = template.Replace("{Day4}", day4);
				template = template.Replace("{Day4TempHiF}", dayTempHiF);
				template = template.Replace("{Day4TempHiC}", dayTempHiC);
				template = template.Replace("{Day4TempLowF}", dayTempLowF);
				template = template.Replace("{Day4TempLowC}", dayTempLowC);

				forecastImage = GetForecastImage(html, lastPos);
				template = template.Replace("{Day4Picture}", forecastImage);
				pbarStatus.Value += 1;

				string day5;
				GetForecastWeather(html, lastPos, out day5, out dayTempHiF, out dayTempHiC, out dayTempLowF, out dayTempLowC, out lastPos);

				template = template.Replace("{Day5}", day5);
				template = template.Replace("{Day5TempHiF}", dayTempHiF);
				template = template.Replace("{Day5TempHiC}", dayTempHiC);
				template = template.Replace("{Day5TempLowF}", dayTempLowF);
				template = template.Replace("{Day5TempLowC}", dayTempLowC);

				forecastImage = GetForecastImage(html, lastPos);
				template = template.Replace("{Day5Picture}", forecastImage);
				pbarStatus.Value += 1;

				// The current-conditions picture is the first image after the Fahrenheit reading,
				// with ".big" inserted before its extension; "sunny.gif" becomes "sunny.big.gif".
				forecastImage = GetForecastImage(html, tempF);
				forecastImage = System.IO.Path.GetFileNameWithoutExtension(forecastImage) + ".big" + System.IO.Path.GetExtension(forecastImage);
				template = template.Replace("{CurrentWeatherPicture}", forecastImage);

				template = template.Replace("{SnipperVersion}", Config.SnipperVersion);
				string year = DateTime.Now.Year.ToString();
				template = template.Replace("{Year}", year);

				System.IO.Directory.CreateDirectory(Config.WeatherDirectory);

				// Overwrites any previous page, using code page 1252 to match the template's
				// decoding.
				System.IO.StreamWriter writer = new System.IO.StreamWriter(Config.WeatherPageFile, false, System.Text.Encoding.GetEncoding(1252));
				writer.Write(template);
				writer.Close();

				ProcessHTML pro = new ProcessHTML();
				pro.CopySupportingFiles(Config.WeatherSourceDirectory, Config.WeatherDirectory);

				// Shows a full bar briefly, then resets it to zero before the finally block hides
				// it.
				pbarStatus.Value = pbarStatus.Maximum;
				System.Threading.Thread.Sleep(300);
				pbarStatus.Value = 0;
			}
			catch
			{
				throw;
			}
			finally
			{
				picWeather.Visible = false;
				pbarStatus.Visible = false;
			}
		} // GetWeather


		/// <summary>
		/// Returns just the file name of the first src attribute at or after startPos. The value
		/// starts five characters after "src=" to skip the opening quote, ends at the closing
		/// quote, and keeps only the part after the last slash, so "img/w/rain.gif" gives
		/// "rain.gif". Any exception yields an empty string.
		/// </summary>
		private string GetForecastImage(string html, int startPos)
		{
			try
			{
				int		i = html.IndexOf("src=", startPos) + 5;
				int		j = html.IndexOf("\"", i);
				string	forecastImage = html.Substring(i, j - i);
				int		k = forecastImage.LastIndexOf("/") + 1;
				string	fileName = forecastImage.Substring(k);
				return fileName;
			}
			catch(Exception exc)
			{
				string excep = exc.Message;
				return "";
			}
		} // GetForecastImage


		/// <summary>
		/// Reads one forecast day from startPos. The day name is the first &lt;b&gt; text, and the
		/// Fahrenheit high and low are the next &lt;b&gt; texts. Each Celsius value is the text
		/// right after the tag that follows its Fahrenheit value. lastPos ends at the "&lt;" after
		/// the low Celsius text.
		/// </summary>
		private void GetForecastWeather(string html, int startPos, out string dayName, 
			out string hiTempF, out string hiTempC, out string lowTempF, out string lowTempC, 
			out int lastPos)
		{
			// Out parameters must be assigned before any return, so all outputs start empty and
			// lastPos starts at zero.
			dayName = "";
			hiTempF = "";
			hiTempC = "";
			lowTempF = "";
			lowTempC = "";
			lastPos = 0;

			try
			{
				int		i = html.IndexOf("<b>", startPos) + 3;
				int		j;
				int		k = html.IndexOf("<", i);
			
				dayName = html.Substring(i, k - i);

				j = html.IndexOf("<b>", i) + 3;
				k = html.IndexOf("<", j);
				hiTempF = html.Substring(j, k - j);

				i = html.IndexOf(">", j) + 1;
				k = html.IndexOf("<", i);
				hiTempC = html.Substring(i, k - i);

				j = html.IndexOf("<b>", i) + 3;
				k = html.IndexOf("<", j);
				lowTempF = html.Substring(j, k - j);

				i = html.IndexOf(">", j) + 1;
				k = html.IndexOf("<", i);
				lowTempC = html.Substring(i, k - i);

				lastPos = k;
			}
			catch
			{
				throw;
			}
		} // GetForecastWeather
	} // class
} // namespace
