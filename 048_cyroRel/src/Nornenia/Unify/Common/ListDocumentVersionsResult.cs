/*
 * A data-contract page of HierarchyDocument items plus a ContinueId string, serialized in that
 * order. ToString renders both through ToStringEx.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using cyroRel.Common;

namespace Nornenia.Unify.Common
{
    [DataContract]
    public class ListDocumentVersionsResult : IPointerPagedResult<HierarchyDocument>
    {
        [DataMember(Order = 1)]
        public IList<HierarchyDocument> Data { get; set; }

        [DataMember(Order = 2)]
        public string ContinueId { get; set; }

        public override string ToString()
        {
            return $@"DocumentVersion: Data='{Data.ToStringEx()}, ContinueId={ContinueId.ToStringEx()}'";
        }
    }
}
