using Nornenia.Unify.Common;


namespace cyroRel.Web.EnterpriseServices.Helpers {
	/// <summary>
	/// Marker interface that allow to handle plugin size field conversions.
	/// </summary>
	public interface IExtraAttributesSizeFieldConversion : IExtraAttributesFieldConversion {
		/// <summary>
		/// Gets the MIN and MAX field values via field length.
		/// </summary>
		/// <param name="attributeDefinition"><see cref="ExtraAttributeDefinition"/></param>
		/// <returns>A tuple object <see cref="int"/>, <see cref="int"/>.</returns>
		(int mIN, int mAX) GetSize(ExtraAttributeDefinition attributeDefinition);
	}
}
