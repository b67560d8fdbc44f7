namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// When a transformer pipeline runs.
    /// </summary>
    public enum TransformerPipelineEntry
    {
        /// <summary>Before the template is looked up and rendered; transformers get no result.</summary>
        BeforeRender,
        /// <summary>After rendering; transformers get the render result.</summary>
        AfterRender,
        /// <summary>At the render: the pipeline works on the rendered content, so it runs with
        /// <see cref="AfterRender"/>.</summary>
        Render = AfterRender,
    }
}
