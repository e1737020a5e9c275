using System.Security.Permissions;

namespace OpenNETCF.Win32
{
	/// <summary>
	/// Contains static references to all valid Registry base keys.
	/// </summary>
	public sealed class Registry
	{
		/// <summary>
		/// Defines the documented local machine hive
		/// </summary>
		public static readonly RegistryKey LocalMachine = new RegistryKey( 0x80000002u, @"\HKEY_LOCAL_MACHINE", true, true );
		/// <summary>
		/// Defines the user hive that applies to the current user
		/// </summary>
		public static readonly RegistryKey CurrentUser = new RegistryKey( 0x80000001u, @"\HKEY_CURRENT_USER", true, true );
		/// <summary>
		/// Defines where applications store data
		/// </summary>
		public static readonly RegistryKey ClassesRoot = new RegistryKey( 0x80000000u, @"\HKEY_CLASSES_ROOT", true, true );
		/// <summary>
		/// Contains information about the configuration of the default user, current user, application and computer
		/// </summary>
		public static readonly RegistryKey Users = new RegistryKey( 0x80000003u, @"\HKEY_USERS", true, true );
	}
}
