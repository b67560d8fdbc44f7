/*
 * Carries one value to be encoded: its render type, key, value and template context, plus the
 * renderer's default encoding and non-encoding string conversions.
 */
using System;
using cyroRel.Templates.Abstractions.Models;

namespace cyroRel.Templates.Renderer.SharpScript.Models
{
    /// <inheritdoc cref="ITemplateAutoEncodeValue"/>
    public class AutoEncodeValue : ITemplateAutoEncodeValue
    {
        public RenderType RenderType { get; set; }

        public string Key { get; set; }

        public object Value { get; set; }

        public ITemplateContext Context { get; set; }

        public Func<object, string> DefaultEncode { get; set; }

        public Func<object, string> DefaultNoEncode { get; set; }
    }
}
