// Members between the two API generations of the extra-attributes plug-in. The built versions are Config.2.cs /
// BaseEditorControl.3.cs / ModuleCache.3.cs / RepositoryDataProvider.2.cs / ItemFieldsDataProvider.2.cs (generation B,
// which the web server compiles against) together with ViewModel.cs / BaseDataProvider.cs (generation A, which the
// API's plug-in interfaces require). The generation-B members those files call on the generation-A classes hand on
// to the generation-A state (here and in ExtraAttributesStatics.Scope.cs, ModuleCache.Provider.cs,
// DataProvider/BaseDataProvider.Scope.cs).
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
