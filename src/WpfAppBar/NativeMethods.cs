/*
 * Declares the Win32 calls and structures that the app-bar code uses: monitor enumeration and
 * information for MonitorInfo, and the shell's app-bar messages for AppBarWindow.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace BrailleAndTextViewer.WpfAppBar
{
	internal static class NativeMethods
	{
		///<summary>A rectangle in device pixels, as Win32 lays it out.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;

			public static implicit operator Rect(RECT rect)
			{
				return new Rect(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
			}
		}

		[Flags]
		public enum MONITORINFOF : uint
		{
			PRIMARY = 1
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct MONITORINFOEX
		{
			public int cbSize;
			public RECT rcMonitor;
			public RECT rcWork;
			public MONITORINFOF dwFlags;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string szDevice;
		}

		public delegate bool MonitorEnumDelegate(IntPtr hMonitor, IntPtr hdcMonitor, ref RECT lprcMonitor, IntPtr dwData);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip, MonitorEnumDelegate lpfnEnum, IntPtr dwData);

		[DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFOEX lpmi);

		[StructLayout(LayoutKind.Sequential)]
		public struct APPBARDATA
		{
			public int cbSize;
			public IntPtr hWnd;
			public int uCallbackMessage;
			public int uEdge;
			public RECT rc;
			public IntPtr lParam;
		}

		///<summary>The app-bar messages that AppBarWindow sends to the shell.</summary>
		public enum ABM : uint
		{
			NEW = 0,
			REMOVE = 1,
			QUERYPOS = 2,
			SETPOS = 3
		}

		///<summary>The notification the shell sends when the taskbar or another app bar has moved.</summary>
		public const int ABN_POSCHANGED = 1;

		[DllImport("shell32.dll")]
		public static extern UIntPtr SHAppBarMessage(ABM dwMessage, ref APPBARDATA pData);

		[DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int RegisterWindowMessage(string lpString);
	}
}
