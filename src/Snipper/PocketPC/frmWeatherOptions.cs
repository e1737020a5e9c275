/*
 * Lets the user pick a weather city through cascading combo boxes and stores its code and a
 * download flag in Config. On load, nine region strings come from the Snipper.WeatherCE resources,
 * each laid out as "<Region:code>" followed by optional "{USRegion:code}", "(State:code)" and
 * "[City:code;City:code]" blocks; their region names fill cboRegions. Choosing a region sets
 * currentStateCodes and fills the state or city list, a US region fills the states under its "{"
 * marker, and a state fills cboCities with City objects whose Code is the selected value.
 * SelectCity maps a saved code back to the combo texts. GetWeatherCodes builds the same layout
 * from saved HTML pages.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Resources;
using System.Windows.Forms;
using System.Reflection;

namespace Snipper
{
	/// <summary>
	/// Summary description for Weather.
	/// </summary>
	public class frmWeatherOptions : System.Windows.Forms.Form
	{
		/// <summary>
		/// Raw code string of each world region as read from resources, in the layout
		/// GetWeatherCodes writes; SelectCity and the combo handlers parse them by searching for
		/// the '&lt;', '{', '(', '[', ':' and ';' separators.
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
		/// <summary>
		/// Code string of the region last chosen in cboRegions; cboStates_SelectedIndexChanged
		/// searches it, so it must be set before a state is picked. It keeps its previous value
		/// when cboRegions.Text matches none of the switch cases.
		/// </summary>
		private string currentStateCodes = "";
		private System.Windows.Forms.ComboBox cboCities;
		private System.Windows.Forms.Label lblCity;
		private System.Windows.Forms.ComboBox cboStates;
		private System.Windows.Forms.Label lblState;
		private System.Windows.Forms.ComboBox cboRegions;
		private System.Windows.Forms.Label lblWorldRegion;
		private System.Windows.Forms.CheckBox chkGetWeatherWhenDownloading;
		private System.Windows.Forms.PictureBox picWeather;
		private System.Windows.Forms.ComboBox cboUSRegions;
		private System.Windows.Forms.MainMenu mnuMain;
		private System.Windows.Forms.MenuItem mnuOK;
		private System.Windows.Forms.MenuItem mnuCancel;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label lblUSRegion;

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
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmWeatherOptions));
			this.cboCities = new System.Windows.Forms.ComboBox();
			this.lblCity = new System.Windows.Forms.Label();
			this.cboStates = new System.Windows.Forms.ComboBox();
			this.lblState = new System.Windows.Forms.Label();
			this.cboRegions = new System.Windows.Forms.ComboBox();
			this.lblWorldRegion = new System.Windows.Forms.Label();
			this.chkGetWeatherWhenDownloading = new System.Windows.Forms.CheckBox();
			this.picWeather = new System.Windows.Forms.PictureBox();
			this.cboUSRegions = new System.Windows.Forms.ComboBox();
			this.lblUSRegion = new System.Windows.Forms.Label();
			this.mnuMain = new System.Windows.Forms.MainMenu();
			this.mnuOK = new System.Windows.Forms.MenuItem();
			this.mnuCancel = new System.Windows.Forms.MenuItem();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			// 
			// cboCities
			// 
			this.cboCities.Location = new System.Drawing.Point(16, 240);
			this.cboCities.Size = new System.Drawing.Size(208, 22);
			// 
			// lblCity
			// 
			this.lblCity.Location = new System.Drawing.Point(16, 224);
			this.lblCity.Size = new System.Drawing.Size(184, 16);
			this.lblCity.Text = "City";
			// 
			// cboStates
			// 
			this.cboStates.Location = new System.Drawing.Point(16, 192);
			this.cboStates.Size = new System.Drawing.Size(208, 22);
			this.cboStates.SelectedIndexChanged += new System.EventHandler(this.cboStates_SelectedIndexChanged);
			// 
			// lblState
			// 
			this.lblState.Location = new System.Drawing.Point(16, 176);
			this.lblState.Size = new System.Drawing.Size(184, 16);
			this.lblState.Text = "Country";
			// 
			// cboRegions
			// 
			this.cboRegions.Location = new System.Drawing.Point(16, 96);
			this.cboRegions.Size = new System.Drawing.Size(208, 22);
			this.cboRegions.SelectedIndexChanged += new System.EventHandler(this.cboRegions_SelectedIndexChanged);
			// 
			// lblWorldRegion
			// 
			this.lblWorldRegion.Location = new System.Drawing.Point(16, 80);
			this.lblWorldRegion.Size = new System.Drawing.Size(184, 16);
			this.lblWorldRegion.Text = "World Region";
			// 
			// chkGetWeatherWhenDownloading
			// 
			this.chkGetWeatherWhenDownloading.Location = new System.Drawing.Point(16, 56);
			this.chkGetWeatherWhenDownloading.Size = new System.Drawing.Size(200, 16);
			this.chkGetWeatherWhenDownloading.Text = "Get weather when downloading";
			// 
			// picWeather
			// 
			this.picWeather.Location = new System.Drawing.Point(136, 168);
			this.picWeather.Size = new System.Drawing.Size(64, 40);
			this.picWeather.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// 
			// cboUSRegions
			// 
			this.cboUSRegions.Location = new System.Drawing.Point(16, 144);
			this.cboUSRegions.Size = new System.Drawing.Size(208, 22);
			this.cboUSRegions.SelectedIndexChanged += new System.EventHandler(this.cboUSRegions_SelectedIndexChanged);
			// 
			// lblUSRegion
			// 
			this.lblUSRegion.Location = new System.Drawing.Point(16, 128);
			this.lblUSRegion.Size = new System.Drawing.Size(184, 16);
			this.lblUSRegion.Text = "US Region";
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
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(16, 8);
			this.pictureBox1.Size = new System.Drawing.Size(72, 48);
			// 
			// frmWeatherOptions
			// 
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.cboCities);
			this.Controls.Add(this.lblCity);
			this.Controls.Add(this.cboStates);
			this.Controls.Add(this.lblState);
			this.Controls.Add(this.cboRegions);
			this.Controls.Add(this.lblWorldRegion);
			this.Controls.Add(this.chkGetWeatherWhenDownloading);
			this.Controls.Add(this.picWeather);
			this.Controls.Add(this.cboUSRegions);
			this.Controls.Add(this.lblUSRegion);
			this.MaximizeBox = false;
			this.Menu = this.mnuMain;
			this.MinimizeBox = false;
			this.Text = "Weather";
			this.Load += new System.EventHandler(this.frmWeatherOptions_Load);
		}
		#endregion

		/// <summary>
		/// Any exception from loading, reading the selected city or saving is reported with one
		/// generic message and nothing else is done.
		/// </summary>
		private void SaveSettings()
		{
			try
			{
				// Settings are loaded first, and only the weather flag and city code are changed
				// before SaveConfig.
				Config config = new Config();
				config.LoadConfigSettings();
				config.DownloadWeather = chkGetWeatherWhenDownloading.Checked;
				// SelectedValue is the bound City's Code because cboCities uses ValueMember
				// "Code".
				config.CNNWeatherCode = cboCities.SelectedValue.ToString();
				config.SaveConfig();
			}
			catch( Exception ex )
			{
				string msg = ex.Message;
				MessageBox.Show( "Problem saving settings" );
			}
		}

		
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			SaveSettings();
		}

		/// <summary>
		/// Turns a saved city code back into combo texts by finding the city's entry in a region
		/// string and reading the region, US region, state and city names from the markers around
		/// it.
		/// </summary>
		private void SelectCity( string cnnCode )
		{
			string codes;
			int cityIndex;
			string state = "";
			string country;
			string city;
			int startIndex;
			bool isUS = false;
			bool hasStates = true;

			// Locate where in the raw codes the city code was found. This will determine which
			// region this city belongs in.
			if( usCodes.IndexOf( ":" + cnnCode + ";" ) >= 0 || 
				usCodes.IndexOf( ":" + cnnCode + "]" ) >= 0 )
			{
				codes = usCodes;
				// Only the US string carries the "{USRegion:code}" marker read below.
				isUS = true;
			}
			else if( canadaCodes.IndexOf( ":" + cnnCode + ";" ) >= 0 ||
				canadaCodes.IndexOf( ":" + cnnCode + "]" ) >= 0  )
			{
				codes = canadaCodes;
				// Canada's string has no "(State:code)" block, matching GetWeatherCodes, so no
				// state is read for it.
				hasStates = false;
			}
			else if( europeCodes.IndexOf( ":" + cnnCode + ";" ) >= 0 || 
				europeCodes.IndexOf( ":" + cnnCode + "]" ) >= 0  )
			{
				codes = europeCodes;
			}
			else if( africaCodes.IndexOf( ":" + cnnCode + ";" ) >= 0 ||
				africaCodes.IndexOf( ":" + cnnCode + "]" ) >= 0 )
			{
				codes = africaCodes;
			}
			else if( asiaCodes.IndexOf( ":" + cnnCode + ";" ) >= 0 ||
				asiaCodes.IndexOf( ":" + cnnCode + "]" ) >= 0 )
			{
				codes = asiaCodes;
			}
			else if( australiaCodes.IndexOf( ":" + cnnCode + ";" ) >= 0 ||
				australiaCodes.IndexOf( ":" + cnnCode + "]" ) >= 0 )
			{
				codes = australiaCodes;
			}
			else if( centralAmericaCodes.IndexOf( ":" + cnnCode + ";" ) >= 0 ||
				centralAmericaCodes.IndexOf( ":" + cnnCode + "]" ) >= 0 )
			{
				codes = centralAmericaCodes;
			}
			else if( middleEastCodes.IndexOf( ":" + cnnCode + ";" ) >= 0 ||
				middleEastCodes.IndexOf( ":" + cnnCode + "]" ) >= 0 )
			{
				codes = middleEastCodes;
			}
			else
			{
				// A code found in no earlier region falls through to South America without being
				// checked there.
				codes = southAmericaCodes;
			}

			// A code matches only as a whole entry, a colon before it and ';' or ']' after, so
			// "c1" does not match inside ":c12;". cityIndex is the colon before the code.
			if( codes.IndexOf( ":" + cnnCode + ";" ) >= 0 )
			{
				cityIndex = codes.IndexOf( ":" + cnnCode + ";" );
			}
			else
			{
				cityIndex = codes.IndexOf( ":" + cnnCode + "]" );
			}
			int region;
			int state1;
			int end;
			int state2;

			// If this region has states, find out what state this city is in.
			// If it has a US region, find out what that is
			// Find out what region this city is in.
			state2 = codes.LastIndexOf("<", cityIndex);
			// The region name runs from just after the last '<' before the city to the next colon,
			// so "<R:r>" gives "R".
			end = codes.IndexOf(":", state2);
			country = codes.Substring(state2 + 1, end - state2 - 1);
			cboRegions.Text = country;
			
			// Us state
			if( isUS )
			{
				// The nearest '{' before the city opens its US region block.
				region = codes.LastIndexOf("{", cityIndex);

				end = codes.IndexOf(":", region);
				state = codes.Substring(region + 1, end - region - 1);
				cboUSRegions.Text = state;
			}
			if ( hasStates )
			{
				// The nearest '(' before the city opens its state or country block.
				state1 = codes.LastIndexOf("(", cityIndex);
				end = codes.IndexOf(":", state1);
				state = codes.Substring(state1 + 1, end - state1 - 1);
				cboStates.Text = state;
			}

			// The city name runs from the separator before it to the colon before its code; the
			// block's '[' is used when it comes after the last ';', as for a block's first city.
			startIndex = codes.LastIndexOf(";", cityIndex);
			if( startIndex < codes.LastIndexOf("[", cityIndex) )
			{
				startIndex = codes.LastIndexOf("[", cityIndex);
			}
			// For "[C1:c1;C2:c2]" and code c2, startIndex is the ';' and cityIndex the colon
			// before c2, so the name is "C2"; for c1 the '[' is used and the name is "C1".
			city = codes.Substring(startIndex + 1, cityIndex - startIndex - 1);
			cboCities.Text = city;
		}

		/// <summary>
		/// Saves only when the form closes with DialogResult OK.
		/// </summary>
		private void frmWeatherOptions_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if( this.DialogResult == System.Windows.Forms.DialogResult.OK )
			{
				SaveSettings();
			}
		}

		/// <summary>
		/// Takes the name between the leading '&lt;' and the first ':' of a region string, so each
		/// string must begin with its "&lt;Name:code&gt;" header; DoEvents lets pending UI messages
		/// run between additions.
		/// </summary>
		private void AddRegionNameToCombobox( string codes )
		{
			int index = codes.IndexOf( ">" );
			string parts = codes.Substring( 1, index );

			string[] items = parts.Split(':');
			string region = items[0];

			cboRegions.Items.Add( region );
			Application.DoEvents();
		}

		// Used when retrieving city codes to create a text file
		private void GetWeatherCodes( )
		{
			StreamReader reader;
			string html;
			StringReader strReader;
			string line;
			string regionCode;
			string regionName;
			int regionIndex;
			int index;
			StringBuilder sbCities = new StringBuilder( );
			string combined;
			bool inSelect;
			StringBuilder sbRegion = new StringBuilder( );
			string cityCode, cityName, stateCode, stateName;
			int startValue, endValue, startCity, endCity;
			string usStateText;

			// Builds one line per world region, a "<Region:code>" header followed by inserted
			// blocks, and writes it to a fixed text file; the region strings loaded in
			// frmWeatherOptions_Load use this layout.
			string[] files = Directory.GetFiles( @"f:\temp\weather", "*.htm" );
			for( int x = 0; x < files.Length; x++)
			{
				// Per-page values are reset here so one page's region or state does not carry into
				// the next.
				regionName = "";
				regionCode = "";
				stateName = "";
				stateCode = "";
				sbRegion.Length = 0;
				reader = new StreamReader( files[x] );
				html = reader.ReadToEnd();
				reader.Close();

				// Find where the weather send in section
				regionIndex = html.IndexOf( "SELECT CITY" );
				if( regionIndex < 0 )
				{
					continue;
				}

				// If this is a US city, get the state code and name
				int usIndex = html.IndexOf( "map.usa.gif" );

				// get the region code for the city and state
				GetSelectedCode( html, "region", out regionCode, out regionName );
				usStateText = "";
				// The seven US sub-regions fold into one "United States:us" region; the sub-region
				// survives as a "{Name:code}" marker written ahead of the state block.
				if( regionName == "Northeast" ||
					regionName == "Southeast" ||
					regionName == "North Central" ||
					regionName == "South Central" ||
					regionName == "Southwest" ||
					regionName == "Northwest" ||
					regionName == "Alaska/Hawaii" )
				{
					usStateText = "{" + regionName + ":" + regionCode + "}";
					regionName = "United States";
					regionCode = "us";
				}

				combined = "<" + regionName + ":" + regionCode + ">";

				// See if we have found this region before
				index = sbCities.ToString().IndexOf( regionName );
				// A header line is added the first time a region name appears anywhere in the text
				// built so far.
				if( index < 0 )
				{
					sbCities.Append( combined + "\r\n" );
				}

				// index points into that region's line and is where the search for its line end
				// starts.
				index = sbCities.ToString().IndexOf( regionName );

				// Get the state code for the city
				if( regionName != "Canada" )
				{
					// Canada pages are not searched for a state; others try the state selector,
					// then the country selector.
					GetSelectedCode( html, "state", out stateCode, out stateName );
					if( stateCode.Length == 0  )
					{
						GetSelectedCode( html, "country", out stateCode, out stateName );
						if( stateCode.Length == 0 )
						{
							MessageBox.Show( "Neither a state or country code was found. Check the file: " + files[x].ToString() );
						}
					}
				}

				// Reads lines from the "SELECT CITY" marker to the closing select tag, each
				// non-empty line being one option.
				strReader = new StringReader( html );
				inSelect = false;
				while(true)
				{
					line = strReader.ReadLine().Trim();
					if( line.IndexOf( @"SELECT CITY" ) >= 0 )
					{
						inSelect = true;
						continue;
					}
					if( inSelect && line.IndexOf( "</select>") >= 0  )
					{
						break;
					}
					if( inSelect )
					{
						if( line.Length > 0 )
						{
							// The +7 skips "value=" and its opening quote; the code ends at the
							// next quote, and the name lies between the first '>' and the
							// following '<', giving "Name:code;".
							startValue = line.IndexOf( "value=" ) + 7;
							endValue = line.IndexOf( "\"",  startValue);
							cityCode= line.Substring( startValue, endValue - startValue );
							startCity = line.IndexOf( ">" ) + 1;
							endCity = line.IndexOf( "<", startCity );
							cityName = line.Substring( startCity, endCity - startCity );
							sbRegion.Append( cityName + ":" + cityCode + ";" );
						}
					}
				}

				// If we found cities, process them
				if( sbRegion.Length > 0 )
				{
					// Trim off the extra ";"
					sbRegion.Remove( sbRegion.Length - 1, 1 );

					// Find where we want to insert the cities into the data
					int startCode = sbCities.ToString().IndexOf( "\r\n", index );

					// A US sub-region marker is written only once; when it is already in the text
					// it is dropped, and later pages of that sub-region add their blocks after it
					// at the line end.
					if( usStateText.Length > 0 )
					{
						if( sbCities.ToString().IndexOf( usStateText ) > 0 )
						{
							usStateText = "";
						}
					}

					string stateAndCountry;
					if( stateName.Length > 0 )
					{
						stateAndCountry = "(" + stateName + ":" + stateCode + ")";
					}
					else
					{
						stateAndCountry = "";
					}
					// Inserting just before the region line's "\r\n" keeps the blocks in page
					// order within the line.
					sbCities.Insert( startCode, usStateText + stateAndCountry + "[" + sbRegion.ToString() + "]" );
				}
			}

			// Write out all of the city codes an names
			StreamWriter writer = new StreamWriter( @"f:\temp\CountryCodes.txt" );
			writer.Write( sbCities.ToString() );
			writer.Close();
		}

		/// <summary>
		/// Reads the option the page's script selects for the given token: the code from the quoted
		/// value comparison (or, failing that, the text comparison), and the name as the text of
		/// the matching option element up to the next '&lt;'. Both outputs stay empty when neither
		/// comparison is present.
		/// </summary>
		private void GetSelectedCode( string data, string token, out string regionCode, out string regionName )
		{
			regionCode = "";
			regionName = "";

			try
			{
				int endQuote, endRegion;

				// Find the document location for the selected option.
				// This represents the city/country code
				string selectHtml = "document.wpick." + token + ".options[x].value == \"";
				int selectedIndex = data.IndexOf( selectHtml );
				if( selectedIndex < 0 )
				{
					selectHtml = "document.wpick." + token + ".options[x].text == \"";
					selectedIndex = data.IndexOf( selectHtml );
					if( selectedIndex < 0 )
					{
						return;
					}
				}

				// Extract the value (country/city code) "YVRR"
				regionCode = data.Substring( selectedIndex + selectHtml.Length );
				endQuote = regionCode.IndexOf( "\"" );
				regionCode = regionCode.Substring(0, endQuote);

				string selectHtml2 = "<option value=\"" + regionCode + "\">";
				endRegion = data.IndexOf(selectHtml2);
				if( endRegion < 0 )
				{
					// Options without a value attribute are found as "<option>" plus the code, and
					// the +8 skips "<option>", so the name read is the option text starting at the
					// code.
					selectHtml2 = "<option>" + regionCode;
					endRegion = data.IndexOf( selectHtml2 ) + 8;
					endQuote = data.IndexOf("<", endRegion );
					regionName = data.Substring( endRegion, endQuote - endRegion );
				}
				else
				{
					endRegion = endRegion + selectHtml2.Length;
					endQuote = data.IndexOf("<", endRegion );
					regionName = data.Substring( endRegion, endQuote - endRegion );
				}
			}
			catch( Exception ex )
			{
				// An exception shows a message and leaves the outputs as assigned so far.
				string msg = ex.Message;
				MessageBox.Show( "Problem in GetSelectedCode()");
			}
		}

		/// <summary>
		/// Splits a "Name:code;Name:code" block into City objects in order; each item must hold a
		/// colon, the name being what precedes the first one and the code everything after it.
		/// </summary>
		private City[] GetCities( string codes )
		{
			string[] items = codes.Split(';');
			City[] cities = new City[items.Length];
			int index;

			for( int x = 0; x < items.Length; x++ )
			{
				index = items[x].IndexOf( ":");
				cities[x] = new City();
				cities[x].Name=items[x].Substring( 0, index );
				cities[x].Code=items[x].Substring( index + 1);
			}

			return cities;
		}

		/// <summary>
		/// Switches the form between three layouts: US shows the US-region and state combos, Canada
		/// binds its single city block straight to cboCities, and other regions list their
		/// countries in cboStates. The case labels must equal the names read from the resource
		/// headers.
		/// </summary>
		private void cboRegions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			bool hasStates = false;
			string state;
			int codeIndex = 0;
			int startCode, endCode;
			bool isUS = false;

			switch( cboRegions.Text )
			{
				case "United States":
					isUS = true;
					currentStateCodes = usCodes;
					break;
				case "Canada":
					hasStates = true;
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

			if ( isUS )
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
				// The handler is also called directly so the state list is refilled for the first
				// US region.
				cboUSRegions_SelectedIndexChanged( null, null );
			}
			else if ( hasStates )
			{
				// The binding is cleared before Items.Clear, since a bound combo's Items cannot be
				// changed.
				cboCities.DataSource = null;
				cboCities.Items.Clear();

				// Canada's cities are the first "[...]" block of its string.
				startCode = currentStateCodes.IndexOf( "[") + 1;
				endCode = currentStateCodes.IndexOf( "]", startCode);
				string chunk = currentStateCodes.Substring( startCode, endCode - startCode );
				City[] cities = GetCities( chunk );
				cboCities.DataSource = cities;
				cboCities.DisplayMember = "Name";
				cboCities.ValueMember = "Code";

				lblState.Visible = false;
				cboStates.Visible = false;
				lblUSRegion.Visible = false;
				cboUSRegions.Visible = false;

				lblCity.Top = 128;
				cboCities.Top = 144;
				cboCities.SelectedIndex = 0;
			}
			else
			{
				cboStates.Items.Clear();
				while(true)
				{
					// Each '(' opens a country whose name runs to the next colon; the search
					// resumes after the following ']' so the city block is not scanned.
					codeIndex = currentStateCodes.IndexOf( "(", codeIndex );
					if( codeIndex < 0 )
					{
						break;
					}
					codeIndex = codeIndex + 1;
					int endIndex = currentStateCodes.IndexOf( ":", codeIndex );
					state = currentStateCodes.Substring( codeIndex , endIndex - codeIndex );
					cboStates.Items.Add( state );
					codeIndex = currentStateCodes.IndexOf( "]", codeIndex) + 1;
				}

				lblUSRegion.Visible = false;
				cboUSRegions.Visible = false;
				lblState.Top = 128;
				lblState.Text = "Country";
				lblState.Visible = true;
				cboStates.Top = 144;
				cboStates.Visible = true;
				lblCity.Top = 176;
				cboCities.Top = 192;
				// Selecting the first country raises cboStates_SelectedIndexChanged, which fills
				// the cities.
				cboStates.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Fills cboCities from the "[...]" block that follows "(" plus the chosen state name in
		/// currentStateCodes, binding Name for display and Code as the value SaveSettings reads.
		/// </summary>
		private void cboStates_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			cboCities.DataSource = null;
			cboCities.Items.Clear();

			int stateCodeIndex = currentStateCodes.IndexOf( "(" + cboStates.Text );
			int startCode = currentStateCodes.IndexOf( "[", stateCodeIndex) + 1;
			int endCode = currentStateCodes.IndexOf( "]", stateCodeIndex);
			string chunk = currentStateCodes.Substring( startCode, endCode - startCode );
			City[] cities = GetCities( chunk );
			cboCities.DataSource = cities;
			cboCities.DisplayMember = "Name";
			cboCities.ValueMember = "Code";
		}
		
		/// <summary>
		/// Lists the states of the chosen US region: the slice of usCodes from its "{Name" marker
		/// to the next '{' (or the end) is split on ']', and each piece's "(State:code)" yields a
		/// state name.
		/// </summary>
		private void cboUSRegions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int codeIndex;
			int nextIndex;
			int stateStart, stateEnd;
			string state;
			int endIndex;
			string usCity;

			// Stop at the US state code
			int usIndex = usCodes.IndexOf("{");
			// Starting at the first '{' keeps the "<United States:us>" header out of the slice.
			string usCodestr = usCodes.Substring( usIndex );

			// Find the selected state code
			codeIndex = usCodestr.IndexOf( "{" + cboUSRegions.Text );

			// Find the next state code
			nextIndex = usCodestr.IndexOf( "{", codeIndex + 1);
			if( nextIndex < 0 )
			{
				usCity = usCodestr.Substring( codeIndex );
			}
			else
			{
				usCity = usCodestr.Substring( codeIndex, nextIndex - codeIndex );
			}

			string[] states = usCity.Split( ']');
			cboStates.Items.Clear();
			for( int x = 0; x < states.Length; x++ )
			{
				// "(ANR:Anniston)"
				if( states[x].Length > 0 )
				{
					stateStart = states[x].IndexOf( "(" );
					stateEnd = states[x].IndexOf(")");
					state = states[x].Substring( stateStart + 1, stateEnd - stateStart - 1 );
					endIndex = state.IndexOf( ":" );
					state = state.Substring(0, endIndex );
					cboStates.Items.Add(state);
				}
			}
			// Choosing the first state fills cboCities through its handler.
			cboStates.SelectedIndex = 0;
		}

		/// <summary>
		/// Loads the region strings from resources, fills the region and US-region lists, then
		/// restores the saved choice or selects the first region. Any exception is swallowed, and
		/// the finally block re-enables the combos either way.
		/// </summary>
		private void frmWeatherOptions_Load(object sender, System.EventArgs e)
		{
			try
			{
				cboRegions.Enabled = false;
				cboUSRegions.Enabled = false;
				cboStates.Enabled = false;
				cboCities.Enabled = false;
				ResourceManager resources = new ResourceManager( "Snipper.WeatherCE", this.GetType().Assembly );
				Config config = new Config();
				config.LoadConfigSettings();

				// Load all of the resource codes
				usCodes = resources.GetString( "US" ).Trim();
				Application.DoEvents();
				canadaCodes = resources.GetString( "Canada" ).Trim();
				europeCodes = resources.GetString( "Europe" ).Trim();
				africaCodes = resources.GetString( "Africa" ).Trim();
				asiaCodes = resources.GetString( "Asia" ).Trim();
				australiaCodes = resources.GetString( "Australia" ).Trim();
				centralAmericaCodes = resources.GetString( "CentralAmerica" ).Trim();
				middleEastCodes = resources.GetString( "MiddleEast" ).Trim();
				southAmericaCodes = resources.GetString( "SouthAmerica" ).Trim();

				
				AddRegionNameToCombobox( usCodes );
				AddRegionNameToCombobox( canadaCodes );
				AddRegionNameToCombobox( europeCodes );
				AddRegionNameToCombobox( africaCodes );
				AddRegionNameToCombobox( asiaCodes );
				AddRegionNameToCombobox( australiaCodes );
				AddRegionNameToCombobox( centralAmericaCodes );
				AddRegionNameToCombobox( middleEastCodes );
				AddRegionNameToCombobox( southAmericaCodes );
				// These names must match the "{Name" markers in the US string, which
				// cboUSRegions_SelectedIndexChanged searches for.
				cboUSRegions.Items.Add( "Northeast" );
				cboUSRegions.Items.Add( "Southeast" );
				cboUSRegions.Items.Add( "North Central" );
				cboUSRegions.Items.Add( "South Central" );
				cboUSRegions.Items.Add( "Southwest" );
				cboUSRegions.Items.Add( "Northwest" );
				cboUSRegions.Items.Add( "Alaska/Hawaii" );
				Application.DoEvents();

				chkGetWeatherWhenDownloading.Checked = config.DownloadWeather;
				// A saved code sets the combo texts directly; otherwise the first region is
				// selected so its handler fills the dependent lists.
				if( config.CNNWeatherCode.Length > 0 )
				{
					SelectCity( config.CNNWeatherCode );
				}
				else
				{
					// Need this so the correct state is initially selected
					cboRegions.SelectedIndex = 0;
				}
			}
			catch
			{
			}
			finally
			{
				cboRegions.Enabled = true;
				cboUSRegions.Enabled = true;
				cboStates.Enabled = true;
				cboCities.Enabled = true;
			}
			
		}

		/// <summary>
		/// Saves before closing with OK, while Cancel closes without saving.
		/// </summary>
		private void mnuOK_Click(object sender, System.EventArgs e)
		{
			SaveSettings();
			this.DialogResult = DialogResult.OK;
			Close();
		}

		private void mnuCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			Close();
		}

	}
}
