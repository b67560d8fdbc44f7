/*
 * Request to create a new item at ItemUri from a template id, with initial field values under
 * string keys; ToString writes all three in one line, template id first.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO
{
    [ExcludeFromCodeCoverage]
    public class CreateNewItemRequestDTO : IItemUri
    {
        public string TemplateId { get; set; }
        public string ItemUri { get; set; }
        public Dictionary<string, object> Values { get; set; }

        public override string ToString() => $"[{nameof(CreateNewItemRequestDTO)}] " +
                                             $"templateId={TemplateId}, " +
                                             $"itemUri={ItemUri}, " +
                                             $"values={Values}";
    }
}
