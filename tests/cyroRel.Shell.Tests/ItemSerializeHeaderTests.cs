/*
 * Writes an item header and three strings to a memory stream with ItemSerializeHeader, then reads
 * them back. It checks that the type and version come from the item, and that empty and null
 * strings read back differently.
 */
using cyroRel.Shell;
using cyroRel.Shell.Common;

namespace cyroRel.Shell.Tests;

public class ItemSerializeHeaderTests
{
    /// <summary>
    /// Minimal item: only its type and serialize version reach the header, and its own data write
    /// and read do nothing.
    /// </summary>
    private sealed class Item : IcyroRelNSEItem
    {
        public ItemType TypeOfItem => ItemType.Element;
        public byte SerializeVersion => 3;
        public void SerializeData(BinaryWriter writer) { }
        public void DeserializeData(BinaryReader reader, byte version) { }
    }

    // The shell keeps an item in its id list as header + fields; Explorer hands the bytes back and the item is rebuilt from them.
    [Fact]
    public void Item_id_data_reads_back_type_version_and_fields()
    {
        var ms = new MemoryStream();
        // leaveOpen true keeps the stream usable after the writer is disposed; disposing flushes
        // the writer before the reads.
        using (var w = new BinaryWriter(ms, System.Text.Encoding.UTF8, true))
        {
            ItemSerializeHeader.WriteHeader(w, new Item());
            ItemSerializeHeader.WriteString(w, "nornenia-item://x");
            ItemSerializeHeader.WriteString(w, "");
            ItemSerializeHeader.WriteString(w, null);
        }
        ms.Position = 0;
        using var r = new BinaryReader(ms);

        var header = ItemSerializeHeader.ReadHeader(r);

        Assert.Equal(ItemType.Element, header.TypeOfItem);
        Assert.Equal(3, header.Version);
        Assert.Equal("nornenia-item://x", ItemSerializeHeader.ReadString(r));
        // The string written as "" comes back as the supplied default.
        Assert.Equal("dflt", ItemSerializeHeader.ReadString(r, "dflt"));
        // The string written as null reads back as null, since no default is given here.
        Assert.Null(ItemSerializeHeader.ReadString(r));
        // Position equals Length, so nothing is left unread after the header and the three
        // strings.
        Assert.Equal(ms.Length, ms.Position);
    }
}
