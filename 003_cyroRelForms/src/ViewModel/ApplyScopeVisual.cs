/*
 * Wraps one element format scope for display in a list, with Name giving the localized text for
 * that scope.
 */
using cyroRel.Common.WPF;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.ViewModel
{
    public class ApplyScopeVisual
    {
        public string Name => Localizations.ValueFromElementFormatScope(ApplyScope);
        public ElementFormatScope ApplyScope { get; }

        public ApplyScopeVisual(ElementFormatScope applyScope)
        {
            ApplyScope = applyScope;
        }
    }
}
