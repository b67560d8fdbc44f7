/*
 * A note on an item, possibly with nested replies, carried by both DataContract and protobuf
 * serializers. Free-form extra values sit in a dictionary that protobuf skips, so they travel as a
 * JSON string. ToJson fills ExtrasJson before sending and FromJson turns it back into Extras after
 * receiving, and both walk every child note.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using ProtoBuf;

namespace cyroRel.Common.Notes;

[DataContract]
[ProtoContract]
[DebuggerDisplay("#{ParentId}-{Id} {PostedDate} {ModifiedDate} by {CreatorDisplayName}: {Text}" +
                 "Children: {Children?.Data?.Count}")]
public class ItemNote
{
    public const string TypeComment = "Comment";
    
    [DataMember(Order = 1)]
    [ProtoMember(1)] 
    public long Id { get; set; }

    [DataMember(Order = 2)]
    [ProtoMember(2)] 
    public long ParentId { get; set; }
    
    [DataMember(Order = 3)]
    [ProtoMember(3)] 
    public DateTime PostedDate { get; set; }

    [DataMember(Order = 4)]
    [ProtoMember(4)] 
    public DateTime ModifiedDate { get; set; }

    [DataMember(Order = 5)]
    [ProtoMember(5)] 
    public int CreatorId { get; set; }

    [DataMember(Order = 6)]
    [ProtoMember(6)] 
    public string CreatorDisplayName { get; set; }
    
    [DataMember(Order = 7)]
    [ProtoMember(7)] 
    public string Text { get; set; }

    [DataMember(Order = 8)]
    [ProtoMember(8)] 
    public string Type { get; set; }

    [DataMember(Order = 9)]
    [ProtoMember(9)] 
    public string Filter { get; set; }
    
    [DataMember(Order = 10)]
    [ProtoMember(10)] 
    public ListItemNotesResult Children { get; set; }
    
    [DataMember(Order = 11)]
    [ProtoMember(11)] 
    public string ExtrasJson { get; set; }
    
    /// <summary>
    /// Protobuf skips this member, and the DataContract order 999 places it after all other
    /// members.
    /// </summary>
    [DataMember(Order = 999)]
    [ProtoIgnore]
    public Dictionary<string, object> Extras { get; set; }

    public void AddChild(ItemNote itemNote)
    {
        // Children is created on first use, so a note without replies keeps it null, which IsEmpty
        // relies on.
        if (Children == null)
        {
            Children = new ListItemNotesResult();
        }
        Children.Add(itemNote);
    }

    public string ExtrasToJson(Dictionary<string, object> extras)
    {
        // An empty dictionary gives null rather than "{}", so after a round trip it comes back as
        // a null Extras.
        if (extras == null || extras.Count == 0)
        {
            return null;
        }

        string jsonData = JsonConvert.SerializeObject(extras, typeof(Dictionary<string, object>), JsonSerializerSettings());
        return jsonData;
    }
    
    internal static JsonSerializerSettings JsonSerializerSettings()
    {
        // Dates inside the extras are written and read as UTC.
        return new JsonSerializerSettings
        {
            DateTimeZoneHandling = DateTimeZoneHandling.Utc
        };
    }

    public void FromJson()
    {
        Extras = ExtrasFromJson(ExtrasJson);
        // Clearing the string after parsing leaves the parsed dictionary as the only copy.
        ExtrasJson = null;
        if (Children?.Data != null)
        {
            foreach (var item in Children.Data)
            {
                item.FromJson();
            }
        }
    }

    public void ToJson(bool keep = false)
    {
        ExtrasJson = ExtrasToJson(Extras);
        // With keep true the dictionary stays next to its JSON; otherwise only the JSON remains
        // for sending.
        if (!keep)
        {
            Extras = null;
        }

        if (Children?.Data != null)
        {
            foreach (var item in Children.Data)
            {
                item.ToJson(keep);
            }
        }
    }

    private Dictionary<string, object> ExtrasFromJson(string jsonData)
    {
        if (jsonData == null || string.IsNullOrEmpty(jsonData))
        {
            return null;
        }

        return (Dictionary<string, object>) JsonConvert.DeserializeObject(jsonData, typeof(Dictionary<string, object>), JsonSerializerSettings());
    }

    public bool IsEmpty()
    {
        // A note counts as empty only with no text, no extras in either form and no Children
        // object, not even an empty one.
        return string.IsNullOrEmpty(Text) && string.IsNullOrEmpty(ExtrasJson) && (Extras == null || Extras.Count == 0) && Children == null;
    }
}
