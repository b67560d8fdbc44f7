using cyroRel.Templates.Abstractions.Models;
using System;

namespace cyroRel.Templates.Engine.Models;

/// <summary>
/// Represents an exception that is thrown when there is an error in the template transformer pipeline.
/// </summary>
public class TemplateTransformerPipelineException : CyroRelTemplatesBaseException
{
    /// <summary>
    /// The TemplateTransformerPipeline that the error occured in.
    /// </summary>
    public ITemplateTransformerPipeline Pipeline { get; set; }
    
    /// <summary>
    /// Location is fixed to TransformerPipeline. Since the engine wraps transformer errors in this
    /// type, it usually sits above a TemplateTransformerException.
    /// </summary>
    public TemplateTransformerPipelineException(ITemplateTransformerPipeline pipeline, 
                                                string? message = null, 
                                                Exception? innerException = null) : base(ExceptionLocation.TransformerPipeline, message, innerException)
    {
        Pipeline = pipeline;
    }
}
