/*
 * Shows a two-tab options dialog for the CNN feed. On Load it reads the news settings from Config
 * into checkboxes, and when OK is chosen SaveSettings writes them back. The Website tab holds the
 * fetch switch, the main picture box and a cache delete button, and the Offline tab holds one box
 * per section. Load and SaveSettings each create and load their own Config, so no Config instance
 * is kept between them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace Snipper
{
	/// <summary>
	/// Options dialog for the news site: whether news is fetched while syncing, whether the main
	/// picture comes with it, and which sections are kept for offline reading.
	/// </summary>
	public class frmCNNOptions : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl tabOptions;
		private System.Windows.Forms.TabPage tabWebsite;
		/// <summary>
		/// Its checked state decides whether chkDownloadMainPicture is enabled. The designer starts
		/// it checked, which decides whether Load's assignment raises a state change.
		/// </summary>
		private System.Windows.Forms.CheckBox chkGetNewsWhenDownloading;
		private System.Windows.Forms.PictureBox picNewsWebsiteLogo;
		private System.Windows.Forms.TabPage tabOffline;
		/// <summary>
		/// Each section box from here to chkDownloadUS, plus chkDownloadTopNews, maps to one
		/// DownloadCNN...News property. Load reads it and SaveSettings writes it. A new section
		/// needs a field, a box added to tabOffline, and a line in each of those two methods.
		/// </summary>
		private System.Windows.Forms.CheckBox chkDownloadBusiness;
		private System.Windows.Forms.CheckBox chkDownloadSports;
		private System.Windows.Forms.CheckBox chkDownloadEducation;
		private System.Windows.Forms.CheckBox chkDownloadTravel;
		private System.Windows.Forms.CheckBox chkDownloadScience;
		private System.Windows.Forms.CheckBox chkDownloadHealth;
		private System.Windows.Forms.CheckBox chkDownloadLaw;
		private System.Windows.Forms.CheckBox chkDownloadPolitics;
		private System.Windows.Forms.CheckBox chkDownloadEntertainment;
		private System.Windows.Forms.CheckBox chkDownloadTechnology;
		private System.Windows.Forms.CheckBox chkDownloadWorld;
		private System.Windows.Forms.CheckBox chkDownloadUS;
		private System.Windows.Forms.Label lblDownloadArticles;
		private System.Windows.Forms.MainMenu mnuMain;
		/// <summary>
		/// Turned off when Load fails, so this menu item cannot save values the form did not load.
		/// </summary>
		private System.Windows.Forms.MenuItem mnuOK;
		private System.Windows.Forms.MenuItem mnuCancel;
		private System.Windows.Forms.CheckBox chkDownloadTopNews;
		private System.Windows.Forms.Button btnDeleteCache;
		private System.Windows.Forms.CheckBox chkDownloadMainPicture;

		/// <summary>
		/// Only builds the controls and wires the handlers. The stored values are filled in later
		/// by the Load handler.
		/// </summary>
		public frmCNNOptions()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		} //Constructor

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmCNNOptions));
			tabOptions = new System.Windows.Forms.TabControl();
			tabWebsite = new System.Windows.Forms.TabPage();
			btnDeleteCache = new System.Windows.Forms.Button();
			chkDownloadMainPicture = new System.Windows.Forms.CheckBox();
			chkGetNewsWhenDownloading = new System.Windows.Forms.CheckBox();
			picNewsWebsiteLogo = new System.Windows.Forms.PictureBox();
			tabOffline = new System.Windows.Forms.TabPage();
			chkDownloadBusiness = new System.Windows.Forms.CheckBox();
			chkDownloadSports = new System.Windows.Forms.CheckBox();
			chkDownloadEducation = new System.Windows.Forms.CheckBox();
			chkDownloadTravel = new System.Windows.Forms.CheckBox();
			chkDownloadScience = new System.Windows.Forms.CheckBox();
			chkDownloadHealth = new System.Windows.Forms.CheckBox();
			chkDownloadLaw = new System.Windows.Forms.CheckBox();
			chkDownloadPolitics = new System.Windows.Forms.CheckBox();
			chkDownloadEntertainment = new System.Windows.Forms.CheckBox();
			chkDownloadTechnology = new System.Windows.Forms.CheckBox();
			chkDownloadWorld = new System.Windows.Forms.CheckBox();
			chkDownloadUS = new System.Windows.Forms.CheckBox();
			lblDownloadArticles = new System.Windows.Forms.Label();
			chkDownloadTopNews = new System.Windows.Forms.CheckBox();
			mnuMain = new System.Windows.Forms.MainMenu();
			mnuOK = new System.Windows.Forms.MenuItem();
			mnuCancel = new System.Windows.Forms.MenuItem();
			//
			// tabOptions
			//
			tabOptions.Controls.Add(tabWebsite);
			tabOptions.Controls.Add(tabOffline);
			tabOptions.SelectedIndex = 0;
			tabOptions.Size = new System.Drawing.Size(240, 268);
			//
			// tabWebsite
			//
			tabWebsite.Controls.Add(btnDeleteCache);
			tabWebsite.Controls.Add(chkDownloadMainPicture);
			tabWebsite.Controls.Add(chkGetNewsWhenDownloading);
			tabWebsite.Controls.Add(picNewsWebsiteLogo);
			tabWebsite.Location = new System.Drawing.Point(4, 4);
			tabWebsite.Size = new System.Drawing.Size(232, 242);
			tabWebsite.Text = "Website";
			//
			// btnDeleteCache
			//
			btnDeleteCache.Location = new System.Drawing.Point(64, 104);
			btnDeleteCache.Size = new System.Drawing.Size(104, 32);
			btnDeleteCache.Text = "Delete Cache";
			btnDeleteCache.Click += new System.EventHandler(btnDeleteCache_Click);
			//
			// chkDownloadMainPicture
			//
			chkDownloadMainPicture.Location = new System.Drawing.Point(16, 64);
			chkDownloadMainPicture.Size = new System.Drawing.Size(184, 16);
			chkDownloadMainPicture.Text = "Download main picture";
			//
			// chkGetNewsWhenDownloading
			//
			chkGetNewsWhenDownloading.Checked = true;
			chkGetNewsWhenDownloading.CheckState = System.Windows.Forms.CheckState.Checked;
			chkGetNewsWhenDownloading.Location = new System.Drawing.Point(16, 40);
			chkGetNewsWhenDownloading.Size = new System.Drawing.Size(200, 16);
			chkGetNewsWhenDownloading.Text = "Get news when downloading";
			chkGetNewsWhenDownloading.CheckStateChanged += new System.EventHandler(chkGetNewsWhenDownloading_CheckStateChanged);
			//
			// picNewsWebsiteLogo
			//
			picNewsWebsiteLogo.Image = ((System.Drawing.Image)(resources.GetObject("picNewsWebsiteLogo.Image")));
			picNewsWebsiteLogo.Location = new System.Drawing.Point(16, 8);
			picNewsWebsiteLogo.Size = new System.Drawing.Size(88, 24);
			//
			// tabOffline
			//
			tabOffline.Controls.Add(chkDownloadBusiness);
			tabOffline.Controls.Add(chkDownloadSports);
			tabOffline.Controls.Add(chkDownloadEducation);
			tabOffline.Controls.Add(chkDownloadTravel);
			tabOffline.Controls.Add(chkDownloadScience);
			tabOffline.Controls.Add(chkDownloadHealth);
			tabOffline.Controls.Add(chkDownloadLaw);
			tabOffline.Controls.Add(chkDownloadPolitics);
			tabOffline.Controls.Add(chkDownloadEntertainment);
			tabOffline.Controls.Add(chkDownloadTechnology);
			tabOffline.Controls.Add(chkDownloadWorld);
			tabOffline.Controls.Add(chkDownloadUS);
			tabOffline.Controls.Add(lblDownloadArticles);
			tabOffline.Controls.Add(chkDownloadTopNews);
			tabOffline.Location = new System.Drawing.Point(4, 4);
			tabOffline.Size = new System.Drawing.Size(232, 242);
			tabOffline.Text = "Offline";
			//
			// chkDownloadBusiness
			//
			chkDownloadBusiness.Location = new System.Drawing.Point(136, 160);
			chkDownloadBusiness.Size = new System.Drawing.Size(72, 16);
			chkDownloadBusiness.Text = "Business";
			//
			// chkDownloadSports
			//
			chkDownloadSports.Location = new System.Drawing.Point(136, 136);
			chkDownloadSports.Size = new System.Drawing.Size(64, 16);
			chkDownloadSports.Text = "Sports";
			//
			// chkDownloadEducation
			//
			chkDownloadEducation.Location = new System.Drawing.Point(136, 112);
			chkDownloadEducation.Size = new System.Drawing.Size(80, 16);
			chkDownloadEducation.Text = "Education";
			//
			// chkDownloadTravel
			//
			chkDownloadTravel.Location = new System.Drawing.Point(136, 88);
			chkDownloadTravel.Size = new System.Drawing.Size(64, 16);
			chkDownloadTravel.Text = "Travel";
			//
			// chkDownloadScience
			//
			chkDownloadScience.Location = new System.Drawing.Point(16, 184);
			chkDownloadScience.Size = new System.Drawing.Size(112, 16);
			chkDownloadScience.Text = "Space && Science";
			//
			// chkDownloadHealth
			//
			chkDownloadHealth.Location = new System.Drawing.Point(136, 64);
			chkDownloadHealth.Size = new System.Drawing.Size(64, 16);
			chkDownloadHealth.Text = "Health";
			//
			// chkDownloadLaw
			//
			chkDownloadLaw.Location = new System.Drawing.Point(136, 40);
			chkDownloadLaw.Size = new System.Drawing.Size(64, 16);
			chkDownloadLaw.Text = "Law";
			//
			// chkDownloadPolitics
			//
			chkDownloadPolitics.Location = new System.Drawing.Point(16, 160);
			chkDownloadPolitics.Size = new System.Drawing.Size(64, 16);
			chkDownloadPolitics.Text = "Politics";
			//
			// chkDownloadEntertainment
			//
			chkDownloadEntertainment.Location = new System.Drawing.Point(16, 136);
			chkDownloadEntertainment.Size = new System.Drawing.Size(96, 16);
			chkDownloadEntertainment.Text = "Entertainment";
			//
			// chkDownloadTechnology
			//
			chkDownloadTechnology.Location = new System.Drawing.Point(16, 112);
			chkDownloadTechnology.Size = new System.Drawing.Size(88, 16);
			chkDownloadTechnology.Text = "Technology";
			//
			// chkDownloadWorld
			//
			chkDownloadWorld.Location = new System.Drawing.Point(16, 88);
			chkDownloadWorld.Size = new System.Drawing.Size(68, 16);
			chkDownloadWorld.Text = "World";
			//
			// chkDownloadUS
			//
			chkDownloadUS.Location = new System.Drawing.Point(16, 64);
			chkDownloadUS.Size = new System.Drawing.Size(48, 16);
			chkDownloadUS.Text = "U.S.";
			//
			// lblDownloadArticles
			//
			lblDownloadArticles.ForeColor = System.Drawing.Color.Crimson;
			lblDownloadArticles.Location = new System.Drawing.Point(16, 16);
			lblDownloadArticles.Size = new System.Drawing.Size(184, 16);
			lblDownloadArticles.Text = "Download all articles in:";
			//
			// chkDownloadTopNews
			//
			chkDownloadTopNews.Location = new System.Drawing.Point(16, 40);
			chkDownloadTopNews.Size = new System.Drawing.Size(80, 16);
			chkDownloadTopNews.Text = "Top News";
			//
			// mnuMain
			//
			mnuMain.MenuItems.Add(mnuOK);
			mnuMain.MenuItems.Add(mnuCancel);
			//
			// mnuOK
			//
			mnuOK.Text = "OK";
			mnuOK.Click += new System.EventHandler(mnuOK_Click);
			//
			// mnuCancel
			//
			mnuCancel.Text = "Cancel";
			mnuCancel.Click += new System.EventHandler(mnuCancel_Click);
			//
			// frmCNNOptions
			//
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			Controls.Add(tabOptions);
			MaximizeBox = false;
			Menu = mnuMain;
			MinimizeBox = false;
			Text = "CNN";
			Closing += new System.ComponentModel.CancelEventHandler(frmCNNOptions_Closing);
			Load += new System.EventHandler(frmCNNOptions_Load);
		}
		#endregion

		/// <summary>
		/// Deletes the cache through the static Config.DeleteCNNCache after a Yes/No confirmation
		/// and reports the outcome. No checkbox or stored setting is changed.
		/// </summary>
		private void btnDeleteCache_Click(object sender, System.EventArgs e)
		{
			// No is the default button, so a stray confirm keeps the cache.
			if(MessageBox.Show("Are you sure you want to delete the CNN cache?", frmSnipper.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No)
				return;
			// A false result means one or more cached files were left in place.
			if(Config.DeleteCNNCache())
				MessageBox.Show("CNN cache successfully deleted.", frmSnipper.MessageBoxTitle);
			else
				MessageBox.Show("One or more files in the CNN cache could not be deleted.", frmSnipper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
		}

		private void chkGetNewsWhenDownloading_CheckStateChanged(object sender, System.EventArgs e)
		{
			// The main picture only matters when news is fetched. Disabling the box keeps its
			// Checked value, so the stored picture setting survives when news is switched off.
			if(chkGetNewsWhenDownloading.Checked)
				chkDownloadMainPicture.Enabled = true;
			else
				chkDownloadMainPicture.Enabled = false;
		}

		private void frmCNNOptions_Load(object sender, System.EventArgs e)
		{
			// Any failure here leaves the remaining boxes at their designer defaults, which has
			// Get news checked and every other box clear. The failure is shown and OK is turned off,
			// so those defaults are not saved over the stored settings.
			try
			{
				// A fresh Config is read each time the dialog opens, so it shows the last saved
				// values and not any unsaved edits from an earlier visit.
				Config objSettings = new Config();
				objSettings.LoadConfigSettings();
				// The designer starts this box checked, so a stored false changes the state and
				// fires CheckStateChanged, which disables the picture box.
				chkGetNewsWhenDownloading.Checked = objSettings.UseCNN;
				// Set after the fetch switch has settled its enabled state; a disabled box still
				// takes and keeps this value.
				chkDownloadMainPicture.Checked = objSettings.DownloadCNNMainPicture;
				chkDownloadTopNews.Checked = objSettings.DownloadCNNTopNews;
				chkDownloadUS.Checked = objSettings.DownloadCNNUSNews;
				chkDownloadWorld.Checked = objSettings.DownloadCNNWorldNews;
				chkDownloadTechnology.Checked = objSettings.DownloadCNNTechnologyNews;
				chkDownloadEntertainment.Checked = objSettings.DownloadCNNEntertainmentNews;
				chkDownloadPolitics.Checked = objSettings.DownloadCNNPoliticsNews;
				chkDownloadLaw.Checked = objSettings.DownloadCNNLawNews;
				chkDownloadHealth.Checked = objSettings.DownloadCNNHealthNews;
				chkDownloadScience.Checked = objSettings.DownloadCNNScienceNews;
				chkDownloadTravel.Checked = objSettings.DownloadCNNTravelNews;
				chkDownloadEducation.Checked = objSettings.DownloadCNNEducationNews;
				chkDownloadSports.Checked = objSettings.DownloadCNNSportsNews;
				chkDownloadBusiness.Checked = objSettings.DownloadCNNBusinessNews;
			}
			catch
			{
				// Boxes assigned before the failing read keep their loaded values, so the form may
				// show a mix of stored values and defaults.
				MessageBox.Show("Problem loading settings");
				mnuOK.Enabled = false;
			}
		}

		private void frmCNNOptions_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Only an OK result saves. Cancel, or a close that leaves the result unset, throws the
			// edits away.
			if(DialogResult == System.Windows.Forms.DialogResult.OK)
				SaveSettings();
		}

		/// <summary>
		/// SaveSettings runs before the result is set to OK. Because of that order, the Closing
		/// handler then also sees OK and calls SaveSettings, which reloads and writes the same box
		/// values.
		/// </summary>
		private void mnuOK_Click(object sender, System.EventArgs e)
		{
			SaveSettings();
			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		} //mnuOK_Click

		/// <summary>
		/// Copies every checkbox into a Config freshly loaded from storage and writes it with
		/// SaveConfig. Errors are caught here and shown, so mnuOK_Click still closes with OK after
		/// a failed save.
		/// </summary>
		private void SaveSettings()
		{
			try
			{
				Config objSettings = new Config();
				// Loading first keeps settings this form does not show at their stored values when
				// the whole config is written back.
				objSettings.LoadConfigSettings();
				// Each line copies one box to one property. The picture value is stored even while
				// its box is disabled.
				objSettings.UseCNN = chkGetNewsWhenDownloading.Checked;
				objSettings.DownloadCNNMainPicture = chkDownloadMainPicture.Checked;
				objSettings.DownloadCNNTopNews = chkDownloadTopNews.Checked;
				objSettings.DownloadCNNUSNews = chkDownloadUS.Checked;
				objSettings.DownloadCNNWorldNews = chkDownloadWorld.Checked;
				objSettings.DownloadCNNTechnologyNews = chkDownloadTechnology.Checked;
				objSettings.DownloadCNNEntertainmentNews = chkDownloadEntertainment.Checked;
				objSettings.DownloadCNNPoliticsNews = chkDownloadPolitics.Checked;
				objSettings.DownloadCNNLawNews = chkDownloadLaw.Checked;
				objSettings.DownloadCNNHealthNews = chkDownloadHealth.Checked;
				objSettings.DownloadCNNScienceNews = chkDownloadScience.Checked;
				objSettings.DownloadCNNTravelNews = chkDownloadTravel.Checked;
				objSettings.DownloadCNNEducationNews = chkDownloadEducation.Checked;
				objSettings.DownloadCNNSportsNews = chkDownloadSports.Checked;
				objSettings.DownloadCNNBusinessNews = chkDownloadBusiness.Checked;
				// Called last, so if any earlier line throws, SaveConfig is skipped.
				objSettings.SaveConfig();
			}
			catch(Exception)
			{
				MessageBox.Show("Problem saving settings");
			}
		}

		/// <summary>
		/// With the result set to Cancel, the Closing handler skips SaveSettings.
		/// </summary>
		private void mnuCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
			Close();
		} //mnuCancel_Click
	}
}
