using cyroRel.API;
using cyroRel.Utils;
using static Nornenia.Unify.Common.NorneniaStopWatch;
using Prism.Events;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Common.WPF.Services.ContextMenuManager
{
    /// <summary>
    /// Manages Context Menu Items.
    /// </summary>
    /// <remarks>
    /// Overall concept is as follows:
    /// <para />
    /// <para>Plugins (or other program files) add <em>command verbs</em> (=verbs) with their appropriate <em>command actions</em> (=actions) describing
    /// what should happen when a user interacts with a control, say clicks a button or selects an item from a menu:
    /// <ul>
    /// <li>verbs translate into menu items, </li>
    /// <li>and actions provide the respective functionality.</li>
    /// </ul>
    /// <para />
    /// <para>A plugin may add more than one verb (and action).</para>
    /// <para />
    /// <para> This facility here allows WPF
    /// <ul>
    /// <li>to receive visual strings (as <a href="https://learn.microsoft.com/en-us/dotnet/desktop/wpf/app-development/resources-in-wpf-applications" target="_blank">resources-strings</a>) from application-defined resource files
    /// - allowing for different languages etc.</li>
    /// <li>to do the Localization-handling</li>
    /// <li>to associate them with icons (images)</li>
    /// <li>to arrange them in menus and/or toolbars</li>
    /// </ul>
    /// </remarks>
    public static class ContextMenuManagerBase
    {
        internal static readonly ILogger _log = Log.ForContext(typeof(ContextMenuManagerBase));
        internal static readonly SwLog _swLog = new SwLog(typeof(ContextMenuManagerBase).FullName);
        internal static readonly IEventAggregator _eventAggregator = EventAggregatorService.Instance.EventAggregator;

        private static ContextMenuManagerCommon _instance;
        /// <summary>
        /// Get Singleton
        /// </summary>
        public static IContextMenuManagerCommon ContextMenuManagerCommon => Instance;
        internal static IContextMenuManagerCommonInternal ContextMenuManagerCommonInternal => Instance;
        /// <summary>
        /// Get Singleton
        /// </summary>
        public static ContextMenuManagerCommon Instance => _instance ?? (_instance =
            new ContextMenuManagerCommon(Localizer.Instance, _log));
        #region Duplication of ContextMenuManager
        #region Parameters
        /// <summary>
        /// This lock object is not used by the getter below, which locks on the
        /// CommandActionManager type instead.
        /// </summary>
        internal static readonly object controlIdentifierToContextMenuItemMapLock = new object();
		private static Dictionary<string, List<ContextMenuItemVisual>> _controlIdentifierToContextMenuItemMap;

		internal static Dictionary<string, List<ContextMenuItemVisual>> controlIdentifierToContextMenuItemMap {
			get {
				// Double-checked lazy creation: after the first build the read happens without a
				// lock, and the lock only guards creation of the dictionary.
				if (_controlIdentifierToContextMenuItemMap != null) return _controlIdentifierToContextMenuItemMap;
				lock (typeof(CommandActionManager)) {
					return _controlIdentifierToContextMenuItemMap
                        ?? (_controlIdentifierToContextMenuItemMap = new Dictionary<string, List<ContextMenuItemVisual>>());
                }
			}
		}

		[Obsolete("Replaced by ContextMenuManagerCommon.CheckMenuConditions(), Will be removed 2024!")]
		public static void CheckMenuConditions(ObservableCollection<ContextMenuItemVisual> contextMenuItems) {
            ContextMenuManagerCommon.CheckMenuConditions(contextMenuItems);
		}

		[Obsolete("Replaced by ContextMenuManagerCommon.CheckMenuConditions(), Will be removed 2024!")]
		public static void CheckMenuConditions(ObservableCollection<ContextMenuItemVisual> contextMenuItems, object argument) {
			ContextMenuManagerCommon.CheckMenuConditions(contextMenuItems, argument);
		}

		public delegate bool ShouldBeVisibleDelegate(string conditionParam);

		public static List<ContextMenuItemVisual> GetContextMenu(string controlIdentifier) {
			// A null or empty identifier yields null, the same as an identifier that was never
			// registered.
			if (string.IsNullOrEmpty(controlIdentifier)) return null;
			controlIdentifierToContextMenuItemMap.TryGetValue(controlIdentifier, out var result);
			return result;
		}

		public static void RaiseCanExecuteChanged(string controlIdentifier) {
			var result = GetContextMenu(controlIdentifier);
			if (result != null) {
				foreach (var item in result) {
					// Hidden items are skipped, so their commands are not asked to re-query
					// CanExecute.
					if (item != null)
						if (item.Visibility == System.Windows.Visibility.Visible)
							item.Command?.RaiseCanExecuteChanged();
				}
			}
		}

		public static void RaiseCanExecuteChanged(string controlIdentifier, string commandVerb) {
			// Only the empty string means all controls; a null identifier goes to the indexer
			// branch.
			if (controlIdentifier == "") {
				foreach (var series in controlIdentifierToContextMenuItemMap.Values) {
					foreach (var item in series) {
						if (item?.Command != null)
							if (item.CommandVerb == commandVerb)
								item.Command.RaiseCanExecuteChanged();
					}
				}
			} else {
				// Unlike GetContextMenu, the indexer throws when the identifier is not registered.
				foreach (var item in controlIdentifierToContextMenuItemMap[controlIdentifier]) {
					if (item?.Command != null)
						if (item.CommandVerb == commandVerb)
							item.Command.RaiseCanExecuteChanged();
				}
			}
		}

		/// Gets a list of exactly matching verbs
		private static List<ContextMenuItemVisual> GetMethodsExact(string verb) {
			controlIdentifierToContextMenuItemMap.TryGetValue(verb, out var result);
			// Unlike GetContextMenu, a missing entry throws instead of returning null.
			if (result == null) throw new Exception("No Method for Verb " + verb + " registered.");
			return result;
		}

		#endregion Parameters

		#region Command Handling
		/// <summary>
		/// For a given verb, finds a corresopnding action, and tags it up with an execute.
		/// </summary>
		internal static DelegateCommand<object> CreateCommand(string commandVerb) {
			// Both delegates are wrapped so every Execute and CanExecute publishes a Begin/End
			// pair on ContextMenuItemClickedEvent for monitoring.
			return new DelegateCommand<object>(
				ContextMenuExecuteWrapper(commandVerb),
				ContextMenuCanExecuteWrapper(commandVerb));
		}

		private static Action<object> ContextMenuExecuteWrapper(string commandVerb) {
			return ExecuteEventWrap(CommandActionManager.GetExecuteHandlerWithArgument(commandVerb));
		}
		
		private static Func<object, bool> ContextMenuCanExecuteWrapper(string commandVerb) {
			return CanExecuteEventWrap(CommandActionManager.GetCanExecuteHandlerWithArgument(commandVerb));
		}

		private static Action<object> ExecuteEventWrap(Action<object> action) {
			return argument => {
				_eventAggregator.GetEvent<ContextMenuItemClickedEvent>().Publish(new ContextMenuItemClickedEventPayLoad {
					Verb = string.Empty,
					Status = EventStatus.Begin
				});

				var execute = action;
				// Exceptions from the action are logged and swallowed, so the End event is still
				// published after Begin.
				try {
					execute.Invoke(argument);
				} catch (Exception ex) {
					_log.Error(ex, "Error in Execute().");
				}

				_eventAggregator.GetEvent<ContextMenuItemClickedEvent>().Publish(new ContextMenuItemClickedEventPayLoad {
					Verb = string.Empty,
					Status = EventStatus.End
				});
			};
		}

		private static Func<object, bool> CanExecuteEventWrap(Func<object, bool> action) {
			return argument => {
				// If CanExecute throws, the exception is logged and the command reports itself as
				// executable.
				var result = true;
				// CanExecute is queried often by WPF, and each query also publishes a Begin/End
				// pair on the same event that is used for clicks.
				_eventAggregator.GetEvent<ContextMenuItemClickedEvent>().Publish(new ContextMenuItemClickedEventPayLoad {
					Verb = string.Empty,
					Status = EventStatus.Begin
				});

				var canExecute = action;
				try {
					result = canExecute.Invoke(argument);
				} catch (Exception ex) {
					_log.Error(ex, "Error in CanExecute().");
				}

				_eventAggregator.GetEvent<ContextMenuItemClickedEvent>().Publish(new ContextMenuItemClickedEventPayLoad {
					Verb = string.Empty,
					Status = EventStatus.End
				});
				return result;
			};
		}

		#endregion Command Handling
		#endregion Duplication of ContextMenuManager
	}
}
