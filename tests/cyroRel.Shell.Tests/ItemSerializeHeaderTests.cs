using cyroRel.Shell;
using cyroRel.Shell.Common;

namespace cyroRel.Shell.Tests;

public class ItemSerializeHeaderTests
{
    private sealed class Item : IcyroRelNSEItem
    {
        public ItemType TypeOfItem => ItemType.Element;
        public byte SerializeVersion => 3;
        public void SerializeData(BinaryWriter writer) { }
        public void DeserializeData(BinaryReader reader, byte version) { }
    }

    private sealed class UnsetItem : IcyroRelNSEItem
    {
        public ItemType TypeOfItem => ItemType.NotSet;
        public byte SerializeVersion => 1;
        public void SerializeData(BinaryWriter writer) { }
        public void DeserializeData(BinaryReader reader, byte version) { }
    }

    // The shell keeps an item in its id list as header + fields; Explorer hands the bytes back and the item is rebuilt from them.
    [Fact]
    public void Item_id_data_reads_back_type_version_and_fields()
    {
        var ms = new MemoryStream();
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
        Assert.Equal("dflt", ItemSerializeHeader.ReadString(r, "dflt"));
        Assert.Null(ItemSerializeHeader.ReadString(r));
        Assert.Equal(ms.Length, ms.Position);
    }

    [Fact]
    public void A_header_of_an_item_without_a_set_type_reads_back_its_version_and_the_fields_after_it()
    {
        var ms = new MemoryStream();
        using (var w = new BinaryWriter(ms, System.Text.Encoding.UTF8, true))
        {
            ItemSerializeHeader.WriteHeader(w, new UnsetItem());
            ItemSerializeHeader.WriteString(w, "nornenia-item://x");
        }
        ms.Position = 0;
        using var r = new BinaryReader(ms);

        var header = ItemSerializeHeader.ReadHeader(r);

        Assert.Equal(ItemType.NotSet, header.TypeOfItem);
        Assert.Equal(1, header.Version);
        Assert.Equal("nornenia-item://x", ItemSerializeHeader.ReadString(r));
    }
}
