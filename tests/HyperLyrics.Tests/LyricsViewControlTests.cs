/*
 * Checks that LyricsViewControl.SetTime picks the latest entry at or before the play time, and
 * takes the new entry object after the lyrics are reparsed.
 */
using Xunit;

namespace HyperLyrics.Tests
{
	public class LyricsViewControlTests
	{
		[Fact]
		public void SetTime_MakesCurrentTheLatestEntryAtOrBeforeTheTime()
		{
			Lyrics3v2 lyrics = new Lyrics3v2();
			lyrics.ParseFromText("[0:10.0] First\n[0:20.0] Second\n[0:30.0] Third\n");
			LyricsViewControl view = new LyricsViewControl();
			view.lyricsData = lyrics;

			double[] times = { 5, 10, 25, 99 };
			// At 5 s, before the first entry, the index is -1; 25 s falls between 20 and 30, so it
			// gives entry 1.
			int[] expected = { -1, 0, 1, 2 };
			for (int i = 0; i < times.Length; i++)
			{
				view.SetTime(times[i]);
				Assert.Equal(expected[i], TestSupport.Get<int>(view, "currentIndex"));
			}
			// A reparse puts new entries at the same index: the view takes the new one.
			lyrics.ParseFromText("[0:10.0] First\n[0:20.0] Second\n[0:30.0] Third, edited\n");
			view.SetTime(99);
			Assert.Same(lyrics.Data[2], TestSupport.Get<timedLyricsString>(view, "currentEntry"));
		}
	}
}
