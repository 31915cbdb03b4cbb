/*
 * Declares user32 imports to find a window by class or title, send it a message and read which
 * process owns it.
 */
using System;
using System.Runtime.InteropServices;

namespace HyperLyrics
{
	static class User32
	{
		[DllImport("user32.dll")]
		public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		[DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

		[DllImport("user32.dll")]
		public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);
	}
}
