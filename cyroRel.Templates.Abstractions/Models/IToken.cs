namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// A token of a template handed to the resolvers.
    /// </summary>
    public interface IToken
    {
        /// <summary>Name of the token as written in the template.</summary>
        string Name { get; }

        /// <summary>Id of the template being rendered, if any.</summary>
        string TemplateId { get; }

        /// <summary>Text of the template being rendered.</summary>
        string TemplateData { get; }

        /// <summary>Culture of the render.</summary>
        string Culture { get; }
    }
}
