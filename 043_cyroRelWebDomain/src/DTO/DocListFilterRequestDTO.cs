using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using cyroRel.Web.Domain.Extensions;

namespace cyroRel.Web.Domain.DTO
{
    [ExcludeFromCodeCoverage]
    public class DocListFilterRequestDTO : ComparisonOperatorFlagBase, ICloneable<DocListFilterRequestDTO>
    {
        //-- commonname of display field (note this is short name not the full qualified fieldname)
        public string Name { get; set; }

        //-- a non-empty array of values. Typically that array only contains one element. But we do support any number of elements i.e. for the in_list operator
        public IEnumerable<object> Values { get; set; }

        /// <summary>
        /// Values prints as the sequence's type name, not the items inside it.
        /// </summary>
        public override string ToString() => $"[{nameof(DocListFilterRequestDTO)}] " +
                                             $"name={Name}, " +
                                             $"operator={Operator}, " +
                                             $"values=[{Values}]";

        /// <summary>
        /// The flag and Operator are both copied. Operator's setter parses the same name again, so
        /// the clone ends with the same flag. Null Values stays null.
        /// </summary>
        public DocListFilterRequestDTO Clone() => new DocListFilterRequestDTO
        {
            ComparisonOperatorFlag = ComparisonOperatorFlag,
            Name = Name,
            Operator = Operator,
            Values = Values?.Clone()
        };
    }

}
