using System.Threading.Tasks;

namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// Changes the template data (before render, <paramref name="result"/> null) or the render result.
    /// </summary>
    public interface ITemplateTransformer
    {
        Task ExecuteAsync(ITemplateContext context, IRenderResult? result);
    }
}
