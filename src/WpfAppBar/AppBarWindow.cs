/*
 * A window that registers with the shell as an app bar: docked at DockEdge on its Monitor (the
 * primary one when none is set), reserving DockedWidthOrHeight across that edge. It docks again
 * when any of these change or the shell moves other bars, and unregisters on Unregister or when it
 * closes. With ForceHide set it never registers and sits just left of every monitor, where it still
 * lays out its content at the monitor's width but is never seen.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using FSLogging;

namespace BrailleAndTextViewer.WpfAppBar
{
	///<summary>A window that docks itself to a monitor edge as a shell app bar.</summary>
	public class AppBarWindow : Window
	{
		///<summary>The edge of the monitor to dock at.</summary>
		public static readonly DependencyProperty DockEdgeProperty = DependencyProperty.Register(
			nameof(DockEdge), typeof(DockEdge), typeof(AppBarWindow), new PropertyMetadata(DockEdge.Top, OnDockChanged));

		///<summary>The monitor to dock on; null docks on the primary monitor.</summary>
		public static readonly DependencyProperty MonitorProperty = DependencyProperty.Register(
			nameof(Monitor), typeof(MonitorInfo), typeof(AppBarWindow), new PropertyMetadata(null, OnDockChanged));

		///<summary>The height (top or bottom edge) or width (left or right edge) to reserve, in device-independent units.</summary>
		public static readonly DependencyProperty DockedWidthOrHeightProperty = DependencyProperty.Register(
			nameof(DockedWidthOrHeight), typeof(int), typeof(AppBarWindow), new PropertyMetadata(0, OnDockChanged));

		///<summary>The window's own handle, from when it is first shown.</summary>
		private HwndSource m_hwndSource = null;

		///<summary>The message through which the shell notifies this app bar.</summary>
		private int m_callbackMessageId = 0;

		///<summary>True while the shell holds this window as an app bar.</summary>
		private bool m_isRegistered = false;

		public AppBarWindow()
		{
			WindowStyle = WindowStyle.None;
			ResizeMode = ResizeMode.NoResize;
			ShowInTaskbar = false;
			ShowActivated = false;
			Topmost = true;
		}

		public DockEdge DockEdge
		{
			get => (DockEdge)GetValue(DockEdgeProperty);
			set => SetValue(DockEdgeProperty, value);
		}

		public MonitorInfo Monitor
		{
			get => (MonitorInfo)GetValue(MonitorProperty);
			set => SetValue(MonitorProperty, value);
		}

		public int DockedWidthOrHeight
		{
			get => (int)GetValue(DockedWidthOrHeightProperty);
			set => SetValue(DockedWidthOrHeightProperty, value);
		}

		///<summary>Keeps the window unregistered and off screen. Set before the window is shown.</summary>
		public bool ForceHide { get; set; } = false;

		///<summary>Stops reserving screen space. The window stays where it is and is not docked again.</summary>
		public void Unregister()
		{
			if (!m_isRegistered)
			{
				return;
			}

			var data = NewAppBarData();
			NativeMethods.SHAppBarMessage(NativeMethods.ABM.REMOVE, ref data);
			m_isRegistered = false;
			Logging.FSLog(Logger.AppBar, "Unregistered app bar.");
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);

			m_hwndSource = (HwndSource)PresentationSource.FromVisual(this);
			if (!ForceHide)
			{
				m_callbackMessageId = NativeMethods.RegisterWindowMessage($"AppBarMessage_{Guid.NewGuid()}");
				var data = NewAppBarData();
				data.uCallbackMessage = m_callbackMessageId;
				NativeMethods.SHAppBarMessage(NativeMethods.ABM.NEW, ref data);
				m_hwndSource.AddHook(WndProc);
				m_isRegistered = true;
				Logging.FSLog(Logger.AppBar, "Registered app bar.");
			}

			Dock();
		}

		protected override void OnClosed(EventArgs e)
		{
			Unregister();
			base.OnClosed(e);
		}

		private static void OnDockChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((AppBarWindow)d).Dock();
		}

		///<summary>Places the window at its edge and has the shell reserve its space there.</summary>
		private void Dock()
		{
			// Properties set before the window is shown take effect in OnSourceInitialized.
			if (m_hwndSource == null || (!ForceHide && !m_isRegistered))
			{
				return;
			}

			var monitor = Monitor ?? MonitorInfo.GetAllMonitors().First(m => m.IsPrimary);
			var toDevice = m_hwndSource.CompositionTarget.TransformToDevice;
			var fromDevice = m_hwndSource.CompositionTarget.TransformFromDevice;

			if (ForceHide)
			{
				Width = Rect.Transform(monitor.ViewportBounds, fromDevice).Width;
				Left = SystemParameters.VirtualScreenLeft - Width;
				Top = SystemParameters.VirtualScreenTop;
				return;
			}

			var isHorizontal = DockEdge == DockEdge.Top || DockEdge == DockEdge.Bottom;
			var thickness = (int)Math.Ceiling(DockedWidthOrHeight * (isHorizontal ? toDevice.M22 : toDevice.M11));

			var data = NewAppBarData();
			data.uEdge = (int)DockEdge;
			data.rc = new NativeMethods.RECT
			{
				left = (int)monitor.ViewportBounds.Left,
				top = (int)monitor.ViewportBounds.Top,
				right = (int)monitor.ViewportBounds.Right,
				bottom = (int)monitor.ViewportBounds.Bottom
			};

			// The shell moves the proposed rectangle clear of the taskbar and other bars, and may
			// change its thickness, which is set again before the rectangle is claimed.
			SetThickness(ref data.rc, thickness);
			NativeMethods.SHAppBarMessage(NativeMethods.ABM.QUERYPOS, ref data);
			SetThickness(ref data.rc, thickness);
			NativeMethods.SHAppBarMessage(NativeMethods.ABM.SETPOS, ref data);

			// The content decides the thickness, so only the other dimension is set here.
			var docked = Rect.Transform(data.rc, fromDevice);
			Left = docked.Left;
			Top = docked.Top;
			if (isHorizontal)
			{
				Width = docked.Width;
			}
			else
			{
				Height = docked.Height;
			}

			Logging.FSLog(Logger.AppBar, $"Docked at {DockEdge} of {monitor}: {docked}");
		}

		private void SetThickness(ref NativeMethods.RECT rc, int thickness)
		{
			switch (DockEdge)
			{
				case DockEdge.Left:
					rc.right = rc.left + thickness;
					break;
				case DockEdge.Top:
					rc.bottom = rc.top + thickness;
					break;
				case DockEdge.Right:
					rc.left = rc.right - thickness;
					break;
				case DockEdge.Bottom:
					rc.top = rc.bottom - thickness;
					break;
			}
		}

		private NativeMethods.APPBARDATA NewAppBarData()
		{
			return new NativeMethods.APPBARDATA
			{
				cbSize = Marshal.SizeOf(typeof(NativeMethods.APPBARDATA)),
				hWnd = m_hwndSource.Handle
			};
		}

		///<summary>Docks again when the shell reports that the taskbar or another app bar moved.</summary>
		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			if (m_isRegistered && msg == m_callbackMessageId && wParam.ToInt32() == NativeMethods.ABN_POSCHANGED)
			{
				Dock();
				handled = true;
			}

			return IntPtr.Zero;
		}
	}
}
