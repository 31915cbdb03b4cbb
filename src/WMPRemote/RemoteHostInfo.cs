using System.Runtime.InteropServices;
using System.Diagnostics;	// Used to obtain the process name

namespace WMPRemote
{
	/// <summary>
	/// Handed to the player when it asks the host site for the remote media services interface; its
	/// answers describe this host.
	/// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None)]
	public class RemoteHostInfo : IWMPRemoteMediaServices
	{
		#region IWMPRemoteMediaServices Members

		public string GetServiceType()
		{
			return "Remote";
		}

		public string GetApplicationName()
		{
			// The simplest method is to use the application name string,
			// but to allow for "renaming" of your application's executable
			// (by the user) it's probably preferable to retrieve it.
			return Process.GetCurrentProcess().ProcessName;
		}

		public HResults GetScriptableObject(out string name, out object dispatch)
		{
			// We don't have a scriptable object
			name = null;
			dispatch = null;
			// E_NOTIMPL with null out values tells the player no scriptable object is offered.
			return HResults.E_NOTIMPL;
		}

		public HResults GetCustomUIMode(out string file)
		{
			// We use the default UI
			file = null;
			return HResults.E_NOTIMPL;
		}

		#endregion
	}
}
