//
// This implements the PlayerControl interface
// using Windows Media Player
//
using System;
using System.Diagnostics;	// Needed to retrieve the wmp window handle

namespace HyperLyrics {
	/// <summary>
	/// Works only from the player's process and window title. Stop and Play send nothing and only
	/// report whether the window exists.
	/// </summary>
	class WMPControl_outdated : PlayerControl
	{
		private static string WmpWindowName = "WMPLAYER";

		public override bool Stop()
		{
			IntPtr wmpWindowHandle = User32.FindWindow(WmpWindowName, null);

			if (wmpWindowHandle == IntPtr.Zero)
				return false;

			return true;
		}

		public override bool Play()
		{
			IntPtr wmpWindowHandle = User32.FindWindow(WmpWindowName, null);

			if (wmpWindowHandle == IntPtr.Zero)
				return false;

			return true;
		}

		public override string GetTitle()
		{
			System.Diagnostics.Process[] procs = Process.GetProcessesByName(WmpWindowName);
			// The player must be running; procs[0] needs at least one process.
			string windowTitle = procs[0].MainWindowTitle;

			if (windowTitle.Equals("Windows Media Player", StringComparison.InvariantCultureIgnoreCase))
				return "";

			// Seperate artist and title
			const char seperator = '-';

			// The last dash splits off the player name: "Artist - Song - Windows Media Player"
			// gives "Artist - Song ", trailing space kept.
			int dashPostion = windowTitle.LastIndexOf(seperator);

			if (dashPostion == -1)
				return ""; // seperators was not found

			return windowTitle.Substring(0, dashPostion);
		}

		public override bool IsPlayerRunning()
		{
			return IsPlayerRunningStatic();
		}

		public static bool IsPlayerRunningStatic()
		{
			Process[] processes = Process.GetProcessesByName(WmpWindowName);

			// According to different Microsoft documents this
			// should not work but it does
			if (processes.Length > 0)
				return true;

			return false;
		}

		public override int GetPlayStatus()
		{
			// This is not supported by wmp's normal api
			return -1;
		}

		public override double GetPlayTime()
		{
			// This is not supported by wmp's normal api
			return 0.0;
		}

		/// <summary>
		/// False tells callers that the -1 status and 0.0 time carry no information.
		/// </summary>
		public override bool supportsPlayStatus{ get{ return false; } }
	}
}
