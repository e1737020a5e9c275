using System;
using OpenNETCF.Win32;

namespace Snipper
{
	public class Environment
	{
		public static string DocumentsFolder
		{
			// Returns an empty string when the "My Documents" value is absent or unreadable,
			// because the catch swallows the failure.
			get 
			{
				string documentsFolder = "";
				OpenNETCF.Win32.RegistryKey shellFoldersRegKey = Registry.LocalMachine.OpenSubKey(@"Explorer\Shell Folders", false);

				// Check the values for the registry key.
				try
				{
					documentsFolder = shellFoldersRegKey.GetValue("My Documents").ToString();
				}
				catch
				{
				}
			
				// Close the registry key handle.
				if (shellFoldersRegKey != null)
					shellFoldersRegKey.Close();

				return documentsFolder;
			}
		}
	}
}
