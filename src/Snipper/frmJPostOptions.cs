/*
 * Shows a two-tab options dialog for Jerusalem Post downloads and stores the choices through
 * Config. When the form loads, a freshly loaded Config fills the check boxes. OK copies every box
 * back into another freshly loaded Config, saves it and closes with DialogResult.OK. Cancel closes
 * without writing anything. No Config object is shared between loading and saving, so the check
 * boxes are the only state that carries values from one to the other. Cache deletion goes straight
 * to the static Config.DeleteJPostCache and does not depend on OK or Cancel.
 */
namespace Snipper
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;

	/// <summary>
	/// Summary description for frmJPostOptions.
	/// </summary>
	public class frmJPostOptions : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckBox chkGetNewsWhenDownloading;
		private System.Windows.Forms.CheckBox chkDownloadMainPicture;
		private System.Windows.Forms.TabControl tabOptions;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TabPage tabWebsite;
		/// <summary>
		/// Each section box on the Offline tab maps to exactly one DownloadJPost...News property,
		/// in both frmJPostOptions_Load and SaveSettings. A new section box needs a line in each of
		/// those two methods and an entry in tabOffline.Controls, or it will not be shown, loaded
		/// or saved.
		/// </summary>
		private System.Windows.Forms.CheckBox chkDownloadSports;
		private System.Windows.Forms.Label lblDownloadArticles;
		private System.Windows.Forms.CheckBox chkDownloadTopNews;
		private System.Windows.Forms.TabPage tabOffline;
		private System.Windows.Forms.Button btnDeleteCache;
		private System.Windows.Forms.PictureBox picJPost;
		private System.Windows.Forms.CheckBox chkDownloadSecurity;
		private System.Windows.Forms.CheckBox chkDownloadHealth;
		private System.Windows.Forms.CheckBox chkDownloadColumns;
		private System.Windows.Forms.CheckBox chkDownloadEntertainment;
		private System.Windows.Forms.CheckBox chkDownloadWorld;
		private System.Windows.Forms.CheckBox chkDownloadBusiness;
		private System.Windows.Forms.CheckBox chkDownloadNational;
		private System.Windows.Forms.CheckBox chkDownloadFeatures;
		private System.Windows.Forms.CheckBox chkDownloadJewishWorld;
		private System.Windows.Forms.CheckBox chkDownloadMusic;
		private System.Windows.Forms.CheckBox chkDownloadInJerusalem;
		private System.Windows.Forms.CheckBox chkDownloadMiddleEast;
		private System.Windows.Forms.CheckBox chkDownloadScience;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The constructor only builds the controls, and stored values arrive in the Load event.
		/// Reading the boxes before the form is shown therefore gives the designer defaults.
		/// </summary>
		public frmJPostOptions()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components stays null unless designer-managed components are added, and this check
			// skips disposing it in that case.
			if(disposing && components != null)
			{
				components.Dispose();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmJPostOptions));
			this.tabOptions = new System.Windows.Forms.TabControl();
			this.tabWebsite = new System.Windows.Forms.TabPage();
			this.picJPost = new System.Windows.Forms.PictureBox();
			this.btnDeleteCache = new System.Windows.Forms.Button();
			this.chkDownloadMainPicture = new System.Windows.Forms.CheckBox();
			this.chkGetNewsWhenDownloading = new System.Windows.Forms.CheckBox();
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
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.chkDownloadJewishWorld = new System.Windows.Forms.CheckBox();
			this.chkDownloadMusic = new System.Windows.Forms.CheckBox();
			this.chkDownloadInJerusalem = new System.Windows.Forms.CheckBox();
			this.chkDownloadMiddleEast = new System.Windows.Forms.CheckBox();
			this.chkDownloadScience = new System.Windows.Forms.CheckBox();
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
			this.tabOptions.SelectedIndexChanged += new System.EventHandler(this.tabOptions_SelectedIndexChanged);
			// 
			// tabWebsite
			// 
			this.tabWebsite.BackColor = System.Drawing.Color.White;
			this.tabWebsite.Controls.Add(this.picJPost);
			this.tabWebsite.Controls.Add(this.btnDeleteCache);
			this.tabWebsite.Controls.Add(this.chkDownloadMainPicture);
			this.tabWebsite.Controls.Add(this.chkGetNewsWhenDownloading);
			this.tabWebsite.Location = new System.Drawing.Point(4, 22);
			this.tabWebsite.Name = "tabWebsite";
			this.tabWebsite.Size = new System.Drawing.Size(232, 242);
			this.tabWebsite.TabIndex = 0;
			this.tabWebsite.Text = "Website";
			// 
			// picJPost
			// 
			this.picJPost.Image = ((System.Drawing.Image)(resources.GetObject("picJPost.Image")));
			this.picJPost.Location = new System.Drawing.Point(16, 8);
			this.picJPost.Name = "picJPost";
			this.picJPost.Size = new System.Drawing.Size(104, 32);
			this.picJPost.TabIndex = 18;
			this.picJPost.TabStop = false;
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
			// tabOffline
			// 
			this.tabOffline.BackColor = System.Drawing.Color.White;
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
			this.tabOffline.Location = new System.Drawing.Point(4, 22);
			this.tabOffline.Name = "tabOffline";
			this.tabOffline.Size = new System.Drawing.Size(232, 242);
			this.tabOffline.TabIndex = 1;
			this.tabOffline.Text = "Offline";
			// 
			// chkDownloadFeatures
			// 
			this.chkDownloadFeatures.Location = new System.Drawing.Point(136, 88);
			this.chkDownloadFeatures.Name = "chkDownloadFeatures";
			this.chkDownloadFeatures.Size = new System.Drawing.Size(80, 16);
			this.chkDownloadFeatures.TabIndex = 13;
			this.chkDownloadFeatures.Text = "Features";
			// 
			// chkDownloadSports
			// 
			this.chkDownloadSports.Location = new System.Drawing.Point(136, 64);
			this.chkDownloadSports.Name = "chkDownloadSports";
			this.chkDownloadSports.Size = new System.Drawing.Size(64, 16);
			this.chkDownloadSports.TabIndex = 12;
			this.chkDownloadSports.Text = "Sports";
			// 
			// chkDownloadSecurity
			// 
			this.chkDownloadSecurity.Location = new System.Drawing.Point(16, 184);
			this.chkDownloadSecurity.Name = "chkDownloadSecurity";
			this.chkDownloadSecurity.Size = new System.Drawing.Size(136, 16);
			this.chkDownloadSecurity.TabIndex = 7;
			this.chkDownloadSecurity.Text = "Security-Diplomacy";
			// 
			// chkDownloadHealth
			// 
			this.chkDownloadHealth.Location = new System.Drawing.Point(136, 40);
			this.chkDownloadHealth.Name = "chkDownloadHealth";
			this.chkDownloadHealth.Size = new System.Drawing.Size(64, 16);
			this.chkDownloadHealth.TabIndex = 9;
			this.chkDownloadHealth.Text = "Health";
			// 
			// chkDownloadColumns
			// 
			this.chkDownloadColumns.Location = new System.Drawing.Point(16, 160);
			this.chkDownloadColumns.Name = "chkDownloadColumns";
			this.chkDownloadColumns.Size = new System.Drawing.Size(80, 16);
			this.chkDownloadColumns.TabIndex = 6;
			this.chkDownloadColumns.Text = "Columns";
			// 
			// chkDownloadEntertainment
			// 
			this.chkDownloadEntertainment.Location = new System.Drawing.Point(16, 136);
			this.chkDownloadEntertainment.Name = "chkDownloadEntertainment";
			this.chkDownloadEntertainment.Size = new System.Drawing.Size(96, 16);
			this.chkDownloadEntertainment.TabIndex = 5;
			this.chkDownloadEntertainment.Text = "Entertainment";
			// 
			// chkDownloadWorld
			// 
			this.chkDownloadWorld.Location = new System.Drawing.Point(16, 112);
			this.chkDownloadWorld.Name = "chkDownloadWorld";
			this.chkDownloadWorld.Size = new System.Drawing.Size(88, 16);
			this.chkDownloadWorld.TabIndex = 4;
			this.chkDownloadWorld.Text = "International";
			// 
			// chkDownloadBusiness
			// 
			this.chkDownloadBusiness.Location = new System.Drawing.Point(16, 88);
			this.chkDownloadBusiness.Name = "chkDownloadBusiness";
			this.chkDownloadBusiness.Size = new System.Drawing.Size(72, 16);
			this.chkDownloadBusiness.TabIndex = 3;
			this.chkDownloadBusiness.Text = "Business";
			// 
			// chkDownloadNational
			// 
			this.chkDownloadNational.Location = new System.Drawing.Point(16, 64);
			this.chkDownloadNational.Name = "chkDownloadNational";
			this.chkDownloadNational.Size = new System.Drawing.Size(80, 16);
			this.chkDownloadNational.TabIndex = 2;
			this.chkDownloadNational.Text = "Israel";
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
			// chkDownloadJewishWorld
			// 
			this.chkDownloadJewishWorld.Location = new System.Drawing.Point(136, 112);
			this.chkDownloadJewishWorld.Name = "chkDownloadJewishWorld";
			this.chkDownloadJewishWorld.Size = new System.Drawing.Size(112, 16);
			this.chkDownloadJewishWorld.TabIndex = 14;
			this.chkDownloadJewishWorld.Text = "Jewish World";
			// 
			// chkDownloadMusic
			// 
			this.chkDownloadMusic.Location = new System.Drawing.Point(136, 136);
			this.chkDownloadMusic.Name = "chkDownloadMusic";
			this.chkDownloadMusic.Size = new System.Drawing.Size(80, 16);
			this.chkDownloadMusic.TabIndex = 15;
			this.chkDownloadMusic.Text = "Music";
			// 
			// chkDownloadInJerusalem
			// 
			this.chkDownloadInJerusalem.Location = new System.Drawing.Point(16, 208);
			this.chkDownloadInJerusalem.Name = "chkDownloadInJerusalem";
			this.chkDownloadInJerusalem.Size = new System.Drawing.Size(88, 16);
			this.chkDownloadInJerusalem.TabIndex = 16;
			this.chkDownloadInJerusalem.Text = "In Jerusalem";
			// 
			// chkDownloadMiddleEast
			// 
			this.chkDownloadMiddleEast.Location = new System.Drawing.Point(136, 160);
			this.chkDownloadMiddleEast.Name = "chkDownloadMiddleEast";
			this.chkDownloadMiddleEast.Size = new System.Drawing.Size(88, 16);
			this.chkDownloadMiddleEast.TabIndex = 17;
			this.chkDownloadMiddleEast.Text = "Middle East";
			// 
			// chkDownloadScience
			// 
			this.chkDownloadScience.Location = new System.Drawing.Point(136, 184);
			this.chkDownloadScience.Name = "chkDownloadScience";
			this.chkDownloadScience.Size = new System.Drawing.Size(88, 16);
			this.chkDownloadScience.TabIndex = 18;
			this.chkDownloadScience.Text = "Science";
			// 
			// frmJPostOptions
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
			this.Name = "frmJPostOptions";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Jerusalem Post";
			this.Load += new System.EventHandler(this.frmJPostOptions_Load);
			this.tabOptions.ResumeLayout(false);
			this.tabWebsite.ResumeLayout(false);
			this.tabOffline.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Copies the Checked state of all seventeen boxes into a Config and writes it. btnOK_Click
		/// calls it before closing, and btnSave_Click calls it on its own.
		/// </summary>
		private void SaveSettings()
		{
			try
			{
				// A new Config is built on every call, and nothing from frmJPostOptions_Load is
				// reused.
				Config config = new Config();
				// The stored settings are loaded first, so properties this dialog does not set are
				// saved back with their loaded values.
				config.LoadConfigSettings();

				// Some labels differ from the property names: chkDownloadNational shows "Israel"
				// and chkDownloadWorld shows "International".
				config.UseJPost					= chkGetNewsWhenDownloading.Checked;
				config.DownloadJPostMainPicture	= chkDownloadMainPicture.Checked;
				config.DownloadJPostTopNews		= chkDownloadTopNews.Checked;
				config.DownloadJPostNationalNews	= chkDownloadNational.Checked;
				config.DownloadJPostBusinessNews	= chkDownloadBusiness.Checked;
				config.DownloadJPostWorldNews		= chkDownloadWorld.Checked;
				config.DownloadJPostEntertainmentNews	= chkDownloadEntertainment.Checked;
				config.DownloadJPostColumnsNews	= chkDownloadColumns.Checked;
				config.DownloadJPostSecurityNews	= chkDownloadSecurity.Checked;
				config.DownloadJPostHealthNews		= chkDownloadHealth.Checked;
				config.DownloadJPostSportsNews		= chkDownloadSports.Checked;
				config.DownloadJPostFeatureNews	= chkDownloadFeatures.Checked;
				config.DownloadJPostInJerusalemNews = chkDownloadInJerusalem.Checked;
				config.DownloadJPostJewishWorldNews = chkDownloadJewishWorld.Checked;
				config.DownloadJPostMusicNews		= chkDownloadMusic.Checked;
				config.DownloadJPostMiddleEastNews	= chkDownloadMiddleEast.Checked;
				config.DownloadJPostScienceNews	= chkDownloadScience.Checked;

				// Save errors are only reported here. The caller still proceeds as if the save
				// succeeded.
				config.SaveConfig();
			}
			catch(Exception exc)
			{
				string msg = exc.Message;
				MessageBox.Show("Problem saving settings");
			}
		}

		#endregion

		/// <summary>
		/// Saves without setting DialogResult or closing the form, so the dialog stays open.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			this.SaveSettings();
		}

		private void frmJPostOptions_Load(object sender, System.EventArgs e)
		{
			// Any failure while loading is swallowed, and the boxes keep their designer defaults:
			// news on, everything else off.
			try
			{
				// If a step throws partway through, the boxes set before it keep the loaded values
				// and the rest keep designer defaults. For example, a failure while reading
				// DownloadJPostWorldNews leaves Top News and Israel loaded but International and
				// everything after it at their defaults.
				Config config = new Config();
				config.LoadConfigSettings();

				// Setting Checked fires CheckedChanged only when the value changes. The designer
				// starts this box checked, so a stored true leaves the main-picture box enabled
				// without the handler running, and a stored false disables it.
				chkGetNewsWhenDownloading.Checked	= config.UseJPost;
				chkDownloadMainPicture.Checked		= config.DownloadJPostMainPicture;
				chkDownloadTopNews.Checked			= config.DownloadJPostTopNews;
				chkDownloadNational.Checked			= config.DownloadJPostNationalNews;
				chkDownloadWorld.Checked			= config.DownloadJPostWorldNews;
				chkDownloadBusiness.Checked			= config.DownloadJPostBusinessNews;
				chkDownloadEntertainment.Checked	= config.DownloadJPostEntertainmentNews;
				chkDownloadColumns.Checked			= config.DownloadJPostColumnsNews;
				chkDownloadSecurity.Checked			= config.DownloadJPostSecurityNews;
				chkDownloadHealth.Checked			= config.DownloadJPostHealthNews;
				chkDownloadSports.Checked			= config.DownloadJPostSportsNews;
				chkDownloadFeatures.Checked			= config.DownloadJPostFeatureNews;
				chkDownloadInJerusalem.Checked		= config.DownloadJPostInJerusalemNews;
				chkDownloadJewishWorld.Checked		= config.DownloadJPostJewishWorldNews;
				chkDownloadMusic.Checked			= config.DownloadJPostMusicNews;
				chkDownloadMiddleEast.Checked		= config.DownloadJPostMiddleEastNews;
				chkDownloadScience.Checked			= config.DownloadJPostScienceNews;
			}
			catch
			{
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// SaveSettings returns only after its error message box is dismissed, so a failed save
			// still shows the message before the form closes.
			this.SaveSettings();
			// DialogResult is OK even when SaveSettings failed and showed its error.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Nothing is written on Cancel; settings are saved only through OK.
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Close();
		}

		private void btnDeleteCache_Click(object sender, System.EventArgs e)
		{
			string message = "Are you sure you want to delete the JPost cache?";
			// The default button is No, so pressing Enter keeps the cache. The deletion runs at
			// once and is not undone by Cancel.
			if (MessageBox.Show(message, frmSnipper.MessageBoxTitle, 
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No)
				return;

			// A false result is shown as a warning, and a success is shown with no icon. The
			// dialog stays open in both cases.
			bool success = Config.DeleteJPostCache();
			if (success)
			{
				MessageBox.Show("JPost cache successfully deleted.", frmSnipper.MessageBoxTitle, 
					MessageBoxButtons.OK, MessageBoxIcon.None);
			}
			else
			{
				MessageBox.Show("One or more files in the JPost cache could not be deleted.", 
					frmSnipper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Nothing happens on a tab change, and switching tabs does not affect any stored or
		/// displayed setting.
		/// </summary>
		private void tabOptions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Runs on user clicks and also when frmJPostOptions_Load changes Checked. The main-picture
		/// box's enabled state therefore follows the stored UseJPost value as soon as the form
		/// loads.
		/// </summary>
		private void chkGetNewsWhenDownloading_CheckedChanged(object sender, System.EventArgs e)
		{
			// The main-picture option only applies when news is fetched. It is disabled rather
			// than cleared, so its Checked value is still saved.
			if (this.chkGetNewsWhenDownloading.Checked == true)
				this.chkDownloadMainPicture.Enabled = true;
			else
				this.chkDownloadMainPicture.Enabled = false;
		}

	}
}
