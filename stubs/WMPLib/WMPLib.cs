// Stand-in for the Windows Media Player type library's interop assembly: there is no COM here, so
// this holds only the interfaces, enum and delegate that WMPRemoteControl and
// RemotedWindowsMediaPlayer use. Nothing implements them; AxHost.GetOcx() gives null under Mono.
namespace WMPLib
{
	public enum WMPPlayState
	{
		wmppsUndefined = 0,
		wmppsStopped = 1,
		wmppsPaused = 2,
		wmppsPlaying = 3
	}

	public delegate void _WMPOCXEvents_SwitchedToControlEventHandler();

	public interface _WMPOCXEvents_Event
	{
		event _WMPOCXEvents_SwitchedToControlEventHandler SwitchedToControl;
	}

	public interface IWMPMedia
	{
		string sourceURL { get; }
		string getItemInfo(string bstrItemName);
	}

	public interface IWMPControls
	{
		IWMPMedia currentItem { get; }
		double currentPosition { get; }
		void play();
		void stop();
	}

	public interface WindowsMediaPlayer
	{
		IWMPControls controls { get; }
		IWMPMedia currentMedia { get; }
		WMPPlayState playState { get; }
		void close();
	}
}
