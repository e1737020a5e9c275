/*
 * Shows a two-tab options dialog for JPost news. On Load it fills checkboxes from Config, and when
 * OK is chosen SaveSettings writes them back. The Website tab pairs the fetch switch with the main
 * picture box and a cache delete button. The Offline tab carries a label and fifteen section
 * boxes, five of which set an explicit Tahoma 9 font. Load and SaveSettings each create and load
 * their own Config, so nothing is held between them.
 */
using System; 
using System.Drawing; 
using System.Windows.Forms; 

namespace  Snipper
{
	/// <summary>
	/// JPost plugin options.
	/// </summary>
	public class frmJPostOptions : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl tabOptions;
		private System.Windows.Forms.TabPage tabWebsite;
		private System.Windows.Forms.Button btnDeleteCache;
		private System.Windows.Forms.CheckBox chkDownloadMainPicture;
		/// <summary>
		/// Drives the enabled state of chkDownloadMainPicture through its CheckStateChanged
		/// handler. The designer starts it checked.
		/// </summary>
		private System.Windows.Forms.CheckBox chkGetNewsWhenDownloading;
		private System.Windows.Forms.PictureBox picNewsWebsiteLogo;
		private System.Windows.Forms.TabPage tabOffline;
		private System.Windows.Forms.MainMenu mnuMain;
		/// <summary>
		/// Turned off by Load on failure, leaving Cancel as the remaining menu choice.
		/// </summary>
		private System.Windows.Forms.MenuItem mnuOK;
		/// <summary>
		/// Each section box maps to one DownloadJPost...News property, read in Load and written in
		/// SaveSettings. Some labels differ from the field names: chkDownloadWorld reads
		/// International, chkDownloadNational reads Israel, and chkDownloadFeatures feeds
		/// DownloadJPostFeatureNews.
		/// </summary>
		private System.Windows.Forms.CheckBox chkDownloadSports;
		private System.Windows.Forms.CheckBox chkDownloadSecurity;
		private System.Windows.Forms.CheckBox chkDownloadHealth;
		private System.Windows.Forms.CheckBox chkDownloadColumns;
		private System.Windows.Forms.CheckBox chkDownloadEntertainment;
		private System.Windows.Forms.CheckBox chkDownloadWorld;
		private System.Windows.Forms.CheckBox chkDownloadBusiness;
		private System.Windows.Forms.CheckBox chkDownloadNational;
		private System.Windows.Forms.Label lblDownloadArticles;
		private System.Windows.Forms.CheckBox chkDownloadTopNews;
		private System.Windows.Forms.CheckBox chkDownloadFeatures;
		private System.Windows.Forms.CheckBox chkDownloadScience;
		private System.Windows.Forms.CheckBox chkDownloadMiddleEast;
		private System.Windows.Forms.CheckBox chkDownloadInJerusalem;
		private System.Windows.Forms.CheckBox chkDownloadMusic;
		private System.Windows.Forms.CheckBox chkDownloadJewishWorld;
		private System.Windows.Forms.MenuItem mnuCancel;

