/*
 * Protobuf-serializable pair of item-URI include and exclude lists. Both default to empty arrays,
 * and the constructor turns null sequences into empty arrays.
 */
using System.Collections.Generic;
using System.Linq;

using ProtoBuf;

namespace cyroRel.Common.Drive;

[ProtoContract]
public class ItemUriFilter
{
    [ProtoMember(1)]
    public string[] Included { get; init; } = [];
    [ProtoMember(2)]
    public string[] Excluded { get; set; } = [];

    public ItemUriFilter() { }

    public ItemUriFilter(IEnumerable<string>? include, IEnumerable<string>? exclude)
    {
        // A string[] argument is stored by reference rather than copied, so later changes to that
        // array show through; other sequences are copied with ToArray.
        Included = include as string[] ?? include?.ToArray() ?? [];
        Excluded = exclude as string[] ?? exclude?.ToArray() ?? [];
    }

    public override string ToString()
    {
        return $"{{ItemUris: {Included?.Length} included, {Excluded?.Length} excluded}}";
    }
}
