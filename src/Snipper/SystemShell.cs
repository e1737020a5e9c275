using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Data;
using System.Windows.Forms;

namespace Snipper
{
	#region CEProcess
	/// <summary>
	/// Layout passed to ShellExecuteEx. The fifteen four-byte fields add up to the 60 bytes
	/// assigned to Size, so adding or removing a field means changing that number too.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	class CEProcess
	{
		public uint Size;
		public uint Mask;
		public IntPtr Verb;
		public IntPtr		Filename;
		public IntPtr		Parameters;
		public IntPtr		WorkDirectory;
		public int		Show;
		public IntPtr		AppInstance;
		public IntPtr		IDList;
		public IntPtr		AppClass;
		public uint		HotKey;
		public IntPtr		Icon;
		public IntPtr		ProcessHandle;
		public IntPtr		WindowHandle = IntPtr.Zero;
		public IntPtr		KeyClass =IntPtr.Zero;
	}
	#endregion
	#region SystemShell
	class SystemShell
	{
		[DllImport("coredll.dll")]
		private static extern int ShellExecuteEx(CEProcess ex);

		[DllImport("coredll.dll")]
		private static extern IntPtr LocalAlloc(int flags, int Size);

		[DllImport("coredll.dll")]
		private static extern void LocalFree(IntPtr ptr);

		public void Execute(string document) //uses explorer to handle the file
		{
			// Only the length of this buffer is used: two bytes per UTF-16 character plus a
			// two-byte terminator, so 5 characters give 12 bytes.
			byte[] buff = new byte[document.Length * 2 + 2];
			byte[] filenamebuff;

			//convert file name to Unicode (required by CE)
			filenamebuff = System.Text.Encoding.Unicode.GetBytes(document);

			//allocate the appropriate amount of memory for the filename
			IntPtr namebuffer = LocalAlloc(0x0040, buff.Length);

			//copy the unicode bytes of the filename into the memory area we allocated...
			//.... we must leave two bytes for the unicode null character at the end
			Marshal.Copy(filenamebuff, 0, namebuffer, buff.Length - 2 );

			CEProcess ces = new CEProcess();
			ces.Size = 60; //structure size
			//clear the other structure fields/params
			ces.HotKey =0;
			ces.Mask = 0;
			ces.Icon = IntPtr.Zero;
			ces.AppInstance = IntPtr.Zero;
			ces.ProcessHandle= IntPtr.Zero;
			ces.AppClass = IntPtr.Zero;
			ces.WorkDirectory = IntPtr.Zero;
			ces.IDList = IntPtr.Zero;
			ces.Parameters = IntPtr.Zero;
			ces.Verb = IntPtr.Zero;
			ces.Show = 0;

			// set the filename to the document
			ces.Filename = namebuffer;

			// pop up a process
			ShellExecuteEx(ces);

			LocalFree(namebuffer);
		}
	}
	#endregion
}
