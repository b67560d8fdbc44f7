/*
 * Names the single item, by its URI, that a lock request targets.
 */
using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class LockRequestDTO : IItemUri
{
	public string ItemUri { get; set; }
}
