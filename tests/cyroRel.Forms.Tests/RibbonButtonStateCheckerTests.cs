/*
 * Drives RibbonButtonStateChecker through the process-wide event aggregator and records what it
 * sets on a fake ribbon. The checker is built on a MainViewModel whose constructor never ran. A
 * search-result event and then a search-close event are published, and the enabled state of both
 * save-search buttons is read after each one. The RibbonSelectionRulesTests reuse RecordingRibbon.
 */
using System.Runtime.CompilerServices;
using cyroRel.API;
using cyroRel.Forms.Controls.Search;
using cyroRel.SharedRibbon;

namespace cyroRel.Forms.Tests;

// RibbonButtonStateChecker: the save-search buttons are enabled while a search result is shown.
public class RibbonButtonStateCheckerTests
{
    [Fact]
    public void Save_search_buttons_follow_whether_a_search_result_is_shown()
    {
        var ribbon = new RecordingRibbon();
        // GetUninitializedObject skips MainViewModel's constructor, so all its fields keep their
        // default values.
        var main = (MainViewModel)RuntimeHelpers.GetUninitializedObject(typeof(MainViewModel));
        // The checker itself is thrown away, so the test relies on the event subscriptions it
        // makes when constructed.
        _ = new RibbonButtonStateChecker(ribbon, main);
        var events = EventAggregatorService.Instance.EventAggregator;

        events.GetEvent<SearchResultRequestedEvent>().Publish(new SearchResultRequestedEventPayload());
        // Both buttons must be set to true, not null; reading a key that was never set would
        // throw.
        Assert.True(ribbon.Enabled[RibbonButtonType.SaveSearchData] == true && ribbon.Enabled[RibbonButtonType.SaveSearchDataAll] == true);

        // The close event is published with no payload.
        events.GetEvent<SearchCloseRequestedEvent>().Publish(null);
        Assert.True(ribbon.Enabled[RibbonButtonType.SaveSearchData] == false && ribbon.Enabled[RibbonButtonType.SaveSearchDataAll] == false);
    }

    /// <summary>
    /// SetEnabledSystem and GetEnabledSystem share the Enabled dictionary, where a stored null
    /// differs from an absent key. Every other member does nothing or returns false.
    /// </summary>
    internal sealed class RecordingRibbon : ISharedRibbon
    {
        public Dictionary<RibbonButtonType, bool?> Enabled { get; } = new();
        public void SetEnabledSystem(RibbonButtonType buttonType, bool? enabled) => Enabled[buttonType] = enabled;
        /// <summary>
        /// GetValueOrDefault gives null for a button that was never set.
        /// </summary>
        public bool? GetEnabledSystem(RibbonButtonType buttonType) => Enabled.GetValueOrDefault(buttonType);
        public void ActivateIt() { }
        public void EnableSearch(bool enabled) { }
        public bool GetToggleButtonState(RibbonToogleButtonType type) => false;
        public void InvalidateAll() { }
        public void ResetAll(bool invalidate = false) { }
        public void Restart() { }
        public void SetCustom(RibbonButtonType type, string label, string image) { }
        public void SetEnabled(RibbonButtonType buttonType, bool enabled) { }
        public void SetPluginsPath(string pluginsPath) { }
        public void SetVisible(RibbonTabType tabType, bool visible) { }
        public void SetVisible(RibbonGroupType groupType, bool visible) { }
        public void SetVisible(RibbonButtonType buttonType, bool visible) { }
        public void SetVisibleSystem(RibbonTabType tabType, bool? visible) { }
        public void SetVisibleSystem(RibbonGroupType groupType, bool? visible) { }
        public void SetVisibleSystem(RibbonButtonType buttonType, bool? visible) { }
        public void ShowCustomPane() { }
        public void ToggleButton(RibbonToogleButtonType type, bool toggled) { }
    }
}
