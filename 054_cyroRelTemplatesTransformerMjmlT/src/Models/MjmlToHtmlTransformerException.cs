/*
 * Wraps any failure of the MJML-to-HTML transformer with ExceptionLocation.Transformer. It keeps
 * the failing MJML both as the base source and in Mjml.
 */
using cyroRel.Templates.Abstractions.Models;

namespace cyroRel.Templates.Transformer.MjmlToHtml.Models
{
    public class MjmlToHtmlTransformerException
        : CyroRelTemplatesBaseException
    {
        public string Mjml { get; private set; } = null!;

        public MjmlToHtmlTransformerException(string mjml, string? message = null, Exception? innerException = null)
            : base(ExceptionLocation.Transformer, message, innerException, mjml)
        {
            Mjml = mjml;
        }
    }
}
