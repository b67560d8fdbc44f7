/*
 * A lookup request that adds per-key value filters to a free-text filter and search options.
 * Filters is held as a dictionary of object lists for the data contract. Protobuf sees it only
 * through FiltersGrpc, which converts to and from map/list/AnyType wrappers on each access.
 * ToString renders the whole request as a single line of text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using cyroRel.Common;
using cyroRel.Common.GRPC;
using ProtoBuf;

namespace Nornenia.API
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    [ProtoContract]
    public class LookupOptionsWithFilters
    {
        public LookupOptionsWithFilters()
        {
            // Filters starts empty, but SearchOptions is left null here, unlike in LookupOptions.
            Filters = new Dictionary<string, List<object>>();
        }

        [DataMember]
        public Dictionary<string, List<object>> Filters { get; set; }

        [ProtoMember(1)]
        public MapValue<string, ListValue<cyroRel.Common.AnyType>> FiltersGrpc
        {
            // The getter converts the current Filters each time it is read; the setter replaces
            // Filters with the result converted back from the wire form.
            get => Filters.ToMapValue(l =>l.ToListValue(v => v.ToAnyType()));
            set => Filters = value.FromMapValue(l => l.FromListValue(v => v.FromAnyType()));
        }

        [DataMember]
        [ProtoMember(2)]
        public string FilterString { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public SearchOptions SearchOptions { get; set; }

        public override string ToString()
        {
            var opts = new StringBuilder();
            opts.Append("Filters:[");
            if (Filters != null)
            {
                int i = 0;
                foreach (var key in Filters.Keys)
                {
                    // A comma goes before every key except the first.
                    if (i++ > 0) opts.Append(",");
                    opts.Append(key)
                        .Append("=")
                        .Append(Filters[key] != null ? String.Join(",", Filters[key]) : "<null>");
                }
            }
            // A null SearchOptions prints as empty brackets.
            opts.Append("]").Append(", FilterString:").Append(FilterString).Append(",SearchOptions:[").Append(SearchOptions?.ToString()).Append("]");
            return opts.ToString();
        }
    }
}
