using cyroRel.API;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    public partial class ViewModel
    {
        /// <summary>Generation B (ViewModel.2.cs) kept the UI state of the last initialized form in a
        /// static field; Config.2.cs reads it. Here: the UI state of the current scope.</summary>
        internal static IUIStateService _uiStateInstance => ExtraAttributesStatics.CurrentScope?.UiStateInstance;

        /// <summary>Generation B kept the form values in a static field; BaseEditorControl.3.cs reads it.
        /// Here: the form values of the current scope.</summary>
        internal static ObservableDictionary<string, object> formDict => ExtraAttributesStatics.CurrentScope?.FormDict;
    }
}
