/*
 * Builds and refreshes WPF context menu entries from command actions that are looked up by their
 * command verb. CheckMenuConditions sets each entry's visibility and fills its sub-items, either
 * at once through createSubMenuItems or, for async commands, behind a disabled loading placeholder
 * that LoadSubMenuItems later replaces on the UI thread. Headers pass through LocalizeHeader,
 * which tries the shared resource file first and then localization tied to the command's type.
 * Calls between these steps go through Me and MeI, so other implementations passed to the internal
 * constructor take part in the flow.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Utils;
using static Nornenia.Unify.Common.NorneniaStopWatch;
using Prism.Events;
using Serilog;
using Control = System.Windows.Controls.Control;
using StringExtensions = cyroRel.Utils.StringExtensions;

namespace cyroRel.Common.WPF.Services.ContextMenuManager {
	public class ContextMenuManagerCommon : IContextMenuManagerCommon, IContextMenuManagerCommonInternal {
		public ContextMenuManagerCommon(Localizer localizer, ILogger log) : this(localizer, log, null, null) {
		}

		/// <summary>
		/// A null me or meI falls back to this instance, so the public constructor routes every
		/// internal call back to itself.
		/// </summary>
		internal ContextMenuManagerCommon(Localizer localizer, ILogger log, IContextMenuManagerCommon me, IContextMenuManagerCommonInternal meI) {
			Localizer = localizer ?? throw new ArgumentNullException(nameof(localizer));
			_log = log ?? throw new ArgumentNullException(nameof(log));
			Me = me ?? this;
			MeI = meI ?? this;
		}
		public Localizer Localizer {
			get;
		}
		public const int resourceWidth = -50; // minimum value on item display
		public const int commandVerbWidth = -27; // idem
		public const int actionWidth = -78; // idem 

		public ILogger _log {
			get;
		}
		internal IContextMenuManagerCommon Me {
			get;
		}
		internal IContextMenuManagerCommonInternal MeI {
			get;
		}

		/// <summary>
		/// Does nothing when the verb is empty, the item is null, or the command is not one of the
		/// two async kinds. The argument-taking interface is tested first, so a command that
		/// implements both gets the argument.
		/// </summary>
		void IContextMenuManagerCommon.LoadSubMenuItems(string commandVerb, ContextMenuItemVisual item, object argument) {
			if (!string.IsNullOrEmpty(commandVerb) && item != null) {
				if (CommandActionManager.GetCommandAction(commandVerb) is ICommandActionWithArgumentGetItemsAsync commandWithArgumentAsync) {
					// Fetching runs on the thread pool, and only the collection changes are
					// marshalled to the UI thread.
					Task.Run(async () => {
						try {
							var cmditems = await commandWithArgumentAsync.GetItemsAsync(argument);
							// Replacing Items with an empty collection drops the loading
							// placeholder before the fetched entries are added.
							DispatcherHelper.InvokeUi(() => { item.Items = new ObservableCollection<ContextMenuItemVisual>(); });
							DispatcherHelper.InvokeUi(() => {
								MeI.createSubMenuItems(argument, item, cmditems);
							});
						}
						catch (Exception ex) {
							_log.Error(ex, "While .GetItemsAsync({CommandParameter}) of CommandVerb={CommandVerb}", item.CommandParameter, item.CommandVerb);
							// A failed fetch hides the whole parent entry rather than leaving the
							// placeholder shown.
							item.Visibility = Visibility.Collapsed;
							return;
						}
					});
				}
				else if (CommandActionManager.GetCommandAction(commandVerb) is ICommandActionGetItemsAsync commandAsync) {
					Task.Run(async () => {
						try {
							var cmditems = await commandAsync.GetItemsAsync();
							DispatcherHelper.InvokeUi(() => { item.Items = new ObservableCollection<ContextMenuItemVisual>(); });
							DispatcherHelper.InvokeUi(() => {
								MeI.createSubMenuItems(argument, item, cmditems);
							});
						}
						catch (Exception ex) {
							_log.Error(ex, "While .GetItemsAsync() of CommandVerb={CommandVerb}", item.CommandVerb);
							item.Visibility = Visibility.Collapsed;
							return;
						}
					});
				}
			}
		}

		void IContextMenuManagerCommonInternal.createSubMenuItems(object argument, ContextMenuItemVisual item, IEnumerable<CommandActionItemBase> cmditems) {
			if (item != null && cmditems != null) {
				foreach (var citem in cmditems) {
					// A header of "-" adds a null entry to mark a separator, and no command is
					// built for it.
					if (citem.Header == "-") {
						if (item.Items == null) {
							item.Items = new ObservableCollection<ContextMenuItemVisual>();
						}
						item.Items.Add(null);
					} else {
						// The localized header is also written back into the source item, so that
						// item then holds the translated text.
						var cmItem = new ContextMenuItemVisual {
							Header = citem.Header = Me.LocalizeHeader(citem.Header, item.CommandVerb),
							IsEnabled = citem.IsEnabled,
							ImageSource = citem.ImageSource,
							Visibility = Visibility.Visible,
							CommandParameter = argument
						};
						if (citem is CommandActionItemWithArguments citemWithArguments) {
							// A missing Execute becomes a no-op. A missing CanExecute allows the item
							// exactly when it has an Execute, so an item without one shows but stays
							// disabled.
							cmItem.Command = new DelegateCommand<object>(citemWithArguments.Execute ?? (_ => { }), citemWithArguments.CanExecute ?? (_ => citemWithArguments.Execute != null));
						} else if (citem is CommandActionItem citemPlain) {
							// As with the argument form, an item without Execute is added but
							// cannot execute.
							cmItem.Command = new DelegateCommand(citemPlain.Execute ?? (() => { }), citemPlain.CanExecute ?? (() => citemPlain.Execute != null));
						}
						if (item.Items == null) {
							item.Items = new ObservableCollection<ContextMenuItemVisual>();
						}
						item.Items.Add(cmItem);
					}
				}
			}
		}

		/// <summary>
		/// Headers that need no localization come back unchanged. Otherwise the shared resource
		/// manager is tried first. With no verb, its result or the original header is returned.
		/// With a verb, a resource hit still wins and the verb is ignored, and only a miss falls
		/// through to the command-type lookup.
		/// </summary>
		string IContextMenuManagerCommon.LocalizeHeader(string header, string commandVerb) {
			string message(string details) => "Cannot find localization for " + header + details;
			if (!Localizer.NeedsLocalization(header)) return header;
			var result = new LocalizerResult();
			try {
				var res = cyroRel.Resources.Localization.ResourceManager;
				Localizer.TryLocalize(res, header ?? "", result);
				if (commandVerb == null) {
					result.LogAll();
					if (result.HasResult) {
						_log.Debug("Localized {Header} as {Result}", header, result.Result.FormatValue());
						return result.Result;
					}
					_log.Warning(message(": No localization found!"));
					return header;
				}
				if (result.HasResult) {
					result.LogAll();
					_log.Debug("Localized {Header} for commandVerb {CommandVerb} (verb ignored) as {Result}", header, commandVerb, result.Result.FormatValue());
					return result.Result;
				}
				var retval = MeI.localizeHeaderByCommand(header, commandVerb, result);
				result.LogAll();
				return retval;
			}
			finally {
				// The finally block logs the result again on every exit path, including when
				// TryLocalize throws.
				result.LogAll();
			}
		}

		/// <summary>
		/// Returns the header unchanged when it is null, needs no localization, has no registered
		/// command, finds no type-based translation, or the lookup throws. In each of these cases
		/// except the first two, a message is logged.
		/// </summary>
		string IContextMenuManagerCommonInternal.localizeHeaderByCommand(string header, string commandVerb, LocalizerResult result) {
			string message(string details) => "Cannot find localization for " + header + " for commandVerb " + commandVerb + details;
			if (header != null && Localizer.NeedsLocalization(header)) {
				var commandAction = CommandActionManager.GetCommandAction(commandVerb);
				if (commandAction == null) {
					_log.Warning(message(": CommandAction not found!"));
				} else {
					try {
						Localizer.TryLocalizeByType(header, commandAction.GetType(), "CommandAction verb:" + commandVerb + ", header:", result);
						if (result.HasResult) {
							_log.Debug("Localized {Header} for commandVerb {CommandVerb} with commandAction {CommandAction} as {Result}", header, commandVerb, commandAction.GetType().FullName, result.Result);
							return result.Result;
						}
						_log.Warning(message(": No localization found for CommandAction=" + commandAction.GetType().FullName));
					}
					catch (Exception ex) {
						_log.Error(ex, message("!"));
					}
				}
			}
			return header;
		}

		void IContextMenuManagerCommon.CheckMenuConditions(ObservableCollection<ContextMenuItemVisual> contextMenuItems) {
			checkMenuConditions(contextMenuItems, null);
		}
		void IContextMenuManagerCommon.CheckMenuConditions(ObservableCollection<ContextMenuItemVisual> contextMenuItems, object argument) {
			checkMenuConditions(contextMenuItems, argument);
		}

		/// <summary>
		/// A null collection is ignored. Null entries, such as separators, and entries without a
		/// verb are skipped and keep their current state.
		/// </summary>
		private void checkMenuConditions(ObservableCollection<ContextMenuItemVisual> contextMenuItems, object argument) {
			if (contextMenuItems == null) return;
			foreach (var item in contextMenuItems) {
				if (item != null && item.CommandVerb != null) {
					var isVisible = false;
					try {
						// The registered handler decides visibility first, and the item's own
						// ShouldBeVisible can only veto it. If the handler throws, isVisible is
						// still false, so the finally block collapses the item.
						isVisible = CommandActionManager.GetShouldBeVisibleHandlerWithArgument(item.CommandVerb)(argument);
						if (item.ShouldBeVisible != null && !item.ShouldBeVisible(item.ConditionParam)) isVisible = false;
					}
					catch (Exception ex) {
						_log.Error(ex, "While checking ShouldBeVisibleHandler for CommandVerb={CommandVerb}", item.CommandVerb);
					}
					finally {
						item.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
					}
					// Only visible items have their sub-items rebuilt. Hidden items keep their
					// previous Items.
					if (isVisible) {
						var commandAction = CommandActionManager.GetCommandAction(item.CommandVerb);
						if (commandAction != null) {
							List<CommandActionItem> cmditems = null;
							try {
								// Sync GetItems runs even for async commands, and the argument
								// form takes precedence here as well.
								if (commandAction is ICommandActionWithArgument commandWithArgument) {
									cmditems = commandWithArgument.GetItems(argument);
								}
								else if (commandAction is ICommandAction commandWithoutArgument) {
									cmditems = commandWithoutArgument.GetItems();
								}
							}
							catch (Exception ex) {
								_log.Error(ex, "While .GetItems of CommandVerb={CommandVerb}", item.CommandVerb);
								item.Visibility = Visibility.Collapsed;
								// continue skips sub-item setup for an item whose GetItems threw,
								// leaving it collapsed.
								continue;
							}
							if (cmditems != null) {
								// For async commands, the non-null sync list only decides that a
								// submenu exists. A disabled loading entry is shown until
								// ActivateLoadSubItems supplies the real entries.
								if (commandAction is ICommandActionGetItemsAsync || commandAction is ICommandActionWithArgumentGetItemsAsync) {
									var contextMenuItemVisual = new ContextMenuItemVisual {
										Header = cyroRel.Resources.Localization.LoadingMessage,
										IsEnabled = false,
										Visibility = Visibility.Visible
									};
									item.Items = new ObservableCollection<ContextMenuItemVisual>() { contextMenuItemVisual };
									item.ActivateLoadSubItems(argument);
								} else {
									item.Items = new ObservableCollection<ContextMenuItemVisual>();
									MeI.createSubMenuItems(argument, item, cmditems);
								}
							}
							else
								item.Items = null;
						}
					}
				}
			}
		}
	}
}
