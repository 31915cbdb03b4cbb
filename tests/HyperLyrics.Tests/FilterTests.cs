/*
 * Tests Form1.FilterWebpage, which cuts a page between a filter's start and stop markers and
 * strips its tags. It also tests that the filter list a first Form1 saves is read back by a second
 * Form1 on the same profile.
 */
using System;
using System.Collections;
using Xunit;

namespace HyperLyrics.Tests
{
	public class FilterTests
	{
		static string Filter(string page, string start, string stop)
		{
			SimpleFilterEntry filter = new SimpleFilterEntry();
			filter.startString = start;
			filter.stopString = stop;
			return Form1.FilterWebpage(page, filter);
		}

		[Fact]
		public void FilterWebpage_CutsBetweenTheMarkersOrAtThePageEnds()
		{
			const string page = "Menu <b>START</b> Lyrics STOP Footer";
			// The cut text " Lyrics " comes back trimmed, as the expected values here show.
			Assert.Equal("Lyrics", Filter(page, "START</b>", "STOP"));
			Assert.Equal("Menu START Lyrics", Filter(page, "missing", "STOP"));
			Assert.Equal("Lyrics STOP Footer", Filter(page, "START</b>", "missing"));
			// Null markers keep the whole page, with only the tags removed.
			Assert.Equal("Menu START Lyrics STOP Footer", Filter(page, null, null));
			// A stop marker before the start marker is not seen.
			Assert.Equal("Lyrics", Filter("STOP x START Lyrics", "START", "STOP"));
		}

		[Fact]
		public void FilterWebpage_TurnsBrIntoLineBreaksAndDropsOtherTags()
		{
			Assert.Equal("a" + Environment.NewLine + "bc", Filter("a<br/>b<i>c</i>", null, null));
			// A tag left open at the page end, "<p" here, is dropped too, and "BR" is matched
			// regardless of case.
			Assert.Equal("one" + Environment.NewLine + "two", Filter("one<BR>two<p", null, null));
			// A '>' in the text is kept once: each tag ends at the first '>' after its '<'.
			Assert.Equal("Verses > K > Kite Flyers" + Environment.NewLine + "a > b", Filter("Verses > K > Kite Flyers<br>a > b<i>", null, null));
		}

		[Fact]
		public void Filters_SaveAndLoadRoundTripThroughFiltersXml()
		{
			// NewProfile points the data folder at an empty directory, so the second Form1 reads
			// only what the first one saved.
			TestSupport.NewProfile();
			using (Form1 form = new Form1())
			{
				SimpleFilterEntry filter = new SimpleFilterEntry();
				filter.domainName = "songbook.example";
				filter.startString = "<!-- lyrics start -->";
				filter.stopString = "<!-- lyrics end -->";
				TestSupport.Get<ArrayList>(form, "lyricsSimpleFilterList").Add(filter);
				TestSupport.Click(form, "SaveFiltersToXML_Click");
			}
			using (Form1 restarted = new Form1())
			{
				ArrayList filters = TestSupport.Get<ArrayList>(restarted, "lyricsSimpleFilterList");
				// The default filter, with an empty domain, is saved and read back ahead of the
				// added one.
				Assert.Equal(2, filters.Count);
				Assert.Equal("", ((SimpleFilterEntry)filters[0]).domainName);
				Assert.Equal("</body>", ((SimpleFilterEntry)filters[0]).stopString);
				// FindFilterByDNS gives the list index of the filter for that host, here 1.
				Assert.Equal(1, TestSupport.Call(restarted, "FindFilterByDNS", "songbook.example"));
				Assert.Equal("<!-- lyrics end -->", ((SimpleFilterEntry)filters[1]).stopString);
			}
		}
	}
}
