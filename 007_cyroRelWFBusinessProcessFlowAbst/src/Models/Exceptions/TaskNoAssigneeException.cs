/*
 * Message-only exception for a task without an assignee.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Exceptions;

public class TaskNoAssigneeException(string? message = null) : Exception(message)
{
}
