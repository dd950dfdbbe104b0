using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace SystemInterop {
	/// <summary>
	/// Blurs what lies behind a window through the desktop window manager.
	/// </summary>
	public static class BlurBehind {
		private const int DWM_BB_ENABLE = 0x1;

		[StructLayout(LayoutKind.Sequential)]
		private struct DWM_BLURBEHIND {
			public int dwFlags;
			public bool fEnable;
			public IntPtr hRgnBlur;
			public bool fTransitionOnMaximized;
		}

		[DllImport("dwmapi.dll")]
		private static extern int DwmIsCompositionEnabled(out bool enabled);

		[DllImport("dwmapi.dll")]
		private static extern int DwmEnableBlurBehindWindow(IntPtr hWnd, ref DWM_BLURBEHIND blurBehind);

		/// <summary>
		/// Blurs behind the whole window and makes the window and its composition target draw a
		/// transparent background, so the glass shows. Returns false, leaving the window as it was,
		/// where composition is off or dwmapi cannot be had.
		/// </summary>
		public static bool BlurSheet(Window window) {
			try {
				bool enabled;
				if ((DwmIsCompositionEnabled(out enabled) != 0) || (enabled == false))
					return false;
				var source = HwndSource.FromHwnd(new WindowInteropHelper(window).EnsureHandle());
				var blur = new DWM_BLURBEHIND { dwFlags = DWM_BB_ENABLE, fEnable = true };
				if (DwmEnableBlurBehindWindow(source.Handle, ref blur) != 0)
					return false;
				window.Background = Brushes.Transparent;
				source.CompositionTarget.BackgroundColor = Colors.Transparent;
				return true;
			} catch (DllNotFoundException) {
				return false;
			} catch (EntryPointNotFoundException) {
				return false;
			}
		}
	}
}
