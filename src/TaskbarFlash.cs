/*
 * Flashes a window's taskbar button through the Win32 FlashWindowEx call, but only when that
 * window is not already in the foreground.
 */
using System;
using System.Runtime.InteropServices;

namespace ZisuiC {
	/// <summary>
	/// タスクバーフラッシュ
	/// </summary>
	public class TaskbarFlash {
		[StructLayout(LayoutKind.Sequential)]
		private struct FLASHWINFO
		{
			public UInt32 cbSize;
			public IntPtr hwnd;
			public UInt32 dwFlags;
			public UInt32 uCount;
			public UInt32 dwTimeout;
		}
		const UInt32 FLASHW_STOP       = 0;
		const UInt32 FLASHW_CAPTION    = 0x00000001;
		const UInt32 FLASHW_TRAY       = 0x00000002;
		const UInt32 FLASHW_ALL        = (FLASHW_CAPTION | FLASHW_TRAY);
		const UInt32 FLASHW_TIMER      = 0x00000004;
		const UInt32 FLASHW_TIMERNOFG  = 0x0000000C;

		[DllImport("user32.dll")]
		private static extern Int32 FlashWindowEx(ref FLASHWINFO pwfi);
		[DllImport("user32.dll")]
		static extern IntPtr GetForegroundWindow();

		/// <summary>
		/// フラッシュ
		/// </summary>
		/// <param name="handle">ウィンドウハンドル</param>
		public static void Flash(IntPtr handle) {
			if (GetForegroundWindow() != handle) {
				// FLASHW_TIMERNOFG flashes until the window comes to the foreground, the tray bit
				// limits flashing to the taskbar button, and a zero timeout uses the default
				// cursor blink rate.
				FLASHWINFO fwi = new FLASHWINFO();
				// cbSize must hold the structure's size, as the Win32 call requires.
				fwi.cbSize  = (UInt32)Marshal.SizeOf(typeof(FLASHWINFO));
				fwi.hwnd    = handle;
				fwi.dwFlags = FLASHW_TRAY | FLASHW_TIMERNOFG; // 前面に着いたら停止
				fwi.uCount  = 1;         // 点滅数
				fwi.dwTimeout = 0;

				FlashWindowEx(ref fwi);
			}
		}
	}
}
