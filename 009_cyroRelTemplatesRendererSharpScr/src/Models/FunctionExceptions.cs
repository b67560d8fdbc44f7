/*
 * Renderer exceptions for template function calls: one when no function matches the name and
 * argument count, one wrapping the error a called function threw; both keep name and count.
 */
using System;
using cyroRel.Templates.Abstractions.Models;

namespace cyroRel.Templates.Renderer.SharpScript.Models
{
    /// <summary>call() named no registered function with that many parameters.</summary>
    public class FunctionNotFoundException : CyroRelTemplatesBaseException
    {
        public string FunctionName { get; }

        public int ArgumentCount { get; }

        /// <summary>
        /// The count is part of the lookup, so a two-argument call to a one-parameter function
        /// lands here with 2.
        /// </summary>
        public FunctionNotFoundException(string functionName, int argumentCount)
            : base(ExceptionLocation.Renderer, $"No function '{functionName}' with {argumentCount} parameter(s) is registered.")
        {
            FunctionName = functionName;
            ArgumentCount = argumentCount;
        }
    }

    /// <summary>A registered function called with call() failed.</summary>
    public class FunctionInvocationException : CyroRelTemplatesBaseException
    {
        public string FunctionName { get; }

        public int ArgumentCount { get; }

        /// <summary>
        /// The function's own exception stays as the inner exception, keeping its message and
        /// stack.
        /// </summary>
        public FunctionInvocationException(string functionName, int argumentCount, Exception innerException)
            : base(ExceptionLocation.Renderer, $"Error while calling function '{functionName}' with {argumentCount} argument(s).", innerException)
        {
            FunctionName = functionName;
            ArgumentCount = argumentCount;
        }
    }
}
