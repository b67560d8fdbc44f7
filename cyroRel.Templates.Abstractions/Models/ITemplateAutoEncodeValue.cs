using System;

namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// A value about to be written into the output, handed to a custom auto-encoding function.
    /// </summary>
    public interface ITemplateAutoEncodeValue
    {
        /// <summary>Content or argument.</summary>
        RenderType RenderType { get; }

        /// <summary>The argument key, or the content text.</summary>
        string Key { get; }

        /// <summary>The value to write.</summary>
        object Value { get; }

        /// <summary>The template context of the render.</summary>
        ITemplateContext Context { get; }

        /// <summary>The renderer's default (encoding) function.</summary>
        Func<object, string> DefaultEncode { get; }

        /// <summary>The renderer's function that writes values unencoded.</summary>
        Func<object, string> DefaultNoEncode { get; }
    }
}
