/*
 * Raised when an item domain field is required; message only.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Exceptions;

public class ItemDomainFieldRequiredException(string? message = null) : Exception(message)
{
}
