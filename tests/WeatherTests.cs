/*
 * Checks that the weather page is built from the forecast of the stored city code. It checks that
 * the weather dialog opens on the stored city and that OK saves the chosen one while Cancel saves
 * nothing. It also checks that a Cancel click during a weather-only download does not throw.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Snipper.Tests
{
	public class WeatherTests : TestEnvironment
	{
		[Fact]
		public void GetWeatherBuildsTheStoredCitysPageFromItsForecast()
		{
			var config = new Config();
			config.CNNWeatherCode = "EGLL";
			config.SaveConfig();
			Call(new frmSnipper(), "GetWeather");
			string page = File.ReadAllText(Path.Combine(Documents, "News", "Weather", "weather.htm"));
			// Each reading is checked in both Fahrenheit and Celsius, and both the forecast icon
			// and the large current-condition picture must appear.
			foreach (var text in new[] { "<h2>London, United Kingdom</h2>", "59&deg;F / 15&deg;C", "Drizzle", "Humidity: 79%", "Friday", "Hi 64&deg;F / 18&deg;C", "src=\"pcloudy.gif\"", "src=\"rain.big.gif\"" })
				Assert.Contains(text, page);
			// No "{" may remain anywhere in the finished page.
			Assert.DoesNotContain("{", page);
		}

		[Theory]
		[InlineData("btnOK_Click", "KJFK", false)]
		[InlineData("btnCancel_Click", "LLRD", true)]
		public void WeatherDialogOpensOnTheStoredCityOkStoresTheChosenOneCancelNothing(string button, string storedCode, bool storedDownload)
		{
			var form = new frmWeatherOptions();
			form.Show();
			ComboBox regions = (ComboBox)form.Controls["cboRegions"], usRegions = (ComboBox)form.Controls["cboUSRegions"];
			ComboBox states = (ComboBox)form.Controls["cboStates"], cities = (ComboBox)form.Controls["cboCities"];
			// With nothing stored, the dialog opens on the default city of code LLRD.
			Assert.Equal(new[] { "Middle East", "Israel", "Ramat David" }, new[] { regions.Text, states.Text, cities.Text });
			regions.SelectedItem = "United States";
			usRegions.SelectedItem = "Northeast";
			states.SelectedItem = "New York";
			// Choosing the region, then the US region and then the state fills the city list; the
			// city at index 1 is expected to have code KJFK.
			cities.SelectedIndex = 1;
			((CheckBox)form.Controls["chkGetWeatherWhenDownloading"]).Checked = false;
			Call(form, button, null, EventArgs.Empty);
			var config = new Config();
			config.LoadConfigSettings();
			Assert.Equal(storedCode, config.CNNWeatherCode);
			// OK stores the new code and the cleared check box; Cancel keeps LLRD and the default
			// of true.
			Assert.Equal(storedDownload, config.DownloadWeather);
		}

		[Fact]
		public void CancelWhileGoGetItFetchesOnlyTheWeatherIsTaken()
		{
			new Config { UseCNN = false, UseMSNBC = false, UseJPost = false }.SaveConfig();
			var form = new frmSnipper();
			// Creating the handle lets BeginInvoke post the click to this form's message queue.
			_ = form.Handle;
			Set(form, "silentDownload", true);
			// The starting exception stays non-null unless the queued click actually runs, so a
			// click that never ran still fails the assertion.
			Exception clicked = new Exception("not clicked");
			// The user clicks Cancel while the weather page is fetched.
			form.BeginInvoke(new MethodInvoker(() => clicked = Record.Exception(() => Call(form, "btnCancel_Click", null, EventArgs.Empty))));
			Call(form, "DownloadNews");
			Assert.Null(clicked);
		}
	}
}
