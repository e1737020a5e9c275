/*
 * Lets the user pick a weather location through cascading drop-downs, then saves that choice and a
 * download flag through Config. On load, nine region strings are read from the Snipper.Weather
 * resources. Each string packs a region as <name:code>, optional US-region tags {name:code}, state
 * or country tags (name:code), and city lists [city:code;city:code]. Choosing a world region fills
 * the state or country list (or, for Canada, the city list), and the chosen state fills the city
 * list; currentStateCodes carries the active region string between these handlers. A saved city
 * code is restored by walking backward from the code to its enclosing tags, and GetWeatherCodes
 * with GetSelectedCode builds this string format from saved search pages.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using System.Text;

namespace Snipper
{
	/// <summary>
	/// Summary description for frmWeatherOptions.
	/// </summary>
	public class frmWeatherOptions : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.PictureBox picWeather;
		private System.Windows.Forms.ComboBox cboRegions;
		private System.Windows.Forms.ComboBox cboStates;
		private System.Windows.Forms.ComboBox cboCities;
		/// <summary>
		/// Full code strings for each world region, read from resources in the Load handler; every
		/// parser in this form depends on their &lt;…&gt;{…}(…)[…] layout.
		/// </summary>
		private string usCodes;
		private string canadaCodes;
		private string europeCodes;
		private string africaCodes;
		private string asiaCodes;
		private string australiaCodes;
		private string centralAmericaCodes;
		private string middleEastCodes;
		private string southAmericaCodes;
		private System.Windows.Forms.ComboBox cboUSRegions;
		/// <summary>
		/// Code string of the world region currently chosen; set by cboRegions_SelectedIndexChanged
		/// and read by cboStates_SelectedIndexChanged, so the region handler must run first.
		/// </summary>
		private string currentStateCodes = "";
		private System.Windows.Forms.CheckBox chkGetWeatherWhenDownloading;
		private System.Windows.Forms.Label lblWorldRegion;
		private System.Windows.Forms.Label lblState;
		private System.Windows.Forms.Label lblCity;
		private System.Windows.Forms.Label lblUSRegion;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmWeatherOptions()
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
			if( disposing )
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmWeatherOptions));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.picWeather = new System.Windows.Forms.PictureBox();
			this.chkGetWeatherWhenDownloading = new System.Windows.Forms.CheckBox();
			this.lblWorldRegion = new System.Windows.Forms.Label();
			this.cboRegions = new System.Windows.Forms.ComboBox();
			this.cboStates = new System.Windows.Forms.ComboBox();
			this.lblState = new System.Windows.Forms.Label();
			this.cboCities = new System.Windows.Forms.ComboBox();
			this.lblCity = new System.Windows.Forms.Label();
			this.cboUSRegions = new System.Windows.Forms.ComboBox();
			this.lblUSRegion = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.BackColor = System.Drawing.SystemColors.ControlLight;
			this.btnOK.Location = new System.Drawing.Point(43, 272);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(72, 24);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.BackColor = System.Drawing.SystemColors.ControlLight;
			this.btnCancel.Location = new System.Drawing.Point(123, 272);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 24);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// picWeather
			// 
			this.picWeather.Image = ((System.Drawing.Image)(resources.GetObject("picWeather.Image")));
			this.picWeather.Location = new System.Drawing.Point(16, 8);
			this.picWeather.Name = "picWeather";
			this.picWeather.Size = new System.Drawing.Size(64, 40);
			this.picWeather.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picWeather.TabIndex = 3;
			this.picWeather.TabStop = false;
			// 
			// chkGetWeatherWhenDownloading
			// 
			this.chkGetWeatherWhenDownloading.Location = new System.Drawing.Point(16, 56);
			this.chkGetWeatherWhenDownloading.Name = "chkGetWeatherWhenDownloading";
			this.chkGetWeatherWhenDownloading.Size = new System.Drawing.Size(200, 16);
			this.chkGetWeatherWhenDownloading.TabIndex = 4;
			this.chkGetWeatherWhenDownloading.Text = "Get weather when downloading";
			// 
			// lblWorldRegion
			// 
			this.lblWorldRegion.Location = new System.Drawing.Point(16, 80);
			this.lblWorldRegion.Name = "lblWorldRegion";
			this.lblWorldRegion.Size = new System.Drawing.Size(184, 16);
			this.lblWorldRegion.TabIndex = 5;
			this.lblWorldRegion.Text = "World Region";
			// 
			// cboRegions
			// 
			this.cboRegions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboRegions.Location = new System.Drawing.Point(16, 96);
			this.cboRegions.Name = "cboRegions";
			this.cboRegions.Size = new System.Drawing.Size(208, 21);
			this.cboRegions.TabIndex = 0;
			this.cboRegions.SelectedIndexChanged += new System.EventHandler(this.cboRegions_SelectedIndexChanged);
			// 
			// cboStates
			// 
			this.cboStates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboStates.Location = new System.Drawing.Point(16, 192);
			this.cboStates.Name = "cboStates";
			this.cboStates.Size = new System.Drawing.Size(208, 21);
			this.cboStates.TabIndex = 2;
			this.cboStates.SelectedIndexChanged += new System.EventHandler(this.cboStates_SelectedIndexChanged);
			// 
			// lblState
			// 
			this.lblState.Location = new System.Drawing.Point(16, 176);
			this.lblState.Name = "lblState";
			this.lblState.Size = new System.Drawing.Size(184, 16);
			this.lblState.TabIndex = 7;
			this.lblState.Text = "Country";
			// 
			// cboCities
			// 
			this.cboCities.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboCities.Location = new System.Drawing.Point(16, 240);
			this.cboCities.Name = "cboCities";
			this.cboCities.Size = new System.Drawing.Size(208, 21);
			this.cboCities.TabIndex = 3;
			// 
			// lblCity
			// 
			this.lblCity.Location = new System.Drawing.Point(16, 224);
			this.lblCity.Name = "lblCity";
			this.lblCity.Size = new System.Drawing.Size(184, 16);
			this.lblCity.TabIndex = 9;
			this.lblCity.Text = "City";
			// 
			// cboUSRegions
			// 
			this.cboUSRegions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboUSRegions.Location = new System.Drawing.Point(16, 144);
			this.cboUSRegions.Name = "cboUSRegions";
			this.cboUSRegions.Size = new System.Drawing.Size(208, 21);
			this.cboUSRegions.TabIndex = 1;
			this.cboUSRegions.SelectedIndexChanged += new System.EventHandler(this.cboUSRegions_SelectedIndexChanged);
			// 
			// lblUSRegion
			// 
			this.lblUSRegion.Location = new System.Drawing.Point(16, 128);
			this.lblUSRegion.Name = "lblUSRegion";
			this.lblUSRegion.Size = new System.Drawing.Size(184, 16);
			this.lblUSRegion.TabIndex = 11;
			this.lblUSRegion.Text = "US Region";
			// 
			// frmWeatherOptions
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(238, 303);
			this.ControlBox = false;
			this.Controls.Add(this.cboCities);
			this.Controls.Add(this.lblCity);
			this.Controls.Add(this.cboStates);
			this.Controls.Add(this.lblState);
			this.Controls.Add(this.cboRegions);
			this.Controls.Add(this.lblWorldRegion);
			this.Controls.Add(this.chkGetWeatherWhenDownloading);
			this.Controls.Add(this.picWeather);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.cboUSRegions);
			this.Controls.Add(this.lblUSRegion);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmWeatherOptions";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Weather";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmWeatherOptions_Closing);
			this.Load += new System.EventHandler(this.frmWeatherOptions_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region SaveSettings() *************************************
		private void SaveSettings()
		{
			try
			{
				// Loads the stored settings first, then overwrites only the weather flag and city
				// code before writing them back.
				Config config = new Config();
				config.LoadConfigSettings();

				config.DownloadWeather = chkGetWeatherWhenDownloading.Checked;
				// SelectedValue is the chosen City's Code because the city list binds ValueMember
				// to Code; with no city selected it is null and the call throws, which lands in
				// the catch below.
				config.CNNWeatherCode = cboCities.SelectedValue.ToString();
				config.SaveConfig();
			}
			catch(Exception exc)
			{
				string temp = exc.Message;
				MessageBox.Show("Problem saving settings");			
			}
		}
		#endregion

		#region btn Click Handlers ********************************
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			SaveSettings();
		}
		#endregion

		private void frmWeatherOptions_Load(object sender, System.EventArgs e)
		{
			// Any exception here is swallowed, so the dialog still opens with whatever had been
			// filled in before the failure.
			try
			{
				ResourceManager rm;
				// A missing resource key makes GetString return null and the Trim call throw,
				// which ends the load early.
				rm = new ResourceManager("Snipper.Weather", this.GetType().Assembly);

				Config config = new Config();
				config.LoadConfigSettings();

				usCodes			= rm.GetString("US").Trim();
				canadaCodes		= rm.GetString("Canada").Trim();
				europeCodes		= rm.GetString("Europe").Trim();
				africaCodes		= rm.GetString("Africa").Trim();
				asiaCodes		= rm.GetString("Asia").Trim();
				australiaCodes  = rm.GetString("Australia").Trim();
				centralAmericaCodes = rm.GetString("CentralAmerica").Trim();
				middleEastCodes = rm.GetString("MiddleEast").Trim();
				southAmericaCodes = rm.GetString("SouthAmerica").Trim();

				// Add Regions ******************************************************
				AddRegionNameToCombobox(usCodes);
				AddRegionNameToCombobox(canadaCodes);
				AddRegionNameToCombobox(europeCodes);
				AddRegionNameToCombobox(africaCodes);
				AddRegionNameToCombobox(asiaCodes);
				AddRegionNameToCombobox(australiaCodes);
				AddRegionNameToCombobox(centralAmericaCodes);
				AddRegionNameToCombobox(middleEastCodes);
				AddRegionNameToCombobox(southAmericaCodes);

				// These names must match the {name:code} tags in usCodes exactly, since
				// cboUSRegions_SelectedIndexChanged finds its block by searching for "{" plus the
				// selected text.
				cboUSRegions.Items.Add("Northeast");
				cboUSRegions.Items.Add("Southeast");
				cboUSRegions.Items.Add("North Central");
				cboUSRegions.Items.Add("South Central");
				cboUSRegions.Items.Add("Southwest");
				cboUSRegions.Items.Add("Northwest");
				cboUSRegions.Items.Add("Alaska/Hawaii");

				chkGetWeatherWhenDownloading.Checked = config.DownloadWeather;

				// A stored code restores the full selection chain; otherwise selecting the first
				// region raises its handler, which fills the lower lists with their first entries.
				if(config.CNNWeatherCode.Length > 0)
				{
					SelectCity(config.CNNWeatherCode);
				}
				else 
				{
					cboRegions.SelectedIndex = 0;
				}
			}
			catch
			{
			}
		}

		#region SelectCity(string cnnCode) *************************
		/// <summary>
		/// Finds which region string holds the code, then steps backward from the code to the
		/// nearest enclosing tags to recover the names to show.
		/// </summary>
		private void SelectCity(string cnnCode)
		{
			string countryCodes, name, usRegionName, regionName;
			int cnnCodeIndex;
			// hasState marks the US layout with its extra {US region} level; hasCity is cleared
			// for Canada, whose string has no (name:code) level, so no state or country is set.
			bool hasState = false;
			bool hasCity = true;

			// A code is matched with its leading ':' and a trailing ';' or ']', so only a whole
			// code at the end of a city entry matches, never a prefix of a longer code.
			if(usCodes.IndexOf(":" + cnnCode + ";") >= 0 || usCodes.IndexOf(":" + cnnCode + "]") >= 0)
			{
				countryCodes = usCodes;
				hasState = true;
			}
			else if(canadaCodes.IndexOf(":" + cnnCode + ";") >= 0 || canadaCodes.IndexOf(":" + cnnCode + "]") >= 0)
			{
				countryCodes = canadaCodes;
				hasCity = false;
			}
			else if(europeCodes.IndexOf(":" + cnnCode + ";") >= 0 || europeCodes.IndexOf(":" + cnnCode + "]") >= 0)
			{
				countryCodes = europeCodes;
			}
			else if(africaCodes.IndexOf(":" + cnnCode + ";") >= 0 || africaCodes.IndexOf(":" + cnnCode + "]") >= 0)
			{
				countryCodes = africaCodes;
			}
			else if(asiaCodes.IndexOf(":" + cnnCode + ";") >= 0 || asiaCodes.IndexOf(":" + cnnCode + "]") >= 0)
			{
				countryCodes = asiaCodes;
			}
			else if(australiaCodes.IndexOf(":" + cnnCode + ";") >= 0 || australiaCodes.IndexOf(":" + cnnCode + "]") >= 0)
			{
				countryCodes = australiaCodes;
			}
			else if(centralAmericaCodes.IndexOf(":" + cnnCode + ";") >= 0 || centralAmericaCodes.IndexOf(":" + cnnCode + "]") >= 0)
			{
				countryCodes = centralAmericaCodes;
			}
			else if(middleEastCodes.IndexOf(":" + cnnCode + ";") >= 0 || middleEastCodes.IndexOf(":" + cnnCode + "]") >= 0)
			{
				countryCodes = middleEastCodes;
			}
			else 
			{
				// A code found in none of the earlier strings falls through to South America.
				countryCodes = southAmericaCodes;
			}

			if(countryCodes.IndexOf(":" + cnnCode + ";") >= 0)
			{
				cnnCodeIndex = countryCodes.IndexOf(":" + cnnCode + ";");
			}
			else 
			{
				cnnCodeIndex = countryCodes.IndexOf(":" + cnnCode + "]");
			}

			// Worked case: in "<R1:r>(C1:c)[Alpha:A1;Beta:B2]" the code B2 sits after the ':'
			// following Beta; the last '<' before it gives R1, and the last '(' gives C1.
			int regionIndex = countryCodes.LastIndexOf("<", cnnCodeIndex);
			int colonIndex = countryCodes.IndexOf(":", regionIndex);
			regionName = countryCodes.Substring(regionIndex + 1, colonIndex - regionIndex - 1);
			// Each Text assignment selects the matching item, and that item's handler repopulates
			// the next list. The order region, US region, state, city must therefore be kept,
			// because setting a lower list first would be undone by the handler above it.
			cboRegions.Text = regionName;

			if(hasState)
			{
				int usRegionIndex = countryCodes.LastIndexOf("{", cnnCodeIndex);
				colonIndex        = countryCodes.IndexOf(":", usRegionIndex);
				usRegionName      = countryCodes.Substring(usRegionIndex + 1, colonIndex - usRegionIndex - 1);
				cboUSRegions.Text = usRegionName;
			}
			if(hasCity)
			{
				int nameIndex = countryCodes.LastIndexOf("(", cnnCodeIndex);
				colonIndex    = countryCodes.IndexOf(":", nameIndex);
				name          = countryCodes.Substring(nameIndex + 1, colonIndex - nameIndex - 1);
				cboStates.Text = name;
			}

			// The city name starts after the ';' before the code, or after the opening '[' when
			// that comes later, as it does for the first city of a list.
			int semiIndex       = countryCodes.LastIndexOf(";", cnnCodeIndex);

			// If no ';' exists before the code, LastIndexOf returns -1, which is also below the
			// '[' position.
			if(semiIndex < countryCodes.LastIndexOf("[", cnnCodeIndex))
			{
				semiIndex = countryCodes.LastIndexOf("[", cnnCodeIndex);
			}

			// cnnCodeIndex points at the ':' before the code, so this substring is exactly the
			// city name.
			string city         = countryCodes.Substring(semiIndex + 1, cnnCodeIndex - semiIndex - 1);

			cboCities.Text = city;
		}
		#endregion
		
		/// <summary>
		/// The Closing handler also saves when DialogResult is OK, so this path calls SaveSettings
		/// a second time during Close.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			SaveSettings();
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Saves on any close whose result is OK, including closes not started by the OK button.
		/// </summary>
		private void frmWeatherOptions_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(this.DialogResult == DialogResult.OK)
			{
				SaveSettings();
			}
		}

		#region AddRegionNameToCombobox(string codes) **********
		/// <summary>
		/// Takes the text between the leading '&lt;' and the first ':' as the region name, so codes
		/// must start with a &lt;name:code&gt; tag; for "&lt;R1:r&gt;..." end is 5 and the piece
		/// "R1:r&gt;" splits to R1.
		/// </summary>
		private void AddRegionNameToCombobox(string codes)
		{
			int end = codes.IndexOf(">");
			string regionData = codes.Substring(1, end);

			string[] newStringArray = regionData.Split(':');

			string regionName = newStringArray[0];

			cboRegions.Items.Add(regionName);
		}
		#endregion

		#region GetWeatherCodes() **********************************
		/// <summary>
		/// Temp method -- creates the region and city data.
		/// </summary>
		private void GetWeatherCodes()
		{
			#region Read weather search results and extract weather codes.
			// Builds the region code text from saved search pages in a fixed folder and writes it
			// to a fixed file, one line per world region, in the format the rest of this form
			// parses.
			StreamReader sr;
			string source;
			StringReader input;
			string line, name, code;
			int index, start, end, quoteIndex;
			string regionCode, regionName, stateCode, stateName;
			StringBuilder sb = new StringBuilder();
			string usState;
			bool inCities;
			StringBuilder cityBuilder = new StringBuilder();
			string usCountryData, stateData, state;
			int valueIndex, line2Index;

			string[] Filenames  = Directory.GetFiles(@"f:\temp\weather","*.htm");

			for(int i=0; i<Filenames.Length; i++)
			{
				// Since US codes have an additional set of codes for state and region,
				// build out a separate string with the us data.
				usState = "";
				regionCode = "";
				stateCode  = "";
				stateName  = "";
				cityBuilder.Length = 0;
				
				sr     = new StreamReader(Filenames[i]);
				source = sr.ReadToEnd();
				sr.Close();

				// Only pages holding a city selection list are used; others are skipped.
				index = source.IndexOf("SELECT CITY");

				if(index >=0)
				{
					GetSelectedCode(source, "region", out regionCode, out regionName);

					usCountryData = "";

					// These seven names must match the cboUSRegions items; a match becomes a
					// {name:code} tag, and the page is filed under United States with code us.
					if(regionName == "Northeast" || regionName == "Southeast" || 
						regionName == "North Central" || 
						regionName == "South Central" ||
						regionName == "Southwest" || 
						regionName == "Northwest" || 
						regionName == "Alaska/Hawaii")
					{
						usCountryData = "{" + regionName + ":" + regionCode + "}";
						regionName = "United States";
						regionCode = "us";
					}

					stateData = "<" + regionName + ":" + regionCode + ">";

					// Only add the region data once. We may have to add new
					// state codes to an existing country.
					//
					index = sb.ToString().IndexOf(regionName);

					// The region line is added only if its name is not yet anywhere in the text,
					// so later pages for the same region extend the existing line.
					if(index < 0)
					{
						sb.Append(stateData + "\r\n");
					}
					
					// index now locates the region name, so the line break after it can be found
					// later as the insertion point.
					index = sb.ToString().IndexOf(regionName);

					// Canada pages skip the state or country lookup, leaving stateCode empty so no
					// (name:code) tag is written.
					if(regionName != "Canada")
					{
						// Parse state data.
						GetSelectedCode(source, "state", out stateCode, out stateName);

						if(stateCode.Length == 0)
						{
							GetSelectedCode(source, "country", out stateCode, out stateName);
							
							if(stateCode.Length == 0)
							{
								MessageBox.Show("Neither a state or country code was found. Check the file: " + Filenames[i]);
							}
						}
					}

					input = new StringReader(source);

					inCities = false;

					// Collects option lines after the SELECT CITY marker up to the closing select
					// tag, turning each into name:code; text.
					while((line = input.ReadLine()) != null)
					{
						line = line.Trim();

						if(line.IndexOf("SELECT CITY") >= 0)
						{
							inCities = true;
						}
						else if(inCities)
						{
							if(line.IndexOf("</select>") >= 0)
							{
								break;
							}
							else if(inCities)
							{
								if(line.Length > 0)
								{
									// Get the city code --> <option value="UNSW0239">Athabasca, Alberta, Canada</option>
									valueIndex = line.IndexOf("value=") + 7;
									// valueIndex is past value=" (7 characters), so the code runs
									// to the next quote and the name runs from the first '>' to
									// the next '<'.
									quoteIndex = line.IndexOf("\"", valueIndex);
									code = line.Substring(valueIndex, quoteIndex - valueIndex);

									// Get the city name
									start = line.IndexOf(">") + 1;
									end = line.IndexOf("<", start);
									name = line.Substring(start, end - start);

									cityBuilder.Append(name + ":" + code + ";");
								}
							}
						}		
					}

					if(cityBuilder.Length > 0)
					{
						// Drops the trailing ';' so the list ends in ']' once wrapped, which
						// SelectCity's ':code]' match depends on.
						cityBuilder.Remove(cityBuilder.Length - 1, 1);
						
						// Inserting just before the region line's break appends this block after
						// any earlier blocks on that line.
						line2Index = sb.ToString().IndexOf("\r\n", index);

						if(usCountryData.Length > 0)
						{
							// Each {US region} tag is written only before its first state, so the
							// US region handler can read from one '{' to the next.
							if(sb.ToString().IndexOf(usCountryData) > 0)
							{
								usCountryData = "";
							}
						}

						if(stateCode.Length > 0)
						{
							state      = "(" + stateName + ":" + stateCode + ")";
						}
						else state = "";

						// Example result line: <R:r>{N:n}(S:s)[A:a;B:b](T:t)[C:c].
						sb.Insert(line2Index, usCountryData + state + "[" + cityBuilder.ToString() + "]");
					}
				}
			}

			#endregion

			StreamWriter sw = new StreamWriter(@"f:\temp\CountryCodes.txt");
			sw.Write(sb.ToString());
			sw.Close();
		}
		#endregion
		
		#region GetSelectedCode() **********************************
		/// <summary>
		/// Finds the code the page script compares options against, trying .value and then .text,
		/// then reads the option's display text as the name. Both outputs start empty and stay
		/// empty when no script line is found, which callers test with Length.
		/// </summary>
		private void GetSelectedCode(string data, string token, out string regionCode, out string regionName)
		{
			regionCode = "";
			regionName = "";

			try
			{
				int end;

				// Parse country data:
				// document.wpick.country.options[x].value == "US" 
				string input    = "document.wpick." + token + ".options[x].value == \"";
				int inputIndex = data.IndexOf(input);

				if(inputIndex < 0)
				{
					input    = "document.wpick." + token + ".options[x].text == \"";
					inputIndex = data.IndexOf(input);

					if(inputIndex < 0)
					{
						return;
					}
				}
		
				// The code is the text after the opening quote up to the next quote.
				regionCode     = data.Substring(inputIndex + input.Length);
				int quoteIndex = regionCode.IndexOf("\"");
				regionCode     = regionCode.Substring(0, quoteIndex);

				// Parse the country name using the region code
				// <option value="US">United States</option>
				string line    = "<option value=\"" + regionCode + "\">";
				int lineIndex = data.IndexOf(line);

				// When no option carries that value, the fallback skips the 8 characters of
				// <option>, so the name read starts with the code itself.
				if(lineIndex < 0)
				{
					line    = "<option>" + regionCode;
					lineIndex = data.IndexOf(line) + 8;

					end       = data.IndexOf("<", lineIndex);
					regionName = data.Substring(lineIndex, end - lineIndex);
				}
				else 
				{
					lineIndex = lineIndex + line.Length;
				
					end       = data.IndexOf("<", lineIndex);
					regionName = data.Substring(lineIndex, end - lineIndex);
				}
			}
			catch(Exception exc)
			{
				string temp = exc.Message;
				System.Windows.Forms.MessageBox.Show("Problem in GetSelectedCode()");
			}
			
		}
		#endregion 
		#region GetCities(string codes) ****************************
		/// <summary>
		/// Splits name:code;name:code into City objects, cutting each entry at its first ':'; an
		/// entry with no colon, such as from an empty string, makes Substring throw.
		/// </summary>
		private City[] GetCities(string codes)
		{
			string[] newStringArray = codes.Split(';');
			City[] cities = new City[newStringArray.Length];

			for(int i=0; i<newStringArray.Length; i++)
			{
				int colonIndex = newStringArray[i].IndexOf(":");

				cities[i]		= new City();
				cities[i].Name	= newStringArray[i].Substring(0, colonIndex);
				cities[i].Code	= newStringArray[i].Substring(colonIndex+1);
			}

			return cities;
		}
		#endregion

		#region ComboBox Handlers and helpers
		private void cboRegions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			bool isCanada	= false;
			string name;
			int startIndex	= 0;
			int nameIndex, colonIndex;
			bool isUS = false;
			// Region names not listed leave currentStateCodes and the flags unchanged, so the else
			// branch reparses the previous region's string.
			switch(cboRegions.Text)
			{
				case "United States":
					isUS = true;
					currentStateCodes = usCodes;
					break;
				case "Canada":
					isCanada = true;
					currentStateCodes = canadaCodes;
					break;
				case "Europe":
					currentStateCodes = europeCodes;
					break;
				case "Africa":
					currentStateCodes = africaCodes;
					break;
				case "Asia":
					currentStateCodes = asiaCodes;
					break;
				case "Australia":
					currentStateCodes = australiaCodes;
					break;
				case "Central America/Caribbean":
					currentStateCodes = centralAmericaCodes;
					break;
				case "Middle East":
					currentStateCodes = middleEastCodes;
					break;
				case "South America":
					currentStateCodes = southAmericaCodes;
					break;
			}

			if(isUS)
			{
				lblCity.Top = 224;
				cboCities.Top = 240;
				lblState.Top = 176;
				lblState.Text = "State";
				lblState.Visible = true;
				cboStates.Top = 192;
				cboStates.Visible = true;
				lblUSRegion.Visible = true;
				cboUSRegions.Visible = true;
				cboUSRegions.SelectedIndex = 0;
				// Called directly so the state list is rebuilt even when index 0 was already
				// selected and the assignment above raised no change.
				cboUSRegions_SelectedIndexChanged(null, null);
			}
			else if(isCanada)
			{
				// DataSource is cleared before Items.Clear because the Items of a bound ComboBox
				// cannot be changed directly.
				cboCities.DataSource = null;
				cboCities.Items.Clear();

				// Canada's string has a single [..] city list, taken from the first '[' to the
				// next ']'.
				int canadaBeginIndex	= currentStateCodes.IndexOf("[") + 1;
				int canadaEndIndex		= currentStateCodes.IndexOf("]", canadaBeginIndex);

				string cityCodes = currentStateCodes.Substring(canadaBeginIndex, canadaEndIndex - canadaBeginIndex);

				// Get Canadian cities.
				City[] cities = GetCities(cityCodes);

				cboCities.DataSource    = cities;
				cboCities.DisplayMember = "Name";
				cboCities.ValueMember   = "Code";

				lblState.Visible		= false;
				cboStates.Visible		= false;
				lblUSRegion.Visible		= false;
				cboUSRegions.Visible	= false;

				// Moves the city controls up into the space of the hidden state and US region
				// rows.
				lblCity.Top				= 128;

				cboCities.Top			= 144;
				cboCities.SelectedIndex	= 0;
			}
			else 
			{
				// Add the state codes to the state combobox.
				cboStates.Items.Clear();
				
				while(true)
				{
					// Each pass reads the name after '(' and then jumps past the next ']', so '('
					// characters inside that country's city list are not read as names.
					nameIndex				= currentStateCodes.IndexOf("(", startIndex);

					if(nameIndex < 0)
						break;

					nameIndex++;
					colonIndex	= currentStateCodes.IndexOf(":", nameIndex);
					name		= currentStateCodes.Substring(nameIndex, colonIndex - nameIndex);
	
					cboStates.Items.Add(name);

					startIndex = currentStateCodes.IndexOf("]", nameIndex) + 1;
				}

				lblUSRegion.Visible		= false;
				cboUSRegions.Visible	= false;

				lblState.Top			= 128;
				lblState.Text			= "Country";
				lblState.Visible		= true;
				cboStates.Top			= 144;
				cboStates.Visible		= true;
				lblCity.Top				= 176;
				cboCities.Top			= 192;
				// Items were cleared, so selecting index 0 changes the selection and fills the
				// city list through cboStates_SelectedIndexChanged; an empty list would make this
				// throw.
				cboStates.SelectedIndex = 0;
			}
		}

		private void cboStates_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			cboCities.DataSource = null;
			cboCities.Items.Clear();

			// Locates the block by searching for '(' plus the shown name, then takes the city list
			// between the next '[' and ']'.
			int startIndex = currentStateCodes.IndexOf("(" + cboStates.Text);
			int beginIndex = currentStateCodes.IndexOf("[", startIndex) + 1;
			int endIndex   = currentStateCodes.IndexOf("]", startIndex);

			string cityCodes = currentStateCodes.Substring(beginIndex, endIndex - beginIndex);

			// Get the cities of the selected state or country.
			City[] cities = GetCities(cityCodes);

			// Binds by the City property names Name and Code; SaveSettings reads the code back
			// through SelectedValue.
			cboCities.DataSource    = cities;
			cboCities.DisplayMember = "Name";
			cboCities.ValueMember   = "Code";
		}

		private void cboUSRegions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int index, colonIndex;
			string states, stateName;
			string[] newStringArray;

			// Reads only from the first '{', then takes the block from the selected {region} tag
			// up to the next '{' or the end of the string.
			int usStart    = usCodes.IndexOf("{");

			string stateData = usCodes.Substring(usStart);

			index			= stateData.IndexOf("{" + cboUSRegions.Text);

			int endOfString = stateData.IndexOf("{", index + 1);

			if(endOfString < 0)
			{
				states = stateData.Substring(index);
			}
			else 
			{
				states = stateData.Substring(index, endOfString - index);
			}
			
			cboStates.Items.Clear();

			// Get state names.
			char[] charParameter = {']'};

			// Splitting on ']' gives one piece per state, each holding its (name:code) tag; the
			// first piece also starts with the {region} tag, and the trailing empty piece is
			// skipped.
			newStringArray = states.Split(charParameter);

			for(int i=0; i<newStringArray.Length; i++)
			{
				if(newStringArray[i].Length > 0)
				{
					index		= newStringArray[i].IndexOf("(");
					endOfString = newStringArray[i].IndexOf(")");
					stateName	= newStringArray[i].Substring(index + 1, endOfString - index - 1);
					colonIndex  = stateName.IndexOf(":");
				
					stateName  = stateName.Substring(0, colonIndex);

					cboStates.Items.Add(stateName);
				}
			}

			// Selecting the first state fills the city list via cboStates_SelectedIndexChanged,
			// which searches currentStateCodes; that string is usCodes here because the region
			// handler set it.
			cboStates.SelectedIndex = 0;
		}
		#endregion
	}

	#region class City
	/// <summary>
	/// Holds one city for data binding; the city list refers to Name and Code by string, so
	/// renaming these properties breaks the display and the saved value.
	/// </summary>
	class City
	{
		private string name = "";
		private string code = "";
		public string Name
		{
			get {return name;}
			set {name = value;}
		}
		public string Code
		{
			get {return code;}
			set {code = value;}
		}
	}
	#endregion
}
