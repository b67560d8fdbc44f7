/*
 * Raised for a flow that lacks an originator; carries only a message.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Exceptions;

public class FlowNoOriginatorException(string? message = null) : Exception(message)
{
}
