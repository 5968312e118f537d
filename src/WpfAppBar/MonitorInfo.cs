/*
 * Describes each display monitor by device name, full bounds, work area and primary flag. The
 * static GetAllMonitors call gathers these through the native monitor enumeration callback. Two
 * instances are equal exactly when their device names match, and hashing and the operators follow
 * that rule.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;

namespace BrailleAndTextViewer.WpfAppBar
{
	///<summary>Contains information about a physical monitor device connected to this system.</summary>
	public sealed class MonitorInfo : IEquatable<MonitorInfo>
	{
		/// <summary>
		/// Copies the native structure's rectangles and flags once, so an instance is a snapshot
		/// that never tracks later monitor changes.
		/// </summary>
		internal MonitorInfo(NativeMethods.MONITORINFOEX infoEx)
		{
			ViewportBounds = infoEx.rcMonitor;
			WorkAreaBounds = infoEx.rcWork;
			IsPrimary = infoEx.dwFlags.HasFlag(NativeMethods.MONITORINFOF.PRIMARY);
			DeviceId = infoEx.szDevice;
		}

		///<summary>The device id of this monitor.</summary>
		public string DeviceId { get; }

		///<summary>True if this monitor is the primary display.</summary>
		public bool IsPrimary { get; }

		///<summary>The bounds of this monitor. This includes any space taken up by the Windows taskbar.</summary>
		public Rect ViewportBounds { get; }

		///<summary>The bounds of this monitor, minus space occupied by the Windows taskbar.</summary>
		public Rect WorkAreaBounds { get; }

		///<summary>Get all available monitors.</summary>
		///<returns>The enumerated monitors.</returns>
		public static IEnumerable<MonitorInfo> GetAllMonitors()
		{
			var monitors = new List<MonitorInfo>();
			// The local function captures the list, so each monitor the native enumeration reports
			// is appended in callback order; returning true asks for the next monitor.
			bool CollectMonitors(IntPtr hMonitor, IntPtr hdcMonitor, ref NativeMethods.RECT lprcMonitor, IntPtr dwData)
			{
				var infoEx = new NativeMethods.MONITORINFOEX();
				// GetMonitorInfo reads cbSize to decide how much to fill in, so it must be set to
				// the extended structure's size before the call.
				infoEx.cbSize = Marshal.SizeOf(typeof(NativeMethods.MONITORINFOEX));
				if (!NativeMethods.GetMonitorInfo(hMonitor, ref infoEx))
					throw new Win32Exception();
				monitors.Add(new MonitorInfo(infoEx));
				return true;
			}

			var callback = new NativeMethods.MonitorEnumDelegate(CollectMonitors);
			// With no device context and no clip rectangle, every monitor is enumerated; the
			// callback runs during this call, so the list is complete once it returns.
			NativeMethods.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, callback, IntPtr.Zero);
			return monitors;
		}

		///<summary>Check equality between two instances.</summary>
		///<param name="a">Instance.</param>
		///<param name="b">Instance.</param>
		///<returns>Indicates equality.</returns>
		public static bool operator ==(MonitorInfo a, MonitorInfo b)
		{
			// Reference equality handles both operands being null; a lone null on the left returns
			// false, and any other case defers to Equals, which treats a null right operand as
			// unequal.
			if((object)a == (object)b)
			{
				return true;
			}
			else if((object)a == null)
			{
				return false;
			}
			else
			{
				return a.Equals(b);
			}
		}

		///<summary>Check inequality between two instances.</summary>
		///<param name="a">Instance.</param>
		///<param name="b">Instance.</param>
		///<returns>Indicates inequality.</returns>
		public static bool operator !=(MonitorInfo a, MonitorInfo b)
		{
			return !(a == b);
		}

		///<summary>Provide a summary representation of this instance.</summary>
		///<returns>String representation.</returns>
		public override string ToString()
		{
			return DeviceId;
		}

		///<summary>Check equality with an object.</summary>
		///<param name="obj">Object to compare.</param>
		///<returns>Indicates equality with an object.</returns>
		public override bool Equals(object obj)
		{
			return Equals(obj as MonitorInfo);
		}

		///<summary>Generate a hash code for this instance.</summary>
		///<returns>The generated hash code.</returns>
		public override int GetHashCode()
		{
			// Hashing only DeviceId keeps hash codes consistent with Equals, so monitors can serve
			// as dictionary or set keys.
			return DeviceId.GetHashCode();
		}

		///<summary>Check equality with another instance.</summary>
		///<param name="other">Instance to compare.</param>
		///<returns>Indicates equality.</returns>
		public bool Equals(MonitorInfo other)
		{
			// Identity is the device name alone: the same device read by two GetAllMonitors calls
			// compares equal even if its bounds changed between them.
			return DeviceId == other?.DeviceId;
		}
	}
}
