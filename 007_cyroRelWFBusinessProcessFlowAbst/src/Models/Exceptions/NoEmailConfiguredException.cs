/*
 * Raised when a user has no email configured, naming that user.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Exceptions;

public class NoEmailConfiguredException(string user, string? message = null) : Exception(message)
{
    public string User { get; set; } = user;
}
