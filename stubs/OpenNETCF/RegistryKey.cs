// Stand-in for OpenNETCF.Win32.RegistryKey, the Pocket PC registry key that OpenNETCF wraps.
// OpenNETCF is not served, so this keeps only the members the program calls and hands them on
// to Mono's own registry (Microsoft.Win32) for the same hive.
using System;

namespace OpenNETCF.Win32
{
	public sealed class RegistryKey
	{
		private Microsoft.Win32.RegistryKey key;

		public RegistryKey(uint handle, string name, bool writable, bool isRoot)
		{
			switch (handle)
			{
				case 0x80000000u: key = Microsoft.Win32.Registry.ClassesRoot; break;
				case 0x80000001u: key = Microsoft.Win32.Registry.CurrentUser; break;
				case 0x80000002u: key = Microsoft.Win32.Registry.LocalMachine; break;
				case 0x80000003u: key = Microsoft.Win32.Registry.Users; break;
				default: throw new ArgumentException("Unknown root key", "handle");
			}
		}

		private RegistryKey(Microsoft.Win32.RegistryKey key)
		{
			this.key = key;
		}

		/// <summary>Returns null when the subkey does not exist, as a registry does.</summary>
		public RegistryKey OpenSubKey(string name, bool writable)
		{
			Microsoft.Win32.RegistryKey sub = key.OpenSubKey(name, writable);
			return sub == null ? null : new RegistryKey(sub);
		}

		public object GetValue(string name)
		{
			return key.GetValue(name);
		}

		public void Close()
		{
			key.Close();
		}
	}
}
