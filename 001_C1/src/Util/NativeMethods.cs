/*
 * Declares a P/Invoke binding to the Win32 GetSystemMetrics function in user32.dll, plus an index
 * constant.
 */
using System.Runtime.InteropServices;

namespace C1.Util
{
	/// <summary>
	/// Win32 API GetSystemMetrics wrapper
	/// </summary>
	[global::System.Security.SuppressUnmanagedCodeSecurity]	
	sealed class NativeMethods
	{
		[DllImport("user32.dll", EntryPoint = "GetSystemMetrics")]
		internal static extern int GetSystemMetrics
			(int nIndex);

		internal const int MetricIndex = 9;
	}
}
