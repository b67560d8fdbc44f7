/*
 * Raised when a task config is not found, keeping the requested name.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Exceptions;

public class TaskConfigNotFoundException(string configName, string? message = null) : Exception(message)
{
    public string ConfigName { get; set; } = configName;
}
