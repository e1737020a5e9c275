/*
 * Holds Win32 enums; RootKeys gives the predefined registry root key handles as unsigned 32-bit
 * values.
 */
using System.Security;
using System.Security.Permissions;



namespace OpenNETCF.Win32
{
	#region Enums
	#region Registry
	internal enum RootKeys : uint { ClassesRoot = 0x80000000, CurrentUser = 0x80000001, LocalMachine = 0x80000002, Users = 0x80000003};
   
	#endregion
	#endregion
}
