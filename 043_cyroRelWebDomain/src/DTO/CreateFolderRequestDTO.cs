/*
 * Holds what is needed to create a folder: the item URI, a format id, an optional element type and
 * a map of field values with string keys; ToString writes them all in one line.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO
{
    [ExcludeFromCodeCoverage]
    public class CreateFolderRequestDTO : IItemUri
    {
        public string ItemUri { get; set; }
        public int FormatId { get; set; }
        /// <summary>
        /// Nullable so a request can leave the element type unset, which differs from sending the
        /// enum's default value.
        /// </summary>
        public ElementTypeDTO? ElementType { get; set; }
        public Dictionary<string, object> Values { get; set; }

        public override string ToString() => $"[{nameof(CreateFolderRequestDTO)}]" +
                                             $"formatId={FormatId}, " +
                                             $"elementType={ElementType}, " +
                                             $"itemUri={ItemUri}, " +
                                             $"values={Values}";
    }
}
