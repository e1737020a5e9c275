using System;
using System.IO;
using System.Net;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Snipper.Tests
{
	/// <summary>
	/// Points the device's "My Documents" value at a fresh folder of the tests' own, and starts
	/// each test with no settings file, so each test sees the program as newly installed; the stored folder comes back afterwards.
	/// </summary>
	public abstract class TestEnvironment : IDisposable
	{
		protected readonly string Documents;
		private readonly object storedDocuments;

		protected TestEnvironment()
		{
			Documents = Path.Combine(Path.GetTempPath(), "SnipperTests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Documents);
			using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Explorer\Shell Folders"))
			{
				storedDocuments = key.GetValue("My Documents");
				key.SetValue("My Documents", Documents);
			}
			File.Delete(Config.ConfigFile);
			Config.InitializeSystem();
		}

		public virtual void Dispose()
		{
			File.Delete(Config.ConfigFile);
			if (storedDocuments != null)
				using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Explorer\Shell Folders"))
					key.SetValue("My Documents", storedDocuments);
		}

		/// <summary>
		/// Starts the main window, as the program starts, and follows an article link as a browser
		/// does; returns the Location of the server's 301 answer.
		/// </summary>
		protected static string ArticleLocation(string link)
		{
			var form = new frmSnipper();
			form.Show();
			try
			{
				var request = (HttpWebRequest)WebRequest.Create(link);
				request.AllowAutoRedirect = false;
				using (var response = (HttpWebResponse)request.GetResponse())
				{
					Assert.Equal(HttpStatusCode.MovedPermanently, response.StatusCode);
					return response.Headers["Location"];
				}
			}
			finally
			{
				form.Close();
			}
		}

		/// <summary>Calls a private member of the program, as its own menus and threads do.</summary>
		protected static object Call(object target, string method, params object[] args)
		{
			try
			{
				return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}
	}
}
