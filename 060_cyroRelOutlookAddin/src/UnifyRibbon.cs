/*
 * Keeps the ribbon's state in memory and answers Office's pull-style callbacks from it. Office
 * reads the XML once, then calls GetLabel, GetEnabled, GetVisible and GetPressed for a control
 * whenever that control is invalidated, so each setter changes a dictionary first and then may
 * invalidate that control's id. A control id is a prefix plus an enum member name, and TryButton,
 * TryToggle and GetVisible parse it back, so XML ids and enum names must match exactly.
 * Invalidations before Ribbon_Load are dropped, because _ribbon is still null. Clicks leave only
 * through the events; apart from a toggle recording its pressed state, they change no state here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using cyroRel.Resources;
using cyroRel.SharedRibbon;
using Office = Microsoft.Office.Core;

namespace cyroRel.OutlookAddin
{
    /// <summary>
    /// The Outlook ribbon. Office gets it from CreateRibbonExtensibilityObject, reads the ribbon XML (GetCustomUI) and
    /// calls its callbacks by name. cyroRel.Forms' MainViewModel drives it through ISharedRibbon (OutlookRibbon):
    /// enabled/visible state per button, group and tab (a user value plus an optional "system" value that overrides
    /// it), custom labels, toggle states. Clicks go back to the add-in through the events, which ThisAddIn wires.
    /// </summary>
    [ComVisible(true)]
    public class UnifyRibbon : Office.IRibbonExtensibility
    {
        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<UnifyRibbon>();

        /// <summary>
        /// An id is one of these prefixes followed by the enum member name, so an id such as
        /// UnRibbonButtonArchive stands for the RibbonButtonType member named Archive.
        /// </summary>
        internal const string ButtonPrefix = "UnRibbonButton";
        internal const string GroupPrefix = "UnRibbonGroup";
        internal const string TabPrefix = "UnRibbonTab";
        internal const string TogglePrefix = "UnRibbonToggle";

        /// <summary>
        /// Two-layer flag: User is the client's choice and defaults to true; System, when not null,
        /// overrides it. For example, User=false and System=true gives Effective true; setting
        /// System back to null gives false again.
        /// </summary>
        private sealed class State
        {
            public bool User = true;
            public bool? System;
            public bool Effective => System ?? User;
        }

        /// <summary>
        /// Null until Office calls Ribbon_Load, and every invalidation uses ?. on it. Setters
        /// called earlier still change state, and Office reads that state when it first asks.
        /// </summary>
        private Office.IRibbonUI _ribbon;
        /// <summary>
        /// Master switch set by HideCyroRelRibbons. When false, GetVisible hides every control, but
        /// the per-control states are kept for when it turns true.
        /// </summary>
        private bool _ribbonVisible = true;
        private string _pluginsPath;
        /// <summary>
        /// ResetAll fills these with one entry per enum member, so the indexer lookups in the
        /// callbacks and setters find every declared member.
        /// </summary>
        private Dictionary<RibbonButtonType, State> _enabled;
        private Dictionary<RibbonButtonType, State> _buttonsVisible;
        private Dictionary<RibbonGroupType, State> _groupsVisible;
        private Dictionary<RibbonTabType, State> _tabsVisible;
        private Dictionary<RibbonToogleButtonType, bool> _toggles;
        /// <summary>
        /// Filled by SetCustom; GetLabel uses the label when it is not null.
        /// </summary>
        private Dictionary<RibbonButtonType, (string Label, string Image)> _custom;

        public UnifyRibbon()
        {
            OutlookRibbon = new OutlookRibbon(this);
            // Builds every dictionary, since each callback indexes into them. No invalidation is
            // asked for, as no IRibbonUI exists yet.
            ResetAll();
        }

        /// <summary>The ISharedRibbon view of this ribbon that 003's MainView gets.</summary>
        public OutlookRibbon OutlookRibbon { get; }

        /// <summary>A ribbon button was clicked (ShowTaskPane excepted).</summary>
        public event Action<RibbonButtonType> ButtonClicked;
        /// <summary>A toggle button was pressed or released.</summary>
        public event Action<RibbonToogleButtonType, bool> ToggleClicked;
        /// <summary>The task-pane button was pressed (true) or released (false).</summary>
        public event Action<bool> TaskPaneToggled;
        /// <summary>ShowCustomPane / ActivateIt / Restart were asked for by the client.</summary>
        public event Action ShowPaneRequested;
        public event Action ActivateRequested;
        public event Action RestartRequested;
        /// <summary>Answers whether the task pane is shown (the ShowTaskPane button's pressed state).</summary>
        public Func<bool> IsTaskPaneVisible { get; set; }

        public string PluginsPath => _pluginsPath;

        #region IRibbonExtensibility and callbacks

        /// <summary>
        /// The same embedded resource is returned whatever ribbonID Office passes. A missing
        /// resource gives null instead of an exception.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            var asm = Assembly.GetExecutingAssembly();
            using (var stream = asm.GetManifestResourceStream("cyroRel.OutlookAddin.UnifyRibbon.xml"))
            {
                if (stream == null) return null;
                using (var reader = new StreamReader(stream)) return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Stores the IRibbonUI that all later Invalidate and InvalidateControl calls go to.
        /// </summary>
        public void Ribbon_Load(Office.IRibbonUI ribbonUI) => _ribbon = ribbonUI;

        public string GetLabel(Office.IRibbonControl control)
        {
            // Lookup order is the SetCustom label, then the localized resource keyed by the
            // control id itself, then the raw id. A control without a resource entry therefore
            // shows its id rather than nothing.
            if (TryButton(control.Id, out var type) && _custom.TryGetValue(type, out var custom) && custom.Label != null)
                return custom.Label;
            return Localization.ResourceManager.GetString(control.Id, CultureInfo.CurrentUICulture) ?? control.Id;
        }

        /// <summary>
        /// Non-button ids (groups, tabs, toggles, anything that does not parse) are always enabled;
        /// only buttons consult their State.
        /// </summary>
        public bool GetEnabled(Office.IRibbonControl control) =>
            !TryButton(control.Id, out var type) || _enabled[type].Effective;

        public bool GetVisible(Office.IRibbonControl control)
        {
            // Checked first, so hiding the whole ribbon wins even over a System=true override.
            if (!_ribbonVisible) return false;
            var id = control.Id;
            if (TryButton(id, out var button)) return _buttonsVisible[button].Effective;
            // Group and tab ids are parsed inline; an unknown prefix or member name falls through
            // to visible.
            if (id.StartsWith(GroupPrefix) && Enum.TryParse(id.Substring(GroupPrefix.Length), out RibbonGroupType group)) return _groupsVisible[group].Effective;
            if (id.StartsWith(TabPrefix) && Enum.TryParse(id.Substring(TabPrefix.Length), out RibbonTabType tab)) return _tabsVisible[tab].Effective;
            return true;
        }

        public bool GetPressed(Office.IRibbonControl control)
        {
            // The task pane's pressed state is not stored here. The host is asked each time, and
            // the answer is false when no delegate is set.
            if (TryButton(control.Id, out var type) && type == RibbonButtonType.ShowTaskPane) return IsTaskPaneVisible?.Invoke() ?? false;
            // Any id that is not a toggle reads as not pressed.
            return TryToggle(control.Id, out var toggle) && _toggles[toggle];
        }

        public void OnAction(Office.IRibbonControl control)
        {
            // Only raises the event; an id that is not a button is logged and otherwise ignored.
            if (TryButton(control.Id, out var type)) ButtonClicked?.Invoke(type);
            else _log.Error("OnAction: unknown control {Id}", control.Id);
        }

        public void OnToggleAction(Office.IRibbonControl control, bool pressed)
        {
            // ShowTaskPane has a button id, so it is checked before TryToggle. It is reported
            // without storing anything, because GetPressed asks IsTaskPaneVisible for it.
            if (TryButton(control.Id, out var type) && type == RibbonButtonType.ShowTaskPane)
            {
                TaskPaneToggled?.Invoke(pressed);
                return;
            }
            if (TryToggle(control.Id, out var toggle))
            {
                // Stored before the event, so a handler calling GetToggleButtonState already sees
                // the new value.
                _toggles[toggle] = pressed;
                ToggleClicked?.Invoke(toggle, pressed);
            }
        }

        #endregion

        #region driven by the client (OutlookRibbon) and ThisAddIn

        /// <summary>
        /// Rebuilds every dictionary, so all overrides, custom labels and toggle states are lost.
        /// Pass invalidate=true when Office has already drawn the ribbon and must ask every
        /// callback again.
        /// </summary>
        public void ResetAll(bool invalidate = false)
        {
            _ribbonVisible = true;
            _enabled = NewStates<RibbonButtonType>();
            _buttonsVisible = NewStates<RibbonButtonType>();
            _groupsVisible = NewStates<RibbonGroupType>();
            _tabsVisible = NewStates<RibbonTabType>();
            _toggles = new Dictionary<RibbonToogleButtonType, bool>();
            // One false entry per toggle member keeps the indexers in GetPressed and
            // GetToggleButtonState from missing.
            foreach (RibbonToogleButtonType t in Enum.GetValues(typeof(RibbonToogleButtonType))) _toggles[t] = false;
            _custom = new Dictionary<RibbonButtonType, (string, string)>();
            // the search tab is shown by EnableSearch only
            _tabsVisible[RibbonTabType.Tab_Search].User = false;
            if (invalidate) InvalidateComplete();
        }

        /// <summary>Shows the cyroRel ribbon parts only in the main explorer (hide = another window is active).</summary>
        public void HideCyroRelRibbons(bool hide)
        {
            // No change means no full redraw. The flag is stored inverted: hide=true sets
            // _ribbonVisible to false.
            if (_ribbonVisible == !hide) return;
            _ribbonVisible = !hide;
            // A full invalidation is needed, because the master flag changes every control's
            // GetVisible answer.
            InvalidateComplete();
        }

        /// <summary>
        /// Sets only the User layer of the search tab, which ResetAll starts as false; a System
        /// value on that tab would still win.
        /// </summary>
        public void EnableSearch(bool enabled) => SetVisible(RibbonTabType.Tab_Search, enabled, true);
        /// <summary>
        /// Null means no override is in force.
        /// </summary>
        public bool? GetEnabledSystem(RibbonButtonType buttonType) => _enabled[buttonType].System;
        public bool GetToggleButtonState(RibbonToogleButtonType type) => _toggles[type];

        /// <summary>
        /// Each setter writes one layer of State and re-queries that single control only when
        /// invalidate is true. Callers can batch changes with false and then call
        /// InvalidateComplete once.
        /// </summary>
        public void SetEnabled(RibbonButtonType buttonType, bool enabled, bool invalidate) { _enabled[buttonType].User = enabled; Invalidate(buttonType, invalidate); }
        public void SetEnabledSystem(RibbonButtonType buttonType, bool? enabled, bool invalidate) { _enabled[buttonType].System = enabled; Invalidate(buttonType, invalidate); }
        public void SetVisible(RibbonButtonType buttonType, bool visible, bool invalidate) { _buttonsVisible[buttonType].User = visible; Invalidate(buttonType, invalidate); }
        public void SetVisibleSystem(RibbonButtonType buttonType, bool? visible, bool invalidate) { _buttonsVisible[buttonType].System = visible; Invalidate(buttonType, invalidate); }
        /// <summary>
        /// The id is built as prefix plus enum name, the same form GetVisible parses back.
        /// </summary>
        public void SetVisible(RibbonGroupType groupType, bool visible, bool invalidate) { _groupsVisible[groupType].User = visible; InvalidateControl(GroupPrefix + groupType, invalidate); }
        public void SetVisibleSystem(RibbonGroupType groupType, bool? visible, bool invalidate) { _groupsVisible[groupType].System = visible; InvalidateControl(GroupPrefix + groupType, invalidate); }
        public void SetVisible(RibbonTabType tabType, bool visible, bool invalidate) { _tabsVisible[tabType].User = visible; InvalidateControl(TabPrefix + tabType, invalidate); }
        public void SetVisibleSystem(RibbonTabType tabType, bool? visible, bool invalidate) { _tabsVisible[tabType].System = visible; InvalidateControl(TabPrefix + tabType, invalidate); }

        /// <summary>A plug-in button: shown, with its own label and image.</summary>
        public void SetCustom(RibbonButtonType type, string label, string image)
        {
            // The label is stored before SetVisibleSystem invalidates the button, so Office reads
            // the new label when it re-queries.
            _custom[type] = (label, image);
            SetVisibleSystem(type, true, true);
        }

        /// <summary>
        /// Unlike OnToggleAction, this raises no ToggleClicked, so a change made by the client is
        /// not reported back as a click. The control is always invalidated.
        /// </summary>
        public void ToogleButton(RibbonToogleButtonType type, bool toggled)
        {
            _toggles[type] = toggled;
            InvalidateControl(TogglePrefix + type, true);
        }

        public void SetPluginsPath(string pluginsPath) => _pluginsPath = pluginsPath;
        /// <summary>
        /// These only raise events; nothing happens when no handler is attached.
        /// </summary>
        public void ActivateIt() => ActivateRequested?.Invoke();
        public void ShowCustomPane() => ShowPaneRequested?.Invoke();
        public void Restart() => RestartRequested?.Invoke();

        /// <summary>
        /// This public form always invalidates; the private overload lets the setters skip it.
        /// </summary>
        public void Invalidate(RibbonButtonType buttonType) => InvalidateControl(ButtonPrefix + buttonType, true);
        public void InvalidateComplete() => _ribbon?.Invalidate();

        #endregion

        private void Invalidate(RibbonButtonType buttonType, bool invalidate) => InvalidateControl(ButtonPrefix + buttonType, invalidate);

        private void InvalidateControl(string id, bool invalidate)
        {
            // Does nothing before Ribbon_Load.
            if (invalidate) _ribbon?.InvalidateControl(id);
        }

        private static bool TryButton(string id, out RibbonButtonType type)
        {
            type = default;
            // A null id, a wrong prefix or an unparsable suffix gives false with type at default.
            // Enum.TryParse here is case-sensitive, so the suffix must match the member name's
            // case.
            return id != null && id.StartsWith(ButtonPrefix) && Enum.TryParse(id.Substring(ButtonPrefix.Length), out type);
        }

        private static bool TryToggle(string id, out RibbonToogleButtonType type)
        {
            type = default;
            return id != null && id.StartsWith(TogglePrefix) && Enum.TryParse(id.Substring(TogglePrefix.Length), out type);
        }

        private static Dictionary<T, State> NewStates<T>() where T : struct, Enum
        {
            var result = new Dictionary<T, State>();
            // Each member gets a fresh State (User true, System null), so everything starts
            // enabled and visible.
            foreach (T value in Enum.GetValues(typeof(T))) result[value] = new State();
            return result;
        }
    }
}
