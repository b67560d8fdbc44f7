using System;
using System.Collections.Generic;

namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>Severity of a validation message.</summary>
    public enum ValidationMessageLevel
    {
        Info,
        Warning,
        Error,
    }

    /// <summary>Options of ITemplateEngine.Validate.</summary>
    [Flags]
    public enum ValidationOptions
    {
        None = 0,
        /// <summary>Unresolved tokens make the validation fail.</summary>
        OnlyValidResolvers = 1,
    }

    /// <summary>One finding of a template validation.</summary>
    public interface IValidationMessage
    {
        string Message { get; set; }
        ValidationMessageLevel Level { get; set; }
        ExceptionLocation Location { get; set; }
        string? SourceCode { get; set; }
        int? Line { get; set; }
        int? Column { get; set; }
        string? Snipet { get; set; }
        Exception? Exception { get; set; }
    }

    /// <summary>Result of a template validation.</summary>
    public interface IValidationResult
    {
        bool Successful { get; set; }
        IRenderResult? RenderResult { get; set; }
        IList<IValidationMessage> Messages { get; set; }
    }
}
