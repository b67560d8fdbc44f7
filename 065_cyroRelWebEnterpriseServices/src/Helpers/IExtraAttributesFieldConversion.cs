using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Nornenia.Unify.Common;

namespace cyroRel.Web.EnterpriseServices.Helpers {
	/// <summary>
	/// Marker interface for plugin field conversions.
	/// </summary>
	public interface IExtraAttributesFieldConversion {
		/// <summary>
		/// Value conversion from SOAP value to DTO value (and the type it claims to use to serialize).
		/// </summary>
		/// <param name="hierarchyItem">A <see cref="HierarchyItem"/> instance.</param>
		/// <param name="attributeDefinition"><see cref="ExtraAttributeDefinition"/> object.</param>
		/// <param name="attributeValue">Attribute value to convert.</param>
		/// <param name="cancellationToken"><see cref="CancellationToken"/> object.</param>
		/// <returns></returns>
		public ValueTask<object> ConvertToDTOValue(HierarchyItem hierarchyItem, ExtraAttributeDefinition attributeDefinition, object attributeValue, CancellationToken cancellationToken = default);

		/// <summary>
		/// Value conversion from DTO value to SOAP value.
		/// </summary>
		/// <param name="attributeDefinition"><see cref="ExtraAttributeDefinition"/> object.</param>
		/// <param name="value">Value to convert.</param>
		/// <param name="cancellationToken"><see cref="CancellationToken"/> object.</param>
		/// <returns></returns>
		public ValueTask<object> ConvertFromDTOValue(ExtraAttributeDefinition attributeDefinition, object value, CancellationToken cancellationToken = default);

		/// <summary>
		/// Get the extra from the attribute definition.
		/// </summary>
		/// <param name="attributeDefinition"><see cref="ExtraAttributeDefinition"/></param>
		/// <returns><see cref="Dictionary{TKey,TValue}"/></returns>
		public Dictionary<string, object> GetExtra(ExtraAttributeDefinition attributeDefinition);
	}
}
