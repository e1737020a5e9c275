/*
 * Shows a two-tab settings dialog: one tab has a news-fetching toggle, a main-picture option and a
 * cache delete button, and the other has one checkbox per article section. Load fills the boxes
 * from a freshly loaded Config. SaveSettings builds a second Config, loads it, overwrites its
 * fields from the boxes and calls SaveConfig. OK and Cancel both set DialogResult before calling
 * Close, and the Closing handler uses that value to decide whether to save. The fetch checkbox's
 * CheckedChanged handler keeps the main-picture box enabled only while fetching is checked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Snipper
{
	/// <summary>
	/// Options dialog that reads its checkboxes from Config on Load and writes them back only when
	/// the dialog closes with OK.
	/// </summary>
	public class frmMSNBCOptions : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckBox chkGetNewsWhenDownloading;
		private System.Windows.Forms.PictureBox picNewsWebsiteLogo;
		private System.Windows.Forms.CheckBox chkDownloadMainPicture;
		private System.Windows.Forms.TabControl tabOptions;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TabPage tabWebsite;
		/// <summary>
		/// Each section checkbox on the Offline tab maps to one Config property, which Load reads
		/// and SaveSettings writes back.
		/// </summary>
		private System.Windows.Forms.CheckBox chkDownloadBusiness;
		private System.Windows.Forms.CheckBox chkDownloadSports;
		private System.Windows.Forms.CheckBox chkDownloadTravel;
		private System.Windows.Forms.CheckBox chkDownloadHealth;
		private System.Windows.Forms.CheckBox chkDownloadEntertainment;
		private System.Windows.Forms.Label lblDownloadArticles;
		private System.Windows.Forms.CheckBox chkDownloadTopNews;
		private System.Windows.Forms.TabPage tabOffline;
		private System.Windows.Forms.Button btnDeleteCache;
		private System.Windows.Forms.CheckBox chkDownloadTechnology;
		private System.Windows.Forms.CheckBox chkDownloadTV;
		private System.Windows.Forms.CheckBox chkDownloadOpinion;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		 
		public frmMSNBCOptions()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer code never assigns components, so it stays null and nothing is disposed
			// here; base.Dispose handles the child controls.
			if( disposing )
			{
				if(components != null)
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
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.tabOptions.SuspendLayout();
			this.tabWebsite.SuspendLayout();
			this.tabOffline.SuspendLayout();
			this.SuspendLayout();
			//
			// tabOptions
			//
			this.tabOptions.Controls.Add(this.tabWebsite);
			this.tabOptions.Controls.Add(this.tabOffline);
			this.tabOptions.Location = new System.Drawing.Point(0, 0);
			this.tabOptions.Name = "tabOptions";
			this.tabOptions.SelectedIndex = 0;
			this.tabOptions.Size = new System.Drawing.Size(240, 268);
			this.tabOptions.TabIndex = 0;
			//
			// tabWebsite
			//
			this.tabWebsite.BackColor = System.Drawing.Color.White;
			this.tabWebsite.Controls.Add(this.btnDeleteCache);
			this.tabWebsite.Controls.Add(this.chkDownloadMainPicture);
			this.tabWebsite.Controls.Add(this.chkGetNewsWhenDownloading);
			this.tabWebsite.Controls.Add(this.picNewsWebsiteLogo);
			this.tabWebsite.Location = new System.Drawing.Point(4, 22);
			this.tabWebsite.Name = "tabWebsite";
			this.tabWebsite.Size = new System.Drawing.Size(232, 242);
			this.tabWebsite.TabIndex = 0;
			this.tabWebsite.Text = "Website";
			//
			// btnDeleteCache
			//
			this.btnDeleteCache.BackColor = System.Drawing.SystemColors.Control;
			this.btnDeleteCache.Location = new System.Drawing.Point(64, 112);
			this.btnDeleteCache.Name = "btnDeleteCache";
			this.btnDeleteCache.Size = new System.Drawing.Size(104, 32);
			this.btnDeleteCache.TabIndex = 16;
			this.btnDeleteCache.Text = "Delete Cache";
			this.btnDeleteCache.Click += new System.EventHandler(this.btnDeleteCache_Click);
			//
			// chkDownloadMainPicture
			//
			this.chkDownloadMainPicture.Location = new System.Drawing.Point(16, 80);
			this.chkDownloadMainPicture.Name = "chkDownloadMainPicture";
			this.chkDownloadMainPicture.Size = new System.Drawing.Size(184, 16);
			this.chkDownloadMainPicture.TabIndex = 15;
			this.chkDownloadMainPicture.Text = "Download main picture";
			//
			// chkGetNewsWhenDownloading
			//
			this.chkGetNewsWhenDownloading.Checked = true;
			this.chkGetNewsWhenDownloading.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkGetNewsWhenDownloading.Location = new System.Drawing.Point(16, 56);
			this.chkGetNewsWhenDownloading.Name = "chkGetNewsWhenDownloading";
			this.chkGetNewsWhenDownloading.Size = new System.Drawing.Size(200, 16);
			this.chkGetNewsWhenDownloading.TabIndex = 13;
			this.chkGetNewsWhenDownloading.Text = "Get news when downloading";
			this.chkGetNewsWhenDownloading.CheckedChanged += new System.EventHandler(this.chkGetNewsWhenDownloading_CheckedChanged);
			//
			// picNewsWebsiteLogo
			//
			this.picNewsWebsiteLogo.Image = ((System.Drawing.Image)(resources.GetObject("picNewsWebsiteLogo.Image")));
			this.picNewsWebsiteLogo.Location = new System.Drawing.Point(8, 8);
			this.picNewsWebsiteLogo.Name = "picNewsWebsiteLogo";
			this.picNewsWebsiteLogo.Size = new System.Drawing.Size(88, 40);
			this.picNewsWebsiteLogo.TabIndex = 10;
			this.picNewsWebsiteLogo.TabStop = false;
			//
			// tabOffline
			//
			this.tabOffline.BackColor = System.Drawing.Color.White;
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
			this.tabOffline.Location = new System.Drawing.Point(4, 22);
			this.tabOffline.Name = "tabOffline";
			this.tabOffline.Size = new System.Drawing.Size(232, 242);
			this.tabOffline.TabIndex = 1;
			this.tabOffline.Text = "Offline";
			//
			// chkDownloadTV
			//
			this.chkDownloadTV.Location = new System.Drawing.Point(128, 64);
			this.chkDownloadTV.Name = "chkDownloadTV";
			this.chkDownloadTV.Size = new System.Drawing.Size(72, 16);
			this.chkDownloadTV.TabIndex = 15;
			this.chkDownloadTV.Text = "TV News";
			//
			// chkDownloadBusiness
			//
			this.chkDownloadBusiness.Location = new System.Drawing.Point(16, 64);
			this.chkDownloadBusiness.Name = "chkDownloadBusiness";
			this.chkDownloadBusiness.Size = new System.Drawing.Size(72, 16);
			this.chkDownloadBusiness.TabIndex = 13;
			this.chkDownloadBusiness.Text = "Business";
			//
			// chkDownloadSports
			//
			this.chkDownloadSports.Location = new System.Drawing.Point(16, 88);
			this.chkDownloadSports.Name = "chkDownloadSports";
			this.chkDownloadSports.Size = new System.Drawing.Size(64, 16);
			this.chkDownloadSports.TabIndex = 12;
			this.chkDownloadSports.Text = "Sports";
			//
			// chkDownloadOpinion
			//
			this.chkDownloadOpinion.Location = new System.Drawing.Point(128, 112);
			this.chkDownloadOpinion.Name = "chkDownloadOpinion";
			this.chkDownloadOpinion.Size = new System.Drawing.Size(80, 16);
			this.chkDownloadOpinion.TabIndex = 11;
			this.chkDownloadOpinion.Text = "Opinion";
			//
			// chkDownloadTravel
			//
			this.chkDownloadTravel.Location = new System.Drawing.Point(128, 88);
			this.chkDownloadTravel.Name = "chkDownloadTravel";
			this.chkDownloadTravel.Size = new System.Drawing.Size(64, 16);
			this.chkDownloadTravel.TabIndex = 10;
			this.chkDownloadTravel.Text = "Travel";
			//
			// chkDownloadTechnology
			//
			this.chkDownloadTechnology.Location = new System.Drawing.Point(16, 112);
			this.chkDownloadTechnology.Name = "chkDownloadTechnology";
			this.chkDownloadTechnology.Size = new System.Drawing.Size(112, 16);
			this.chkDownloadTechnology.TabIndex = 7;
			this.chkDownloadTechnology.Text = "Tech && Science";
			//
			// chkDownloadHealth
			//
			this.chkDownloadHealth.Location = new System.Drawing.Point(128, 40);
			this.chkDownloadHealth.Name = "chkDownloadHealth";
			this.chkDownloadHealth.Size = new System.Drawing.Size(64, 16);
			this.chkDownloadHealth.TabIndex = 9;
			this.chkDownloadHealth.Text = "Health";
			//
			// chkDownloadEntertainment
			//
			this.chkDownloadEntertainment.Location = new System.Drawing.Point(16, 136);
			this.chkDownloadEntertainment.Name = "chkDownloadEntertainment";
			this.chkDownloadEntertainment.Size = new System.Drawing.Size(96, 16);
			this.chkDownloadEntertainment.TabIndex = 5;
			this.chkDownloadEntertainment.Text = "Entertainment";
			//
			// lblDownloadArticles
			//
			this.lblDownloadArticles.ForeColor = System.Drawing.Color.Crimson;
			this.lblDownloadArticles.Location = new System.Drawing.Point(16, 16);
			this.lblDownloadArticles.Name = "lblDownloadArticles";
			this.lblDownloadArticles.Size = new System.Drawing.Size(128, 16);
			this.lblDownloadArticles.TabIndex = 1;
			this.lblDownloadArticles.Text = "Download all articles in:";
			//
			// chkDownloadTopNews
			//
			this.chkDownloadTopNews.Location = new System.Drawing.Point(16, 40);
			this.chkDownloadTopNews.Name = "chkDownloadTopNews";
			this.chkDownloadTopNews.Size = new System.Drawing.Size(80, 16);
			this.chkDownloadTopNews.TabIndex = 0;
			this.chkDownloadTopNews.Text = "Top News";
			//
			// btnOK
			//
			this.btnOK.BackColor = System.Drawing.SystemColors.ControlLight;
			this.btnOK.Location = new System.Drawing.Point(8, 272);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(72, 24);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			// btnCancel
			//
			this.btnCancel.BackColor = System.Drawing.SystemColors.ControlLight;
			this.btnCancel.Location = new System.Drawing.Point(88, 272);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 24);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// frmMSNBCOptions
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(238, 303);
			this.ControlBox = false;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tabOptions);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmMSNBCOptions";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "MSNBC";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMSNBCOptions_Closing);
			this.Load += new System.EventHandler(this.frmMSNBCOptions_Load);
			this.tabOptions.ResumeLayout(false);
			this.tabWebsite.ResumeLayout(false);
			this.tabOffline.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void SaveSettings()
		{
			try
			{
				// No Config instance is kept between Load and save, so every save rereads the
				// stored settings before changing them.
				Config config = new Config();
				// Loading the stored settings first means any setting this form does not touch
				// keeps its loaded value in config when SaveConfig runs.
				config.LoadConfigSettings();
				config.UseMSNBC = chkGetNewsWhenDownloading.Checked;
				config.DownloadMSNBCMainPicture = chkDownloadMainPicture.Checked;
				config.DownloadMSNBCTopNews = chkDownloadTopNews.Checked;
				config.DownloadMSNBCBusinessNews = chkDownloadBusiness.Checked;
				config.DownloadMSNBCSportsNews = chkDownloadSports.Checked;
				config.DownloadMSNBCTechnologyNews = chkDownloadTechnology.Checked;
				config.DownloadMSNBCEntertainmentNews = chkDownloadEntertainment.Checked;
				config.DownloadMSNBCHealthNews = chkDownloadHealth.Checked;
				config.DownloadMSNBCTVNews = chkDownloadTV.Checked;
				config.DownloadMSNBCTechnologyNews = chkDownloadTechnology.Checked;
				config.DownloadMSNBCTravelNews = chkDownloadTravel.Checked;
				config.DownloadMSNBCOpinionNews = chkDownloadOpinion.Checked;
				config.SaveConfig();
			}
			catch(Exception ex)
			{
				string message = ex.Message;

				// The error is not rethrown, so after a failed save btnOK_Click still sets OK and
				// closes the dialog.
				MessageBox.Show("Problem saving settings");
			}  
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			SaveSettings();
		}

		private void frmMSNBCOptions_Load(object sender, System.EventArgs e)
		{
			// If loading fails, the remaining boxes keep the designer defaults, with news fetching
			// checked and everything else unchecked, and no message is shown.
			try
			{            
				Config config = new Config();
				config.LoadConfigSettings();

				// Setting Checked raises CheckedChanged whenever the value changes, so loading
				// false here also disables the main picture option.
				chkGetNewsWhenDownloading.Checked = config.UseMSNBC;
				chkDownloadMainPicture.Checked = config.DownloadMSNBCMainPicture;
				chkDownloadTopNews.Checked = config.DownloadMSNBCTopNews;
				chkDownloadBusiness.Checked = config.DownloadMSNBCBusinessNews;
				chkDownloadSports.Checked = config.DownloadMSNBCSportsNews;
				chkDownloadTechnology.Checked = config.DownloadMSNBCTechnologyNews;
				chkDownloadEntertainment.Checked = config.DownloadMSNBCEntertainmentNews;
				chkDownloadHealth.Checked = config.DownloadMSNBCHealthNews;
				chkDownloadTV.Checked = config.DownloadMSNBCTVNews;
				chkDownloadTravel.Checked = config.DownloadMSNBCTravelNews;
				chkDownloadOpinion.Checked = config.DownloadMSNBCOpinionNews;
			}
			catch 
			{}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			SaveSettings();
			// This must be set before Close, because the Closing handler reads it to decide
			// whether to save.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Setting Cancel before Close makes the Closing handler skip SaveSettings, so the
			// stored settings stay as they were when the dialog opened.
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Asks for confirmation, then calls the static Config.DeleteMSNBCCache and reports its
		/// boolean result in a message box; the form's checkboxes and the stored settings are not
		/// touched.
		/// </summary>
		private void btnDeleteCache_Click(object sender, System.EventArgs e)
		{
			// Button2 makes No the default, so pressing Enter does not delete the cache.
			if(MessageBox.Show("Are you sure you want to delete the MSNBC cache?",frmSnipper.MessageBoxTitle,MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2)==DialogResult.No)
			{
				return;
			}
		
			// A false result means at least one cached file could not be deleted.
			if(Config.DeleteMSNBCCache())
			{
				MessageBox.Show("MSNBC cache successfully deleted.",frmSnipper.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.None,MessageBoxDefaultButton.Button1);

			}
			else
			{
				MessageBox.Show("One or more files in the MSNBC cache could not be deleted.",frmSnipper.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
			}		
		
		}

		/// <summary>
		/// The main picture option can only be changed while news fetching is on. Its checked value
		/// is still saved when it is disabled.
		/// </summary>
		private void chkGetNewsWhenDownloading_CheckedChanged(object sender, System.EventArgs e)
		{
			if(chkGetNewsWhenDownloading.Checked)
			{
				chkDownloadMainPicture.Enabled = true;
			}
			else
			{
				chkDownloadMainPicture.Enabled = false;
			}
		}

		/// <summary>
		/// This runs on every Close. Settings are saved here only when DialogResult is OK, so
		/// Cancel saves nothing.
		/// </summary>
		private void frmMSNBCOptions_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// if the OK button was pressed save the settings...
			if(DialogResult == DialogResult.OK)
			{
				// After OK this is a second save, since btnOK_Click has already called
				// SaveSettings. A failure here shows the error box again, but e.Cancel is never
				// set, so the dialog still closes.
				SaveSettings();
			}
		}
	}
}
