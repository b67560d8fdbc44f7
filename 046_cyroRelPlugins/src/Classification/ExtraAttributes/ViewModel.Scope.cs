// Added for the build: member-level merges between the two API generations of the extra-attributes
// plug-in (see the notes). The built versions are Config.2.cs / BaseEditorControl.3.cs /
// ModuleCache.3.cs / RepositoryDataProvider.2.cs / ItemFieldsDataProvider.2.cs (generation B, which
// the web server compiles against) together with ViewModel.cs / BaseDataProvider.cs (generation A,
// which 035's plug-in interfaces require). The generation-B members that those files call on the
// generation-A classes are added here, handing on to the generation-A state.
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
