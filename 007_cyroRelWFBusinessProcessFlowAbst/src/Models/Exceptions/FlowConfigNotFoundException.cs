/*
 * Raised when a flow config is not found, keeping the requested name.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Exceptions;

public class FlowConfigNotFoundException(string configName, string? message = null) : Exception(message)
{
    public string ConfigName { get; set; } = configName;
}
