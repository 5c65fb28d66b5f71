using System;

namespace Obnevio.Project.TaskScheduler
{
	/// <summary>
	/// Helpers for memory allocated with the COM task allocator.
	/// </summary>
	public class CoTaskMem
	{
        /// <summary>
        /// Convert long pointer unicode into string.
        /// </summary>
        /// <param name="lpwstr"></param>
        /// <returns></returns>
        public static string LPWStrToString(IntPtr lpwstr)
        {
            string wstr = System.Runtime.InteropServices.Marshal.PtrToStringUni(lpwstr);
            // The string is copied out before the buffer is freed. The pointer must come from the
            // COM task allocator and is invalid after this call.
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(lpwstr);
			return wstr;
		}
	}
}
