/*
 * Raised when image-source extraction fails, keeping the content that was being parsed and
 * reporting the transformer as the location to the base exception.
 */
using cyroRel.Templates.Abstractions.Models;

namespace cyroRel.Templates.Transformer.ExtractImageSources.Models;

public class ExtractImageSourcesException : CyroRelTemplatesBaseException
{
    /// <summary>
    /// Source of the template where the error occurred.
    /// </summary>
    public string ExtractionSource { get; private set; }
    
    public ExtractImageSourcesException(string? source, string? message, Exception? innerException)
        : base(ExceptionLocation.CyroRelTemplatesTransformer, message, innerException)
    {
        // Holds the content exactly as passed, including null.
        ExtractionSource = source;
    }
}
