/*
 * Adds a Name to a recent-search entry, carried by both DataContract and protobuf contracts.
 */
using System.Runtime.Serialization;
using ProtoBuf;
namespace Nornenia.Unify.Common;

[DataContract]
[ProtoContract]
public class FavoriteSearchItem : RecentSearchItem
{
    [DataMember]
    [ProtoMember(1)]
    public string Name { get; set; }

    public override string ToString()
    {
        // The base entry's own text is embedded after the name.
        return string.Format("{0}: Name='{1}', RecentSearchItem='{2}'", "FavoriteSearchItem", Name.ToStringEx(), base.ToString());
    }
}
