using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace HyperLyrics
{
	partial class WMPRemoteControl
	{
		/// <summary>
		/// Hosts the player control on a hidden form and hooks its switch-to-player event; CloseWMP
		/// and FreeWMPReferences undo all this.
		/// </summary>
		private void AttachToWMP()
		{
			myHiddenForm = new Form();
			wmpRemoteInstance = new WMPRemote.RemotedWindowsMediaPlayer();
			myHiddenForm.Controls.Add(wmpRemoteInstance);
			// Creating the handle creates the player control inside the hidden form.
			IntPtr handle = wmpRemoteInstance.Handle;

			mySwitchToDelegate = new WMPLib._WMPOCXEvents_SwitchedToControlEventHandler(SwitchedToControl);
			((WMPLib._WMPOCXEvents_Event)wmpRemoteInstance.Player).SwitchedToControl += mySwitchToDelegate;
			myDelegateCloseWMP = new DelegateCloseWMP(CloseWMP);
			WMPProcess = Process.GetProcessesByName(WmpWindowName)[0];
		}
	}
}
