using System.Collections.Generic;
using System.Threading.Tasks;

using cyroRel.Web.Domain.DTO;

using Nornenia.Unify.Common;

namespace cyroRel.Web.EnterpriseServices.Helpers {
	/// <summary>
	/// Marker interface that allow to handle plugin lookup field conversions.
	/// </summary>
	public interface IExtraAttributesLookupFieldConversion : IExtraAttributesFieldConversion {
		/// <summary>
		/// Get the values for the options included in the lookup field-types.
		/// </summary>
		/// <param name="hierarchyItem"><see cref="HierarchyItem"/></param>
		/// <param name="attributes">A list of <see cref="ExtraAttributeDefinition"/></param>
		/// <param name="name">Name</param>
		/// <param name="keyword">Search Keyword</param>
		/// <param name="pageNum">Page number</param>
		/// <param name="filters">Filters</param>
		/// <returns><see cref="LookupValuesResultDTO"/>.</returns>
		Task<LookupValuesResultDTO> GetLookupValuesAsync(HierarchyItem hierarchyItem, IList<ExtraAttributeDefinition> attributes, string name, string keyword, int pageNum, IList<SearchFilterDTO> filters);

		/// <summary>
		/// Gets lookup filters via dependant values
		/// </summary>
		/// <param name="name">Name</param>
		/// <param name="currentLookupValues">List of <see cref="CurrentLookupValuesDTO"/></param>
		/// <returns>List of <see cref="CurrentLookupValuesDTO"/>.</returns>
		Task<IEnumerable<CurrentLookupValuesDTO>> GetLookupDependenciesAsync(string name, IList<CurrentLookupValuesDTO> currentLookupValues);
	}
}
