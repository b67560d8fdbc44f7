using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// An ordered set of transformers run by the engine at <see cref="Entry"/> when
    /// <see cref="ShouldExecute"/> says so.
    /// </summary>
    public interface ITemplateTransformerPipeline
    {
        TransformerPipelineEntry Entry { get; }

        Task<IEnumerable<ITemplateTransformer>> GetTransformers();

        Task<bool> ShouldExecute(ITemplateContext templateContext, IRenderResult? renderResult);
    }
}
