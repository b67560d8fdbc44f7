using BriveVan.ContentServer.ILM;

namespace BriveVan.ContentServer.Tests
{
	/// <summary>The Range header of a WebDAV ILM document GET (RFC 7233 byte ranges).</summary>
	public class RangeRequestTests
	{
		[Fact]
		public void Suffix_range_as_long_as_the_file_or_longer_selects_the_whole_file()
		{
			foreach (var header in new[] { "bytes=-1000", "bytes=-2000" })
			{
				var range = new RangeRequest(header, 1000).RequestRanges[0];
				Assert.Equal(0L, range.Start);
				Assert.Equal(999L, range.End);
				Assert.Equal(1000L, range.Length);
			}

			var last = new RangeRequest("bytes=-500", 1000).RequestRanges[0];
			Assert.Equal(500L, last.Start);
			Assert.Equal(999L, last.End);
		}
	}
}
