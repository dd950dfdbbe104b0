using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Interop;

namespace SystemInterop {
	public class KeyPressedEventArgs : EventArgs {
	}

	/// <summary>
	/// System-wide hotkeys of the calling thread. They are registered with no window, so Windows
	/// posts WM_HOTKEY to the thread's queue, and WPF hands such thread messages on through
	/// ComponentDispatcher.
	/// </summary>
	public static class GlobalHotkey {
		private const int WM_HOTKEY = 0x0312;
		private static readonly List<int> ids = new List<int>();

		public static event EventHandler<KeyPressedEventArgs> KeyPressed;

		[DllImport("user32.dll", SetLastError = true)]
		private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

		[DllImport("user32.dll")]
		private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

		/// <summary>
		/// WPF's Alt, Control, Shift and Windows flags have the values of user32's MOD_ flags, so they
		/// are passed on as they are. Throws with the system's message when Windows refuses the
		/// combination, as when another program holds it.
		/// </summary>
		public static void Register(Key key, ModifierKeys modifiers) {
			int id = ids.Count + 1;
			if (RegisterHotKey(IntPtr.Zero, id, (uint)modifiers, (uint)KeyInterop.VirtualKeyFromKey(key)) == false)
				throw new Win32Exception(Marshal.GetLastWin32Error());
			if (ids.Count == 0)
				ComponentDispatcher.ThreadFilterMessage += threadFilterMessage;
			ids.Add(id);
		}

		public static void UnregisterAll() {
			foreach (var id in ids)
				UnregisterHotKey(IntPtr.Zero, id);
			ids.Clear();
			ComponentDispatcher.ThreadFilterMessage -= threadFilterMessage;
		}

		private static void threadFilterMessage(ref MSG msg, ref bool handled) {
			if ((msg.message == WM_HOTKEY) && (msg.hwnd == IntPtr.Zero) && ids.Contains(msg.wParam.ToInt32())) {
				KeyPressed?.Invoke(null, new KeyPressedEventArgs());
				handled = true;
			}
		}
	}
}
