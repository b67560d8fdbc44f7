using Nornenia;
using Nornenia.Archive;

namespace Nornenia.Tests;

public class EidTests
{
    private const string DocId = "DOC0000000000000000001"; // 22 chars (20..30 allowed)

    [Fact]
    public void Parses_text_form_with_hex_location_and_archive_and_decimal_unit()
    {
        var eid = new EID("00000180-a00-019-" + DocId);
        Assert.Equal(0x180, eid.Location);
        Assert.Equal(0xa00, eid.Archive);
        Assert.Equal(19, eid.ArchiveUnit);
        Assert.Equal(DocId, eid.DocID);
        Assert.Equal(eid.Prefix() + "-" + DocId, eid.TextEid);
    }

    [Fact]
    public void Text_form_writes_the_unit_in_decimal_and_reads_it_back()
    {
        var text = new EID(0x180, 0xa00, 19, DocId).TextEid;

        Assert.Equal("00000180-a00-019-" + DocId, text);
        Assert.Equal(19, new EID(text).ArchiveUnit);
    }

    [Fact]
    public void TryParse_reads_the_compact_form_and_rejects_bad_input()
    {
        var eid = EID.TryParse("00000180a00019" + DocId);
        Assert.NotNull(eid);
        Assert.Equal(19, eid.ArchiveUnit);
        Assert.Null(EID.TryParse("00000180-a00-019-SHORT"));      // doc id below 20 chars
        Assert.Null(EID.TryParse("00000180-a00-1000-" + DocId)); // unit above 999
        Assert.Null(EID.TryParse("0000018z-a00-019-" + DocId));  // location not hex
    }

    [Fact]
    public void Ids_differing_only_in_letter_case_are_one_key_in_a_hash_set()
    {
        var set = new HashSet<EID> { new EID("00000180-a00-019-" + DocId) };

        Assert.Contains(new EID("00000180-a00-019-" + DocId.ToLowerInvariant()), set);
    }

    [Fact]
    public void Invalid_text_throws_NorneniaArgumentException()
    {
        Assert.Throws<NorneniaArgumentException>(() => new EID("00000180-a00-019"));
    }
}

public class FileIdTests
{
    [Fact]
    public void FileId_text_form_round_trips_hsm_and_hybrid_store_ids()
    {
        FileID hybrid = HybridStoreFile.CreateFileId(4711, 7);
        string text = FileID.ConvertToString(hybrid);

        FileID back = FileID.ConvertFromString(text);

        Assert.DoesNotContain('+', text);
        Assert.DoesNotContain('/', text);
        Assert.Equal(4711, HybridStoreFile.GetHsFileId(back));
        Assert.Equal(7, ((HybridStoreFile)back.OtherID).Archive);
        Assert.Equal(123L, FileID.ConvertFromString(FileID.ConvertToString(new FileID(123L))).HsmID);
    }
}
