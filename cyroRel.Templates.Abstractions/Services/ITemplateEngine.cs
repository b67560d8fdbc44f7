/*
 * Engine operations: registering functions, token resolvers and transformer pipelines, then
 * rendering, checking existence and validating templates.
 */
using System.Threading.Tasks;
using cyroRel.Templates.Abstractions.Models;

namespace cyroRel.Templates.Abstractions.Services
{
    /// <summary>
    /// Looks up, renders, transforms and validates templates.
    /// </summary>
    public interface ITemplateEngine
    {
        void RegisterFunction(ITemplateFunctionObject function);

        void RegisterTokenResolver(ITokenResolver resolver);

        void AddTransformerPipeline(ITemplateTransformerPipeline pipeline);

        /// <summary>
        /// Checks by resolver type, since the engine holds at most one resolver per type.
        /// </summary>
        bool HasResolver<T>() where T : ITokenResolver;

        Task<IRenderResult> RenderTemplateAsync(ITemplateContext context);

        Task<bool> TemplateExists(string templateId, string culture);

        /// <summary>
        /// OnlyValidResolvers makes unresolved tokens fail the validation.
        /// </summary>
        Task<IValidationResult> Validate(ITemplateContext context, ValidationOptions options = ValidationOptions.None);
    }
}
