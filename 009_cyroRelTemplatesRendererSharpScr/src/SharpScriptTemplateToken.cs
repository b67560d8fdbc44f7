using cyroRel.Templates.Abstractions.Models;

namespace cyroRel.Templates.Renderer.SharpScript
{
    /// <summary>
    /// Token structure used when using SharpRenderer.
    /// </summary>
    /// <seealso cref="IToken" />
    public class SharpScriptTemplateToken : IToken
    {
        /// <summary>
        /// Gets or sets the template identifier.
        /// </summary>
        public string TemplateId { get; set; }

        /// <summary>
        /// Gets or sets the template data.
        /// </summary>
        public string TemplateData { get; set; }

        /// <summary>
        /// Gets or sets the culture.
        /// </summary>
        public string Culture { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; } = string.Empty;
    }
}
