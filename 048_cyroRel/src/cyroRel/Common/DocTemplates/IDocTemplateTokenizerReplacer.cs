/*
 * Contract for asynchronous placeholder replacement in a string. The scope is required; the
 * template, document and attachment list are optional context.
 */
using Nornenia.Unify.Common;
using System.Threading.Tasks;

namespace cyroRel.Common.DocTemplates
{
    public interface IDocTemplateTokenizerReplacer
    {
        /// <summary>
        /// replaces place holders in given value.
        /// </summary>
        Task<string> ReplacePlaceholders(string value, ReplacePlaceholdersScope scope, DocTemplate? template = null, HierarchyDocument? document = null, string[]? attachments = null);
    }
}
