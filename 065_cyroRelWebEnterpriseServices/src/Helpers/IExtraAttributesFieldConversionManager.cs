using cyroRel.Web.Domain.DTO;

using Nornenia.Unify.Common;

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Web.EnterpriseServices.Helpers {
	/// <summary>
	/// Interface for common plugin field conversion logic.
	/// </summary>
	public interface IExtraAttributesFieldConversionManager {
		/// <summary>
		/// Gets the <see cref="FieldDefinitionDTO"/> response model.
		/// </summary>
		/// <param name="id">Unset <see cref="FieldDefinitionDTO.Id"/> value.</param>
		/// <param name="hierarchyItem"><see cref="HierarchyItem"/> instance.</param>
		/// <param name="attr"><see cref="ExtraAttributeDefinition"/> object.</param>
		/// <param name="attributes">List of extra attributes.</param>
		/// <param name="cancellationToken"><see cref="CancellationToken"/> object.</param>
		/// <returns></returns>
		public ValueTask<FieldDefinitionDTO> GetFieldDefinition(int id, HierarchyItem hierarchyItem, ExtraAttributeDefinition attr, IList<ExtraAttributeDefinition> attributes, CancellationToken cancellationToken = default);

		/// <summary>
		/// Converts the attribute value to the DTO value.
		/// </summary>
		/// <param name="hierarchyItem">A <see cref="HierarchyItem"/> instance.</param>
		/// <param name="attributeDefinition"><see cref="ExtraAttributeDefinition"/> object.</param>
		/// <param name="attributes">List of extra attributes.</param>
		/// <param name="attributeValue">Attribute value to convert.</param>
		/// <param name="data">Form data.</param>
		/// <param name="cancellationToken"><see cref="CancellationToken"/> object.</param>
		/// <returns></returns>
		public ValueTask<object> ConvertValue(HierarchyItem hierarchyItem, ExtraAttributeDefinition attributeDefinition, IList<ExtraAttributeDefinition> attributes, object attributeValue = null, IDictionary<string, object> data = null, CancellationToken cancellationToken = default);

		/// <summary>
		/// Converts the DTO value to value that NORNENIA expects.
		/// </summary>
		/// <param name="attributes">List of <see cref="ExtraAttributeDefinition"/> object.</param>
		/// <param name="attributeDefinition"><see cref="ExtraAttributeDefinition"/> object.</param>
		/// <param name="value">Value to convert.</param>
		/// <param name="cancellationToken"><see cref="CancellationToken"/> object.</param>
		/// <returns></returns>
		public ValueTask<object> ConvertFromDTOValue(IList<ExtraAttributeDefinition> attributes, ExtraAttributeDefinition attributeDefinition, object value, CancellationToken cancellationToken = default);

		/// <summary>
		/// Is data rows provider
		/// </summary>
		/// <param name="dataSourceName">Data source name</param>
		/// <returns></returns>
		public bool IsDataRowsProvider(string dataSourceName);
	}
}