		/// <summary>
		/// Initializes new instance of frmJPostOptions.
		/// </summary>
		public frmJPostOptions()
		{
			// Only builds controls and wires handlers. The values come from Config in the Load
			// handler.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Lays out both tabs and wires btnDeleteCache, the fetch switch's CheckStateChanged, both
		/// menu items and the form's Load. It sets the fetch switch as the only box that starts
		/// checked.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmJPostOptions));
			this.tabOptions = new System.Windows.Forms.TabControl();
			this.tabWebsite = new System.Windows.Forms.TabPage();
			this.btnDeleteCache = new System.Windows.Forms.Button();
			this.chkDownloadMainPicture = new System.Windows.Forms.CheckBox();
			this.chkGetNewsWhenDownloading = new System.Windows.Forms.CheckBox();
			this.picNewsWebsiteLogo = new System.Windows.Forms.PictureBox();
			this.tabOffline = new System.Windows.Forms.TabPage();
			this.chkDownloadFeatures = new System.Windows.Forms.CheckBox();
			this.chkDownloadSports = new System.Windows.Forms.CheckBox();
			this.chkDownloadSecurity = new System.Windows.Forms.CheckBox();
			this.chkDownloadHealth = new System.Windows.Forms.CheckBox();
			this.chkDownloadColumns = new System.Windows.Forms.CheckBox();
			this.chkDownloadEntertainment = new System.Windows.Forms.CheckBox();
			this.chkDownloadWorld = new System.Windows.Forms.CheckBox();
			this.chkDownloadBusiness = new System.Windows.Forms.CheckBox();
			this.chkDownloadNational = new System.Windows.Forms.CheckBox();
			this.lblDownloadArticles = new System.Windows.Forms.Label();
			this.chkDownloadTopNews = new System.Windows.Forms.CheckBox();
			this.mnuMain = new System.Windows.Forms.MainMenu();
			this.mnuOK = new System.Windows.Forms.MenuItem();
			this.mnuCancel = new System.Windows.Forms.MenuItem();
			this.chkDownloadScience = new System.Windows.Forms.CheckBox();
			this.chkDownloadMiddleEast = new System.Windows.Forms.CheckBox();
			this.chkDownloadInJerusalem = new System.Windows.Forms.CheckBox();
			this.chkDownloadMusic = new System.Windows.Forms.CheckBox();
			this.chkDownloadJewishWorld = new System.Windows.Forms.CheckBox();
			// 
			// tabOptions
			// 
			this.tabOptions.Controls.Add(this.tabWebsite);
			this.tabOptions.Controls.Add(this.tabOffline);
			this.tabOptions.SelectedIndex = 0;
			this.tabOptions.Size = new System.Drawing.Size(240, 268);
			// 
			// tabWebsite
			// 
			this.tabWebsite.Controls.Add(this.btnDeleteCache);
			this.tabWebsite.Controls.Add(this.chkDownloadMainPicture);
			this.tabWebsite.Controls.Add(this.chkGetNewsWhenDownloading);
			this.tabWebsite.Controls.Add(this.picNewsWebsiteLogo);
			this.tabWebsite.Location = new System.Drawing.Point(4, 4);
			this.tabWebsite.Size = new System.Drawing.Size(232, 242);
			this.tabWebsite.Text = "Website";
			// 
			// btnDeleteCache
			// 
			this.btnDeleteCache.Location = new System.Drawing.Point(64, 104);
			this.btnDeleteCache.Size = new System.Drawing.Size(104, 32);
			this.btnDeleteCache.Text = "Delete Cache";
			this.btnDeleteCache.Click += new System.EventHandler(this.btnDeleteCache_Click);
			// 
			// chkDownloadMainPicture
			// 
			this.chkDownloadMainPicture.Location = new System.Drawing.Point(16, 64);
			this.chkDownloadMainPicture.Size = new System.Drawing.Size(184, 16);
			this.chkDownloadMainPicture.Text = "Download main picture";
			// 
			// chkGetNewsWhenDownloading
			// 
			this.chkGetNewsWhenDownloading.Checked = true;
			this.chkGetNewsWhenDownloading.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkGetNewsWhenDownloading.Location = new System.Drawing.Point(16, 40);
			this.chkGetNewsWhenDownloading.Size = new System.Drawing.Size(200, 16);
			this.chkGetNewsWhenDownloading.Text = "Get news when downloading";
			this.chkGetNewsWhenDownloading.CheckStateChanged += new System.EventHandler(this.chkGetNewsWhenDownloading_CheckStateChanged);
			// 
			// picNewsWebsiteLogo
			// 
			this.picNewsWebsiteLogo.Image = ((System.Drawing.Image)(resources.GetObject("picNewsWebsiteLogo.Image")));
			this.picNewsWebsiteLogo.Location = new System.Drawing.Point(16, 8);
			this.picNewsWebsiteLogo.Size = new System.Drawing.Size(128, 24);
			// 
			// tabOffline
			// 
			this.tabOffline.Controls.Add(this.chkDownloadScience);
			this.tabOffline.Controls.Add(this.chkDownloadMiddleEast);
			this.tabOffline.Controls.Add(this.chkDownloadInJerusalem);
			this.tabOffline.Controls.Add(this.chkDownloadMusic);
			this.tabOffline.Controls.Add(this.chkDownloadJewishWorld);
			this.tabOffline.Controls.Add(this.chkDownloadFeatures);
			this.tabOffline.Controls.Add(this.chkDownloadSports);
			this.tabOffline.Controls.Add(this.chkDownloadSecurity);
			this.tabOffline.Controls.Add(this.chkDownloadHealth);
			this.tabOffline.Controls.Add(this.chkDownloadColumns);
			this.tabOffline.Controls.Add(this.chkDownloadEntertainment);
			this.tabOffline.Controls.Add(this.chkDownloadWorld);
			this.tabOffline.Controls.Add(this.chkDownloadBusiness);
			this.tabOffline.Controls.Add(this.chkDownloadNational);
			this.tabOffline.Controls.Add(this.lblDownloadArticles);
			this.tabOffline.Controls.Add(this.chkDownloadTopNews);
			this.tabOffline.Location = new System.Drawing.Point(4, 4);
			this.tabOffline.Size = new System.Drawing.Size(232, 242);
			this.tabOffline.Text = "Offline";
			// 
			// chkDownloadFeatures
			// 
			this.chkDownloadFeatures.Location = new System.Drawing.Point(136, 88);
			this.chkDownloadFeatures.Size = new System.Drawing.Size(80, 16);
			this.chkDownloadFeatures.Text = "Features";
			// 
			// chkDownloadSports
			// 
			this.chkDownloadSports.Location = new System.Drawing.Point(136, 64);
			this.chkDownloadSports.Size = new System.Drawing.Size(64, 16);
			this.chkDownloadSports.Text = "Sports";
			// 
			// chkDownloadSecurity
			// 
			this.chkDownloadSecurity.Location = new System.Drawing.Point(8, 184);
			this.chkDownloadSecurity.Size = new System.Drawing.Size(136, 16);
			this.chkDownloadSecurity.Text = "Security-Diplomacy";
			// 
			// chkDownloadHealth
			// 
			this.chkDownloadHealth.Location = new System.Drawing.Point(136, 40);
			this.chkDownloadHealth.Size = new System.Drawing.Size(64, 16);
			this.chkDownloadHealth.Text = "Health";
			// 
			// chkDownloadColumns
			// 
			this.chkDownloadColumns.Location = new System.Drawing.Point(8, 160);
			this.chkDownloadColumns.Size = new System.Drawing.Size(80, 16);
			this.chkDownloadColumns.Text = "Columns";
			// 
			// chkDownloadEntertainment
			// 
			this.chkDownloadEntertainment.Location = new System.Drawing.Point(8, 136);
			this.chkDownloadEntertainment.Size = new System.Drawing.Size(112, 16);
			this.chkDownloadEntertainment.Text = "Entertainment";
			// 
			// chkDownloadWorld
			// 
			this.chkDownloadWorld.Location = new System.Drawing.Point(8, 112);
			this.chkDownloadWorld.Size = new System.Drawing.Size(96, 16);
			this.chkDownloadWorld.Text = "International";
			// 
			// chkDownloadBusiness
			// 
			this.chkDownloadBusiness.Location = new System.Drawing.Point(8, 88);
			this.chkDownloadBusiness.Size = new System.Drawing.Size(72, 16);
			this.chkDownloadBusiness.Text = "Business";
			// 
			// chkDownloadNational
			// 
			this.chkDownloadNational.Location = new System.Drawing.Point(8, 64);
			this.chkDownloadNational.Size = new System.Drawing.Size(80, 16);
			this.chkDownloadNational.Text = "Israel";
			// 
			// lblDownloadArticles
			// 
			this.lblDownloadArticles.ForeColor = System.Drawing.Color.Crimson;
			this.lblDownloadArticles.Location = new System.Drawing.Point(8, 16);
			this.lblDownloadArticles.Size = new System.Drawing.Size(176, 16);
			this.lblDownloadArticles.Text = "Download all articles in:";
			// 
			// chkDownloadTopNews
			// 
			this.chkDownloadTopNews.Location = new System.Drawing.Point(8, 40);
			this.chkDownloadTopNews.Size = new System.Drawing.Size(80, 16);
			this.chkDownloadTopNews.Text = "Top News";
			// 
			// mnuMain
			// 
			this.mnuMain.MenuItems.Add(this.mnuOK);
			this.mnuMain.MenuItems.Add(this.mnuCancel);
			// 
			// mnuOK
			// 
			this.mnuOK.Text = "OK";
			this.mnuOK.Click += new System.EventHandler(this.mnuOK_Click);
			// 
			// mnuCancel
			// 
			this.mnuCancel.Text = "Cancel";
			this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
			// 
			// chkDownloadScience
			// 
			this.chkDownloadScience.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.chkDownloadScience.Location = new System.Drawing.Point(136, 184);
			this.chkDownloadScience.Size = new System.Drawing.Size(80, 16);
			this.chkDownloadScience.Text = "Science";
			// 
			// chkDownloadMiddleEast
			// 
			this.chkDownloadMiddleEast.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.chkDownloadMiddleEast.Location = new System.Drawing.Point(136, 160);
			this.chkDownloadMiddleEast.Size = new System.Drawing.Size(88, 16);
			this.chkDownloadMiddleEast.Text = "Middle East";
			// 
			// chkDownloadInJerusalem
			// 
			this.chkDownloadInJerusalem.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.chkDownloadInJerusalem.Location = new System.Drawing.Point(8, 208);
			this.chkDownloadInJerusalem.Size = new System.Drawing.Size(112, 16);
			this.chkDownloadInJerusalem.Text = "In Jerusalem";
			// 
			// chkDownloadMusic
			// 
			this.chkDownloadMusic.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.chkDownloadMusic.Location = new System.Drawing.Point(136, 136);
			this.chkDownloadMusic.Size = new System.Drawing.Size(80, 16);
			this.chkDownloadMusic.Text = "Music";
			// 
			// chkDownloadJewishWorld
			// 
			this.chkDownloadJewishWorld.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.chkDownloadJewishWorld.Location = new System.Drawing.Point(136, 112);
			this.chkDownloadJewishWorld.Size = new System.Drawing.Size(112, 16);
			this.chkDownloadJewishWorld.Text = "Jewish World";
			// 
			// frmJPostOptions
			// 
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Controls.Add(this.tabOptions);
			this.MaximizeBox = false;
			this.Menu = this.mnuMain;
			this.MinimizeBox = false;
			this.Text = "Jerusalem Post";
			this.Load += new System.EventHandler(this.frmJPostOptions_Load);

		}
		#endregion

