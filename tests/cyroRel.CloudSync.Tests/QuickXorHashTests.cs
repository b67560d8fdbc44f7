/*
 * Checks that QuickXorHash gives the same result when fed in uneven blocks as in one ComputeHash
 * call, and a different result for the same bytes reversed.
 */
namespace cyroRel.CloudSync.Tests;

public class QuickXorHashTests
{
    [Fact]
    public void HashOfChunkedInput_EqualsHashOfWholeInput()
    {
        var data = Enumerable.Range(0, 1000).Select(i => (byte)(i * 7 + 3)).ToArray();
        using var whole = new QuickXorHash();
        var expected = whole.ComputeHash(data);

        using var chunked = new QuickXorHash();
        var offset = 0;
        // The block sizes total 1+13+160+161+300 = 635 bytes, so TransformFinalBlock hashes the
        // remaining 365.
        foreach (var size in new[] { 1, 13, 160, 161, 300 })
        {
            chunked.TransformBlock(data, offset, size, null, 0);
            offset += size;
        }

        chunked.TransformFinalBlock(data, offset, data.Length - offset);
        Assert.Equal(Convert.ToBase64String(expected), Convert.ToBase64String(chunked.Hash!));
        Assert.NotEqual(expected, new QuickXorHash().ComputeHash(data.Reverse().ToArray()));
    }
}
