/*
 * Checks GetCleanedTitel: underscores become spaces, bracketed parts go, even an unclosed one, and
 * only the first hyphen becomes " - ", with an empty side dropped.
 */
using Xunit;

namespace HyperLyrics.Tests
{
	public class TitleTests
	{
		[Fact]
		public void GetCleanedTitel_MakesTheSearchAndFileKey()
		{
			TestSupport.NewProfile();
			using (Form1 form = new Form1())
			{
				string[,] cases = {
					{ "Some_Artist_-_Some_Song", "Some Artist - Some Song" },
					{ "Artist - Song (Live) [2004] {x} <y>", "Artist - Song" },
					{ "Artist-Song [2004", "Artist - Song" },
					{ "A-B-C", "A - B-C" },
					{ "-Song", "Song" },
					{ "Artist-(Live)", "Artist" },
				};
				for (int i = 0; i < cases.GetLength(0); i++)
					Assert.Equal(cases[i, 1], TestSupport.Call(form, "GetCleanedTitel", cases[i, 0]));
			}
		}
	}
}
