/*
 * Pairs an item URI with an Add, Edit, Delete or Remove kind; search requests carry these in
 * FakeUris.
 */
using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

public class SearchFakeResultItemDTO : IItemUri
{
	public enum FakeResultItemType
	{
		Add,
		Edit,
		Delete,
		// members cyroRel.Web.EnterpriseServices (065) names (SearchExtensions)
		Remove,
	}

	public FakeResultItemType Type { get; set; }
	public string ItemUri { get; set; }
}
