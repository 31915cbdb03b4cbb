namespace HyperLyrics
{
	/// <summary>
	/// What Form1 asks of a media player. Play status codes: 0 stopped, 1 playing, 2 paused, -1
	/// unknown; play time in seconds.
	/// </summary>
	public abstract class PlayerControl
	{
		public abstract bool Stop();
		public abstract bool Play();
		public abstract string GetTitle();
		public abstract bool IsPlayerRunning();
		public abstract int GetPlayStatus();
		public abstract double GetPlayTime();
		public abstract bool supportsPlayStatus { get; }
	}
}
