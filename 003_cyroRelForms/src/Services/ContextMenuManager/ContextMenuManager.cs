/*
 * Builds context menus for controls from the custom actions that the hierarchy provider returns
 * per pagelet, and stores them in a map shared with ContextMenuManagerBase. RegisterMenus loads
 * many controls at once and replaces the map's contents. BuildMenu reads a control's entry and,
 * when there is none, fetches and registers that control's actions. The cached item list acts as a
 * template: BuildMenu hands out items carrying the requested command parameter, cloned where
 * needed, and lets the base class check their conditions against the argument. Separators are
 * stored as null entries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using cyroRel.Common;
using cyroRel.Utils;
using Serilog;
using cyroRel.Common.WPF;
using cyroRel.Utils.WPF;
using System.Collections.Concurrent;
using System.Linq;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Resources;
using cyroRel.API;
using Nornenia.API;
using cyroRel.API.Plugins;
using static cyroRel.Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase;

namespace cyroRel.Forms.Services.ContextMenuManager
{
    /// <summary>
    /// Class for management of context menu.
    /// Context menu can be created by calling BuildMenu method.
    /// </summary>
    public static class ContextMenuManager
    {
        /// <summary>
        /// These properties forward to the state in ContextMenuManagerBase, so this class and the
        /// base read and change the same map.
        /// </summary>
        private static ILogger _log => cyroRel.Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase._log;
        private static Nornenia.Unify.Common.NorneniaStopWatch.SwLog _swLog => cyroRel.Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase._swLog;
        /// <summary>
        /// The lock object is the map itself.
        /// </summary>
        private static object controlIdentifierToContextMenuItemMapLock => cyroRel.Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase.controlIdentifierToContextMenuItemMap;
        private static System.Collections.Generic.Dictionary<string, List<ContextMenuItemVisual>> controlIdentifierToContextMenuItemMap => cyroRel.Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase.controlIdentifierToContextMenuItemMap;
        private static cyroRel.Common.WPF.Services.ContextMenuManager.IContextMenuManagerCommon ContextMenuManagerCommon => cyroRel.Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase.ContextMenuManagerCommon;

        /// <summary>
        /// Builds ContextMenu.
        /// </summary>
        /// <param name="controlIdentifier">Identifier of control (Pagelet) for which ContextMenu is built.</param>
        /// <returns>Built ContextMenu.</returns>
        public static Task<ObservableCollection<ContextMenuItemVisual>> BuildMenu(string controlIdentifier)
        {
            return buildMenu(controlIdentifier, null, null);
        }

        /// <summary>
        /// Builds ContextMenu by insering commandParameter in to RoutedCommmand.
        /// </summary>
        /// <param name="controlIdentifier">Identifier of control (Pagelet) for which ContextMenu is built.</param>
        /// <param name="commandParameter">CommandParameter which should be inserted into RoutedCommand.</param>
        /// <returns>Built ContextMenu.</returns>
        public static Task<ObservableCollection<ContextMenuItemVisual>> BuildMenu(string controlIdentifier, object commandParameter, object argument)
        {
            return buildMenu(controlIdentifier, commandParameter, argument);
        }

        /// <summary>
        /// Reads without the lock, then again under it, and fetches only if both reads find
        /// nothing. The awaited fetch runs outside the lock, since await cannot appear inside a
        /// lock block; only registration happens under it.
        /// </summary>
        private static async Task<ObservableCollection<ContextMenuItemVisual>> buildMenu(string controlIdentifier, object commandParameter, object argument)
        {
            List<ContextMenuItemVisual> ret;

            ret = cyroRel.Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase.GetContextMenu(controlIdentifier);
            if (ret == null)
            {
                lock (controlIdentifierToContextMenuItemMapLock)
                {
                    ret = cyroRel.Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase.GetContextMenu(controlIdentifier);
                }
                if (ret == null)
                {
                    using (new Nornenia.Unify.Common.NorneniaStopWatch(_swLog, "BuildMenu", controlIdentifier))
                    {
                        TaskResult<CustomActionList> taskResult = await HierarchyProviderService.Instance.HierarchyProvider.CustomMenuAction_GetAsync(controlIdentifier);

                        lock (controlIdentifierToContextMenuItemMapLock)
                        {

                            // A failed or null result leaves the map unchanged for this control.
                            // An empty result stores an empty list, so the control counts as
                            // loaded.
                            if (taskResult.IsSuccess && taskResult.Result != null)
                            {
                                if (taskResult.Result.Count == 0)
                                {
                                    controlIdentifierToContextMenuItemMap[controlIdentifier] = new List<ContextMenuItemVisual>();
                                }
                                else
                                {
                                    // Actions are registered under their own Pagelet value, so the
                                    // entry read back below exists only if a returned action names
                                    // controlIdentifier and passes the filter in
                                    // RegisterCustomActions.
                                    RegisterCustomActions(taskResult.Result);
                                }
                            }
                        }
                        ret = cyroRel.Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase.GetContextMenu(controlIdentifier);
                    }
                }
            }
            // Items are handed out through applyCommandParameter, a lazy sequence over the cached
            // list, rather than the cached list itself.
            var clone = applyCommandParameter(commandParameter, ret);
            var observable = clone.ToObservableOrDefault();
            cyroRel.Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase.CheckMenuConditions(observable, argument);
            return observable;
        }

        /// <summary>
        /// Yields null separators unchanged, and also items whose CommandParameter is already the
        /// same object (a reference comparison, since both are typed object). Every other item is
        /// cloned and given commandParameter, so the cached templates are not modified. A null list
        /// yields nothing.
        /// </summary>
        private static IEnumerable<ContextMenuItemVisual> applyCommandParameter(object commandParameter, IEnumerable<ContextMenuItemVisual> result)
        {
            if (result != null)
            {
                foreach (var m in result)
                {
                    if (m == null)
                    {
                        yield return m;
                        continue;
                    }
                    else
                    {
                        if (commandParameter == m.CommandParameter)
                        {
                            yield return m; continue;
                        }
                        var copy = (ContextMenuItemVisual)m.Clone();
                        copy.CommandParameter = commandParameter;
                        yield return copy;
                    }
                }
            }
        }
        
        /// <summary>
        /// Register specific context menu for specific control.
        /// </summary>
        /// <param name="controlIdentifiers">List of controls.</param>
        public static void RegisterMenus(List<string> controlIdentifiers)
        {

            // The whole operation, including the synchronous fetch, runs under the map lock, so
            // BuildMenu calls that need the lock wait for it. The map is cleared first, and if the
            // fetch fails it stays empty.
            lock (controlIdentifierToContextMenuItemMapLock)
            {
                using (new Nornenia.Unify.Common.NorneniaStopWatch(_swLog, "RegisterMenus"))
                {
                    controlIdentifierToContextMenuItemMap.Clear();
                    var taskResult = Utils.AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.CustomMenuAction_GetMultipleAsync(controlIdentifiers));
                    if (taskResult.IsSuccess && taskResult.Result != null)
                    {
                        RegisterCustomActions(taskResult.Result);

                        // Controls for which the provider returned any action, even one filtered
                        // out later, are removed from the caller's list, and each remaining
                        // control gets an empty list. For ids [A, B, C] with actions only for A
                        // and C, B gets an empty entry and the caller's list becomes [B]. A
                        // pagelet whose actions are all hidden or disabled gets no entry.
                        var allRetrievedPagelets = taskResult.Result.Select(m => m.Pagelet).Distinct();
                        controlIdentifiers.RemoveAll(m => allRetrievedPagelets.Contains(m));
                        foreach (var item in controlIdentifiers)
                        {
                            controlIdentifierToContextMenuItemMap[item] = new List<ContextMenuItemVisual>();
                        }
                    }
                }
            }            
        }

        /// <summary>
        /// Only actions that are both ACL-enabled and visible are registered, in the order
        /// returned. A title of "-" becomes a separator; anything else becomes an item whose
        /// command verb is the action's Html_id.
        /// </summary>
        private static void RegisterCustomActions(List<CustomAction> menus)
        {
            foreach (var menu in menus.Where(m => m.AclEnabled && m.Visible).Select(a => new { title=a.Title, i=a}).ToArray())
            {
                if (menu.title == "-"){
                    RegisterSeparator(menu.i.Pagelet);
                }else{
                    // Register takes no lock itself; here it runs under the map lock held by both
                    // callers of RegisterCustomActions.
                    Register(menu.i.Pagelet, menu.i.Html_id, menu.i.Title, menu.i.Icon, condition: menu.i.Condition);
                }
            }
        }

        /// <summary>
        /// Registruje položku ContextMenu
        /// </summary>
        /// <param name="controlIdentifier">Pagelet pro který přidávám ContextMenu položku, nebo null v případě toho, že je to defaultní položka. Identifikátor controlu.</param>
        /// <param name="commandVerb">Typ operace který musí daná položka podporovat.</param>
        /// <param name="header">ID lokalizačního textového řetezce.</param>
        /// <param name="imageSource">URL obrázku</param>
        /// <param name="index">kam MenuItem vložit. Je-li menší než 0, vkládáme do konce seznamu, je-li větší než velikost seznamu, vkládáme na konec seznamu.</param>
        /// <param name="isEnabled">Enables or disables ContextMenuItem.</param>
        /// <param name="visibility">dtto</param>
        internal static void Register(string controlIdentifier, string commandVerb, string header,  string imageSource = null, int index = -1, bool isEnabled = true, Visibility visibility = Visibility.Visible, string condition = null)
        {
            // An empty verb and a null verb both reach the localizer as null.
            string headerLocalized;
            if (string.IsNullOrEmpty(commandVerb))
            {
                headerLocalized = ContextMenuManagerCommon.LocalizeHeader(header, null);
            }
            else
            {
                headerLocalized = ContextMenuManagerCommon.LocalizeHeader(header, commandVerb);
            }
            var visualISC = new ContextMenuItemVisual()
            {
                Command = CreateCommand(commandVerb),
                CommandParameter = null,
                CommandVerb = commandVerb,
                Header = headerLocalized,
                ImageSource = imageSource,
                IsEnabled = isEnabled,
                Visibility = visibility
            };

            // A condition has the form name=param and is split at the first '=': "Name=a=b" gives
            // plugin "Name" and parameter "a=b", and a condition without '=' gives an empty
            // parameter. If no plugin has that name, the condition is ignored and ShouldBeVisible
            // stays unset.
            if (!string.IsNullOrEmpty(condition))
            {
                string[] p = condition.Split(new[] { '=' }, 2);
                var plugin = MainViewModel.pluginManager.commandConditionPlugins.GetPluginByName(p[0]);
                if (plugin != null)
                {
                    // The plugin is initialized on every registration that uses it.
                    plugin.Initialize(HierarchyProviderService.Instance.HierarchyProvider, UIStateService.Instance, cyroRel.API.EventAggregatorService.Instance.EventAggregator);
                    visualISC.ShouldBeVisible = plugin.ShouldBeVisible;
                    visualISC.ConditionParam = p.Length > 1 ? p[1] : String.Empty ;
                }
            }
            // Negative indexes and indexes greater than the current count append; any other index
            // inserts. With 3 items, index 3 inserts at the end and index 5 appends.
            controlIdentifierToContextMenuItemMap.TryGetValue(controlIdentifier, out List<ContextMenuItemVisual> contextMenuItemsForControl);
            if (contextMenuItemsForControl != null)
            {
                if (index < 0 || index > contextMenuItemsForControl.Count)
                {
                    controlIdentifierToContextMenuItemMap[controlIdentifier].Add(visualISC);
                    return;
                }
                controlIdentifierToContextMenuItemMap[controlIdentifier].Insert(index, visualISC);
                return;
            }
            controlIdentifierToContextMenuItemMap.Add(controlIdentifier, new List<ContextMenuItemVisual>() { visualISC });
        }

        /// <summary>
        /// Przidá separátor do kontextového menu.
        /// </summary>
        public static void RegisterSeparator(string controlIdentifier)
        {
            // Takes the map lock itself; C# locks are reentrant for the owning thread, so this
            // also works when called from RegisterCustomActions while that lock is already held.
            lock (controlIdentifierToContextMenuItemMapLock)
            {
                controlIdentifierToContextMenuItemMap.TryGetValue(controlIdentifier, out List<ContextMenuItemVisual> contextMenuItemsForControl);

                if (contextMenuItemsForControl != null)
                {
                    controlIdentifierToContextMenuItemMap[controlIdentifier].Add(null);
                    return;
                }
                controlIdentifierToContextMenuItemMap.Add(controlIdentifier, new List<ContextMenuItemVisual>() { null });
            }
        }
    }
}
