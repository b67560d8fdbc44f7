using System.Collections.Generic;
using System.Linq;
using cyroRel.Plugins.Classification.ExtraAttributes;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    /// <summary>
    /// The token names the auto-complete popup of the item-name template offers (TextBoxAutoComplete inserts the chosen
    /// word after '{' and adds '}'): the tokens ExpressionBuilderDialog.initBuilder offers, without the braces and
    /// without its per-field variants (".5", ".2.++", format suffixes).
    /// </summary>
    internal static class TokenizerAvailableTokens
    {
        /// <summary>Folder/document fields of the format (the complete default format when null), the attributes usable in
        /// expressions, and the system tokens.</summary>
        public static List<string> GetAvailableTokens(this Tokenizer tokenizer, ElementFormat elementFormat,
            IEnumerable<ExtraAttributeDefinition> attributes)
        {
            elementFormat ??= ElementFormat.GetCompleteDefaultElementFormat();
            var tokens = new List<string> { "Folder.ItemUri", "Folder-1.ItemUri", "Doc.ItemUri" };
            tokens.AddRange(elementFormat.ElementFieldViewSettings.Select(f => "Folder." + f.CommonName));
            tokens.AddRange(elementFormat.DocumentFieldViewSettings.Select(f => "Doc." + f.CommonName));
            if (attributes != null)
                tokens.AddRange(attributes.Where(a => a.CanBeUsedInExpression()).Select(a => a.Name));
            tokens.AddRange(new[] { "ItemUri", "Date", "Time", "DateTime", "GUID", "User.ID", "User.Name" });
            return tokens.Distinct().ToList();
        }
    }
}
