/*
 * Shows and edits the offline-download schedule: an on/off flag, plus either an hourly interval,
 * one daily time or two daily times. On load the form fills the half-hour time lists, sets default
 * times, reads the stored settings from Config, and then calls the checkbox handler so each
 * control's enabled state matches what was loaded. The checkbox handler, SetComboboxes and the
 * three radio handlers together enable only the inputs the chosen mode uses. OK reloads Config,
 * overwrites the fields of the chosen mode, saves and closes; Cancel closes without saving.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace Snipper
{
	/// <summary>
	/// Dialog that loads the stored offline-download schedule on open and writes it back to Config
	/// when OK is pressed.
	/// </summary>
	public class frmOfflineOptions : System.Windows.Forms.Form
	{
		/// <summary>
		/// Gates the whole schedule; while it is cleared, every radio button and combo box is
		/// disabled whichever option is checked.
		/// </summary>
		private System.Windows.Forms.CheckBox chkEnableOfflineDownloading;
		private System.Windows.Forms.RadioButton optEverySomeManyHours;
		/// <summary>
		/// Editable text box, so any typed value reaches btnOK_Click and is parsed there.
		/// </summary>
		private System.Windows.Forms.ComboBox cboHours;
		private System.Windows.Forms.Label lblHours;
		private System.Windows.Forms.RadioButton optOnceADay;
		/// <summary>
		/// Holds "hh:mm" text on the 12-hour clock; the meaning comes only from pairing it with the
		/// matching am/pm box.
		/// </summary>
		private System.Windows.Forms.ComboBox cboSecondDownloadTime;
		private System.Windows.Forms.ComboBox cboSecondDownloadAmPm;
		private System.Windows.Forms.RadioButton optTwiceADay;
		private System.Windows.Forms.ComboBox cboFirstDownloadTime;
		private System.Windows.Forms.Label lblFirstDownload;
		private System.Windows.Forms.Label lblSecondDownload;
		private System.Windows.Forms.ComboBox cboFirstDownloadAmPm;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;

		/// <summary>
		/// Disposed in Dispose when not null; nothing in this form assigns it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmOfflineOptions()
		{
			InitializeComponent();
		}

		// <summary>
		// Clean up any resources being used.
		// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the controls and wires their events; "Every" starts checked here, so interval
		/// mode is the default before Load changes anything.
		/// </summary>
		private void InitializeComponent()
		{
			this.chkEnableOfflineDownloading = new System.Windows.Forms.CheckBox();
			this.optEverySomeManyHours = new System.Windows.Forms.RadioButton();
			this.cboHours = new System.Windows.Forms.ComboBox();
			this.lblHours = new System.Windows.Forms.Label();
			this.optOnceADay = new System.Windows.Forms.RadioButton();
			this.cboSecondDownloadTime = new System.Windows.Forms.ComboBox();
			this.cboSecondDownloadAmPm = new System.Windows.Forms.ComboBox();
			this.optTwiceADay = new System.Windows.Forms.RadioButton();
			this.cboFirstDownloadAmPm = new System.Windows.Forms.ComboBox();
			this.cboFirstDownloadTime = new System.Windows.Forms.ComboBox();
			this.lblFirstDownload = new System.Windows.Forms.Label();
			this.lblSecondDownload = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// chkEnableOfflineDownloading
			//
			this.chkEnableOfflineDownloading.Location = new System.Drawing.Point(16, 16);
			this.chkEnableOfflineDownloading.Name = "chkEnableOfflineDownloading";
			this.chkEnableOfflineDownloading.Size = new System.Drawing.Size(200, 16);
			this.chkEnableOfflineDownloading.TabIndex = 0;
			this.chkEnableOfflineDownloading.Text = "Enable downloading for offline";
			this.chkEnableOfflineDownloading.CheckedChanged += new System.EventHandler(this.chkEnableOfflineDownloading_CheckedChanged);
			//
			// optEverySomeManyHours
			//
			this.optEverySomeManyHours.Checked = true;
			this.optEverySomeManyHours.Location = new System.Drawing.Point(16, 46);
			this.optEverySomeManyHours.Name = "optEverySomeManyHours";
			this.optEverySomeManyHours.Size = new System.Drawing.Size(64, 24);
			this.optEverySomeManyHours.TabIndex = 1;
			this.optEverySomeManyHours.TabStop = true;
			this.optEverySomeManyHours.Text = "Every";
			this.optEverySomeManyHours.CheckedChanged += new System.EventHandler(this.optEverySomeManyHours_CheckedChanged);
			//
			// cboHours
			//
			this.cboHours.Items.AddRange(new object[] {
				"1",
					"2",
					"3",
					"4",
					"5",
					"6",
					"7",
					"8",
					"9",
					"10",
					"11",
					"12",
					"13",
					"14",
					"15",
					"16",
					"17",
					"18",
					"19",
					"20",
					"21",
					"22",
					"23",
					"24"
				});
			this.cboHours.Location = new System.Drawing.Point(72, 48);
			this.cboHours.Name = "cboHours";
			this.cboHours.Size = new System.Drawing.Size(40, 21);
			this.cboHours.TabIndex = 2;
			this.cboHours.Text = "12";
			//
			// lblHours
			//
			this.lblHours.Location = new System.Drawing.Point(120, 50);
			this.lblHours.Name = "lblHours";
			this.lblHours.Size = new System.Drawing.Size(64, 16);
			this.lblHours.TabIndex = 3;
			this.lblHours.Text = "hours";
			//
			// optOnceADay
			//
			this.optOnceADay.Location = new System.Drawing.Point(16, 80);
			this.optOnceADay.Name = "optOnceADay";
			this.optOnceADay.Size = new System.Drawing.Size(80, 16);
			this.optOnceADay.TabIndex = 4;
			this.optOnceADay.Text = "Once a day";
			this.optOnceADay.CheckedChanged += new System.EventHandler(this.optOnceADay_CheckedChanged);
			//
			// cboSecondDownloadTime
			//
			this.cboSecondDownloadTime.Location = new System.Drawing.Point(120, 176);
			this.cboSecondDownloadTime.Name = "cboSecondDownloadTime";
			this.cboSecondDownloadTime.Size = new System.Drawing.Size(56, 21);
			this.cboSecondDownloadTime.TabIndex = 10;
			this.cboSecondDownloadTime.Text = "06:00";
			//
			// cboSecondDownloadAmPm
			//
			this.cboSecondDownloadAmPm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSecondDownloadAmPm.Items.AddRange(new object[] {
				"am",
					"pm"
				});
			this.cboSecondDownloadAmPm.Location = new System.Drawing.Point(184, 176);
			this.cboSecondDownloadAmPm.Name = "cboSecondDownloadAmPm";
			this.cboSecondDownloadAmPm.Size = new System.Drawing.Size(40, 21);
			this.cboSecondDownloadAmPm.TabIndex = 11;
			//
			// optTwiceADay
			//
			this.optTwiceADay.Location = new System.Drawing.Point(16, 112);
			this.optTwiceADay.Name = "optTwiceADay";
			this.optTwiceADay.Size = new System.Drawing.Size(96, 16);
			this.optTwiceADay.TabIndex = 5;
			this.optTwiceADay.Text = "Twice a day";
			this.optTwiceADay.CheckedChanged += new System.EventHandler(this.optTwiceADay_CheckedChanged);
			//
			// cboFirstDownloadAmPm
			//
			this.cboFirstDownloadAmPm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboFirstDownloadAmPm.Items.AddRange(new object[] {
				"am",
					"pm"
				});
			this.cboFirstDownloadAmPm.Location = new System.Drawing.Point(184, 144);
			this.cboFirstDownloadAmPm.Name = "cboFirstDownloadAmPm";
			this.cboFirstDownloadAmPm.Size = new System.Drawing.Size(40, 21);
			this.cboFirstDownloadAmPm.TabIndex = 8;
			//
			// cboFirstDownloadTime
			//
			this.cboFirstDownloadTime.Location = new System.Drawing.Point(120, 144);
			this.cboFirstDownloadTime.Name = "cboFirstDownloadTime";
			this.cboFirstDownloadTime.Size = new System.Drawing.Size(56, 21);
			this.cboFirstDownloadTime.TabIndex = 7;
			this.cboFirstDownloadTime.Text = "06:00";
			//
			// lblFirstDownload
			//
			this.lblFirstDownload.Location = new System.Drawing.Point(16, 146);
			this.lblFirstDownload.Name = "lblFirstDownload";
			this.lblFirstDownload.Size = new System.Drawing.Size(88, 16);
			this.lblFirstDownload.TabIndex = 6;
			this.lblFirstDownload.Text = "First download:";
			//
			// lblSecondDownload
			//
			this.lblSecondDownload.Location = new System.Drawing.Point(16, 178);
			this.lblSecondDownload.Name = "lblSecondDownload";
			this.lblSecondDownload.Size = new System.Drawing.Size(104, 16);
			this.lblSecondDownload.TabIndex = 9;
			this.lblSecondDownload.Text = "Second download:";
			//
			// btnCancel
			//
			this.btnCancel.BackColor = System.Drawing.SystemColors.ControlLight;
			this.btnCancel.Location = new System.Drawing.Point(123, 240);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 24);
			this.btnCancel.TabIndex = 13;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// btnOK
			//
			this.btnOK.BackColor = System.Drawing.SystemColors.ControlLight;
			this.btnOK.Location = new System.Drawing.Point(43, 240);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(72, 24);
			this.btnOK.TabIndex = 12;
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			// frmOfflineOptions
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(238, 291);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblSecondDownload);
			this.Controls.Add(this.lblFirstDownload);
			this.Controls.Add(this.cboFirstDownloadTime);
			this.Controls.Add(this.cboFirstDownloadAmPm);
			this.Controls.Add(this.optTwiceADay);
			this.Controls.Add(this.cboSecondDownloadAmPm);
			this.Controls.Add(this.cboSecondDownloadTime);
			this.Controls.Add(this.optOnceADay);
			this.Controls.Add(this.lblHours);
			this.Controls.Add(this.cboHours);
			this.Controls.Add(this.optEverySomeManyHours);
			this.Controls.Add(this.chkEnableOfflineDownloading);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmOfflineOptions";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Offline";
			this.Load += new System.EventHandler(this.frmOfflineOptions_Load);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Load calls this with null arguments, so it must not read sender or e. When enabling,
		/// SetComboboxes decides which inputs open.
		/// </summary>
		private void chkEnableOfflineDownloading_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.chkEnableOfflineDownloading.Checked == true)
			{
				this.optEverySomeManyHours.Enabled = true;
				this.optOnceADay.Enabled = true;
				this.optTwiceADay.Enabled = true;
				
				SetComboboxes();
			}
			else
			{
				this.optEverySomeManyHours.Enabled = false;
				this.optOnceADay.Enabled = false;
				this.optTwiceADay.Enabled = false;

				this.cboHours.Enabled = false;

				this.cboFirstDownloadTime.Enabled = false;
				this.cboFirstDownloadAmPm.Enabled = false;
				this.cboSecondDownloadTime.Enabled = false;
				this.cboSecondDownloadAmPm.Enabled = false;
			}
		}

		/// <summary>
		/// Enables only the inputs for the chosen schedule. The hours interval is used whenever
		/// neither daily option is checked.
		/// </summary>
		private void SetComboboxes()
		{
			// Once a day is tested first, then twice a day, and interval mode is whatever remains.
			if (this.optOnceADay.Checked == true)
			{
				this.cboFirstDownloadTime.Enabled = true;
				this.cboFirstDownloadAmPm.Enabled = true;
				this.cboSecondDownloadTime.Enabled = false;
				this.cboSecondDownloadAmPm.Enabled = false;
				this.cboHours.Enabled = false;
			}
			else
			{
				if (this.optTwiceADay.Checked == true)
				{
					this.cboFirstDownloadTime.Enabled = true;
					this.cboFirstDownloadAmPm.Enabled = true;
					this.cboSecondDownloadTime.Enabled = true;
					this.cboSecondDownloadAmPm.Enabled = true;
					this.cboHours.Enabled = false;
				}
				else
				{
					this.cboFirstDownloadTime.Enabled = false;
					this.cboFirstDownloadAmPm.Enabled = false;
					this.cboSecondDownloadTime.Enabled = false;
					this.cboSecondDownloadAmPm.Enabled = false;
					this.cboHours.Enabled = true;
				}
			}			
		}

		/// <summary>
		/// Only the fields for the selected mode are written, so switching modes leaves the other
		/// mode's stored values as loaded.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Stored settings are loaded first so that values this dialog does not set keep
				// their saved values when SaveConfig runs.
				Config config = new Config();
				config.LoadConfigSettings();
				
				if (this.chkEnableOfflineDownloading.Checked == true)
				{
					config.DownloadOffline = true;

					if ((this.optOnceADay.Checked == true) || (this.optTwiceADay.Checked == true))
					{
						// Time and am/pm are joined and parsed with the current culture, for
						// example "04:00 pm" becomes today at 16:00. If parsing throws, SaveConfig
						// and Close are skipped, so nothing is saved and the dialog stays open with
						// the error shown.
						config.TimeForFirstDownload = Convert.ToDateTime(this.cboFirstDownloadTime.Text + " " + this.cboFirstDownloadAmPm.Text);

						if (this.optOnceADay.Checked == true)
						{
							config.DownloadOnceADay = true;
						}
						else
						{
							config.DownloadTwiceADay = true;
							// If this second parse throws, the first time is already assigned on
							// config, but since SaveConfig is skipped nothing reaches storage.
							config.TimeForSecondDownload = Convert.ToDateTime(this.cboSecondDownloadTime.Text + " " + this.cboSecondDownloadAmPm.Text);
						}
					}
					else
					{
						// The list offers 1 to 24, but the box accepts typed text, so a non-number
						// throws and saves nothing.
						config.TimeIntervalForDownload = Convert.ToInt32(this.cboHours.Text);
					}
				}
				else				
				{
					config.DownloadOffline = false;
				}

				config.SaveConfig();
				// Reached only after a successful save, so a failed save leaves the dialog open.
				this.Close();
			}
			catch(Exception ex)
			{
				// The dialog stays open with the entered values, so the user can correct the input
				// and press OK again.
				MessageBox.Show(ex.Message, frmSnipper.MessageBoxTitle);
			}
		}

		private void frmOfflineOptions_Load(object sender, System.EventArgs e)
		{
			try
			{		
				Config config = new Config();
				// The list starts at 01:00 and steps by 30 minutes, so its 24 entries run from
				// 01:00 to 12:30 on the 12-hour clock used with the am/pm box.
				DateTime dtMin = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 1, 0, 0);

				this.cboHours.Text = "12";

				// Worked example: i = 0 adds "01:00", i = 1 adds "01:30", and i = 23 adds 1:00
				// plus 23 × 30 = 690 minutes, shown as "12:30".
				for (int i = 0; i < 24; i++)
				{
					// Populate dropdown
					this.cboFirstDownloadTime.Items.Add(dtMin.ToString("hh:mm"));
					this.cboSecondDownloadTime.Items.Add(dtMin.ToString("hh:mm"));
					dtMin = dtMin.AddMinutes(30);
				}

				// These defaults stay visible unless the stored schedule replaces them.
				this.cboFirstDownloadTime.Text = "06:00";
				this.cboFirstDownloadAmPm.Text = "am";
				this.cboSecondDownloadTime.Text = "04:00";
				this.cboSecondDownloadAmPm.Text = "pm";

				if (config.DownloadOffline == true)
				{
					this.chkEnableOfflineDownloading.Checked = true;
				}
				else
				{
					this.chkEnableOfflineDownloading.Checked = false;
				}

				// From here the stored values replace the defaults and the checkbox state set just
				// above.
				config.LoadConfigSettings();
				this.chkEnableOfflineDownloading.Checked = config.DownloadOffline;
				this.optOnceADay.Checked = config.DownloadOnceADay;
				this.optTwiceADay.Checked = config.DownloadTwiceADay;
				
				if ((this.optOnceADay.Checked == true) || (this.optTwiceADay.Checked == true))
				{
					dtMin = config.TimeForFirstDownload;
					this.cboFirstDownloadTime.Text = dtMin.ToString("hh:mm");
					// "tt" yields the current culture's designator; for example, a stored 16:00
					// becomes "04:00" with "PM" in English cultures.
					this.cboFirstDownloadAmPm.Text = dtMin.ToString("tt");
					
					if (this.optTwiceADay.Checked == true)
					{
						dtMin = config.TimeForSecondDownload;
						this.cboSecondDownloadTime.Text = dtMin.ToString("hh:mm");
						this.cboSecondDownloadAmPm.Text = dtMin.ToString("tt");
					}
				}
				else
				{
					// Interval mode is the fallback when neither daily option is stored.
					this.optEverySomeManyHours.Checked = true;
					// The stored integer interval is shown as text, replacing the "12" set
					// earlier.
					this.cboHours.Text = config.TimeIntervalForDownload.ToString();
				}

				// Called directly because setting Checked to an unchanged value raises no event,
				// so this puts every control's enabled state in line with the final loaded values.
				chkEnableOfflineDownloading_CheckedChanged(null, null);
			}
			catch(Exception ex)
			{
				// The exception is held only in this local, so the form opens silently with
				// whatever had been set before the failure.
				string ErrMsg = ex.Message;
			}
		}

		/// <summary>
		/// Acts only when becoming checked; the event raised when it is unchecked is ignored, and
		/// the newly checked option's handler sets the state instead.
		/// </summary>
		private void optOnceADay_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.optOnceADay.Checked == true)
			{
				this.cboFirstDownloadTime.Enabled = true;
				this.cboFirstDownloadAmPm.Enabled = true;
				this.cboSecondDownloadTime.Enabled = false;
				this.cboSecondDownloadAmPm.Enabled = false;
				this.cboHours.Enabled = false;
			}
		}

		private void optTwiceADay_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.optTwiceADay.Checked == true)
			{
				this.cboFirstDownloadTime.Enabled = true;
				this.cboFirstDownloadAmPm.Enabled = true;
				this.cboSecondDownloadTime.Enabled = true;
				this.cboSecondDownloadAmPm.Enabled = true;
				this.cboHours.Enabled = false;
			}
		}

		/// <summary>
		/// Unlike the other two handlers, this one runs the same way on both checking and
		/// unchecking.
		/// </summary>
		private void optEverySomeManyHours_CheckedChanged(object sender, System.EventArgs e)
		{
			this.cboHours.Enabled = true;
			this.cboFirstDownloadTime.Enabled = false;
			this.cboFirstDownloadAmPm.Enabled = false;
			this.cboSecondDownloadTime.Enabled = false;
			this.cboSecondDownloadAmPm.Enabled = false;
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Config is never touched on this path, so any edits are discarded.
			this.Close();
		}

	}
}
