using System;
using cyroRel.Templates.Abstractions.Models;

namespace cyroRel.Templates.Renderer.SharpScript.Models
{
    /// <summary>
    /// Rendering the content or an argument failed; <see cref="Key"/> is the text that was rendered.
    /// </summary>
    public class RenderException : CyroRelTemplatesBaseException
    {
        public RenderType RenderType { get; }

        public string Key { get; }

        public RenderException(RenderType renderType, string key = null, string message = null, Exception innerException = null)
            : base(ExceptionLocation.Renderer, message, innerException, key)
        {
            RenderType = renderType;
            Key = key;
        }
    }
}
