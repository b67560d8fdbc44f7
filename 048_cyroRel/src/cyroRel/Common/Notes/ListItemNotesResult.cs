/*
 * One page of notes plus the ContinueId for the next page. Data may be null and is created on the
 * first Add.
 */
using System.Runtime.Serialization;
using Nornenia.Unify.Common;
using ProtoBuf;

namespace cyroRel.Common.Notes;

[DataContract]
[ProtoContract]
public class ListItemNotesResult : IPointerPagedResult<ItemNote>
{
    [DataMember(Order = 1)]
    [ProtoMember(1)]
    public IList<ItemNote> Data { get; set; }

    [DataMember(Order = 2)]
    [ProtoMember(2)]
    public string ContinueId { get; set; }

    public override string ToString()
    {
        return $"{nameof(ItemNote)}: {nameof(Data)}='{Data.ToStringEx()}, {nameof(ContinueId)}={ContinueId.ToStringEx()}'";
    }

    public ItemNote Find(long id)
    {
        var data = Data;
        // Returns null both when Data is null and when no note has the id. Only the top level is
        // searched, not any Children.
        return data?.FirstOrDefault(n => n.Id == id);
    }

    public void Add(ItemNote item)
    {
        Data ??= new List<ItemNote>();
        Data.Add(item);
    }

    public bool IsEmpty()
    {
        return Data == null || Data.Count == 0;
    }
}
