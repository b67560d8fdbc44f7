/*
 * Receives typed IPC messages on the local sync callback channel and turns each into local work. A
 * message is dropped if it arrives on another channel or while the worker is offline; otherwise
 * its Data is decoded in place. Some commands finish inside the switch: marking a file synced,
 * restarting the offline folder sync, opening an offline mail link, forwarding to the client
 * session, and opening workflow portal windows. The rest resolve item URIs and run a named
 * command-action plugin through ExecuteCommandAction, which builds a UI state with
 * InitializeUIState on the WPF dispatcher. Static subscription tokens make each hierarchy event
 * handler one-shot: a new subscription first releases the old one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.IPC;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms;
using cyroRel.Forms.Controls.Archive;
using cyroRel.Forms.Controls.DocHistory;
using cyroRel.Forms.Controls.WorkflowList;
using cyroRel.Forms.Helpers;
using cyroRel.Forms.IPC;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using cyroRel.Shell.Common.Metadata;
using cyroRel.Shell.Common.Sync;
using cyroRel.Utils;
using cyroRel.Web.Secure;
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Serilog;
using XDMessaging;
using XDMessaging.Entities.Listeners;
using XDMessaging.Messages;
using Task = System.Threading.Tasks.Task;

namespace cyroRel.Sync;

/// <summary>
/// One instance is built per ServerSyncHandler. It owns the IPC listener it registers. The event
/// tokens and the window map are static, so every instance shares them.
/// </summary>
internal class IPCHandler
{
	internal static ILogger Log { get; } = Serilog.Log.ForContext<IPCHandler>();

	/// <summary>
	/// Decodes the payloads of CommandAction, Edit and Properties, which skip ProcessCommonData.
	/// </summary>
	private static IIPCMessageHelper cyroRelIPCMessageHelper { get; } = new IPCMessageHelper(Log);

	/// <summary>
	/// At most one archive subscription is pending at a time. Each archive start releases this
	/// token before subscribing again, and the created-event handlers set it back to null.
	/// </summary>
	private static SubscriptionToken HierarchyItemCreatedEventToken;
	private static SubscriptionToken HierarchyItemChangedEventToken;
	/// <summary>
	/// Weak references let a closed window be collected while its key stays in the map. BrowseWF
	/// uses the single key "WFPortalWindow", so it keeps reusing one portal window.
	/// </summary>
	public static ConcurrentDictionary<string, WeakReference<Window>> AllOpenWindows = new ConcurrentDictionary<string, WeakReference<Window>>();

	private static IEventAggregator EventAggregator => EventAggregatorService.Instance.EventAggregator;

	private Worker Worker => WorkerInstance;

	private static Worker WorkerInstance => Worker.Instance;

	protected API.IPC.Helper IPCHelper;
	private const int _TimeInMSUntilOutlookHasToReply = 2000;
	private readonly ServerSyncHandler _serverSyncHandler;

	/// <summary>
	/// The channel is registered before the handler is attached. From then on, messages from other
	/// channels reach the handler too, and listener_MessageReceived filters them out.
	/// </summary>
	public IPCHandler(ServerSyncHandler serverSyncHandler)
	{
		_serverSyncHandler = serverSyncHandler;
		IPCHelper = new API.IPC.Helper();

		//// IPC CALLBACK
		// Setup a local SyncCallbackChannel for comms
		IPCHelper.Listener.RegisterChannel(ChannelNames.LocalSyncCallbackChannel);
		IPCHelper.Listener.MessageReceived += listener_MessageReceived;
	}

	/// <summary>
	/// Unregisters the callback channel that the constructor registered.
	/// </summary>
	public void Dispose()
	{
		IPCHelper.Listener.UnRegisterChannel(ChannelNames.LocalSyncCallbackChannel);
	}

	/// <summary>
	/// This handler is async void, so nothing awaits it. The outer try logs every exception,
	/// including a failed cast, a bad index in Data and errors from awaited actions, so none of
	/// them escapes to the listener.
	/// </summary>
	private async void listener_MessageReceived(object sender, XDMessageEventArgs e)
	{
		Log.Information("listener_MessageReceived called");
		Log.Debug("e.DataGram={DataGram}", e.DataGram);
		try
		{
			if (e.DataGram.Channel != ChannelNames.LocalSyncCallbackChannel)
			{
				Log.Debug("listener_MessageReceived ignoring message: Wrong channel {Channel}!", e.DataGram.Channel);
				return;
			}

			// A datagram that isn't a TypedDataGram<IPCMessage> throws here, and the outer catch
			// logs it.
			var msg = (TypedDataGram<IPCMessage>)e.DataGram;
			var message = msg.Message;

			// While offline only Undefined and OpenOfflineMail get through, because opening an offline
			// mail needs only the local mirror. Every other command shows the offline notice and
			// is dropped.
			if (Worker.IsOffline && message.Command != IPCMessageCommands.Undefined && message.Command != IPCMessageCommands.OpenOfflineMail)
			{
				CommonService.MessageBoxHelper.ShowFailureUI(Localization.Sync_NotAvailableWhenOffline);
				return;
			}

			// CommandAction, Edit and Properties skip ProcessCommonData, because their
			// helpers decode the payload themselves. For every other command, ProcessCommonData
			// returning false ends handling with no further action.
			if (message?.Command.HasAny(IPCMessageCommands.CommandAction, IPCMessageCommands.Edit, IPCMessageCommands.Properties) != true && !ProcessCommonData(message.Data))
			{
				return;
			}

			var success = 0;
			// A case that returns ends handling. A case that breaks goes on to the item-URI
			// handling after the switch, which uses ItemUri and ItemUris.
			switch (message.Command)
			{
				case IPCMessageCommands.MarkSynced:
					// The first Data entry is passed together with metadata built from the
					// message's ItemUri.
					Syncer.MarkFileSynced(message.Data[0], new DocumentMetadata(message.ItemUri));
					return;
				case IPCMessageCommands.RefreshOffline:
					// Cancels a running offline sync and then polls the flag every 500 ms on this
					// thread. A fresh SyncOfflineFolders starts only after the old run reports
					// that it has stopped.
					if (_serverSyncHandler.syncOfflineRunning)
					{
						// cancel out of sync offline folders
						_serverSyncHandler.cancelToken.Cancel();

						while (_serverSyncHandler.syncOfflineRunning)
						{
							Thread.Sleep(500);
						}
					}
					await _serverSyncHandler.SyncOfflineFolders();
					return;
				case IPCMessageCommands.OpenOfflineMail:
					var mailId = message.Data[0];
					// The mirror root may contain environment variables, so it is expanded before
					// the path is built.
					var localMirrorRoot = Environment.ExpandEnvironmentVariables(Worker.LocalMirrorRoot);
					var mailIdsFolder = Path.GetFullPath(Path.Combine(localMirrorRoot, "MailIDs"));
					// GetFullPath resolves ".." segments, so the check below sees the real target.
					// For example, a mailId of a\..\..\b gives ~a\..\..\b.lnk, which resolves to
					// <root>\b.lnk, outside MailIDs, and is refused.
					var offlineMailPath = Path.GetFullPath(Path.Combine(mailIdsFolder, $"~{mailId}.lnk"));
					Log.Debug("OpenOfflineMail with localLink={LocalLink}", offlineMailPath);
					if (!IsPathInsideFolder(offlineMailPath, mailIdsFolder))
					{
						Log.Warning("OpenOfflineMail link is outside of the MailIDs folder, localLink={LocalLink}", offlineMailPath);
						CommonService.MessageBoxHelper.ShowFailureUI(Localization.Failure_OfflineMailNotFound);
						return;
					}
					if (!File.Exists(offlineMailPath))
					{
						CommonService.MessageBoxHelper.ShowFailureUI(Localization.Failure_OfflineMailNotFound);
						return;
					}

					try
					{
						ProcessHelper.Start(offlineMailPath, true);
						return;
					}
					catch (Exception e2)
					{
						Log.Error(e2, "Failed to start a new process for the offline mail with localLink={LocalLink}", offlineMailPath);
						return;
					}
				case IPCMessageCommands.CheckFilesAreOffline:
					// With null Data the command breaks straight to the post-switch handling.
					if (message.Data == null)
					{
						break;
					}

					// Sends the Data to the "client" session with a short-lived helper that the
					// using block disposes. The break then lets the post-switch code also act on
					// any ItemUri.
					using (var h = new API.IPC.Helper())
					{
						h.SendCommandSessionLocal(IPCMessageCommands.CheckFilesAreOffline, null, "client", message.Data);
					}
					break;
				case IPCMessageCommands.Search:
					// A search link is run by the client window (IPCListener), which reads the
					// key/value pairs of Data.
					using (var h = new API.IPC.Helper())
					{
						h.SendCommandSessionLocal(IPCMessageCommands.Search, null, "client", message.Data);
					}
					return;
				case IPCMessageCommands.Preview:
				case IPCMessageCommands.BrowseItem:
					// Data is read as alternating key/value pairs. For example, ["a","1","b","2"]
					// becomes (a,1),(b,2). With an odd count, Data[i + 1] throws, and the outer
					// catch logs it.
					if (message.Data == null)
					{
						break;
					}
					Log.Debug("msg.Data={Data}", message.Data);
					var searchQueryParams = new List<KeyValuePair<string, string>>();
					for (var i = 0; i < message.Data.Length; i = i + 2)
					{
						searchQueryParams.Add(new KeyValuePair<string, string>(message.Data[i], message.Data[i + 1]));
					}
					// Converts the pairs into a provider search query and then runs it as a
					// free-text search. Each failure path breaks rather than returns, so the
					// post-switch code still runs with whatever ItemUri and ItemUris the message
					// already carried.
					var searchQueryResult = await HierarchyProviderService.Instance.HierarchyProvider.Search_ConvertUri(searchQueryParams);
					if (searchQueryResult.IsFailure || searchQueryResult.Result == null)
					{
						Log.Error(searchQueryResult.Exception, "Failed to convert the data={Data} input to a searchQuery.", searchQueryParams);
						CommonService.MessageBoxHelper.ShowFailureUI(Localization.Failure_OpenDocumentSync);
						break;
					}
					var searchResult = await HierarchyProviderService.Instance.HierarchyProvider.Search_FreeTextAsync(searchQueryResult.Result);
					if (searchResult.IsFailure)
					{
						Log.Error("Failure while searching with SearchQuery={SearchQueryResult}", searchQueryResult.Result);
						CommonService.MessageBoxHelper.ShowFailureUI(Localization.Failure_OpenDocumentSync);
						break;
					}
					// Exactly one hit is required. Zero hits and several hits both count as not
					// found.
					if (searchResult.Result == null || searchResult.Result.Items == null || searchResult.Result.Items.Count != 1)
					{
						Log.Error("Nothing was found returned for SearchQuery={SearchQueryResult}", searchQueryResult.Result);
						CommonService.MessageBoxHelper.ShowFailureUI(Localization.Failure_OpenDocumentSync);
						break;
					}
					var foundItemUri = searchResult.Result.Items.First().ItemUri;
					Log.Debug("foundItemUri={FoundItemUri}", foundItemUri);
					// Overwriting ItemUri makes the post-switch code preview or browse the item
					// that was found.
					message.ItemUri = foundItemUri;
					break;
				case IPCMessageCommands.BrowseWF:
					if (!Worker.MainSettingsProvider.IsVisible(SettingsName.WFActivate))
					{
						CommonService.MessageBoxHelper.ShowWarningUI(Localization.WF_NotAllowedToOpenUrl);
						Log.Warning("User is not allowed to call something from the WF Features, allow it in the Admin Window!");
						return;
					}

					success = 0;
					var skipped = 0;
					// Each URL's host must equal the configured portal host, ignoring case. A
					// malformed portal setting or URL makes new Uri throw, which ends the loop
					// through the outer catch.
					var uriPortal = new Uri(Worker.MainSettingsProvider[SettingsName.WFPortal]);
					foreach (var url in message.Data)
					{
						var uri = new Uri(url);
						if (!string.Equals(uri.Host, uriPortal.Host, StringComparison.InvariantCultureIgnoreCase))
						{
							CommonService.MessageBoxHelper.ShowWarningUI(Localization.WF_NotAllowedToOpenUrl);
							Log.Warning("The passed URL Host must match the configured WFPortal Host! uri.Host={UriHost}, uriPortal.Host={UriPortalHost}", uri.Host, uriPortal.Host);
							skipped++;
							continue;
						}
						// When the default browser setting is on, each URL goes to the default
						// browser and no window is created.
						if (Worker.MainSettingsProvider.Convert<bool>(SettingsName.WFOpenInDefaultBrowser, false))
						{
							try
							{
								ProcessHelper.StartURL(url);
								success++;
							}
							catch (Exception e2)
							{
								Log.Error(e2, "Failed to start a process for url={Uri}", url);
							}
							continue;
						}
						// Windows must be created on the UI thread. AddOrUpdate creates and shows
						// a portal window when the key is absent. It reuses the existing window,
						// navigating, restoring and activating it, only while the target is alive
						// and visible. Otherwise a fresh window replaces the entry.
						await Application.Current.Dispatcher.InvokeAsync(() =>
						{
							AllOpenWindows.AddOrUpdate(
								"WFPortalWindow",
								key =>
								{
									var wfportalwindow = new WFPortalWindow(url) as Window;
									cyroRel.Forms.Helper.SetWindowCloseHandler(wfportalwindow);
									wfportalwindow.Show();
									return new WeakReference<Window>(wfportalwindow);
								},
								(key, existingRef) =>
								{
									if (existingRef.TryGetTarget(out var existingWindow) && existingWindow.IsVisible)
									{
										if (existingWindow is WFPortalWindow existingPortalWindow)
										{
											existingPortalWindow.Navigate(url);
										}
										existingWindow.WindowState = WindowState.Normal;
										existingWindow.Activate();
										return existingRef;
									}
									var wfportalwindow = new WFPortalWindow(url) as Window;
									cyroRel.Forms.Helper.SetWindowCloseHandler(wfportalwindow);
									wfportalwindow.Show();
									return new WeakReference<Window>(wfportalwindow);
								});
							success++;
						});
					}
					// If any URL was refused, handling ends here and the post-switch item handling
					// is skipped.
					if (skipped > 0)
					{
						return;
					}
					break;
				case IPCMessageCommands.Archive:
					await StartArchiveFromIpcArchive(message);
					return;
				case IPCMessageCommands.CommandAction:
					{
						// A null result means the payload could not be decoded, and nothing runs.
						// The result of the environment switch is discarded, so the action runs
						// even if the switch fails.
						var cmdActionResult = cyroRelIPCMessageHelper.BuildForCommandAction(message);
						if (cmdActionResult != null)
						{
							Log.Debug("msg={Msg} decoded={Decoded}", message, cmdActionResult);
							if (cmdActionResult.Environmentname != null)
							{
								_ = Worker.SetNewEnvironment(cmdActionResult.Environmentname);
							}
							await ExecuteCommandAction(cmdActionResult.ActionName, cmdActionResult.ItemUris, cmdActionResult.Option, cmdActionResult.Param);
						}
						break;
					}
				case IPCMessageCommands.Properties:
				case IPCMessageCommands.Edit:
					{
						// Edit and Properties use the first decoded item URI. An empty list makes
						// First throw, and the outer catch logs it.
						var cmdActionResult = cyroRelIPCMessageHelper.BuildForEditProperties(message);
						if (cmdActionResult != null)
						{
							Log.Debug("msg={Msg} decoded={Decoded}", message, cmdActionResult);
							if (cmdActionResult.Environmentname != null)
							{
								_ = Worker.SetNewEnvironment(cmdActionResult.Environmentname);
							}
							var lazyItem = new ItemURI(cmdActionResult.ItemUris.First());
							if (message.Command == IPCMessageCommands.Properties)
							{
								// A one-shot subscription: the first HierarchyItemChangedEvent
								// refreshes the shell for that item and then unsubscribes.
								// Releasing any earlier token first keeps only one such handler
								// alive.
								if (HierarchyItemChangedEventToken != null)
								{
									EventAggregatorService.Instance.EventAggregator.GetEvent<HierarchyItemChangedEvent>().Unsubscribe(HierarchyItemChangedEventToken);
								}
								HierarchyItemChangedEventToken =
										EventAggregatorService.Instance.EventAggregator.GetEvent<HierarchyItemChangedEvent>().Subscribe(async changedItemUri =>
										{
											Log.Debug("HierarchyItemChangedEvent, changedItemUri={ChangedItemUri}", changedItemUri);
											Worker.RefreshShellByItemUri(changedItemUri);
											if (HierarchyItemChangedEventToken != null)
											{
												EventAggregatorService.Instance.EventAggregator.GetEvent<HierarchyItemChangedEvent>().Unsubscribe(HierarchyItemChangedEventToken);
												HierarchyItemChangedEventToken = null;
											}
										});
								// An item URI with an eid is treated as a document, and one
								// without as a folder. This picks which attributes dialog opens.
								if (lazyItem.HasEid)
								{
									await ExecuteCommandAction("DocumentEditAttributesCommandAction", lazyItem);
								}
								else
								{
									await ExecuteCommandAction("FolderEditAttributesCommandAction", lazyItem);
								}
							}
							else if (message.Command == IPCMessageCommands.Edit)
							{
								await ExecuteCommandAction("DocumentOpenCommandAction", lazyItem);
							}
						}
						// Both commands return here, so the post-switch code never runs for them.
						return;
					}
				default:
					break;
			}
			// Reached only by commands that broke out of the switch. Nothing happens unless the
			// message has an ItemUri or at least one ItemUris entry.
			if (message.ItemUris?.Any() == true || message.ItemUri != null)
			{
				Log.Debug("listener_MessageReceived(itemURIs={Uri}", string.Join(", ", message.ItemUris ?? Array.Empty<string>()));
				if (message.Command == IPCMessageCommands.BrowseItem)
				{
					// Merges the non-null ItemUris with ItemUri without duplicates. For example,
					// ItemUris ["a",null] and ItemUri "b" give ["a","b"].
					var itemUris = (message.ItemUris ?? Array.Empty<string>()).Where(d => d != null).ToList();
					if (!string.IsNullOrEmpty(message.ItemUri) && !itemUris.Contains(message.ItemUri))
					{
						itemUris.Add(message.ItemUri);
					}
					await ExecuteCommandAction("ItemBrowseCommandAction", itemUris, null, null);
				}
				else if (message.ItemUri != null)
				{
					Log.Debug("listener_MessageReceived(itemURI={Uri}", message.ItemUri);
					// The shared provider service is pointed at the worker's current provider
					// before the action runs.
					HierarchyProviderService.Instance.HierarchyProvider = Worker.HierarchyProvider;
					var item = new ItemURI(message.ItemUri);
					// Only these four commands map to an action. Any other command with an ItemUri
					// does nothing.
					switch (message.Command)
					{
						case IPCMessageCommands.Preview:
							await ExecuteCommandAction("DocumentPreviewCommandAction", item);
							break;
						case IPCMessageCommands.FollowUp:
							await ExecuteCommandAction("DocumentFollowUpCommandAction", item);
							break;
						case IPCMessageCommands.EmailLink:
							await ExecuteCommandAction("ItemSendAsEmailLinkCommandAction", item);
							break;
						case IPCMessageCommands.DocHistory:
							await ExecuteCommandAction("DocumentHistoryCommandAction", item);
							break;
					}
				}
			}
		}
		catch (Exception ex)
		{
			Log.Error(ex, "listener_MessageReceived ignoring message!");
		}
	}

	/// <summary>
	/// Checks whether a full path lies strictly under a folder, ignoring case. The separator is
	/// appended so that a sibling with the same prefix doesn't match: with folder C:\M\MailIDs, the
	/// path C:\M\MailIDs2\x.lnk fails the check. A path equal to the folder itself also returns
	/// false.
	/// </summary>
	private static bool IsPathInsideFolder(string fullPath, string fullFolder)
	{
		var folder = fullFolder.EndsWith(Path.DirectorySeparatorChar) || fullFolder.EndsWith(Path.AltDirectorySeparatorChar)
			? fullFolder
			: fullFolder + Path.DirectorySeparatorChar;
		return fullPath.StartsWith(folder, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Does the same one-shot change subscription and document-or-folder choice as the Properties
	/// branch in the message handler.
	/// </summary>
	private async Task ExecutePropertiesCommand(ItemURI itemURI)
	{
		if (HierarchyItemChangedEventToken != null)
		{
			EventAggregatorService.Instance.EventAggregator.GetEvent<HierarchyItemChangedEvent>().Unsubscribe(HierarchyItemChangedEventToken);
		}
		HierarchyItemChangedEventToken = EventAggregatorService.Instance.EventAggregator.GetEvent<HierarchyItemChangedEvent>().Subscribe(async changedItemUri =>
		{
			Log.Debug("HierarchyItemChangedEvent, changedItemUri={Uri}", changedItemUri);
			Worker.RefreshShellByItemUri(changedItemUri);
			if (HierarchyItemChangedEventToken != null)
			{
				EventAggregatorService.Instance.EventAggregator.GetEvent<HierarchyItemChangedEvent>().Unsubscribe(HierarchyItemChangedEventToken);
				HierarchyItemChangedEventToken = null;
			}
		});
		if (itemURI.HasEid)
		{
			await ExecuteCommandAction("DocumentEditAttributesCommandAction", itemURI);
		}
		else
		{
			await ExecuteCommandAction("FolderEditAttributesCommandAction", itemURI);
		}
	}

	/// <summary>
	/// Makes three marker-then-value passes over Data. An element whose lowercase text contains the
	/// marker flags the element after it as the value. Null entries are read as empty strings. Null
	/// Data returns true without any work. A false result means a failure message was already shown
	/// and the caller must stop.
	/// </summary>
	private bool ProcessCommonData(string[] data0)
	{
		if (data0 == null)
		{
			return true;
		}

		var data = data0;
		var indexEnvironmentname = -1;
		var listIndexesToRemove = new List<int>();
		var iNextEnvironmentname = false;
		for (var i = 0; i < data.Count(); i++)
		{
			var s = data[i] ?? string.Empty;
			if (s.ToLowerInvariant().Contains("environmentname"))
			{
				iNextEnvironmentname = true;
				indexEnvironmentname = i;
				continue;
			}

			if (!iNextEnvironmentname)
			{
				continue;
			}

			iNextEnvironmentname = false;
			// A rejected environment name is skipped without aborting, and the later passes still
			// run.
			if (!Worker.SetNewEnvironment(s.ToString()))
			{
				continue;
			}

			listIndexesToRemove.Add(indexEnvironmentname);
			listIndexesToRemove.Add(i);
		}

		var SPFound = false;
		var iNextSp = false;
		for (var i = 0; i < data.Count(); i++)
		{
			var s = data[i] ?? string.Empty;
			if (s.ToLowerInvariant().Contains("sp"))
			{
				iNextSp = true;
				continue;
			}

			if (!iNextSp)
			{
				continue;
			}

			try
			{
				iNextSp = false;
				// The decrypted SecureParams are only checked for being parseable. The parsed
				// object is discarded, and only SPFound is carried into URI decryption.
				_ = JsonConvert.DeserializeObject<SecureParams>(Crypto.Decrypt(s));
				SPFound = true;
			}
			catch (Exception e)
			{
				Log.Error(e, "While decrypting or parsing SecureParams");
				CommonService.MessageBoxHelper.ShowFailureUI("Cannot decrypt or parse SecureParams! Aborting");
				return false;
			}
		}

		var iNextUris = false;
		for (var i = 0; i < data.Count(); i++)
		{
			var s = data[i] ?? string.Empty;
			// The check on "uri" also matches "uris" and any other element that contains "uri", so
			// such an element is read as a marker.
			if (s.ToLowerInvariant().Contains("uri") || s.ToLowerInvariant().Contains("uris"))
			{
				iNextUris = true;
				continue;
			}

			if (!iNextUris)
			{
				continue;
			}

			iNextUris = false;
			try
			{
				var newUri = Worker.HierarchyProvider.DecryptItemUri(s, SPFound);
				// data aliases the caller's array, so the decrypted URI replaces the encrypted one
				// inside message.Data. The handler sees the decrypted value afterwards. For
				// example, ["uri", enc] becomes ["uri", dec].
				data[i] = newUri;
			}
			catch
			{
				CommonService.MessageBoxHelper.ShowFailureUI($"Cannot decrypt or parse ItemURI{Environment.NewLine}  {s}{Environment.NewLine}{Environment.NewLine}Aborting!");
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Subscribes the created-event handler before starting the archive action, so the item that
	/// the action creates is downloaded and reported back through SyncIPC. The whole Data array
	/// goes to the action as its command parameter; the joined string is only logged.
	/// </summary>
	private async Task StartArchiveFromIpcArchive(IPCMessage msg)
	{
		try
		{
			var data = msg.Data.ToStringJoin();
			if (HierarchyItemCreatedEventToken != null)
			{
				Log.Debug("Releasing orphan HierarchyItemCreatedEventToken");
				EventAggregator.GetEvent<HierarchyItemCreatedEvent>().Unsubscribe(HierarchyItemCreatedEventToken);
			}

			HierarchyItemCreatedEventToken = EventAggregator.GetEvent<HierarchyItemCreatedEvent>().Subscribe(ArchiveHierarchyItemCreatedEventFromIpcArchive);
			Log.Debug("Starting AssignmentWindow with payload: {Payload}", data);
			await ExecuteCommandAction("ArchiveCommandAction", msg.Data);
		}
		catch (Exception e)
		{
			Log.Error(e, "Error while starting Archive");
		}
	}

	/// <summary>
	/// Returns the value that the created-event handler stored in createdMirrorPath by the time
	/// DoShow returns. If the event has not fired by then, the result is null. Errors are logged
	/// and also give null.
	/// </summary>
	public static string StartArchiveFromSync(string file)
	{
		string createdMirrorPath = null;
		try
		{
			if (HierarchyItemCreatedEventToken != null)
			{
				Log.Debug("Releasing orphan HierarchyItemCreatedEventToken");
				EventAggregator.GetEvent<HierarchyItemCreatedEvent>().Unsubscribe(HierarchyItemCreatedEventToken);
			}

			HierarchyItemCreatedEventToken = EventAggregator.GetEvent<HierarchyItemCreatedEvent>().Subscribe(newItemUri =>
			{
				createdMirrorPath = HierarchyItemCreatedEventFromSync(file, newItemUri);
			});
			Log.Debug("Starting AssignmentWindow with payload: {Payload}", file);
			_ = AssignmentWindow.DoShow(new object[] { file }, true, true);
		}
		catch (Exception e)
		{
			Log.Error(e, "Error while starting Archive file={File}", file);
		}

		return createdMirrorPath;
	}

	/// <summary>
	/// Runs the download on the thread pool without awaiting it, so the event publisher isn't held
	/// up.
	/// </summary>
	private static void ArchiveHierarchyItemCreatedEventFromIpcArchive(ItemURI newItemUri)
	{
		_ = Task.Run(async () =>
		{
			await ArchiveHierarchyItemCreatedEventFromIpcArchiveAsync(newItemUri);
		});
	}

	/// <summary>
	/// Resolves the new item's path in the local mirror, downloads it there, waits one second and
	/// sends the path as a sync command. When no path is found, it sends the string "nothing"
	/// instead. Afterwards it releases the created-event token.
	/// </summary>
	private static async Task ArchiveHierarchyItemCreatedEventFromIpcArchiveAsync(ItemURI newItemUri)
	{
		Log.Debug("HierarchyItemCreatedEvent, ItemUri {Uri}", newItemUri);
		var mirrorfileResult = await WorkerInstance.HierarchyProvider.ShellExtension_GetPathOnDiskFromItemUriAsync(WorkerInstance.LocalMirrorRoot, newItemUri);
		if (mirrorfileResult.IsSuccess && !string.IsNullOrEmpty(mirrorfileResult.Result))
		{
			var mirrorfilepath = mirrorfileResult.Result;
			Log.Debug("HierarchyItemCreatedEvent, MirrorFilePath={Path}", mirrorfilepath);
			// The assignment inside the log argument performs the download. The sync command below
			// then receives the path that DownloadItem returned, not the resolved one.
			Log.Debug("HierarchyItemCreatedEvent, Downloaded to {Path}", mirrorfilepath = new DocumentMetadata(newItemUri).DownloadItem(mirrorfilepath));
			await Task.Delay(1000);
			WorkerInstance.SyncIPC.SendSyncCommand(new[] { mirrorfilepath });
		}
		else
		{
			Log.Error(mirrorfileResult.Exception, "Failed to get path on disk from ItemUri");
			WorkerInstance.SyncIPC.SendSyncCommand(new[] { "nothing" });
		}

		if (HierarchyItemCreatedEventToken != null)
		{
			Log.Debug("HierarchyItemCreatedEvent, releasing HierarchyItemCreatedEventToken");
			EventAggregator.GetEvent<HierarchyItemCreatedEvent>().Unsubscribe(HierarchyItemCreatedEventToken);
			HierarchyItemCreatedEventToken = null;
		}
	}

	/// <summary>
	/// Blocks the publishing thread on .Result so that the subscribe lambda in StartArchiveFromSync
	/// can store the path synchronously. A fault in the async work comes out of .Result as an
	/// AggregateException.
	/// </summary>
	private static string HierarchyItemCreatedEventFromSync(string file, ItemURI newItemUri)
	{
		return Task.Run(async () =>
		{
			return await HierarchyItemCreatedEventFromSyncAsync(file, newItemUri);
		}).Result;
	}

	/// <summary>
	/// The finally block releases the created-event token whether the download succeeds, fails or
	/// throws.
	/// </summary>
	private static async Task<string> HierarchyItemCreatedEventFromSyncAsync(string file, ItemURI newItemUri)
	{
		try
		{
			Log.Debug("HierarchyItemCreatedEvent, ItemUri={ItemUri}", newItemUri);
			var getBreadCrumsResult = await WorkerInstance.HierarchyProvider.ShellExtension_GetPathOnDiskFromItemUriAsync(WorkerInstance.LocalMirrorRoot, newItemUri);
			if (getBreadCrumsResult.IsSuccess && !string.IsNullOrEmpty(getBreadCrumsResult.Result))
			{
				Log.Debug("HierarchyItemCreatedEvent, Breadcrumb={Breadcrumb}", getBreadCrumsResult.Result);

				var createdMirrorPath = getBreadCrumsResult.Result;
				Log.Debug("Downloading {CreatedMirrorPath}", createdMirrorPath);
				createdMirrorPath = new DocumentMetadata(newItemUri).DownloadItem(createdMirrorPath);
				return createdMirrorPath;
			}
			Log.Error(getBreadCrumsResult.Exception, "file={File}", file);
			return null;
		}
		finally
		{
			if (HierarchyItemCreatedEventToken != null)
			{
				Log.Debug("HierarchyItemCreatedEvent, releasing HierarchyItemCreatedEventToken");
				EventAggregator.GetEvent<HierarchyItemCreatedEvent>().Unsubscribe(HierarchyItemCreatedEventToken);
				HierarchyItemCreatedEventToken = null;
			}
		}
	}

	/// <summary>
	/// Queues a topmost document history window on the dispatcher helper and returns without
	/// waiting for it. Errors while building the window are only logged.
	/// </summary>
	public static void StartDocHistory(HierarchyDocument doc)
	{
		EnsureDispatcherInitialized();

		cyroRel.Forms.Helper.CurrentDispatcher.InvokeAsync(() =>
		{
			try
			{
				Window w = new DocumentHistoryWindow(doc);
				w.Topmost = true;
				w.Show();
			}
			catch (Exception exception)
			{
				Log.Error(exception, "Error while starting DocHistory");
			}
		});
	}

	/// <summary>
	/// Throws when the application has no dispatcher. Otherwise it hands that dispatcher to the
	/// shared WPF helper, which ExecuteCommandAction and StartDocHistory rely on.
	/// </summary>
	internal static void EnsureDispatcherInitialized()
	{
		var d = Application.Current.Dispatcher
		        ?? throw new InvalidOperationException("Application has no dispatcher set.");

		cyroRel.Common.WPF.Helper.InitializeDispatcherHelper(d);
	}
	internal static Task ExecuteCommandAction(string commandActionName, ItemURI itemURI)
	{
		return ExecuteCommandAction(commandActionName, new List<string> { itemURI }, null, null);
	}
	/// <summary>
	/// data[0] is ignored. data[1] becomes the option and data[2] the parameter. For example,
	/// ["x","opt","p"] gives option "opt" and parameter "p", and shorter arrays leave them null.
	/// </summary>
	internal static Task ExecuteCommandAction(string commandActionName, List<string> itemUris, string[] data)
	{
		return ExecuteCommandAction(commandActionName, itemUris, data != null && data.Length >= 2 ? data[1] : null, data != null && data.Length >= 3 ? data[2] : null);
	}
	/// <summary>
	/// Runs with an empty item list, so InitializeUIState resolves no folders or documents.
	/// </summary>
	internal static Task ExecuteCommandAction(string commandActionName, object commandParam)
	{
		return ExecuteCommandAction(commandActionName, new List<string>(), null, commandParam);
	}
	/// <summary>
	/// Looks up the plugin by name on the UI dispatcher, builds its UI state from the item URIs,
	/// and sets the option and parameter before executing. Commands that take an argument receive
	/// CommandParam. An unknown name or any failure is only logged.
	/// </summary>
	public static async Task ExecuteCommandAction(string commandActionName, List<string> itemUris, string commandOption, object commandParam)
	{
		Log.Debug("commandActionName={CommandActionName}, itemUris={ItemUris}, commandOption={CommandOption}, commandParam={CommandParam}", commandActionName, itemUris, commandOption, commandParam);
		EnsureDispatcherInitialized();
		await Application.Current.Dispatcher.InvokeAsync(async () =>
		{
			try
			{
				var hp = WorkerInstance.HierarchyProvider;
				var cmd = MainViewModel.GetPluginByName(commandActionName);
				if (cmd == null)
				{
					Log.Error("Unable to find Plugin by name commandActionName={CommandActionName}", commandActionName);
					return;
				}
				var stateContext = await InitializeUIState(hp, itemUris);
				cmd.Initialize(hp, stateContext, EventAggregatorService.Instance.EventAggregator);
				cmd.CommandOption = commandOption;
				cmd.CommandParam = commandParam;
				if (cmd is ICommandActionWithArgument withArgument)
				{
					withArgument.Execute(cmd.CommandParam);
				}
				else
				{
					cmd.Execute();
				}
			}
			catch (Exception e)
			{
				Log.Error(e, "Error while executing CommandAction {CommandAction}", commandActionName);
			}
		});
	}

	/// <summary>
	/// Splits the URIs into documents, which contain "eid", and folders. Folders are resolved first
	/// and set the selected element, site type and format. Documents fill only what is still unset,
	/// using their most common ShortItemUrl as the folder. A site type that stays NotSet throws.
	/// </summary>
	public static async Task<UIStateServiceBasic> InitializeUIState(IHierarchyProvider hp, List<string> itemUris)
	{
		var stateContext = new UIStateServiceBasic(MainViewModel.pluginManager);

		var allDocItemUris = itemUris.Where(i => i.Contains("eid"));
		var allFolderItemUris = itemUris.Where(i => !i.Contains("eid"));
		if (allFolderItemUris.Count() > 0)
		{
			// Fetches all folder elements concurrently. WhenAll returns results in input order, so
			// the first successful element becomes the selected one.
			var allHierarchyElementsResult = await Task.WhenAll(allFolderItemUris.Select(i => hp.Element_GetAsync(i)));
			var allHierarchyElements = new List<HierarchyElement>();
			var fistHierarchyElement = true;
			foreach (var hierarchyElementResult in allHierarchyElementsResult)
			{
				if (hierarchyElementResult.IsSuccess && hierarchyElementResult.Result != null)
				{
					allHierarchyElements.Add(hierarchyElementResult.Result);
					if (fistHierarchyElement)
					{
						fistHierarchyElement = false;
						stateContext.SelectedHierarchyElement = hierarchyElementResult.Result;
						stateContext.SelectedHierarchyElementStringItemUri = hierarchyElementResult.Result.ItemUri;
						stateContext.SelectedHierarchyElementItemURI = new ItemURI(hierarchyElementResult.Result.ItemUri);
					}
					continue;
				}
				Log.Error(hierarchyElementResult.Exception, "Failed to get the HierarchyElement");
			}
			stateContext.SelectedHierarchyElements = allHierarchyElements.Select(he => new LazyHierarchyElement(hp, he.ItemUri, he)).ToArray();
			// Picks the most frequent HierarchyID. For example, [3,5,3] gives 3. GroupBy keeps
			// first-seen order and OrderByDescending is stable, so with a tie such as [5,3] the ID
			// seen first, 5, wins.
			var hierarchyID = allFolderItemUris.Select(i => new ItemURI(i)).Select(i => i.HierarchyID).GroupBy(i => i).OrderByDescending(i => i.Count()).Select(i => i.Key).FirstOrDefault();
			stateContext.SelectedHierarchySiteType = hp.GetSiteItemsSync().ByHierarchyId(hierarchyID)?.SiteType ?? HierarchySiteType.NotSet;
			// No matching site leaves NotSet, which counts as not found and aborts.
			if (stateContext.SelectedHierarchySiteType == HierarchySiteType.NotSet)
			{
				throw new Exception("Did not found any hierarchySiteType for " + string.Join(", ", allFolderItemUris));
			}
			// The format comes from the first fetched element. If no element was fetched, First
			// throws and the action is not run.
			var formatId = allHierarchyElements.First().FormatId;
			var elementFormatResult = await hp.ElementFormat_GetByIdAsync(formatId);
			if (elementFormatResult.IsSuccess && elementFormatResult.Result != null)
			{
				stateContext.SelectedElementFormat = elementFormatResult.Result;
				stateContext.SelectedDocumentFormat = elementFormatResult.Result;
			}
			else
			{
				Log.Error(elementFormatResult.Exception, "Failed to get the ElementFormat for formatId={FormatId}", formatId);
			}
		}
		if (allDocItemUris.Count() > 0)
		{
			var allDocItemURIs = allDocItemUris.Select(i => new ItemURI(i));
			if (stateContext.SelectedHierarchySiteType == HierarchySiteType.NotSet)
			{
				var hierarchyID = allDocItemURIs.Select(i => i.HierarchyID).GroupBy(i => i).OrderByDescending(i => i.Count()).Select(i => i.Key).FirstOrDefault();
				stateContext.SelectedHierarchySiteType = hp.GetSiteItemsSync().ByHierarchyId(hierarchyID)?.SiteType ?? HierarchySiteType.NotSet;
				if (stateContext.SelectedHierarchySiteType == HierarchySiteType.NotSet)
				{
					throw new Exception("Did not found any hierarchySiteType for " + string.Join(", ", allDocItemURIs));
				}
			}
			stateContext.SelectedDocumentsItemUris = allDocItemUris.ToList();
			var allHierarchyDocumentsResult = await Task.WhenAll(allDocItemUris.Select(i => hp.Document_GetByItemUriAsync(i, false)));
			var allHierarchyDocuments = new List<HierarchyDocument>();
			foreach (var hierarchyDocumentResult in allHierarchyDocumentsResult)
			{
				if (hierarchyDocumentResult.IsSuccess && hierarchyDocumentResult.Result != null)
				{
					allHierarchyDocuments.Add(hierarchyDocumentResult.Result);
					continue;
				}
				Log.Error(hierarchyDocumentResult.Exception, "Failed to get the HierarchyDocument");
				// Collection stops at the first failed document, so documents after it are left
				// out even if they loaded.
				break;
			}
			stateContext.SelectedDocuments = allHierarchyDocuments;


			// The most common ShortItemUrl among the documents serves as their folder for the
			// format and element fallbacks below.
			var mostOccurFolderItemUri = allDocItemURIs.Select(i => i.ShortItemUrl).GroupBy(i => i).OrderByDescending(i => i.Count()).Select(i => i.Key).FirstOrDefault();
			if (stateContext.SelectedElementFormat == null || stateContext.SelectedDocumentFormat == null)
			{
				var elementFormatResult = await hp.ElementFormat_GetByItemUriAsync(new ItemURI(mostOccurFolderItemUri));
				if (elementFormatResult.IsSuccess && elementFormatResult.Result != null)
				{
					stateContext.SelectedElementFormat = elementFormatResult.Result;
					stateContext.SelectedDocumentFormat = elementFormatResult.Result;
				}
				else
				{
					Log.Error(elementFormatResult.Exception, "Failed to get the ElementFormat for itemUri={Uri}", mostOccurFolderItemUri);
				}
			}
			if (stateContext.SelectedHierarchyElement == null || stateContext.SelectedHierarchyElementStringItemUri == null || stateContext.SelectedHierarchyElementItemURI == null)
			{
				var hierarchyElementResult = await hp.Element_GetAsync(mostOccurFolderItemUri);
				if (hierarchyElementResult.IsSuccess && hierarchyElementResult.Result != null)
				{
					stateContext.SelectedHierarchyElement = hierarchyElementResult.Result;
					stateContext.SelectedHierarchyElementStringItemUri = hierarchyElementResult.Result.ItemUri;
					stateContext.SelectedHierarchyElementItemURI = new ItemURI(hierarchyElementResult.Result.ItemUri);
				}
				else
				{
					Log.Error(hierarchyElementResult.Exception, "Failed to get the HierarchyElement for itemUri={Uri}", mostOccurFolderItemUri);
				}
			}
		}
		return stateContext;
	}
}
