using System.Globalization;
using System.Linq;
using System.Threading;
using Xunit;

namespace HyperLyrics.Tests
{
	public class Lyrics3v2Tests
	{
		static string Entries(Lyrics3v2 lyrics)
		{
			return string.Join("|", lyrics.Data.Select(e => e.time + "=" + e.text.Replace("\r", "").Replace("\n", "/")));
		}

		static Lyrics3v2 Parsed(string text)
		{
			Lyrics3v2 lyrics = new Lyrics3v2();
			lyrics.ParseFromText(text);
			return lyrics;
		}

		/// <summary>Time codes as a .kas file holds them: two '@'-offset characters in fifths of a second.</summary>
		static string Kas(params object[] secondsAndLetters)
		{
			string codes = "";
			for (int i = 0; i < secondsAndLetters.Length; i += 2)
			{
				int fifths = (int)((double)secondsAndLetters[i] * 5);
				codes += (char)(64 + fifths / 64) + "" + (char)(64 + fifths % 64) + secondsAndLetters[i + 1];
			}
			return "Title;" + codes + ";style";
		}

		static string Timed(string[] lines, string kas)
		{
			Lyrics3v2 lyrics = new Lyrics3v2();
			lyrics.CreateFromTextAndKas(lines, kas);
			return Entries(lyrics);
		}

		[Fact]
		public void ParseFromText_TextBeforeTheFirstCodeStackedCodesAndUnsortedLines()
		{
			Assert.Equal("0=Intro/|5=A/", Entries(Parsed("Intro\n[0:05.0]A\n")));
			Assert.Equal("1=Chorus/|2=Chorus/|3=Next/", Entries(Parsed("[0:01.0][0:02.0] Chorus\n[0:03.0] Next\n")));
			Assert.Equal("1=Last|2=Last", Entries(Parsed("[0:01.0][0:02.0] Last")));
			Assert.Equal("5=A/|70=B/", Entries(Parsed("[1:10]B\n[0:05.0]A\n")));
		}

		[Fact]
		public void ToString_WritesMinutesAndTenthsAndParsesBack()
		{
			Lyrics3v2 lyrics = Parsed("[0:05]Intro\n[1:15.5] Chorus\n");
			Assert.Equal("[0:05.0] Intro\n[1:15.5] Chorus\n", lyrics.ToString());
			Assert.Equal(Entries(lyrics), Entries(Parsed(lyrics.ToString())));
			Assert.Equal("Just text", Parsed("Just text").ToString());
			// The time codes read and write the same under a locale with a decimal comma.
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				Assert.Equal("[1:15.5] Chorus", Parsed("[1:15.5] Chorus").ToString());
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void DeleteTimeStamps_JoinsTheTextsAndHasTimeStampsTellsTimedFromPlain()
		{
			Lyrics3v2 lyrics = Parsed("[0:01]One\n[0:02]Two\n");
			Assert.True(lyrics.HasTimeStamps());
			lyrics.DeleteTimeStamps();
			Assert.Equal("0=One/Two/", Entries(lyrics));
			Assert.False(lyrics.HasTimeStamps());
			Assert.False(new Lyrics3v2().HasTimeStamps());
			Assert.True(Parsed("[0:04]Only\n").HasTimeStamps());
		}

		[Fact]
		public void CreateFromTextAndKas_WrapsPast819Seconds()
		{
			string[] lines = { "Intro", "Alpha", "Beta", "Gamma" };
			Assert.Equal("0=Intro/|10=Alpha/|800=Beta/|837=Gamma/", Timed(lines, Kas(10.0, "Al", 800.0, "Be", 5.0, "Ga")));
		}

		[Fact]
		public void CreateFromTextAndKas_AnchorsOnTheFirstNodeThatMatchesALine()
		{
			string[] lines = { "Intro", "Alpha", "Beta" };
			// "Xy" matches no line, so "Al" anchors; without any match the lyrics are left empty.
			Assert.Equal("0=Intro/|2=Alpha/|3=Beta/", Timed(lines, Kas(1.0, "Xy", 2.0, "Al", 3.0, "Be")));
			Assert.Equal("", Timed(lines, Kas(1.0, "Xy")));
			// The search after a later anchor starts with the node after it.
			Assert.Equal("0=Intro/|2=Alpha/|3=Also/", Timed(new[] { "Intro", "Alpha", "Also" }, Kas(1.0, "Xy", 2.0, "Al", 3.0, "Al")));
			// A timed first line keeps its own time.
			Assert.Equal("2=Paper sky/|5=Strings/", Timed(new[] { "Paper sky", "Strings" }, Kas(2.0, "Pa", 5.0, "St")));
		}

		[Fact]
		public void CreateFromTextAndKas_SearchesFiveLinesAheadAndOneLineBack()
		{
			string[] lines = { "Intro", "Start", "a", "b", "c", "d", "Fifth", "Sixth" };
			Assert.Equal("0=Intro/|1=Start/a/b/c/d/|2=Fifth/Sixth/", Timed(lines, Kas(1.0, "St", 2.0, "Fi")));
			// Six lines ahead is too far: the node stays on the line of the node before it.
			Assert.Equal("0=Intro/|2=Start/a/b/c/d/Fifth/Sixth/", Timed(lines, Kas(1.0, "St", 2.0, "Si")));
			// One line back is searched in the line with its spaces removed.
			string[] back = { "Intro", "Al pha", "Beta", "Gamma" };
			Assert.Equal("0=Intro/|20=Al pha/|10=Beta/Gamma/", Timed(back, Kas(10.0, "Be", 20.0, "Al")));
			// A mark before the letters fails the step back: the node stays on "Beta" and, last, wins it.
			back[1] = "'Alpha";
			Assert.Equal("0=Intro/'Alpha/|20=Beta/Gamma/", Timed(back, Kas(10.0, "Be", 20.0, "Al")));
		}
	}
}
