/*
 * Controls Windows Media Player through a RemotedWindowsMediaPlayer hosted on a hidden form; the
 * constructor calls AttachToWMP. Playback commands and queries go through wmpRemoteInstance.Player
 * and check for a null instance, so after detaching they do nothing or return defaults.
 * GetPlayStatus uses 0 stopped, 1 playing, 2 paused and -1 unknown. FreeWMPReferences is the
 * single teardown path; it leaves wmpRemoteInstance null, which the other methods test. Whether
 * the player is running is judged by process name alone, independent of attachment.
 */
using System.Windows.Forms;
using System.Diagnostics;

namespace HyperLyrics
{
	partial class WMPRemoteControl : PlayerControl
	{
		/// <summary>
		/// CloseWMP reads and then clears this, so it must be set before that path runs.
		/// </summary>
		public Process WMPProcess;
		private static string WmpWindowName = "WMPLAYER";

		private WMPRemote.RemotedWindowsMediaPlayer wmpRemoteInstance;
		private Form myHiddenForm;

		private WMPLib._WMPOCXEvents_SwitchedToControlEventHandler mySwitchToDelegate;
		private DelegateCloseWMP myDelegateCloseWMP;

		public WMPRemoteControl()
		{
			// already attched, should not trigger
			if (wmpRemoteInstance != null) return;

			AttachToWMP();
		}

		/// <summary>
		/// BeginInvoke returns at once and runs the delegate on a thread-pool thread, so the event
		/// handler does not wait for the teardown.
		/// </summary>
		private void SwitchedToControl()
		{
			// cross thread calls, so BeginInvoke
			myDelegateCloseWMP.BeginInvoke(null, null);
		}
		public delegate void DelegateCloseWMP();
		/// <summary>
		/// When called off the hidden form's thread, it reruns itself there through a synchronous
		/// Invoke and returns, so the work below always runs on that thread.
		/// </summary>
		private void CloseWMP()
		{
			// avoid transfering calls across threads, invoke in GUI thread
			if (myHiddenForm.InvokeRequired)
			{
				myHiddenForm.Invoke(new MethodInvoker(this.CloseWMP));
				return;
			}

			// Playback is stopped and closed first because FreeWMPReferences nulls the instance.
			wmpRemoteInstance.Player.controls.stop();
			wmpRemoteInstance.Player.close();
			FreeWMPReferences();

			// Asks the window to close first; HasExited is checked again so Kill is used only if
			// the process is still alive.
			if (!WMPProcess.HasExited) WMPProcess.CloseMainWindow();
			if (!WMPProcess.HasExited) WMPProcess.Kill();
			WMPProcess = null;
		}

		/// <summary>
		/// The event is unhooked while Player can still be reached, before the control is removed
		/// and disposed.
		/// </summary>
		private void FreeWMPReferences()
		{
			((WMPLib._WMPOCXEvents_Event)wmpRemoteInstance.Player).SwitchedToControl -= this.mySwitchToDelegate;

			myHiddenForm.Controls.Remove(wmpRemoteInstance);
			myHiddenForm.Close();
			myHiddenForm.Dispose();
			wmpRemoteInstance.Dispose();
			wmpRemoteInstance = null;
		}

		public void DetachFromWMP()
		{
			// Makes a repeated detach a no-op.
			if (wmpRemoteInstance == null) return;

			FreeWMPReferences();
		}

		public override bool Stop()
		{
			if (wmpRemoteInstance != null && wmpRemoteInstance.Player != null)
				wmpRemoteInstance.Player.controls.stop();
			
			// Returns true even when nothing was attached.
			return true;
		}

		public override bool Play()
		{
			if(wmpRemoteInstance != null && wmpRemoteInstance.Player != null)
				wmpRemoteInstance.Player.controls.play();

			return true;
		}

		/// <summary>
		/// Builds "Artist - Title", for example "A - B", or just the title when artist is empty.
		/// Any exception is swallowed and whatever was built so far is returned.
		/// </summary>
		public override string GetTitle()
		{
			string result = "";
			try
			{
				if (wmpRemoteInstance != null && wmpRemoteInstance.Player != null)
				{
					WMPLib.IWMPMedia media = wmpRemoteInstance.Player.currentMedia;
					if (media == null)
						return "";

					string artist = media.getItemInfo("artist");
					result = media.getItemInfo("title");

					if (artist.Length > 0)
						result = artist + " - " + result;
				}
			}
			catch { }// An error might occur while attatching, then this will get triggered
			return result;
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
			WMPLib.WMPPlayState state = WMPLib.WMPPlayState.wmppsUndefined;
			try{
				// A null instance throws here and is caught, leaving wmppsUndefined, so the result
				// is -1.
				state = wmpRemoteInstance.Player.playState;}
			catch{}

			switch (state)
			{
				case WMPLib.WMPPlayState.wmppsPaused: return 2;
				case WMPLib.WMPPlayState.wmppsStopped: return 0;
				case WMPLib.WMPPlayState.wmppsPlaying: return 1;
				default: return -1;
			}
		}

		public override double GetPlayTime()
		{
			if (wmpRemoteInstance == null)
				return 0.0;

			// Only the instance is checked for null, not Player.
			return wmpRemoteInstance.Player.controls.currentPosition;
		}

		public string GetMediaFileName()
		{
			// Detached, or no media loaded: no file name.
			if (wmpRemoteInstance == null || wmpRemoteInstance.Player.controls.currentItem == null)
				return "";
			// Returns the current item's source URL, which may be a file path or a stream address.
			return wmpRemoteInstance.Player.controls.currentItem.sourceURL;
		}


		public override bool supportsPlayStatus { get { return true; } }
	}
}
