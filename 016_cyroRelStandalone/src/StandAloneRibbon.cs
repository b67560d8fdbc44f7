/*
 * Implements the shared ribbon interface for the standalone application by forwarding each call to
 * the main window view model supplied at construction. It holds no state beyond that reference, so
 * all ribbon state lives in the view model.
 */
using cyroRel.SharedRibbon;

namespace cyroRel.Standalone
{
    public class StandAloneRibbon : ISharedRibbon
    {
        /// <summary>
        /// Must be non-null for every member except ShowCustomPane; the constructor does not check
        /// it.
        /// </summary>
        private MainWindowViewModel _mainWindowViewModel;

        public StandAloneRibbon(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
        }

        public void ActivateIt()
        {
            _mainWindowViewModel.ActivateIt();
        }

        public void EnableSearch(bool enabled)
        {
            _mainWindowViewModel.EnableSearch(enabled);
        }

        /// <summary>
        /// Returns the view model's nullable result unchanged, so null reaches the caller as is.
        /// </summary>
        public bool? GetEnabledSystem(RibbonButtonType buttonType)
        {
            return _mainWindowViewModel.GetEnabledSystem(buttonType);
        }

        public bool GetToggleButtonState(RibbonToogleButtonType type)
        {
            return _mainWindowViewModel.GetToggleButtonState(type);
        }

        /// <summary>
        /// The interface's InvalidateAll maps to the view model's InvalidateComplete, not to a
        /// method with the same name.
        /// </summary>
        public void InvalidateAll()
        {
            _mainWindowViewModel.InvalidateComplete();
        }
        
        public void ResetAll(bool invalidate = false)
        {
            _mainWindowViewModel.ResetAll(invalidate);
        }

        public void Restart()
        {
            _mainWindowViewModel.Restart();
        }

        public void SetCustom(RibbonButtonType type, string label, string image)
        {
            _mainWindowViewModel.SetCustom(type, label, image);
        }

        public void SetEnabled(RibbonButtonType buttonType, bool enabled)
        {
            // Like each SetEnabled, SetEnabledSystem, SetVisible and SetVisibleSystem call here,
            // this passes a fixed true as the last argument, which callers of the interface cannot
            // change.
            _mainWindowViewModel.SetEnabled(buttonType, enabled, true);
        }

        public void SetEnabledSystem(RibbonButtonType buttonType, bool? enabled)
        {
            _mainWindowViewModel.SetEnabledSystem(buttonType, enabled, true);
        }

        public void SetPluginsPath(string pluginsPath)
        {
            _mainWindowViewModel.SetPluginsPath(pluginsPath);
        }

        public void SetVisible(RibbonTabType tabType, bool visible)
        {
            _mainWindowViewModel.SetVisible(tabType, visible, true);
        }

        /// <summary>
        /// The three SetVisible overloads differ only in whether a tab, group or button type is
        /// targeted; C# picks the matching view model overload from that type.
        /// </summary>
        public void SetVisible(RibbonGroupType groupType, bool visible)
        {
            _mainWindowViewModel.SetVisible(groupType, visible, true);
        }

        public void SetVisible(RibbonButtonType buttonType, bool visible)
        {
            _mainWindowViewModel.SetVisible(buttonType, visible, true);
        }

        public void SetVisibleSystem(RibbonTabType tabType, bool? visible)
        {
            _mainWindowViewModel.SetVisibleSystem(tabType, visible, true);
        }

        public void SetVisibleSystem(RibbonGroupType groupType, bool? visible)
        {
            _mainWindowViewModel.SetVisibleSystem(groupType, visible, true);
        }

        public void SetVisibleSystem(RibbonButtonType buttonType, bool? visible)
        {
            _mainWindowViewModel.SetVisibleSystem(buttonType, visible, true);
        }

        /// <summary>
        /// Empty, so calls are accepted and ignored rather than raising an error.
        /// </summary>
        public void ShowCustomPane()
        {
            // not supported
        }

        public void ToggleButton(RibbonToogleButtonType type, bool toggled)
        {
            // Forwards the toggle state as given; GetToggleButtonState reads it back through the
            // same view model.
            _mainWindowViewModel.ToggleButton(type, toggled);
        }
    }
}
