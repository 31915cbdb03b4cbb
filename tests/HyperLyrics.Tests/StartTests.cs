/*
 * Checks Form1 on an empty profile with no player running: one default filter with an empty domain
 * and start "<body", and no player control.
 */
using System.Collections;
using Xunit;

namespace HyperLyrics.Tests
{
	public class StartTests
	{
		[Fact]
		public void Form1_AsProgramCreatesIt_LoadsTheDefaultFilterAndFindsNoPlayer()
		{
			TestSupport.NewProfile();
			using (Form1 form = new Form1())
			{
				ArrayList filters = TestSupport.Get<ArrayList>(form, "lyricsSimpleFilterList");
				SimpleFilterEntry only = Assert.IsType<SimpleFilterEntry>(Assert.Single(filters));
				Assert.Equal("", only.domainName);
				Assert.Equal("<body", only.startString);
				Assert.Null(TestSupport.Get<PlayerControl>(form, "myPlayControl"));
			}
		}
	}
}
