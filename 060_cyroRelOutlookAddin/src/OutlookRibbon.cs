/*
 * Adapts a UnifyRibbon to ISharedRibbon by forwarding each call to the one wrapped instance, and
 * holds no state of its own. The enable and visibility setters add a trailing true argument that
 * the interface does not expose. InvalidateAll forwards to InvalidateComplete, and ToggleButton
 * forwards to ToogleButton.
 */
using cyroRel.SharedRibbon;

namespace cyroRel.OutlookAddin
{
    public class OutlookRibbon : ISharedRibbon
    {
        private UnifyRibbon _ribbon;

        /// <summary>
        /// The ribbon is not checked for null, so a null argument surfaces as a
        /// NullReferenceException on the first forwarded call.
        /// </summary>
        public OutlookRibbon(UnifyRibbon ribbon)
        {
            _ribbon = ribbon;
        }

        public void ActivateIt()
        {
            _ribbon.ActivateIt();
        }

        public void EnableSearch(bool enabled)
        {
            _ribbon.EnableSearch(enabled);
        }

        /// <summary>
        /// The nullable result passes through unchanged, so callers must handle null as well as
        /// true and false.
        /// </summary>
        public bool? GetEnabledSystem(RibbonButtonType buttonType)
        {
            return _ribbon.GetEnabledSystem(buttonType);
        }

        public bool GetToggleButtonState(RibbonToogleButtonType type)
        {
            return _ribbon.GetToggleButtonState(type);
        }

        public void InvalidateAll()
        {
            _ribbon.InvalidateComplete();
        }

        /// <summary>
        /// The default of false is forwarded as an explicit argument.
        /// </summary>
        public void ResetAll(bool invalidate = false)
        {
            _ribbon.ResetAll(invalidate);
        }

        public void Restart()
        {
            _ribbon.Restart();
        }

        public void SetCustom(RibbonButtonType type, string label, string image)
        {
            _ribbon.SetCustom(type, label, image);
        }

        public void SetEnabled(RibbonButtonType buttonType, bool enabled)
        {
            _ribbon.SetEnabled(buttonType, enabled, true);
        }

        /// <summary>
        /// A null value passes through to the wrapped ribbon unchanged.
        /// </summary>
        public void SetEnabledSystem(RibbonButtonType buttonType, bool? enabled)
        {
            _ribbon.SetEnabledSystem(buttonType, enabled, true);
        }

        public void SetPluginsPath(string pluginsPath)
        {
            _ribbon.SetPluginsPath(pluginsPath);
        }

        /// <summary>
        /// The three overloads differ only by enum type; each resolves at compile time to the
        /// matching UnifyRibbon overload.
        /// </summary>
        public void SetVisible(RibbonTabType tabType, bool visible)
        {
            _ribbon.SetVisible(tabType, visible, true);
        }

        public void SetVisible(RibbonGroupType groupType, bool visible)
        {
            _ribbon.SetVisible(groupType, visible, true);
        }

        public void SetVisible(RibbonButtonType buttonType, bool visible)
        {
            _ribbon.SetVisible(buttonType, visible, true);
        }

        public void SetVisibleSystem(RibbonTabType tabType, bool? visible)
        {
            _ribbon.SetVisibleSystem(tabType, visible, true);
        }

        public void SetVisibleSystem(RibbonGroupType groupType, bool? visible)
        {
            _ribbon.SetVisibleSystem(groupType, visible, true);
        }

        public void SetVisibleSystem(RibbonButtonType buttonType, bool? visible)
        {
            _ribbon.SetVisibleSystem(buttonType, visible, true);
        }

        public void ShowCustomPane()
        {
            _ribbon.ShowCustomPane();
        }

        public void ToggleButton(RibbonToogleButtonType type, bool toggled)
        {
            _ribbon.ToogleButton(type, toggled);
        }
    }
}
