using cyroRel.Templates.Abstractions.Models;
using System;

namespace cyroRel.Templates.Engine.Models;

/// <summary>
/// Represents an exception that is thrown when a template transformer encounters an error.
/// </summary>
public class TemplateTransformerException : CyroRelTemplatesBaseException
{
    /// <summary>
    /// Get or sets the ITemplateTransformer that caused the exception.
    /// </summary>
    public ITemplateTransformer Transformer { get; set; }

    /// <summary>
    /// Location is fixed to Transformer, so validation reports it there unless a deeper library
    /// exception takes over.
    /// </summary>
    public TemplateTransformerException(ITemplateTransformer transformer, 
                                         string? message = null, 
                                         Exception? innerException = null) : base(ExceptionLocation.Transformer, message, innerException)
    {
        Transformer = transformer;
    }
}
