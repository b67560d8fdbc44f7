using System.Threading.Tasks;

namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// Resolves the tokens of a template to values. The engine holds at most one resolver per type.
    /// </summary>
    public interface ITokenResolver
    {
        /// <summary>
        /// Resolves <paramref name="token"/>; returns <see cref="TokenResolverResult.NotResolved"/>
        /// for an unknown token.
        /// </summary>
        Task<TokenResolverResult> ResolveAsync(IToken token, ITemplateContext context);
    }
}
