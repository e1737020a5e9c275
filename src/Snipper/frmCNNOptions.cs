/*
 * Shows the news-site options as two tabs of check boxes and copies them to and from a Config
 * object. On Load, frmCNNOptions_Load reads the stored settings into the boxes. SaveSettings reads
 * the boxes back into a freshly loaded Config and writes it. Pressing OK calls SaveSettings, sets
 * the OK result and closes, and the Closing handler then saves again because the result is OK.
 * Delete Cache works on its own, through Config.DeleteCNNCache, after a Yes/No prompt.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Snipper
{
	/// <summary>
	/// Options dialog for the news site: loads settings when it opens, writes them on OK, and can
	/// clear the site's cache.
	/// </summary>
	public class frmCNNOptions : System.Windows.Forms.Form
	{
		/// <summary>
		/// Mapped to Config.UseCNN. Its CheckedChanged handler turns chkDownloadMainPicture on or
		/// off, so the two boxes must stay paired.
		/// </summary>
		private System.Windows.Forms.CheckBox chkGetNewsWhenDownloading;
		private System.Windows.Forms.PictureBox picNewsWebsiteLogo;
		/// <summary>
		/// Mapped to Config.DownloadCNNMainPicture and placed on the Website tab below the get-news
		/// box.
		/// </summary>
		private System.Windows.Forms.CheckBox chkDownloadMainPicture;
		private System.Windows.Forms.TabControl tabOptions;

		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TabPage tabWebsite;
		/// <summary>
		/// Each category box on the Offline tab, from here through chkDownloadTopNews, maps to one
		/// DownloadCNN...News property, assigned in both SaveSettings and frmCNNOptions_Load.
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
		private System.Windows.Forms.CheckBox chkDownloadTopNews;
		private System.Windows.Forms.TabPage tabOffline;
		/// <summary>
		/// Added to the Website tab, not the Offline tab, and it does not touch the saved check box
		/// settings.
		/// </summary>
		private System.Windows.Forms.Button btnDeleteCache;
		/// <summary>
		/// InitializeComponent never assigns this, so it stays null and the null check in Dispose
		/// skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmCNNOptions()
		{
			// Only builds and wires the controls. The check boxes get their stored values later,
			// when the Load event runs frmCNNOptions_Load.
			InitializeComponent();
		}
	
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}

			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmCNNOptions));
			this.tabOptions = new System.Windows.Forms.TabControl();
			this.tabWebsite = new System.Windows.Forms.TabPage();
			this.btnDeleteCache = new System.Windows.Forms.Button();
			this.chkDownloadMainPicture = new System.Windows.Forms.CheckBox();
			this.chkGetNewsWhenDownloading = new System.Windows.Forms.CheckBox();
			this.picNewsWebsiteLogo = new System.Windows.Forms.PictureBox();
			this.tabOffline = new System.Windows.Forms.TabPage();
			this.chkDownloadBusiness = new System.Windows.Forms.CheckBox();
			this.chkDownloadSports = new System.Windows.Forms.CheckBox();
			this.chkDownloadEducation = new System.Windows.Forms.CheckBox();
			this.chkDownloadTravel = new System.Windows.Forms.CheckBox();
			this.chkDownloadScience = new System.Windows.Forms.CheckBox();
			this.chkDownloadHealth = new System.Windows.Forms.CheckBox();
			this.chkDownloadLaw = new System.Windows.Forms.CheckBox();
			this.chkDownloadPolitics = new System.Windows.Forms.CheckBox();
			this.chkDownloadEntertainment = new System.Windows.Forms.CheckBox();
			this.chkDownloadTechnology = new System.Windows.Forms.CheckBox();
			this.chkDownloadWorld = new System.Windows.Forms.CheckBox();
			this.chkDownloadUS = new System.Windows.Forms.CheckBox();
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
			// tabOffline
			// 
			this.tabOffline.BackColor = System.Drawing.Color.White;
			this.tabOffline.Controls.Add(this.chkDownloadBusiness);
			this.tabOffline.Controls.Add(this.chkDownloadSports);
			this.tabOffline.Controls.Add(this.chkDownloadEducation);
			this.tabOffline.Controls.Add(this.chkDownloadTravel);
			this.tabOffline.Controls.Add(this.chkDownloadScience);
			this.tabOffline.Controls.Add(this.chkDownloadHealth);
			this.tabOffline.Controls.Add(this.chkDownloadLaw);
			this.tabOffline.Controls.Add(this.chkDownloadPolitics);
			this.tabOffline.Controls.Add(this.chkDownloadEntertainment);
			this.tabOffline.Controls.Add(this.chkDownloadTechnology);
			this.tabOffline.Controls.Add(this.chkDownloadWorld);
			this.tabOffline.Controls.Add(this.chkDownloadUS);
			this.tabOffline.Controls.Add(this.lblDownloadArticles);
			this.tabOffline.Controls.Add(this.chkDownloadTopNews);
			this.tabOffline.Location = new System.Drawing.Point(4, 22);
			this.tabOffline.Name = "tabOffline";
			this.tabOffline.Size = new System.Drawing.Size(232, 242);
			this.tabOffline.TabIndex = 1;
			this.tabOffline.Text = "Offline";
			// 
			// chkDownloadBusiness
			// 
			this.chkDownloadBusiness.Location = new System.Drawing.Point(136, 160);
			this.chkDownloadBusiness.Name = "chkDownloadBusiness";
			this.chkDownloadBusiness.Size = new System.Drawing.Size(72, 16);
			this.chkDownloadBusiness.TabIndex = 13;
			this.chkDownloadBusiness.Text = "Business";
			// 
			// chkDownloadSports
			// 
			this.chkDownloadSports.Location = new System.Drawing.Point(136, 136);
			this.chkDownloadSports.Name = "chkDownloadSports";
			this.chkDownloadSports.Size = new System.Drawing.Size(64, 16);
			this.chkDownloadSports.TabIndex = 12;
			this.chkDownloadSports.Text = "Sports";
			// 
			// chkDownloadEducation
			// 
			this.chkDownloadEducation.Location = new System.Drawing.Point(136, 112);
			this.chkDownloadEducation.Name = "chkDownloadEducation";
			this.chkDownloadEducation.Size = new System.Drawing.Size(80, 16);
			this.chkDownloadEducation.TabIndex = 11;
			this.chkDownloadEducation.Text = "Education";
			// 
			// chkDownloadTravel
			// 
			this.chkDownloadTravel.Location = new System.Drawing.Point(136, 88);
			this.chkDownloadTravel.Name = "chkDownloadTravel";
			this.chkDownloadTravel.Size = new System.Drawing.Size(64, 16);
			this.chkDownloadTravel.TabIndex = 10;
			this.chkDownloadTravel.Text = "Travel";
			// 
			// chkDownloadScience
			// 
			this.chkDownloadScience.Location = new System.Drawing.Point(16, 184);
			this.chkDownloadScience.Name = "chkDownloadScience";
			this.chkDownloadScience.Size = new System.Drawing.Size(112, 16);
			this.chkDownloadScience.TabIndex = 7;
			this.chkDownloadScience.Text = "Space && Science";
			// 
			// chkDownloadHealth
			// 
			this.chkDownloadHealth.Location = new System.Drawing.Point(136, 64);
			this.chkDownloadHealth.Name = "chkDownloadHealth";
			this.chkDownloadHealth.Size = new System.Drawing.Size(64, 16);
			this.chkDownloadHealth.TabIndex = 9;
			this.chkDownloadHealth.Text = "Health";
			// 
			// chkDownloadLaw
			// 
			this.chkDownloadLaw.Location = new System.Drawing.Point(136, 40);
			this.chkDownloadLaw.Name = "chkDownloadLaw";
			this.chkDownloadLaw.Size = new System.Drawing.Size(64, 16);
			this.chkDownloadLaw.TabIndex = 8;
			this.chkDownloadLaw.Text = "Law";
			// 
			// chkDownloadPolitics
			// 
			this.chkDownloadPolitics.Location = new System.Drawing.Point(16, 160);
			this.chkDownloadPolitics.Name = "chkDownloadPolitics";
			this.chkDownloadPolitics.Size = new System.Drawing.Size(64, 16);
			this.chkDownloadPolitics.TabIndex = 6;
			this.chkDownloadPolitics.Text = "Politics";
			// 
			// chkDownloadEntertainment
			// 
			this.chkDownloadEntertainment.Location = new System.Drawing.Point(16, 136);
			this.chkDownloadEntertainment.Name = "chkDownloadEntertainment";
			this.chkDownloadEntertainment.Size = new System.Drawing.Size(96, 16);
			this.chkDownloadEntertainment.TabIndex = 5;
			this.chkDownloadEntertainment.Text = "Entertainment";
			// 
			// chkDownloadTechnology
			// 
			this.chkDownloadTechnology.Location = new System.Drawing.Point(16, 112);
			this.chkDownloadTechnology.Name = "chkDownloadTechnology";
			this.chkDownloadTechnology.Size = new System.Drawing.Size(88, 16);
			this.chkDownloadTechnology.TabIndex = 4;
			this.chkDownloadTechnology.Text = "Technology";
			// 
			// chkDownloadWorld
			// 
			this.chkDownloadWorld.Location = new System.Drawing.Point(16, 88);
			this.chkDownloadWorld.Name = "chkDownloadWorld";
			this.chkDownloadWorld.Size = new System.Drawing.Size(68, 16);
			this.chkDownloadWorld.TabIndex = 3;
			this.chkDownloadWorld.Text = "World";
			// 
			// chkDownloadUS
			// 
			this.chkDownloadUS.Location = new System.Drawing.Point(16, 64);
			this.chkDownloadUS.Name = "chkDownloadUS";
			this.chkDownloadUS.Size = new System.Drawing.Size(48, 16);
			this.chkDownloadUS.TabIndex = 2;
			this.chkDownloadUS.Text = "U.S.";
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
			// chkDownloadMainPicture
			// 
			this.chkDownloadMainPicture.Location = new System.Drawing.Point(16, 64);
			this.chkDownloadMainPicture.Name = "chkDownloadMainPicture";
			this.chkDownloadMainPicture.Size = new System.Drawing.Size(184, 16);
			this.chkDownloadMainPicture.TabIndex = 15;
			this.chkDownloadMainPicture.Text = "Download main picture";
			// 
			// chkGetNewsWhenDownloading
			// 
			this.chkGetNewsWhenDownloading.Checked = true;
			this.chkGetNewsWhenDownloading.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkGetNewsWhenDownloading.Location = new System.Drawing.Point(16, 40);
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
			this.picNewsWebsiteLogo.Size = new System.Drawing.Size(88, 24);
			this.picNewsWebsiteLogo.TabIndex = 10;
			this.picNewsWebsiteLogo.TabStop = false;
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
			// btnDeleteCache
			//
			this.btnDeleteCache.BackColor = System.Drawing.SystemColors.Control;
			this.btnDeleteCache.Location = new System.Drawing.Point(64, 104);
			this.btnDeleteCache.Name = "btnDeleteCache";
			this.btnDeleteCache.Size = new System.Drawing.Size(104, 32);
			this.btnDeleteCache.TabIndex = 16;
			this.btnDeleteCache.Text = "Delete Cache";
			this.btnDeleteCache.Click += new System.EventHandler(this.btnDeleteCache_Click);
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
			// frmCNNOptions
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
			this.Name = "frmCNNOptions";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "CNN";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmCNNOptions_Closing);
			this.Load += new System.EventHandler(this.frmCNNOptions_Load);
			this.tabOptions.ResumeLayout(false);
			this.tabWebsite.ResumeLayout(false);
			this.tabOffline.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Any exception from loading, assigning or saving ends in one generic message box, and
		/// callers still close the dialog afterwards.
		/// </summary>
		private void SaveSettings()
		{
			try 
			{
				Config config = new Config();
				// Loads the stored settings first, so values this dialog does not edit are written back
				// unchanged by SaveConfig.
				config.LoadConfigSettings();

				// Each line here must stay paired with the matching assignment in
				// frmCNNOptions_Load, or a setting will not round-trip.
				config.UseCNN = chkGetNewsWhenDownloading.Checked;
				config.DownloadCNNMainPicture = chkDownloadMainPicture.Checked;
				config.DownloadCNNTopNews = chkDownloadTopNews.Checked;
				config.DownloadCNNUSNews = chkDownloadUS.Checked;
				config.DownloadCNNWorldNews = chkDownloadWorld.Checked;
				config.DownloadCNNTechnologyNews = chkDownloadTechnology.Checked;
				config.DownloadCNNEntertainmentNews = chkDownloadEntertainment.Checked;
				config.DownloadCNNPoliticsNews = chkDownloadPolitics.Checked;
				config.DownloadCNNLawNews = chkDownloadLaw.Checked;
				config.DownloadCNNHealthNews = chkDownloadHealth.Checked;
				config.DownloadCNNScienceNews = chkDownloadScience.Checked;
				config.DownloadCNNTravelNews = chkDownloadTravel.Checked;
				config.DownloadCNNEducationNews = chkDownloadEducation.Checked;
				config.DownloadCNNSportsNews = chkDownloadSports.Checked;
				config.DownloadCNNBusinessNews = chkDownloadBusiness.Checked;

				config.SaveConfig();
			}
			catch(Exception ex)
			{
				string message = ex.Message;
				MessageBox.Show("Problem saving settings");
			}
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			SaveSettings();
		}

    

		/// <summary>
		/// If LoadConfigSettings or any assignment throws, the error is swallowed, and the boxes
		/// not yet set keep their designer defaults: get-news checked, all others unchecked.
		/// </summary>
		private void frmCNNOptions_Load(object sender, System.EventArgs e)
		{
			try 
			{
				Config config = new Config();
				// Setting this first fires CheckedChanged, so the picture box's enabled state follows the
				// loaded value before that box is filled.
				config.LoadConfigSettings();

				chkGetNewsWhenDownloading.Checked = config.UseCNN;
				chkDownloadMainPicture.Checked = config.DownloadCNNMainPicture;
				chkDownloadTopNews.Checked = config.DownloadCNNTopNews;
				chkDownloadUS.Checked = config.DownloadCNNUSNews;
				chkDownloadWorld.Checked = config.DownloadCNNWorldNews;
				chkDownloadTechnology.Checked = config.DownloadCNNTechnologyNews;
				chkDownloadEntertainment.Checked = config.DownloadCNNEntertainmentNews;
				chkDownloadPolitics.Checked = config.DownloadCNNPoliticsNews;
				chkDownloadLaw.Checked = config.DownloadCNNLawNews;
				chkDownloadHealth.Checked = config.DownloadCNNHealthNews;
				chkDownloadScience.Checked = config.DownloadCNNScienceNews;
				chkDownloadTravel.Checked = config.DownloadCNNTravelNews;
				chkDownloadEducation.Checked = config.DownloadCNNEducationNews;
				chkDownloadSports.Checked = config.DownloadCNNSportsNews;
				chkDownloadBusiness.Checked = config.DownloadCNNBusinessNews;
			}
			catch
			{
			}		
		}

		/// <summary>
		/// Setting the OK result before Close makes frmCNNOptions_Closing call SaveSettings again,
		/// so each OK writes the config twice.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			SaveSettings();
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Closing still runs, but with a Cancel result it saves nothing, and a cache deleted
		/// earlier stays deleted.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Deletes right away, whether the dialog later ends with OK or Cancel, and leaves every
		/// check box and saved setting unchanged.
		/// </summary>
		private void btnDeleteCache_Click(object sender, System.EventArgs e)
		{
        
			// Button2 makes "No" the default, so pressing Enter does not delete the cache.
			DialogResult res = MessageBox.Show("Are you sure you want to delete the CNN cache?", frmSnipper.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

			if(res == DialogResult.No)
				return;

			// A false result is reported as a partial failure, with some files possibly left
			// behind.
			if (Config.DeleteCNNCache() == true)
				MessageBox.Show("CNN cache successfully deleted.", frmSnipper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
			else
				MessageBox.Show("One or more files in the CNN cache could not be deleted.", frmSnipper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

		}

		private void chkGetNewsWhenDownloading_CheckedChanged(object sender, System.EventArgs e)
		{
			// When news fetching is off, the picture box is only disabled; its checked value is
			// kept and still saved.
			if(chkGetNewsWhenDownloading.Checked == true)
				chkDownloadMainPicture.Enabled = true;
			else
				chkDownloadMainPicture.Enabled = false;
		}

		/// <summary>
		/// Runs for every close, including the ones started by btnOK_Click and btnCancel_Click.
		/// </summary>
		private void frmCNNOptions_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Saving is tied to the OK result, so Cancel closes without writing anything.
			if(this.DialogResult == DialogResult.OK)
			{
				SaveSettings();
			}
			
		}

    
		}
	}
