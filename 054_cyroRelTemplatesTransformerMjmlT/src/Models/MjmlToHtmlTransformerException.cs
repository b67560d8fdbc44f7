using cyroRel.Templates.Abstractions.Models;

namespace cyroRel.Templates.Transformer.MjmlToHtml.Models
{
    public class MjmlToHtmlTransformerException
        : CyroRelTemplatesBaseException
    {
        /// <summary>
        /// The MJML source that failed to transform.
        /// </summary>
        public string Mjml { get; private set; } = null!;
    }
}
