namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>What is being rendered.</summary>
    public enum RenderType
    {
        /// <summary>The template content.</summary>
        Content,
        /// <summary>A template argument.</summary>
        Argument,
    }
}
