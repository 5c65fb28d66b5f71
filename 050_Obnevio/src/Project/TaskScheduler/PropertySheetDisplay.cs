/*
 * Declares the comctl32 PropertySheet function for managed callers, passing a PropSheetHeader by
 * reference.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Obnevio.Project.TaskScheduler
{
	internal class PropertySheetDisplay
	{
		[DllImport("comctl32.dll",EntryPoint="PropertySheet")]
		public static extern int PropertySheet([In,MarshalAs(UnmanagedType.Struct)] ref PropSheetHeader psh);
	}
}
