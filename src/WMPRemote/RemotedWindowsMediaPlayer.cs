using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WMPRemote
{
	/// <summary>
	/// Hosts the player control by its class id and also acts as its OLE client site, so the player
	/// can ask this host for services.
	/// </summary>
	[
	ClassInterface(ClassInterfaceType.AutoDispatch),
	ComVisible(true),
	ClsidAttribute("{6bf52a52-394a-11d3-b153-00c04f79faa6}")
	]
	public class RemotedWindowsMediaPlayer : AxHost, IOleServiceProvider, IOleClientSite
	{
		// Constructor specifying the ID of the player OCX control
		public RemotedWindowsMediaPlayer() : base("6bf52a52-394a-11d3-b153-00c04f79faa6")
		{
		}

		#region New methods and properties

		// A property to simplify usage of the embedded OCX
		public WMPLib.WindowsMediaPlayer Player
		{
			// Null when the control is not created or does not expose this interface.
			get { return (this.GetOcx() as WMPLib.WindowsMediaPlayer); }
		}

		#endregion

		/// <summary>
		/// Setting the client site is what lets the player reach QueryService below. Failures are
		/// ignored and the control runs without this site.
		/// </summary>
		protected override void AttachInterfaces()
		{
			try 
			{
				// Obtain the underlying Ole interface and set the container
				IOleObject ole = this.GetOcx() as IOleObject;
				ole.SetClientSite(this);
			} 
			catch (Exception) 
			{
			}
		}

		#region IOleServiceProvider Members

		IntPtr IOleServiceProvider.QueryService(ref Guid guidService, ref Guid riid)
		{
			// Only this one interface is served; any other request is refused with a COMException,
			// which the player receives as a failure result.
			if (riid == typeof(IWMPRemoteMediaServices).GUID)
			{
				// For simplicity, create a new instance of the RemoteHostInfo object on each call
				IWMPRemoteMediaServices remoteInfo = new RemoteHostInfo();

				// Marshal the object and return a pointer to its IUnknown interface
				return Marshal.GetComInterfaceForObject(remoteInfo, typeof(IWMPRemoteMediaServices));
			}
			else
				throw new COMException("No Interface", (int)HResults.E_NOINTERFACE);
		}

		#endregion

		#region IOleClientSite Members

		/// <summary>
		/// Each throw reaches the player as the error code carried by the exception.
		/// </summary>
		void IOleClientSite.SaveObject()
		{
			// Not implemented, required for IOleClientSite interface
			throw new COMException("Not Implemented", (int)HResults.E_NOTIMPL);
		}

		object IOleClientSite.GetMoniker(uint dwAssign, uint dwWhichMoniker)
		{
			// Not implemented, required for IOleClientSite interface
			throw new COMException("Not Implemented", (int)HResults.E_NOTIMPL);
		}

		object IOleClientSite.GetContainer()
		{
			// Not implemented, required for IOleClientSite interface
			throw new COMException("Not Implemented", (int)HResults.E_NOTIMPL);
		}

		void IOleClientSite.ShowObject()
		{
			// Not implemented, required for IOleClientSite interface
			throw new COMException("Not Implemented", (int)HResults.E_NOTIMPL);
		}

		void IOleClientSite.OnShowWindow(bool fShow)
		{
			// Not implemented, required for IOleClientSite interface
			throw new COMException("Not Implemented", (int)HResults.E_NOTIMPL);
		}

		void IOleClientSite.RequestNewObjectLayout()
		{
			// Not implemented, required for IOleClientSite interface
			throw new COMException("Not Implemented", (int)HResults.E_NOTIMPL);
		}

		#endregion
	}
}
