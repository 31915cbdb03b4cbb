/*
 * Runs Form1's web jobs against the server that WebStandIn starts and sets as the default proxy,
 * so every request goes there. The jobs covered are search and next hit, filtering a page by its
 * host, stored and web lyrics, debug output, karaoke time codes and the filter editor's preview.
 * One test briefly swaps in its own TcpListener as the proxy to split a response in the middle of
 * a character.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace HyperLyrics.Tests
{
	public class WebTests : IClassFixture<WebTests.Server>
	{
		/// <summary>
		/// xUnit creates this once for the whole class and disposes it after the last test, which
		/// stops the server process.
		/// </summary>
		public sealed class Server : IDisposable
		{
			readonly WebStandIn web = new WebStandIn();
			public void Dispose() { web.Dispose(); }
		}

		const string FirstHit = "http://www.lyricsplace.example/lyrics/some-artist/some-song.html";

		static void AddFilter(Form1 form, string host, string start, string stop)
		{
			SimpleFilterEntry filter = new SimpleFilterEntry();
			filter.domainName = host;
			filter.startString = start;
			filter.stopString = stop;
			ArrayList filters = TestSupport.Get<ArrayList>(form, "lyricsSimpleFilterList");
			filters.Add(filter);
			// Sorted with Form1's domain comparer after the add, as the form's list is kept.
			filters.Sort(new Form1.mySimpleFilterEntryDNSComparer());
		}

		[Fact]
		public void SearchAndNextResult_CollectTheHitsAndFilterTheFirstPageByItsHost()
		{
			// The lyrics are saved under the playing title, which has no karaoke data, so they stay untimed.
			using (Form1 form = TestSupport.FormWithTitle("Another Band - Third Song"))
			{
				AddFilter(form, "www.lyricsplace.example", "<div class=\"lyricbox\">", "</div>");
				// The search uses the title box text, not the playing title set above.
				TestSupport.Get<TextBox>(form, "LyricsTitleText").Text = "Some Artist - Some Song";
				TestSupport.Click(form, "searchForLyrics_Click");

				ArrayList hits = TestSupport.Get<ArrayList>(form, "urlList");
				Assert.Equal(new object[] { FirstHit,
					"http://songbook.example/songs/some-artist_some-song.htm",
					"http://songbook.example/songs/some-artist_other-song.htm" }, hits.ToArray());

				form.GoToNextHit_Click(form, EventArgs.Empty);
				string text = TestSupport.Get<TextBox>(form, "lyricsTextBox").Text;
				Assert.StartsWith("Morning light upon the hill" + Environment.NewLine + "Every window", text);
				Assert.DoesNotContain("Home", text);

				// Past the last hit the search asks for the next ten, so the first hit does not come back.
				for (int i = 0; i < 3; i++)
					form.GoToNextHit_Click(form, EventArgs.Empty);
				// The three further clicks step to hits 1 and 2 and then past the end, which
				// searches again. hits is the form's own urlList, read at this point.
				Assert.Equal((string)hits[2], TestSupport.Get<Uri>(form, "currentLyricsUri").AbsoluteUri);
			}
		}

		[Fact]
		public void StoredTxtThenWebLyricsWithTimeCodes_EachSongsOwnLinesInLrcAndView()
		{
			using (Form1 form = TestSupport.FormWithTitle("Another Band - Third Song"))
			{
				string folder = TestSupport.LyricsFolder;
				LyricsViewControl view = TestSupport.Get<LyricsViewControl>(form, "lyricsViewControl1");
				// A stored .txt with no .kas gives one untimed entry holding the whole text.
				File.WriteAllText(Path.Combine(folder, "Another Band - Third Song.txt"), "Paper boats on silver streams\n");
				TestSupport.Call(form, "TitleHasChanged");
				Assert.Equal("Paper boats on silver streams\n", view.lyricsData.Data[0].text);

				TestSupport.Set(form, "lyricsCurrentTitel", "Nobody - Unknown Tune");
				TestSupport.Get<TextBox>(form, "LyricsTitleText").Text = "Nobody - Unknown Tune";
				TestSupport.Call(form, "TitleHasChanged");
				// With no stored lyrics and no usable page, the view gets empty lyrics rather than
				// keeping the last song's.
				Assert.Empty(view.lyricsData.Data);

				// With a filter for songbook.example, the web lyrics for this title come through
				// with their time codes and are saved as .lrc.
				AddFilter(form, "songbook.example", "<!-- lyrics start -->", "<!-- lyrics end -->");
				TestSupport.Set(form, "lyricsCurrentTitel", "Another Band - Lost Song");
				TestSupport.Get<TextBox>(form, "LyricsTitleText").Text = "Another Band - Lost Song";
				TestSupport.Call(form, "TitleHasChanged");

				string lrc = File.ReadAllText(Path.Combine(folder, "Another Band - Lost Song.lrc")).Replace("\r", "");
				Assert.StartsWith("[0:04.0] Lost along the winding road\n[0:08.5] Carrying a heavy load\n", lrc);
				Assert.StartsWith("Lost along the winding road", view.lyricsData.Data[0].text);
			}
		}

		[Fact]
		public void DebugOutput_AddsEachPageLoadsLinesOnceAndNothingWhileOff()
		{
			const string page = "http://songbook.example/songs/some-artist_some-song.htm";
			using (Form1 form = TestSupport.FormWithTitle(""))
			{
				// mDbg is Form1's single DebugText window; its text box collects the output.
				TextBox debug = TestSupport.Get<DebugText>(form, "mDbg").textBox1;
				TestSupport.Call(form, "LoadPage", page);
				// With debug output off, a page load writes nothing.
				Assert.Equal("", debug.Text);

				// Turns debug output on through its menu item.
				TestSupport.Get<ToolStripMenuItem>(form, "debugOutputToolStripMenuItem").PerformClick();
				TestSupport.Call(form, "LoadPage", page);
				string once = debug.Text;
				Assert.StartsWith("Entering LoadPage", once);
				Assert.EndsWith("done<<<<< " + Environment.NewLine, once);
				TestSupport.Call(form, "LoadPage", page);
				// Each load adds its lines once, so a second load exactly doubles the text.
				Assert.Equal(once + once, debug.Text);
			}
		}

		[Fact]
		public void WebSearch_SendsTheWholeTermAndAsksTheNextTenOnEachFurtherSearch()
		{
			using (Form1 form = TestSupport.FormWithTitle(""))
			{
				TestSupport.Get<TextBox>(form, "LyricsTitleText").Text = "Some Artist";
				TestSupport.Call(form, "WebSearchForLyrics");
				TestSupport.Call(form, "WebSearchForLyrics");
				// The second search asks for the next ten results, leaving the start index at 20.
				Assert.Equal(20, TestSupport.Get<int>(form, "searchEngineStartIndex"));
				Assert.Equal(3, TestSupport.Get<ArrayList>(form, "urlList").Count);

				TestSupport.Call(form, "resetSeachParameters");
				// The extra text is added to the search term; its '&' has to reach the server
				// inside the term, which then gives a single hit.
				TestSupport.Get<TextBox>(form, "textAdditionalSearchString").Text = " & rain";
				TestSupport.Call(form, "WebSearchForLyrics");
				Assert.Equal(new object[] { "http://songbook.example/songs/some-artist_other-song.htm" }, TestSupport.Get<ArrayList>(form, "urlList").ToArray());
			}
		}

		[Fact]
		public void KaraokeFetch_SavesTheKasFilesAndTimesTheLyrics()
		{
			using (Form1 form = TestSupport.FormWithTitle("Some Artist - Some Song"))
			{
				string folder = TestSupport.LyricsFolder;
				TextBox box = TestSupport.Get<TextBox>(form, "lyricsTextBox");
				box.Text = "Some Song lyrics\nMorning light upon the hill\nEvery window standing still\nWalk with me along the shore";
				// Both .kas files in the server's answer are saved, each under its own title, and
				// the lyrics for the playing title are timed and written as .lrc.
				TestSupport.Call(form, "LoadTimeStamps");

				Assert.True(File.Exists(Path.Combine(folder, "Some Artist - Some Song.kas")));
				Assert.True(File.Exists(Path.Combine(folder, "Some Artist - Other Song.kas")));
				Assert.True(File.Exists(Path.Combine(folder, "Some Artist - Some Song.lrc")));
				Assert.StartsWith("[0:00.0] Some Song lyrics\n[0:12.0] Morning light upon the hill\n[0:16.4] Every window", box.Text.Replace("\r", ""));

				// An '&' in the title reaches the karaoke server as part of the title.
				TestSupport.Set(form, "lyricsCurrentTitel", "Another Band - Rain & Shine");
				box.Text = "Rain on the window\nShine on me";
				TestSupport.Call(form, "LoadTimeStamps");
				Assert.Equal("[0:03.0] Rain on the window\n[0:06.0] Shine on me\n", box.Text.Replace("\r", ""));
			}
		}

		[Fact]
		public void LoadPage_JoinsACharacterSplitBetweenTwoReads()
		{
			// 'é' takes two bytes in UTF-8: "<body>Caf" is the first 9 bytes, so the 10 bytes
			// written first end with half of the 'é'.
			byte[] page = Encoding.UTF8.GetBytes("<body>Café</body>");
			// Port 0 lets the system pick a free port, which is then read from LocalEndpoint.
			TcpListener server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			// The fixture's proxy is saved and put back in finally, so the other tests still reach
			// their server.
			IWebProxy proxy = WebRequest.DefaultWebProxy;
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
			Task.Run(() =>
			{
				using (TcpClient client = server.AcceptTcpClient())
				{
					NetworkStream stream = client.GetStream();
					StreamReader request = new StreamReader(stream);
					// Reads the request head up to its blank line before answering.
					while (request.ReadLine().Length > 0) { }
					// HTTP/1.0 with no Content-Length: the body ends when the connection closes at
					// the end of the using block.
					byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: text/html; charset=utf-8\r\n\r\n");
					stream.Write(head, 0, head.Length);
					// The first part ends inside the two bytes of the 'é'.
					stream.Write(page, 0, 10);
					// The pause makes the two halves of the 'é' arrive in separate reads.
					Thread.Sleep(300);
					stream.Write(page, 10, page.Length - 10);
				}
			});
			try
			{
				using (Form1 form = TestSupport.FormWithTitle(""))
					Assert.Equal("<body>Café</body>", TestSupport.Call(form, "LoadPage", "http://lyrics.example/cafe.html"));
			}
			finally
			{
				WebRequest.DefaultWebProxy = proxy;
				server.Stop();
			}
		}

		[Fact]
		public void KaraokeFetch_WithoutDataForTheSong_LeavesTheLyricsUntimed()
		{
			using (Form1 form = TestSupport.FormWithTitle("Another Band - Third Song"))
			{
				TextBox box = TestSupport.Get<TextBox>(form, "lyricsTextBox");
				box.Text = "Paper boats on silver streams";
				TestSupport.Call(form, "LoadTimeStamps");
				// The server has no karaoke data for this title, so the text stays exactly as
				// typed.
				Assert.Equal("Paper boats on silver streams", box.Text);
			}
		}

		[Fact]
		public void FilterEditor_PreviewFollowsStartAndStopTexts()
		{
			using (FilterEditorForm editor = new FilterEditorForm())
			{
				editor.htmlSrc = "<html><body>Menu<pre>Line one<br>Line two</pre>Footer</body></html>";
				TestSupport.Get<TextBox>(editor, "textboxStartText").Text = "<pre>";
				TextBox preview = TestSupport.Get<TextBox>(editor, "textOutputView");
				// With no stop text the preview runs to the page end, tags dropped and <br> turned
				// into a line break.
				Assert.Equal("Line one" + Environment.NewLine + "Line twoFooter", preview.Text);

				TestSupport.Get<TextBox>(editor, "textboxStopText").Text = "</pre>";
				Assert.Equal("Line one" + Environment.NewLine + "Line two", preview.Text);
				// The editor's Filter carries the stop text typed into the box.
				Assert.Equal("</pre>", editor.Filter.stopString);
			}
		}
	}
}
