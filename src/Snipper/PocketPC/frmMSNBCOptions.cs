/*
 * Shows the MSNBC download settings from Config as check boxes in a two-tab dialog and writes them
 * back. The Load handler copies a freshly loaded Config into the boxes. SaveSettings reloads
 * Config, overwrites only the MSNBC fields and calls SaveConfig; it runs from the OK menu and
 * again from the Closing handler whenever DialogResult is OK. The get-news box enables or disables
 * the main-picture box. The cache button deletes the cache through Config after a confirmation.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Snipper
{
	/// <summary>
	/// Edits only the MSNBC fields of Config and reports OK or Cancel through DialogResult.
	/// </summary>
	public class frmMSNBCOptions : System.Windows.Forms.Form
	{
		/// <summary>
		/// Controls created in InitializeComponent. The nine boxes on the Offline tab map one to
		/// one onto the DownloadMSNBC fields that Load reads and SaveSettings writes.
		/// </summary>
		private System.Windows.Forms.TabControl tabOptions;
		private System.Windows.Forms.TabPage tabWebsite;
		private System.Windows.Forms.Button btnDeleteCache;
		private System.Windows.Forms.CheckBox chkDownloadMainPicture;
		private System.Windows.Forms.CheckBox chkGetNewsWhenDownloading;
		private System.Windows.Forms.TabPage tabOffline;
		private System.Windows.Forms.MainMenu mnuMain;
		private System.Windows.Forms.MenuItem mnuOK;
		private System.Windows.Forms.MenuItem mnuCancel;
		private System.Windows.Forms.CheckBox chkDownloadTV;
		private System.Windows.Forms.CheckBox chkDownloadBusiness;
		private System.Windows.Forms.CheckBox chkDownloadSports;
		private System.Windows.Forms.CheckBox chkDownloadOpinion;
		private System.Windows.Forms.CheckBox chkDownloadTravel;
		private System.Windows.Forms.CheckBox chkDownloadTechnology;
		private System.Windows.Forms.CheckBox chkDownloadHealth;
		private System.Windows.Forms.CheckBox chkDownloadEntertainment;
		private System.Windows.Forms.Label lblDownloadArticles;
		private System.Windows.Forms.CheckBox chkDownloadTopNews;
		private System.Windows.Forms.PictureBox picNewsWebsiteLogo;
		
		public frmMSNBCOptions()
		{
			// Creates the controls and attaches the handlers, including Load and Closing, which do
			// all the reading and saving.
			InitializeComponent();
		}
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		/// <summary>
		/// The get-news box is set checked before its CheckStateChanged handler is attached, so
		/// this default raises no event and the main-picture box starts enabled.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMSNBCOptions));
			this.tabOptions = new System.Windows.Forms.TabControl();
			this.tabWebsite = new System.Windows.Forms.TabPage();
			this.btnDeleteCache = new System.Windows.Forms.Button();
			this.chkDownloadMainPicture = new System.Windows.Forms.CheckBox();
			this.chkGetNewsWhenDownloading = new System.Windows.Forms.CheckBox();
			this.picNewsWebsiteLogo = new System.Windows.Forms.PictureBox();
			this.tabOffline = new System.Windows.Forms.TabPage();
			this.chkDownloadTV = new System.Windows.Forms.CheckBox();
			this.chkDownloadBusiness = new System.Windows.Forms.CheckBox();
			this.chkDownloadSports = new System.Windows.Forms.CheckBox();
			this.chkDownloadOpinion = new System.Windows.Forms.CheckBox();
			this.chkDownloadTravel = new System.Windows.Forms.CheckBox();
			this.chkDownloadTechnology = new System.Windows.Forms.CheckBox();
			this.chkDownloadHealth = new System.Windows.Forms.CheckBox();
			this.chkDownloadEntertainment = new System.Windows.Forms.CheckBox();
			this.lblDownloadArticles = new System.Windows.Forms.Label();
			this.chkDownloadTopNews = new System.Windows.Forms.CheckBox();
			this.mnuMain = new System.Windows.Forms.MainMenu();
			this.mnuOK = new System.Windows.Forms.MenuItem();
			this.mnuCancel = new System.Windows.Forms.MenuItem();
			this.tabOptions.Controls.Add(this.tabWebsite);
			this.tabOptions.Controls.Add(this.tabOffline);
			this.tabOptions.SelectedIndex = 0;
			this.tabOptions.Size = new System.Drawing.Size(240, 268);
			this.tabWebsite.Controls.Add(this.btnDeleteCache);
			this.tabWebsite.Controls.Add(this.chkDownloadMainPicture);
			this.tabWebsite.Controls.Add(this.chkGetNewsWhenDownloading);
			this.tabWebsite.Controls.Add(this.picNewsWebsiteLogo);
			this.tabWebsite.Location = new System.Drawing.Point(4, 4);
			this.tabWebsite.Size = new System.Drawing.Size(232, 242);
			this.tabWebsite.Text = "Website";
			this.btnDeleteCache.Location = new System.Drawing.Point(64, 120);
			this.btnDeleteCache.Size = new System.Drawing.Size(104, 32);
			this.btnDeleteCache.Text = "Delete Cache";
			this.btnDeleteCache.Click += new System.EventHandler(this.btnDeleteCache_Click);
			this.chkDownloadMainPicture.Location = new System.Drawing.Point(16, 80);
			this.chkDownloadMainPicture.Size = new System.Drawing.Size(184, 16);
			this.chkDownloadMainPicture.Text = "Download main picture";
			this.chkGetNewsWhenDownloading.Checked = true;
			this.chkGetNewsWhenDownloading.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkGetNewsWhenDownloading.Location = new System.Drawing.Point(16, 56);
			this.chkGetNewsWhenDownloading.Size = new System.Drawing.Size(200, 16);
			this.chkGetNewsWhenDownloading.Text = "Get news when downloading";
			this.chkGetNewsWhenDownloading.CheckStateChanged += new System.EventHandler(this.chkGetNewsWhenDownloading_CheckStateChanged);
			this.picNewsWebsiteLogo.Image = ((System.Drawing.Image)(resources.GetObject("picNewsWebsiteLogo.Image")));
			this.picNewsWebsiteLogo.Location = new System.Drawing.Point(16, 8);
			this.picNewsWebsiteLogo.Size = new System.Drawing.Size(56, 40);
			this.tabOffline.Controls.Add(this.chkDownloadTV);
			this.tabOffline.Controls.Add(this.chkDownloadBusiness);
			this.tabOffline.Controls.Add(this.chkDownloadSports);
			this.tabOffline.Controls.Add(this.chkDownloadOpinion);
			this.tabOffline.Controls.Add(this.chkDownloadTravel);
			this.tabOffline.Controls.Add(this.chkDownloadTechnology);
			this.tabOffline.Controls.Add(this.chkDownloadHealth);
			this.tabOffline.Controls.Add(this.chkDownloadEntertainment);
			this.tabOffline.Controls.Add(this.lblDownloadArticles);
			this.tabOffline.Controls.Add(this.chkDownloadTopNews);
			this.tabOffline.Location = new System.Drawing.Point(4, 4);
			this.tabOffline.Size = new System.Drawing.Size(232, 242);
			this.tabOffline.Text = "Offline";
			this.chkDownloadTV.Location = new System.Drawing.Point(136, 64);
			this.chkDownloadTV.Size = new System.Drawing.Size(72, 16);
			this.chkDownloadTV.Text = "TV News";
			this.chkDownloadBusiness.Location = new System.Drawing.Point(24, 64);
			this.chkDownloadBusiness.Size = new System.Drawing.Size(72, 16);
			this.chkDownloadBusiness.Text = "Business";
			this.chkDownloadSports.Location = new System.Drawing.Point(24, 88);
			this.chkDownloadSports.Size = new System.Drawing.Size(64, 16);
			this.chkDownloadSports.Text = "Sports";
			this.chkDownloadOpinion.Location = new System.Drawing.Point(136, 112);
			this.chkDownloadOpinion.Size = new System.Drawing.Size(72, 16);
			this.chkDownloadOpinion.Text = "Opinion";
			this.chkDownloadTravel.Location = new System.Drawing.Point(136, 88);
			this.chkDownloadTravel.Size = new System.Drawing.Size(64, 16);
			this.chkDownloadTravel.Text = "Travel";
			this.chkDownloadTechnology.Location = new System.Drawing.Point(24, 112);
			this.chkDownloadTechnology.Size = new System.Drawing.Size(112, 16);
			this.chkDownloadTechnology.Text = "Tech && Science";
			this.chkDownloadHealth.Location = new System.Drawing.Point(136, 40);
			this.chkDownloadHealth.Size = new System.Drawing.Size(64, 16);
			this.chkDownloadHealth.Text = "Health";
			this.chkDownloadEntertainment.Location = new System.Drawing.Point(24, 136);
			this.chkDownloadEntertainment.Size = new System.Drawing.Size(104, 16);
			this.chkDownloadEntertainment.Text = "Entertainment";
			this.lblDownloadArticles.ForeColor = System.Drawing.Color.Crimson;
			this.lblDownloadArticles.Location = new System.Drawing.Point(24, 16);
			this.lblDownloadArticles.Size = new System.Drawing.Size(152, 16);
			this.lblDownloadArticles.Text = "Download all articles in:";
			this.chkDownloadTopNews.Location = new System.Drawing.Point(24, 40);
			this.chkDownloadTopNews.Size = new System.Drawing.Size(80, 16);
			this.chkDownloadTopNews.Text = "Top News";
			this.mnuMain.MenuItems.Add(this.mnuOK);
			this.mnuMain.MenuItems.Add(this.mnuCancel);
			this.mnuOK.Text = "OK";
			this.mnuOK.Click += new System.EventHandler(this.mnuOK_Click);
			this.mnuCancel.Text = "Cancel";
			this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Controls.Add(this.tabOptions);
			this.MaximizeBox = false;
			this.Menu = this.mnuMain;
			this.MinimizeBox = false;
			this.Text = "MSNBC";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMSNBCOptions_Closing);
			this.Load += new System.EventHandler(this.frmMSNBCOptions_Load);
		}
		private void btnDeleteCache_Click(object sender, System.EventArgs e)
		{
			// Button2 makes No the default, so a stray confirm keeps the cache.
			if (MessageBox.Show("Are you sure you want to delete the MSNBC cache?", frmSnipper.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
			{
				return;
			}
			// False means at least one cache file was left in place.
			if (Config.DeleteMSNBCCache())
			{
				MessageBox.Show("MSNBC cache successfully deleted.", frmSnipper.MessageBoxTitle);
			}
			else
			{
				MessageBox.Show("One or more files in the MSNBC cache could not be deleted deleted.", frmSnipper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}
			return;
		}
		/// <summary>
		/// A disabled main-picture box keeps its Checked value, and SaveSettings still stores it.
		/// </summary>
		private void chkGetNewsWhenDownloading_CheckStateChanged(object sender, System.EventArgs e)
		{
			// Only Enabled changes here, never Checked. Any change to the get-news box, whether
			// from the user or from Load, reaches this handler.
			if (this.chkGetNewsWhenDownloading.Checked == true)
			{
				chkDownloadMainPicture.Enabled = true;
			}
			else
			{
				chkDownloadMainPicture.Enabled = false;
			}
			return;
		}
		private void frmMSNBCOptions_Load(object sender, System.EventArgs e)
		{
			// If loading fails partway, boxes set before the failure keep their new values and the
			// rest keep designer defaults; the failure is shown and OK is turned off, so those
			// defaults are not saved over the stored settings.
			try
			{
				// A new Config is built and loaded on each open, so the boxes reflect what is
				// stored at this moment.
				Config MyConfigInfo = new Config();
				MyConfigInfo.LoadConfigSettings();

				// The designer starts this box checked, so only a stored false raises
				// CheckStateChanged, which then disables the main-picture box.
				this.chkGetNewsWhenDownloading.Checked = MyConfigInfo.UseMSNBC;
				// Set after the get-news box, so when UseMSNBC is false this box is already
				// disabled as its stored value arrives.
				this.chkDownloadMainPicture.Checked = MyConfigInfo.DownloadMSNBCMainPicture;
				this.chkDownloadTopNews.Checked = MyConfigInfo.DownloadMSNBCTopNews;
				this.chkDownloadBusiness.Checked = MyConfigInfo.DownloadMSNBCBusinessNews;
				this.chkDownloadSports.Checked = MyConfigInfo.DownloadMSNBCSportsNews;
				this.chkDownloadTechnology.Checked = MyConfigInfo.DownloadMSNBCTechnologyNews;
				this.chkDownloadEntertainment.Checked = MyConfigInfo.DownloadMSNBCEntertainmentNews;
				this.chkDownloadHealth.Checked = MyConfigInfo.DownloadMSNBCHealthNews;
				this.chkDownloadTV.Checked = MyConfigInfo.DownloadMSNBCTVNews;
				this.chkDownloadTravel.Checked = MyConfigInfo.DownloadMSNBCTravelNews;
				this.chkDownloadOpinion.Checked = MyConfigInfo.DownloadMSNBCOpinionNews;
			}
			catch
			{
				MessageBox.Show("Problem loading settings");
				mnuOK.Enabled = false;
			}
		}
		/// <summary>
		/// Any close whose result is not OK, including the Cancel menu, leaves stored settings as
		/// they were.
		/// </summary>
		private void frmMSNBCOptions_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.DialogResult == DialogResult.OK)
			{
				SaveSettings();
			}
			return;
		}
		private void mnuOK_Click(object sender, System.EventArgs e)
		{
			// SaveSettings catches its own errors, so the dialog still closes with OK when saving
			// failed.
			SaveSettings();
			// Set before Close so the Closing handler sees OK and runs SaveSettings as well.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		private void SaveSettings()
		{
			try
			{
				// Existing settings are loaded first so that values this form does not edit are
				// saved back unchanged.
				Config MyConfigInfo = new Config();
				
				//Load the configuration from file
				MyConfigInfo.LoadConfigSettings();
				
				// Each field takes the box's current Checked value, whether or not the box is
				// enabled, so a disabled main-picture box still saves its last state.
				MyConfigInfo.UseMSNBC = this.chkGetNewsWhenDownloading.Checked;
				MyConfigInfo.DownloadMSNBCMainPicture = this.chkDownloadMainPicture.Checked;
				MyConfigInfo.DownloadMSNBCTopNews = this.chkDownloadTopNews.Checked;
				MyConfigInfo.DownloadMSNBCBusinessNews = this.chkDownloadBusiness.Checked;
				MyConfigInfo.DownloadMSNBCSportsNews = this.chkDownloadSports.Checked;
				MyConfigInfo.DownloadMSNBCTechnologyNews = this.chkDownloadTechnology.Checked;
				MyConfigInfo.DownloadMSNBCEntertainmentNews = this.chkDownloadEntertainment.Checked;
				MyConfigInfo.DownloadMSNBCHealthNews = this.chkDownloadHealth.Checked;
				MyConfigInfo.DownloadMSNBCTVNews = this.chkDownloadTV.Checked;
				MyConfigInfo.DownloadMSNBCTechnologyNews = this.chkDownloadTechnology.Checked;
				MyConfigInfo.DownloadMSNBCTravelNews = this.chkDownloadTravel.Checked;
				MyConfigInfo.DownloadMSNBCOpinionNews = this.chkDownloadOpinion.Checked;
				// An exception thrown before this line skips the write, and the catch below shows
				// a message instead.
				MyConfigInfo.SaveConfig();
				
			}
			catch (Exception ex)
			{
				string theerr = ex.Message;
				MessageBox.Show("Problem saving settings");
			}
		}
		private void mnuCancel_Click(object sender, System.EventArgs e)
		{
			// This is set before Close so the Closing handler sees Cancel and does not save.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}			
	}
}
