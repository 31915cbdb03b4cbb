/*
 * Declares COM interop views of Windows Media Player remote-hosting and OLE embedding interfaces,
 * plus two enums used in their signatures. Each interface is imported by its GUID and derives only
 * from IUnknown, so each call goes to the vtable slot given by the method's position. Methods
 * marked PreserveSig return their HRESULT as an HResults value. The others have the runtime throw
 * when the HRESULT reports failure.
 */
using System;
using System.Runtime.InteropServices;

namespace WMPRemote
{
	// Offers service to support Anywhere UI
	[ComImport,
	ComVisible(true),
	Guid("CBB92747-741F-44FE-AB5B-F1A48F3B2A59"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IWMPRemoteMediaServices
	{
		// The following returns the type of services supported
		//		remoteUI
		//		scriptable, remoteUI
		//		customUI, remoteUI
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetServiceType(); 
 
		// The following returns the name of the scriptobject
		// GetScriptableObject may always return ok
		//If GetServiceType returns scriptable, it must return a valid name and dispatch instance
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetApplicationName();
						
		/// <summary>
		/// PreserveSig keeps the raw HRESULT, so an S_FALSE or E_NOTIMPL result reaches the caller
		/// as a value rather than an exception.
		/// </summary>
		[PreserveSig]
		[return: MarshalAs(UnmanagedType.U4)]
		HResults GetScriptableObject([MarshalAs(UnmanagedType.BStr)] out string name,
									[MarshalAs(UnmanagedType.IDispatch)] out object dispatch);
		[PreserveSig]
		[return: MarshalAs(UnmanagedType.U4)]
		HResults GetCustomUIMode([MarshalAs(UnmanagedType.BStr)] out string file);
	}

	/// <summary>
	/// Shares its GUID with IOleServiceProvider and differs only in the return. Here the runtime
	/// wraps the returned interface into an object. IOleServiceProvider returns the raw IntPtr,
	/// which the caller must wrap and release itself.
	/// </summary>
	[ComImport,
	ComVisible(true),
	Guid("6d5140c1-7436-11ce-8034-00aa006009fa"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface BadIOleServiceProvider
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		object QueryService(ref Guid guidService, ref Guid riid);
	};

	[ComImport,
	ComVisible(true),
	Guid("6d5140c1-7436-11ce-8034-00aa006009fa"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IOleServiceProvider
	{
		IntPtr QueryService(ref Guid guidService, ref Guid riid);
	};

	[ComImport,
	ComVisible(true),
	Guid("00000118-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IOleClientSite
	{
		void SaveObject();
		[return: MarshalAs(UnmanagedType.Interface)]
		object GetMoniker(uint dwAssign, uint dwWhichMoniker);
		[return: MarshalAs(UnmanagedType.Interface)]
		object GetContainer();
		void ShowObject();
		void OnShowWindow(bool fShow);
		void RequestNewObjectLayout();
	}

	/// <summary>
	/// Methods must keep this order and count, because each position maps to a vtable slot, and
	/// reordering one sends calls to the wrong native method.
	/// </summary>
	[ComVisible(true),
	ComImport,
	Guid("00000112-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IOleObject
	{
		void SetClientSite(
			IOleClientSite pClientSite);

		[return: MarshalAs(UnmanagedType.Interface)]
		IOleClientSite GetClientSite();

		void SetHostNames(
				[MarshalAs(UnmanagedType.LPWStr)]
			string szContainerApp, 
				[MarshalAs(UnmanagedType.LPWStr)]
			string szContainerObj);

		void Close(uint dwSaveOption);

		void SetMoniker(
			uint dwWhichMoniker, 
			object pmk);

		[return: MarshalAs(UnmanagedType.Interface)]
		object GetMoniker(
			uint dwAssign, 
			uint dwWhichMoniker);

		void InitFromData(
			object pDataObject,
			bool fCreation,
			uint dwReserved);

		object GetClipboardData(uint dwReserved);

		void DoVerb(
			uint iVerb, 
			uint lpmsg,
			[MarshalAs(UnmanagedType.Interface)]
		object pActiveSite, 
			uint lindex, 
			uint hwndParent,
			uint lprcPosRect);

		[return: MarshalAs(UnmanagedType.Interface)]
		object EnumVerbs();

		void Update();

		/// <summary>
		/// PreserveSig lets an answer other than S_OK come back as a value instead of an exception.
		/// </summary>
		[PreserveSig]
		[return: MarshalAs(UnmanagedType.U4)]
		HResults IsUpToDate();

		Guid GetUserClassID();

		[return: MarshalAs(UnmanagedType.LPWStr)]
		string GetUserType(uint dwFormOfType);

		void SetExtent(
			uint dwDrawAspect, 
			[MarshalAs(UnmanagedType.Interface)]
		object psizel);

		[return: MarshalAs(UnmanagedType.Interface)]
		object GetExtent(uint dwDrawAspect);

		uint Advise(
			[MarshalAs(UnmanagedType.Interface)]
		object pAdvSink); 

		void Unadvise(uint dwConnection);

		[return: MarshalAs(UnmanagedType.Interface)]
		object EnumAdvise();
			
		uint GetMiscStatus(
			[MarshalAs(UnmanagedType.U4)]
		DVASPECT dwAspect);


		void SetColorScheme(
			[MarshalAs(UnmanagedType.Interface)]
		object pLogpal);	
	}

	public enum HResults
	{
			S_OK = 0,
			S_FALSE = 1,
			/// <summary>
			/// These hex literals exceed int's range, so unchecked casts store them as negative
			/// ints, the signed form of failure HRESULTs.
			/// </summary>
			E_NOINTERFACE = unchecked( (int) 0x80004002),
			E_NOTIMPL =	unchecked ( (int) 0x80004001)
	};
		 
	public enum DVASPECT
	{
		Content = 1,
		Thumbnail = 2,
		Icon = 3,
		DocPrint = 4
	} 
}
