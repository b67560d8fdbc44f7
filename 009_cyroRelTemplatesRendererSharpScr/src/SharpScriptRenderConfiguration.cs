using System;
using System.Diagnostics.CodeAnalysis;
using cyroRel.Templates.Abstractions.Models;

namespace cyroRel.Templates.Renderer.SharpScript
{
    /// <summary>
    /// Configuration of the rendering process including auto encoding.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class SharpScriptRenderConfiguration
    {
        /// <summary>
        /// Auto encoding enabled?
        /// </summary>
        public bool AutoEncodingEnabled { get; set; }

        /// <summary>
        /// Auto encoding function to be used when <see cref="AutoEncodingEnabled"/> is true.
        /// </summary>
        public Func<ITemplateAutoEncodeValue, string> AutoEncodingFunction { get; set; }

        /// <summary>
        /// Default encoding function to be used when <see cref="AutoEncodingEnabled"/> is true, but no other <see cref="AutoEncodingFunction"/> is set.
        /// </summary>
        public Func<object, string> DefaultEncodeFunction { get; set; } = (v) => $"{v}";

        /// <summary>
        /// Default function to be used when <see cref="AutoEncodingEnabled"/> is false.
        /// </summary>
        public Func<object, string> DefaultNoEncodeFunction { get; set; } = (v) => $"{v}";
    }
}
