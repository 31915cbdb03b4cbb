/*
 * Runs the WinampStandIn process and checks WinampControl against it: title, status, song length
 * and play time across pause, play, stop and a track change. It then checks that Form1's title box
 * and lyrics follow that change.
 */
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace HyperLyrics.Tests
{
	public class PlayerTests
	{
		[Fact]
		public void WinampControl_ReadsTitleStatusAndTimeOfTheStandIn()
		{
			using (WinampStandIn winamp = new WinampStandIn())
			{
				WinampControl player = new WinampControl();
				Assert.Equal(WinampStandIn.FirstTitle, player.GetTitle());
				Assert.Equal(1, player.GetPlayStatus());
				Assert.Equal(200.0, player.GetSongLength());
				double started = player.GetPlayTime();
				Thread.Sleep(300);
				// Play time comes from the running process, so after 300 ms it has moved on by at
				// least 0.25 s.
				Assert.InRange(player.GetPlayTime() - started, 0.25, 5);

				Assert.True(player.Pause());
				Assert.Equal(2, player.GetPlayStatus());
				double paused = player.GetPlayTime();
				Thread.Sleep(200);
				Assert.Equal(paused, player.GetPlayTime());

				Assert.True(player.Play());
				Assert.Equal(1, player.GetPlayStatus());
				Assert.True(player.GetPlayTime() >= paused);

				Assert.True(player.Stop());
				Assert.Equal(0, player.GetPlayStatus());
				// Stop sets status 0 and play time back to zero.
				Assert.Equal(0.0, player.GetPlayTime());

				// Command waits for the process's reply line, so the change is in place before the
				// next read.
				winamp.Command("next");
				Assert.Equal(WinampStandIn.SecondTitle, player.GetTitle());
				Assert.Equal(180.0, player.GetSongLength());
			}
		}

		[Fact]
		public void Form1_TitleBoxFollowsTheTrackChange()
		{
			string lyricsFolder = TestSupport.NewProfile();
			using (WinampStandIn winamp = new WinampStandIn())
			using (Form1 form = new Form1())
			{
				// Stored lyrics for both titles, so that no web search starts.
				System.IO.File.WriteAllText(System.IO.Path.Combine(lyricsFolder, "Some Artist - Some Song.lrc"), "[0:01.0] One");
				System.IO.File.WriteAllText(System.IO.Path.Combine(lyricsFolder, "Some Artist - Other Song.lrc"), "[0:01.0] Two");
				TextBox title = TestSupport.Get<TextBox>(form, "LyricsTitleText");
				// Form1 polls the player on its timers, so messages are pumped until the cleaned
				// title shows, without the underscores and "(Live)".
				Assert.True(TestSupport.Pump(() => title.Text == "Some Artist - Some Song", 3000), title.Text);

				winamp.Command("next");
				Assert.True(TestSupport.Pump(() => title.Text == "Some Artist - Other Song", 3000), title.Text);
				Assert.Equal("[0:01.0] Two", TestSupport.Get<TextBox>(form, "lyricsTextBox").Text);
			}
		}
	}
}
