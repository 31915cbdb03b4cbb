/*
 * Drives Winamp by finding its main window by class name and sending it messages. WM_COMMAND with
 * a WA_ id triggers a player command. WM_USER with an IPC_ id in lParam queries state, with any
 * argument in wParam. Each call looks up the window again, so nothing is cached between calls. The
 * title is read out of Winamp's own memory because the playlist-title query returns a pointer into
 * that process.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace HyperLyrics
{
	public class WinampControl : PlayerControl
	{
		private const string winampWindowName = "Winamp v1.x";
		/// <summary>
		/// WA_ ids are sent as wParam of WM_COMMAND.
		/// </summary>
		private const int WM_COMMAND = 0x111;
		private const int WA_NOTHING = 0;
		private const int WA_PREVTRACK = 40044;
		private const int WA_PLAY = 40045;
		private const int WA_PAUSE = 40046;
		private const int WA_STOP = 40047;
		private const int WA_NEXTTRACK = 40048;
		private const int WA_VOLUMEUP = 40058;
		private const int WA_VOLUMEDOWN = 40059;
		private const int WINAMP_FFWD5S = 40060;
		private const int WINAMP_REW5S = 40061;

		/// <summary>
		/// IPC_ ids are sent as lParam of WM_USER.
		/// </summary>
		const int WM_USER = 0x0400;
		const int IPC_ISPLAYING = 104;
		const int IPC_GETPLAYLISTTITLE = 212;
		const int IPC_GETLISTPOS = 125;
		const int IPC_GET_BASIC_FILE_INFO = 291;
		const int IPC_GET_BASIC_FILE_INFOW = 1291;
		const int IPC_GETOUTPUTTIME = 105;
		public const uint MAX_STRING_LEN = 200U;

		/// <summary>
		/// Returns false only when the window is missing; Winamp's reply is not checked.
		/// </summary>
		public override bool Stop()
		{
			IntPtr winampHandle = User32.FindWindow(winampWindowName, null);
			if (winampHandle == IntPtr.Zero)
				return false;

			User32.SendMessage(winampHandle, WM_COMMAND, WA_STOP, 0);
			return true;
		}

		public override bool Play()
		{
			IntPtr winampHandle = User32.FindWindow(winampWindowName, null);
			if (winampHandle == IntPtr.Zero)
				return false;

			User32.SendMessage(winampHandle, WM_COMMAND, WA_PLAY, 0);
			return true;
		}

		public bool Pause()
		{
			IntPtr winampHandle = User32.FindWindow(winampWindowName, null);
			if (winampHandle == IntPtr.Zero)
				return false;

			User32.SendMessage(winampHandle, WM_COMMAND, WA_PAUSE, 0);
			return true;
		}

		public override string GetTitle()
		{
			IntPtr winampWindowHandle = User32.FindWindow(winampWindowName, null);

			uint winampProcessId = 0;
			User32.GetWindowThreadProcessId(winampWindowHandle, out winampProcessId);
			// 0x0010 is PROCESS_VM_READ, enough for ReadProcessMemory. If opening fails, the
			// method returns "" before any query is sent.
			IntPtr hProcess = Kernel32.OpenProcess(0x0010, 1, winampProcessId);

			if (hProcess == IntPtr.Zero)
			{
				return "";
			}

			IntPtr address;
			// The playlist index of the current entry is passed as wParam to fetch that entry's
			// title pointer.
			int currentpos = User32.SendMessage(winampWindowHandle, WM_USER, 0, IPC_GETLISTPOS);
			// The pointer is only valid inside Winamp's address space, which is why the bytes are
			// copied with ReadProcessMemory instead of being read directly.
			address = (IntPtr)User32.SendMessage(winampWindowHandle, WM_USER, currentpos, IPC_GETPLAYLISTTITLE);

			string songName = "";
			// Reads one byte at a time until a zero byte or MAX_STRING_LEN (200) bytes, then decodes
			// them together with the system code page, so a character spanning several bytes stays
			// one character.
			uint bytesToRead = 1;

			IntPtr written;
			byte[] buffer = new byte[bytesToRead];
			byte[] title = new byte[MAX_STRING_LEN];
			// In winamp, there is no way to deteremine wether input is ASCII or UTF-8
			System.Text.Encoding enc = System.Text.Encoding.Default;
			int i = 0;
			do
			{
				if (Kernel32.ReadProcessMemory(hProcess, (IntPtr)((int)address + i), buffer, bytesToRead, out written) == 0)
				{
					int retVal = Marshal.GetLastWin32Error();
					System.ComponentModel.Win32Exception x = new System.ComponentModel.Win32Exception(retVal);
					string err = x.Message;

					// On a failed read the handle is closed and "" is returned.
					Kernel32.CloseHandle(hProcess);
					return "";
				}

				// Stop if 0 byte encountered
				if (buffer[0] == 0) break;

				title[i] = buffer[0];

				++i;
			} while (i < MAX_STRING_LEN);	// stop when buffer full
			// Decodes only the i bytes collected, so a 12-byte title yields a 12-byte decode.
			songName = enc.GetString(title, 0, i);


			int closeReturn = Kernel32.CloseHandle(hProcess);
			// Unlike the other failure paths, a failed close throws instead of returning "".
			if (closeReturn == 0)
				throw new Exception("CloseHandle failed");

			return songName;
		}

		public override bool IsPlayerRunning()
		{
			return IsPlayerRunningStatic();
		}

		public static bool IsPlayerRunningStatic()
		{
			IntPtr winampHandle = User32.FindWindow(winampWindowName, null);
			if (winampHandle == IntPtr.Zero)
				return false;

			return true;
		}

		public override int GetPlayStatus()
		{
			IntPtr winampHandle = User32.FindWindow(winampWindowName, null);
			// Winamp's 1, 3 and 0 become 1 (playing), 2 (paused) and 0 (stopped), the same codes
			// WMPRemoteControl returns. Anything else becomes -1.
			int status = User32.SendMessage(winampHandle, WM_USER, 0, IPC_ISPLAYING);

			switch (status)
			{
				case 1:
					return 1;
				case 3:
					return 2;
				case 0:
					return 0;
				default:
					return -1;
			}
		}

		public override bool supportsPlayStatus { get { return true; } }

		public override double GetPlayTime()
		{
			IntPtr winampHandle = User32.FindWindow(winampWindowName, null);
			int position = User32.SendMessage(winampHandle, WM_USER, 0, IPC_GETOUTPUTTIME);
			// The reply is in milliseconds; for example 83500 becomes 83.5 seconds.
			return position / 1000.0;
		}

		public double GetSongLength()
		{
			IntPtr winampHandle = User32.FindWindow(winampWindowName, null);
			// wParam 1 asks for the track length. The reply is returned unscaled, unlike
			// GetPlayTime.
			return User32.SendMessage(winampHandle, WM_USER, 1, IPC_GETOUTPUTTIME);
		}


	}
}
