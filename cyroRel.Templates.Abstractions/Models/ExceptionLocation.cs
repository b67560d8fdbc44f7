namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// Where in the template process an error arose; validation messages report it.
    /// </summary>
    public enum ExceptionLocation
    {
        /// <summary>Not bound to one place (e.g. an invalid context).</summary>
        All,
        /// <summary>The template engine itself.</summary>
        Engine,
        /// <summary>The storage provider (template lookup).</summary>
        Storage,
        /// <summary>The renderer.</summary>
        Renderer,
        /// <summary>A token resolver.</summary>
        Resolver,
        /// <summary>An additional resource of a template.</summary>
        AdditionalResource,
        /// <summary>An additional resource token that could not be resolved.</summary>
        Additional,
        /// <summary>A transformer pipeline.</summary>
        TransformerPipeline,
        /// <summary>A transformer.</summary>
        Transformer,
        /// <summary>The transformation done inside a transformer (e.g. MJML rendering).</summary>
        Transform,
        /// <summary>A transformer of the cyroRel.Templates.Transformer libraries.</summary>
        CyroRelTemplatesTransformer,
    }
}
