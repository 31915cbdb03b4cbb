/*
 * Pairs a lyric line with its time so lists of lines can be sorted by time.
 */
using System;

namespace HyperLyrics
{
	public class timedLyricsString : IComparable<timedLyricsString>
	{
		public double time;
		public string text;

		public timedLyricsString(double lyricsTime, string lyricsText)
		{
			this.time = lyricsTime;
			this.text = lyricsText;
		}

		#region IComparable<timedLyricsString> Members

		/// <summary>
		/// Returns the sign of this.time minus y.time; for example 12.5 against 10.0 gives 1. y is
		/// read directly, so it must not be null.
		/// </summary>
		public int CompareTo(timedLyricsString y)
		{
			double diff = this.time - y.time;
			if (diff < 0.00) return -1;
			if (diff > 0.00) return 1;
			return 0;
		}

		#endregion
	}
}
