/*
 * Lets the user choose, for each news site, whether its news is fetched and whether its main
 * picture is downloaded, and lets them clear the CNN and JPost caches. Load copies the stored
 * Config into the checkboxes and sets DialogResult to OK. Closing with OK writes all six checkbox
 * values back through SaveSettings, while Cancel sets DialogResult to Cancel first so nothing is
 * written. CNN and JPost each enable or disable their picture checkbox from their site checkbox;
 * MSNBC has no such handler, so its picture option stays enabled.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Snipper
{
	/// <summary>
	/// Summary description for frmWebsites.
	/// </summary>
	public class frmWebsites : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox picCNN;
		private System.Windows.Forms.CheckBox chkCNN;
		private System.Windows.Forms.PictureBox picMSNBC;
		private System.Windows.Forms.CheckBox chkMSNBC;
		private System.Windows.Forms.PictureBox picJPost;
		private System.Windows.Forms.TabPage tabCNN;
		private System.Windows.Forms.TabPage tabMSNBC;
		private System.Windows.Forms.TabPage tabJPost;
		private System.Windows.Forms.TabControl tabOptions;
		private System.Windows.Forms.CheckBox chkDownloadCNNMainPicture;
		private System.Windows.Forms.CheckBox chkDownloadMSNBCMainPicture;
		private System.Windows.Forms.CheckBox chkDownloadJPostMainPicture;
		private System.Windows.Forms.MainMenu mnuWebsites;
		private System.Windows.Forms.MenuItem mnuOK;
		private System.Windows.Forms.MenuItem mnuCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnDeleteCNNCache;
		private System.Windows.Forms.Button btnDeleteJPostCache;
		private System.Windows.Forms.CheckBox chkJPost;
		public frmWebsites()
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
		/// Builds three tabs with the same layout: a logo, a "get news" checkbox that starts
		/// checked, and a picture checkbox that starts unchecked. CNN and JPost also get a cache
		/// button, while MSNBC gets a red label instead. Each logo is fetched from the form's
		/// resources by an exact key such as "picCNN.Image", so the key must match the stored
		/// resource name.
		/// </summary>
		void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmWebsites));
			this.tabOptions = new System.Windows.Forms.TabControl();
			this.tabCNN = new System.Windows.Forms.TabPage();
			this.btnDeleteCNNCache = new System.Windows.Forms.Button();
			this.chkDownloadCNNMainPicture = new System.Windows.Forms.CheckBox();
			this.picCNN = new System.Windows.Forms.PictureBox();
			this.chkCNN = new System.Windows.Forms.CheckBox();
			this.tabMSNBC = new System.Windows.Forms.TabPage();
			this.label1 = new System.Windows.Forms.Label();
			this.chkDownloadMSNBCMainPicture = new System.Windows.Forms.CheckBox();
			this.picMSNBC = new System.Windows.Forms.PictureBox();
			this.chkMSNBC = new System.Windows.Forms.CheckBox();
			this.tabJPost = new System.Windows.Forms.TabPage();
			this.btnDeleteJPostCache = new System.Windows.Forms.Button();
			this.chkDownloadJPostMainPicture = new System.Windows.Forms.CheckBox();
			this.picJPost = new System.Windows.Forms.PictureBox();
			this.chkJPost = new System.Windows.Forms.CheckBox();
			this.mnuWebsites = new System.Windows.Forms.MainMenu();
			this.mnuOK = new System.Windows.Forms.MenuItem();
			this.mnuCancel = new System.Windows.Forms.MenuItem();
			this.tabOptions.Controls.Add(this.tabCNN);
			this.tabOptions.Controls.Add(this.tabMSNBC);
			this.tabOptions.Controls.Add(this.tabJPost);
			this.tabOptions.SelectedIndex = 0;
			this.tabOptions.Size = new System.Drawing.Size(240, 272);
			this.tabCNN.Controls.Add(this.btnDeleteCNNCache);
			this.tabCNN.Controls.Add(this.chkDownloadCNNMainPicture);
			this.tabCNN.Controls.Add(this.picCNN);
			this.tabCNN.Controls.Add(this.chkCNN);
			this.tabCNN.Location = new System.Drawing.Point(4, 4);
			this.tabCNN.Size = new System.Drawing.Size(232, 246);
			this.tabCNN.Text = "CNN";
			this.btnDeleteCNNCache.Location = new System.Drawing.Point(60, 96);
			this.btnDeleteCNNCache.Size = new System.Drawing.Size(112, 24);
			this.btnDeleteCNNCache.Text = "Delete Cache";
			this.btnDeleteCNNCache.Click += new System.EventHandler(this.btnDeleteCNNCache_Click);
			this.chkDownloadCNNMainPicture.Location = new System.Drawing.Point(16, 64);
			this.chkDownloadCNNMainPicture.Size = new System.Drawing.Size(184, 16);
			this.chkDownloadCNNMainPicture.Text = "Download main picture";
			this.picCNN.Image = ((System.Drawing.Image)(resources.GetObject("picCNN.Image")));
			this.picCNN.Location = new System.Drawing.Point(8, 8);
			this.picCNN.Size = new System.Drawing.Size(88, 24);
			this.chkCNN.Checked = true;
			this.chkCNN.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkCNN.Location = new System.Drawing.Point(16, 40);
			this.chkCNN.Size = new System.Drawing.Size(192, 16);
			this.chkCNN.Text = "Get news when downloading";
			this.chkCNN.CheckStateChanged += new System.EventHandler(this.chkCNN_CheckStateChanged);
			this.tabMSNBC.Controls.Add(this.label1);
			this.tabMSNBC.Controls.Add(this.chkDownloadMSNBCMainPicture);
			this.tabMSNBC.Controls.Add(this.picMSNBC);
			this.tabMSNBC.Controls.Add(this.chkMSNBC);
			this.tabMSNBC.Location = new System.Drawing.Point(4, 4);
			this.tabMSNBC.Size = new System.Drawing.Size(232, 246);
			this.tabMSNBC.Text = "MSNBC";
			this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
			this.label1.ForeColor = System.Drawing.Color.Red;
			this.label1.Location = new System.Drawing.Point(24, 115);
			this.label1.Size = new System.Drawing.Size(184, 16);
			this.label1.Text = "CURRENTLY NOT AVAILABLE";
			this.chkDownloadMSNBCMainPicture.Location = new System.Drawing.Point(16, 80);
			this.chkDownloadMSNBCMainPicture.Size = new System.Drawing.Size(184, 16);
			this.chkDownloadMSNBCMainPicture.Text = "Download main picture";
			this.picMSNBC.Image = ((System.Drawing.Image)(resources.GetObject("picMSNBC.Image")));
			this.picMSNBC.Location = new System.Drawing.Point(8, 8);
			this.picMSNBC.Size = new System.Drawing.Size(64, 40);
			this.chkMSNBC.Checked = true;
			this.chkMSNBC.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkMSNBC.Location = new System.Drawing.Point(16, 56);
			this.chkMSNBC.Size = new System.Drawing.Size(200, 16);
			this.chkMSNBC.Text = "Get news when downloading";
			this.tabJPost.Controls.Add(this.btnDeleteJPostCache);
			this.tabJPost.Controls.Add(this.chkDownloadJPostMainPicture);
			this.tabJPost.Controls.Add(this.picJPost);
			this.tabJPost.Controls.Add(this.chkJPost);
			this.tabJPost.Location = new System.Drawing.Point(4, 4);
			this.tabJPost.Size = new System.Drawing.Size(232, 246);
			this.tabJPost.Text = "Jerusalem Post";
			this.btnDeleteJPostCache.Location = new System.Drawing.Point(60, 111);
			this.btnDeleteJPostCache.Size = new System.Drawing.Size(112, 24);
			this.btnDeleteJPostCache.Text = "Delete Cache";
			this.btnDeleteJPostCache.Click += new System.EventHandler(this.btnDeleteJPostCache_Click);
			this.chkDownloadJPostMainPicture.Location = new System.Drawing.Point(16, 64);
			this.chkDownloadJPostMainPicture.Size = new System.Drawing.Size(184, 16);
			this.chkDownloadJPostMainPicture.Text = "Download main picture";
			this.picJPost.Image = ((System.Drawing.Image)(resources.GetObject("picJPost.Image")));
			this.picJPost.Location = new System.Drawing.Point(8, 8);
			this.picJPost.Size = new System.Drawing.Size(112, 32);
			this.chkJPost.Checked = true;
			this.chkJPost.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkJPost.Location = new System.Drawing.Point(16, 40);
			this.chkJPost.Size = new System.Drawing.Size(192, 16);
			this.chkJPost.Text = "Get news when downloading";
			this.chkJPost.CheckStateChanged += new System.EventHandler(this.chkJPost_CheckStateChanged);
			this.mnuWebsites.MenuItems.Add(this.mnuOK);
			this.mnuWebsites.MenuItems.Add(this.mnuCancel);
			this.mnuOK.Text = "OK";
			this.mnuOK.Click += new System.EventHandler(this.mnuOK_Click);
			this.mnuCancel.Text = "Cancel";
			this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Controls.Add(this.tabOptions);
			this.MaximizeBox = false;
			this.Menu = this.mnuWebsites;
			this.MinimizeBox = false;
			this.Text = "Websites";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmWebsites_Closing);
			this.Load += new System.EventHandler(this.frmWebsites_Load);
		}

		/// <summary>
		/// Writes all six options from the current checkboxes; a failure shows a message but does
		/// not stop the dialog from closing.
		/// </summary>
		private void SaveSettings()
		{
			try
			{
				// Loading first means SaveConfig works from a Config filled with the stored
				// settings, with only these six properties replaced by the checkbox values.
				Config config = new Config();
				config.LoadConfigSettings();
				config.UseCNN = chkCNN.Checked;
				config.DownloadCNNMainPicture = chkDownloadCNNMainPicture.Checked;
				config.UseMSNBC = chkMSNBC.Checked;
				config.DownloadMSNBCMainPicture = chkDownloadMSNBCMainPicture.Checked;
				config.UseJPost = chkJPost.Checked;
				config.DownloadJPostMainPicture = chkDownloadJPostMainPicture.Checked;
				config.SaveConfig();
			}
			catch(Exception ex)
			{
				ex.Message.ToString();
				MessageBox.Show("Problem saving settings", frmSnipper.MessageBoxTitle);
			}
		}
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			SaveSettings();
		}
		private void frmWebsites_Load(object sender, System.EventArgs e)
		{
			// If loading fails, the controls keep their designer defaults: every site checked and
			// no main picture downloads. The failure is shown and OK is turned off, so those
			// defaults are not saved over the stored settings.
			try
			{
				// A new Config is loaded each time the dialog opens, so the checkboxes show the
				// stored settings rather than edits from an earlier visit that was cancelled.
				Config config = new Config();
				config.LoadConfigSettings();
				// Changing Checked here raises CheckStateChanged for CNN and JPost, which sets
				// whether their picture option is enabled.
				chkCNN.Checked = config.UseCNN;
				chkDownloadCNNMainPicture.Checked = config.DownloadCNNMainPicture;
				chkMSNBC.Checked = config.UseMSNBC;
				chkDownloadMSNBCMainPicture.Checked = config.DownloadMSNBCMainPicture;
				chkJPost.Checked = config.UseJPost;
				chkDownloadJPostMainPicture.Checked = config.DownloadJPostMainPicture;
				// Closing saves whenever DialogResult is OK, so after a successful load any close
				// other than Cancel writes the settings.
				this.DialogResult = DialogResult.OK;
			}
			catch
			{
				MessageBox.Show("Problem loading settings", frmSnipper.MessageBoxTitle);
				mnuOK.Enabled = false;
			}
		}
		private void mnuCancel_Click(object sender, System.EventArgs e)
		{
			// This must be set before Close so the Closing handler skips saving.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
		/// <summary>
		/// Because DialogResult is OK when Close runs, the Closing handler calls SaveSettings
		/// again, so this path writes the settings twice. A failed save shows its message, but the
		/// dialog still closes.
		/// </summary>
		private void mnuOK_Click(object sender, System.EventArgs e)
		{
			SaveSettings();
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		/// <summary>
		/// Saves only when DialogResult is OK; Cancel sets Cancel before closing, so its changes
		/// are dropped.
		/// </summary>
		private void frmWebsites_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(this.DialogResult == DialogResult.OK)
			{
				SaveSettings();
			}
		}
		private void btnDeleteCNNCache_Click(object sender, System.EventArgs e)
		{
			// Button2 makes No the default, so confirming by reflex keeps the cache.
			if(MessageBox.Show("Are you sure you want to delete the CNN cache?", frmSnipper.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button2)==DialogResult.No)
			{
				return;
			}
			// False means at least one cached file could not be deleted.
			if(Config.DeleteCNNCache())
			{
				MessageBox.Show("CNN cache successfully deleted.", frmSnipper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
			}
			else
			{
				MessageBox.Show("One or more files in the CNN cache could not be deleted deleted.", frmSnipper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
		}
		private void chkCNN_CheckStateChanged(object sender, System.EventArgs e)
		{
			// The picture option can be changed only while its site is being fetched; its checked
			// value is still saved.
			if(chkCNN.Checked)
				chkDownloadCNNMainPicture.Enabled = true;
			else
				chkDownloadCNNMainPicture.Enabled = false;
		}
		/// <summary>
		/// Follows the same flow as the CNN button: No is the default answer, and a false result
		/// from Config.DeleteJPostCache is reported as a warning rather than an error.
		/// </summary>
		private void btnDeleteJPostCache_Click(object sender, System.EventArgs e)
		{
			if(MessageBox.Show("Are you sure you want to delete the JPost cache?", frmSnipper.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button2)==DialogResult.No)
			{
				return;
			}
			if(Config.DeleteJPostCache())
			{
				MessageBox.Show("JPost cache successfully deleted.", frmSnipper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
			}
			else
			{
				MessageBox.Show("One or more files in the JPost cache could not be deleted deleted.", frmSnipper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// As with CNN, the JPost picture option is enabled only while JPost is checked. This
		/// handler also runs when Load changes chkJPost.Checked from its default of true to false,
		/// which disables the picture option before the user sees the form.
		/// </summary>
		private void chkJPost_CheckStateChanged(object sender, System.EventArgs e)
		{
			if(chkJPost.Checked)
				chkDownloadJPostMainPicture.Enabled = true;
			else
				chkDownloadJPostMainPicture.Enabled = false;
		}
	}
}
