using System.Text;
using Nornenia.Match;

namespace Nornenia.Match.Tests;

public class FileHasherTests
{
	private static byte[] Eml(string messageId, byte[] threadIndex, string subject = "Offer") => Encoding.UTF8.GetBytes(
		"From: Anna <anna@example.org>\r\n" +
		"To: Bert <bert@example.org>\r\n" +
		$"Subject: {subject}\r\n" +
		"Date: Tue, 01 Dec 2026 10:00:00 +0000\r\n" +
		$"Message-ID: <{messageId}>\r\n" +
		$"Thread-Index: {Convert.ToBase64String(threadIndex)}\r\n" +
		"MIME-Version: 1.0\r\n" +
		"Content-Type: text/plain; charset=utf-8\r\n" +
		"\r\n" +
		"Hello Bert,\r\nplease find the offer below.\r\n");

	private static readonly byte[] ThreadHeader = Enumerable.Range(1, 22).Select(i => (byte)i).ToArray();

	[Fact]
	public void SameMailHashesAlike_OtherMailDiffers()
	{
		var hasher = new FileHasher();
		var mail = Eml("a1@example.org", ThreadHeader);

		var first = hasher.HashData(mail, "Offer.eml");
		var second = hasher.HashStream(new MemoryStream(mail, false), "copy.EML");
		var other = hasher.HashData(Eml("b2@example.org", ThreadHeader, "Order"), "Order.eml");

		Assert.Equal(32, first.UniqueHash.Length);
		Assert.Equal(first, second);
		Assert.NotEqual(first.UniqueHash, other.UniqueHash);
	}

	[Fact]
	public void ReplyInSameThreadSharesVersionIndependentHashOnly()
	{
		var hasher = new FileHasher();
		// a reply's Thread-Index is the 22-byte conversation header plus 5 bytes per reply
		var replyIndex = ThreadHeader.Concat(new byte[] { 9, 8, 7, 6, 5 }).ToArray();

		var original = hasher.HashData(Eml("a1@example.org", ThreadHeader), "a.eml");
		var reply = hasher.HashData(Eml("r1@example.org", replyIndex, "RE: Offer"), "b.eml");

		Assert.Equal(Convert.ToBase64String(ThreadHeader), original.VersionIndependentHash);
		Assert.True(original.SimilarBaseVersion(reply));
		Assert.False(original.Similar(reply));
	}

	[Fact]
	public void UnreadableMsgFallsBackToMd5OfContent()
	{
		var data = Encoding.UTF8.GetBytes("this is no Outlook message");

		var result = new FileHasher().HashData(data, "broken.msg");

		Assert.Equal(new FileHasherMd5().HashData(data, "x").UniqueHash, result.UniqueHash);
		Assert.Null(result.VersionIndependentHash);
	}

	[Fact]
	public void UnreadableMsgStreamFallsBackToMd5OfWholeContent()
	{
		var data = Encoding.UTF8.GetBytes("this is no Outlook message");

		var result = new FileHasher().HashStream(new MemoryStream(data, false), "broken.msg");

		Assert.Equal(new FileHasherMd5().HashData(data, "x").UniqueHash, result.UniqueHash);
	}
}
