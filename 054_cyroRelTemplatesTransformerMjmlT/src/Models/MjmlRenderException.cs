/*
 * Reports MJML validation errors from rendering. It is tagged ExceptionLocation.Transform and
 * passes the message, inner exception, source and error position to the base, while Errors holds
 * the renderer's entries.
 */
using cyroRel.Templates.Abstractions.Models;
using Mjml.Net;

namespace cyroRel.Templates.Transformer.MjmlToHtml.Models
{
    public class MjmlRenderException
        : CyroRelTemplatesBaseException
    {
        public ValidationErrors Errors { get; private set; }

        public MjmlRenderException(
            ValidationErrors errors,
            string? message = null,
            Exception? innerException = null,
            string? sourceCode = null,
            int? line = null,
            int? column = null)
            : base(ExceptionLocation.Transform, message, innerException, sourceCode, line, column)
        {
            this.Errors = errors;
        }
    }
}
