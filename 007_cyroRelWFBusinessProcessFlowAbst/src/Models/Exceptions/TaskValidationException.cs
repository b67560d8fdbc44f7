/*
 * Wraps a task validator and the result it produced; both are set once at construction, as their
 * setters are private.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Exceptions;

public class TaskValidationException(ITaskValidator validator, TaskValidationResult result, string? message = null) : Exception(message)
{
    public ITaskValidator Validator { get; private set; } = validator;

    public TaskValidationResult Result { get; private set; } = result;
}