		/// <summary>
		/// Deletes the cache through the static Config.DeleteJPostCache and reports the result. No
		/// checkbox or stored setting is changed.
		/// </summary>
		private void btnDeleteCache_Click(object sender, System.EventArgs e)
		{
			// Button2 makes No the default, so an accidental confirm keeps the cache. Only an
			// explicit No returns here.
			if (MessageBox.Show("Are you sure you want to delete the JPost cache?", frmSnipper.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) == DialogResult.No)
				return;
			
			// A false result means at least one cached file was left in place.
			if (Config.DeleteJPostCache())
				MessageBox.Show("JPost cache successfully deleted.", frmSnipper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
			else
				MessageBox.Show("One or more files in the JPost cache could not be deleted deleted.", frmSnipper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// The main picture option only applies when news is fetched. Disabling the box leaves its
		/// checked state as is, and SaveSettings still stores it.
		/// </summary>
		private void chkGetNewsWhenDownloading_CheckStateChanged(object sender, System.EventArgs e)
		{
			if (chkGetNewsWhenDownloading.Checked)			
				chkDownloadMainPicture.Enabled = true;
			else
				chkDownloadMainPicture.Enabled = false;
		}

		private void frmJPostOptions_Load(object sender, System.EventArgs e)
		{
			// If loading throws, the remaining boxes keep their designer defaults: news fetching
			// checked, every other option unchecked. Boxes set before the failing read keep their
			// loaded values. The failure is shown and OK is turned off, so those defaults are not
			// saved over the stored settings.
			try
			{
				// A new Config is loaded each time the dialog opens, so it shows the last saved
				// values rather than edits from an earlier unsaved visit.
				Config C = new Config();
				C.LoadConfigSettings();

				// This is set first because a change here raises CheckStateChanged, which enables
				// or disables the main picture box. The designer default is checked, so the
				// picture box starts enabled when the loaded value is also true.
				chkGetNewsWhenDownloading.Checked = (Boolean)C.UseJPost;
				// Applied even when the picture box has just been disabled, so the stored choice
				// is kept for when news is turned back on.
				chkDownloadMainPicture.Checked = (Boolean)C.DownloadJPostMainPicture;
				chkDownloadTopNews.Checked = (Boolean)C.DownloadJPostTopNews;
				// The Israel box reads the National property, and the International box reads the
				// World property.
				chkDownloadNational.Checked = (Boolean)C.DownloadJPostNationalNews;
				chkDownloadWorld.Checked = (Boolean)C.DownloadJPostWorldNews;
				chkDownloadBusiness.Checked = (Boolean)C.DownloadJPostBusinessNews;
				chkDownloadEntertainment.Checked = (Boolean)C.DownloadJPostEntertainmentNews;
				chkDownloadColumns.Checked = (Boolean)C.DownloadJPostColumnsNews;
				chkDownloadSecurity.Checked = (Boolean)C.DownloadJPostSecurityNews;
				chkDownloadHealth.Checked = (Boolean)C.DownloadJPostHealthNews;
				chkDownloadSports.Checked = (Boolean)C.DownloadJPostSportsNews;
				chkDownloadFeatures.Checked = (Boolean)C.DownloadJPostFeatureNews;
				chkDownloadInJerusalem.Checked = (Boolean)C.DownloadJPostInJerusalemNews;
				chkDownloadJewishWorld.Checked = (Boolean)C.DownloadJPostJewishWorldNews;
				chkDownloadMusic.Checked = (Boolean)C.DownloadJPostMusicNews;
				chkDownloadMiddleEast.Checked = (Boolean)C.DownloadJPostMiddleEastNews;
				chkDownloadScience.Checked = (Boolean)C.DownloadJPostScienceNews;
			}
			catch
			{
				MessageBox.Show("Problem loading settings");
				// With OK off, a failed load cannot lead to the defaults being written.
				mnuOK.Enabled = false;
			}
		}

		private void frmJPostOptions_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.DialogResult == DialogResult.OK)
				SaveSettings();
		}

		/// <summary>
		/// Saves before setting the result, so a failed save shows its message but the dialog still
		/// closes with OK.
		/// </summary>
		private void mnuOK_Click(object sender, System.EventArgs e)
		{			
			SaveSettings();
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Copies every box into a freshly loaded Config and writes it with SaveConfig. Any
		/// exception is caught and only a generic message is shown, so the caller cannot tell the
		/// save failed.
		/// </summary>
		private void SaveSettings()
		{
			try
			{
				// The stored settings are loaded before the form's values are applied, so
				// SaveConfig starts from them rather than from a new instance.
				Config C = new Config();
				C.LoadConfigSettings();

				// The order of these assignments differs from Load. A new section needs a matching
				// line both here and in Load.
				C.UseJPost = chkGetNewsWhenDownloading.Checked;
				C.DownloadJPostMainPicture = chkDownloadMainPicture.Checked;
				C.DownloadJPostTopNews = chkDownloadTopNews.Checked;
				C.DownloadJPostNationalNews = chkDownloadNational.Checked;
				C.DownloadJPostBusinessNews = chkDownloadBusiness.Checked;
				C.DownloadJPostWorldNews = chkDownloadWorld.Checked;
				C.DownloadJPostEntertainmentNews = chkDownloadEntertainment.Checked;
				C.DownloadJPostColumnsNews = chkDownloadColumns.Checked;
				C.DownloadJPostSecurityNews = chkDownloadSecurity.Checked;
				C.DownloadJPostHealthNews = chkDownloadHealth.Checked;
				C.DownloadJPostSportsNews = chkDownloadSports.Checked;
				C.DownloadJPostFeatureNews = chkDownloadFeatures.Checked;
				C.DownloadJPostInJerusalemNews = chkDownloadInJerusalem.Checked;
				C.DownloadJPostJewishWorldNews = chkDownloadJewishWorld.Checked;
				C.DownloadJPostMusicNews = chkDownloadMusic.Checked;
				C.DownloadJPostMiddleEastNews = chkDownloadMiddleEast.Checked;
				C.DownloadJPostScienceNews = chkDownloadScience.Checked;
				// Called last, so if any earlier line throws, SaveConfig is skipped.
				C.SaveConfig();
			}
			catch(Exception ex)
			{
				string strError = ex.Message;
				MessageBox.Show("Problem saving settings");
			}
		}

		private void mnuCancel_Click(object sender, System.EventArgs e)
		{
			// Closing with Cancel leaves the stored settings untouched.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}		
	}
}
