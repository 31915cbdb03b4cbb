/*
 * Drives Form1's lyrics jobs on a fresh profile: TitleHasChanged loading stored lyrics, the
 * delayed save after an edit, and clearing time codes after a confirmation dialog. Each test gets
 * its Form1 from TestSupport.FormWithTitle, with the player timers stopped and the current title
 * set, and then reads Form1's private fields by reflection.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace HyperLyrics.Tests
{
	/// <summary>The stored lyrics, edit and clear timestamps jobs through Form1, on a new profile.</summary>
	public class LyricsJobsTests
	{
		const string Title = "Some Artist - Some Song";

		static string Folder
		{
			get { return TestSupport.LyricsFolder; }
		}

		/// <summary>
		/// Drops carriage returns so the expectations hold whether the box uses CRLF or LF line
		/// ends.
		/// </summary>
		static string Plain(TextBox box)
		{
			return box.Text.Replace("\r", "");
		}

		[Fact]
		public void StoredLyrics_LrcComesFirstThenTxtTimedByAStoredKas()
		{
			using (Form1 form = TestSupport.FormWithTitle(Title))
			{
				TextBox box = TestSupport.Get<TextBox>(form, "lyricsTextBox");
				File.WriteAllText(Path.Combine(Folder, Title + ".txt"), "Intro\nMorning light\nEvery window\n");
				// Each .kas node is two characters offset from '@', counting fifths of a second,
				// followed by letters. "@|" gives 0*64+60 = 60 fifths, 12.0 s, for "Mo", and "AR"
				// gives 1*64+18 = 82 fifths, 16.4 s, for "Ev". The untimed first line gets 0.
				File.WriteAllText(Path.Combine(Folder, Title + ".kas"), "Some Song;@|MoAREv;default");
				TestSupport.Call(form, "TitleHasChanged");
				Assert.Equal("[0:00.0] Intro\n[0:12.0] Morning light\n[0:16.4] Every window\n\n", Plain(box));
				// Timing the .txt this way also writes an .lrc next to it.
				Assert.True(File.Exists(Path.Combine(Folder, Title + ".lrc")));

				// Once an .lrc exists, it is taken instead of the .txt and .kas.
				File.WriteAllText(Path.Combine(Folder, Title + ".lrc"), "[0:03.0] From the lrc file\n");
				TestSupport.Call(form, "TitleHasChanged");
				Assert.Equal("[0:03.0] From the lrc file\n", Plain(box));
				// The view is handed the same Lyrics3v2 object the form parsed, not a copy.
				Assert.Same(TestSupport.Get<Lyrics3v2>(form, "myLyrics"), TestSupport.Get<LyricsViewControl>(form, "lyricsViewControl1").lyricsData);
			}
		}

		[Fact]
		public void Edit_SavesTxtOrLrcASecondAfterTheLastKey()
		{
			using (Form1 form = TestSupport.FormWithTitle(Title))
			{
				TextBox box = TestSupport.Get<TextBox>(form, "lyricsTextBox");
				box.Text = "Typed without time codes";
				string txt = Path.Combine(Folder, Title + ".txt"), lrc = Path.Combine(Folder, Title + ".lrc");
				// The save is delayed, so the test pumps the message loop for up to three seconds
				// until the file appears.
				Assert.True(TestSupport.Pump(() => File.Exists(txt), 3000));
				Assert.Equal("Typed without time codes", File.ReadAllText(txt));

				box.Text = "[1:15.5]Chorus\n[0:5]Intro\n";
				// Right after the change nothing has been written yet; the save waits for its
				// delay.
				Assert.False(File.Exists(lrc));
				Assert.True(TestSupport.Pump(() => File.Exists(lrc), 3000));
				// Text with time codes is rewritten sorted, in [m:ss.t] form, and saved as .lrc.
				Assert.Equal("[0:05.0] Intro\n[1:15.5] Chorus\n", Plain(box));
				Assert.Equal("[0:05.0] Intro\n[1:15.5] Chorus\n", File.ReadAllText(lrc));
			}
		}

		[Fact]
		public void ClearTimestamps_AfterYes_RemovesTheTimeCodesAndSavesAgain()
		{
			using (Form1 form = TestSupport.FormWithTitle(Title))
			{
				TextBox box = TestSupport.Get<TextBox>(form, "lyricsTextBox");
				TestSupport.Get<Lyrics3v2>(form, "myLyrics").ParseFromText("[0:01.0] One\n[0:02.0] Two\n");
				// The clear asks for confirmation in a modal dialog. This timer ticks inside that
				// dialog's message loop and answers Yes on every open form but the main one. It
				// goes over a copy of OpenForms, since answering can close forms.
				Timer answerYes = new Timer();
				answerYes.Interval = 100;
				answerYes.Tick += delegate
				{
					foreach (Form open in new System.Collections.ArrayList(Application.OpenForms))
						if (open != form) open.DialogResult = DialogResult.Yes;
				};
				answerYes.Start();
				TestSupport.Click(form, "clearTimestampsToolStripMenuItem_Click");
				// Stopped as soon as the click returns, so no later form gets answered.
				answerYes.Stop();

				Assert.Equal("One\nTwo\n", Plain(box));
				string txt = Path.Combine(Folder, Title + ".txt");
				// After the clear, the untimed text is saved again as .txt once the save delay has
				// passed.
				Assert.True(TestSupport.Pump(() => File.Exists(txt), 3000));
				Assert.Equal("One\nTwo\n", File.ReadAllText(txt).Replace("\r", ""));
			}
		}
	}
}
