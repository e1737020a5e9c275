/*
 * Drives each site's options dialog and checks that OK saves every check box and Cancel saves
 * nothing. The check is made by comparing the dialog's boxes with the site's stored flags, found
 * by reflection. It also checks that the cache delete empties a site folder and reports a file it
 * cannot remove. Last, it checks that the download skips a site whose use flag is off.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Snipper.Tests
{
	public class DialogTests : TestEnvironment
	{
		/// <summary>The stored settings of a site: UseSITE and every DownloadSITE... flag.</summary>
		private static Dictionary<string, bool> Stored(string site)
		{
			var config = new Config();
			config.LoadConfigSettings();
			// Flags are matched by name, so for site "JPost" the result holds UseJPost and every
			// field starting with "DownloadJPost".
			return typeof(Config).GetFields().Where(f => f.FieldType == typeof(bool) && (f.Name == "Use" + site || f.Name.StartsWith("Download" + site)))
				.ToDictionary(f => f.Name, f => (bool)f.GetValue(config));
		}

		/// <summary>
		/// Walks the control tree depth first and collects check boxes at any depth, since some sit
		/// inside group boxes.
		/// </summary>
		private static List<CheckBox> Boxes(Control control)
		{
			return control.Controls.Cast<Control>().SelectMany(c => c is CheckBox ? new List<CheckBox> { (CheckBox)c } : Boxes(c)).ToList();
		}

		private static Form Open(Type dialogType)
		{
			var dialog = (Form)Activator.CreateInstance(dialogType);
			dialog.Show();
			return dialog;
		}

		[Theory]
		[InlineData(typeof(frmCNNOptions), "CNN")]
		[InlineData(typeof(frmMSNBCOptions), "MSNBC")]
		[InlineData(typeof(frmJPostOptions), "JPost")]
		public void OkStoresWhatEveryBoxSaysAndCancelStoresNothing(Type dialogType, string site)
		{
			var defaults = Stored(site);
			var dialog = Open(dialogType);
			var boxes = Boxes(dialog);
			// One box per stored flag, and the same number checked, ties the dialog's boxes to the
			// stored flags without naming each box.
			Assert.Equal(defaults.Count, boxes.Count);
			Assert.Equal(defaults.Values.Count(v => v), boxes.Count(b => b.Checked));
			var opened = boxes.Select(b => b.Checked).ToList();
			// The user clicks every box, which unchecks the site and greys out its main picture.
			boxes.ForEach(b => b.Checked = !b.Checked);
			Assert.False(dialog.Controls.Find("chkDownloadMainPicture", true)[0].Enabled);
			Call(dialog, "btnOK_Click", null, EventArgs.Empty);
			// After OK, every stored flag must be the opposite of its default, so no box was left
			// unsaved.
			Assert.All(Stored(site), s => Assert.NotEqual(defaults[s.Key], s.Value));

			dialog = Open(dialogType);
			boxes = Boxes(dialog);
			// Reopening must show the flipped values, which proves the dialog loads from storage
			// and not from its own defaults.
			Assert.Equal(opened.Select(c => !c), boxes.Select(b => b.Checked));
			Assert.False(dialog.Controls.Find("chkDownloadMainPicture", true)[0].Enabled);
			boxes.ForEach(b => b.Checked = !b.Checked);
			Call(dialog, "btnCancel_Click", null, EventArgs.Empty);
			// The values saved by OK must stay after Cancel, even though every box was flipped
			// back.
			Assert.All(Stored(site), s => Assert.NotEqual(defaults[s.Key], s.Value));
		}

		/// <summary>
		/// WaitForExit makes the attribute change finish before the next step deletes or checks the
		/// file.
		/// </summary>
		private static void Chattr(string flag, string file)
		{
			using (var p = Process.Start(new ProcessStartInfo("chattr", flag + " \"" + file + "\"") { UseShellExecute = false }))
				p.WaitForExit();
		}

		[Fact]
		public void DeleteCacheEmptiesTheSiteFolderAndReportsAFileItCouldNotDelete()
		{
			var news = Path.Combine(Documents, "News", "CNN");
			foreach (var name in new[] { "cnn.htm", "1.htm", "SnipperURLs.dat" })
				File.WriteAllText(Path.Combine(news, name), name);
			// True means every file in the folder was deleted.
			Assert.True(Config.DeleteCNNCache());
			Assert.Empty(Directory.GetFiles(news));

			// A file the system refuses to delete (immutable, even for root) is reported; the others still go.
			var kept = Path.Combine(news, "cnn.htm");
			File.WriteAllText(kept, "");
			File.WriteAllText(Path.Combine(news, "1.htm"), "");
			Chattr("+i", kept);
			try
			{
				Assert.False(Config.DeleteCNNCache());
				Assert.Equal(new[] { kept }, Directory.GetFiles(news));
			}
			finally
			{
				// The immutable flag is cleared in finally, so the file can still be removed after
				// a failed assertion.
				Chattr("-i", kept);
			}
		}

		[Fact]
		public void GoGetItSkipsAnUncheckedSite()
		{
			new Config { UseCNN = false, UseJPost = false, DownloadWeather = false }.SaveConfig();
			var form = new frmSnipper();
			// Without the closing message and the shell, as the scheduled download runs it.
			Set(form, "silentDownload", true);
			Call(form, "DownloadNews");
			Assert.False(File.Exists(Path.Combine(Documents, "News", "CNN", "cnn.htm")));
			// This site's use flag was not saved as off, so its default keeps it in the download
			// and its page must be written.
			Assert.True(File.Exists(Path.Combine(Documents, "News", "MSNBC", "msnbc.htm")));
		}
	}
}
