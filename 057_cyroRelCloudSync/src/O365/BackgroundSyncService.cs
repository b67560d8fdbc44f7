/*
 * Runs one long-lived worker thread that takes sync requests from a queue and, for each, opens a
 * DI scope to get a subscription store and a Graph client, then runs a full sync, a
 * single-subscription delta sync, a renewal of expiring subscriptions or an empty-folder cleanup.
 * Timers created in StartAsync add the renewal request every hour and the cleanup request on a
 * configured interval. Delta syncs pass each changed drive item to UploadDocument, which downloads
 * the file to a hashed temp stream, creates folders whose rights are mapped from Graph
 * permissions, and creates or updates documents through the cyroRel service. A subscription's
 * delta link is advanced only when every item in the run succeeded. StopAsync unsubscribes every
 * stored subscription before the host stops the worker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.CloudSync.API;
using cyroRel.CloudSync.API.O365;
using cyroRel.CloudSync.Permissions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using PermissionsRequestBuilder = Microsoft.Graph.Drives.Item.Items.Item.Permissions.PermissionsRequestBuilder;

namespace cyroRel.CloudSync.O365
{
	public class BackgroundSyncService : BackgroundService
	{
		private readonly ILogger<BackgroundSyncService> _logger;
		private readonly AppSettings _appSettings;
		private readonly ISyncCloudTaskQueue _taskQueue;
		/// <summary>
		/// Used to create a fresh scope per request, so the scoped store and Graph client live only
		/// for that one request.
		/// </summary>
		private readonly IServiceProvider _serviceProvider;
		private readonly IcyroRelService _cyroRelService;
		/// <summary>
		/// Held in a field for the service's lifetime; its callback only enqueues a renewal
		/// request.
		/// </summary>
		private System.Threading.Timer? _timerRefreshSubscription;
		/// <summary>
		/// Set to null by ClearEmptyFolder when no O365 subscription exists, which stops further
		/// cleanup requests until StartAsync runs again.
		/// </summary>
		private System.Threading.Timer? _timerCleanEmptyFolder;
		/// <summary>
		/// Number of attempts DownloadFileWithRetry makes before giving up.
		/// </summary>
		private const int DownloadRetryCount = 5;

		public BackgroundSyncService(IServiceProvider serviceProvider, ILogger<BackgroundSyncService> logger, IOptions<AppSettings> optionsAccessor, ISyncCloudTaskQueue taskQueue, IcyroRelService cyroRelService)
		{
			_logger = logger;
			// Missing options fall back to a default AppSettings instance.
			_appSettings = optionsAccessor?.Value ?? new AppSettings();
			_taskQueue = taskQueue;
			_serviceProvider = serviceProvider;
			_cyroRelService = cyroRelService;
		}
		

		protected override Task ExecuteAsync(CancellationToken cancellationToken)
		{
			// When O365 is disabled the worker never starts, so requests the timers enqueue are
			// never processed.
			if (_appSettings.O365.Disable)
			{
				return Task.CompletedTask;
			}
			// LongRunning because Dequeue blocks; the loop gets its own thread instead of holding
			// a pool thread.
			var task = new Task(() =>
			{
				while (!cancellationToken.IsCancellationRequested)
				{
					SyncRequest? syncRequest = null;
					try
					{
						// Dequeue gets the stopping token, so cancellation can end the wait with
						// OperationCanceledException, which is swallowed below before the loop
						// condition ends the loop.
						syncRequest = _taskQueue.Dequeue(cancellationToken);
						if (syncRequest != null)
						{
							ExecuteTask(syncRequest, cancellationToken);
						}
					}
					catch (OperationCanceledException)
					{
						// Prevent throwing if stoppingToken was signaled
					}

					catch (Exception ex)
					{
						// Any other failure is logged and the loop continues, so one bad request
						// does not stop the worker.
						_logger.LogError(ex, "Error executing a task: {taskToRun}", syncRequest);
					}
				}
			}, cancellationToken, TaskCreationOptions.LongRunning);
			task.Start();
			// The returned task is what the host awaits when it stops the service.
			return task;
		}

		/// <summary>
		/// Each request gets its own scope, so the store and Graph client are disposed when the
		/// request ends; a null request or an unlisted type matches no case and does nothing.
		/// </summary>
		public void ExecuteTask(SyncRequest syncRequest, CancellationToken cancellationToken)
		{
			using var scope = _serviceProvider.CreateScope();
			var subService = scope.ServiceProvider.GetRequiredService<ISubscriptionStore>();
			var client = scope.ServiceProvider.GetRequiredService<IGraphService>();
			switch (syncRequest?.RequestType)
			{
				case SyncType.SyncSubscription:
					SyncSubscription(subService, client, syncRequest, cancellationToken);
					break;
				case SyncType.SyncAfterStart:
					SyncAll(subService, client, cancellationToken);
					break;
				case SyncType.SyncRefreshExpired:
					RefreshExpired(subService, client);
					break;
				case SyncType.SyncClearEmptyFolder:
					ClearEmptyFolder(subService, client, syncRequest, cancellationToken);
					break;
			}
		}

		/// <summary>
		/// A request with no SubscriptionId (as the timer sends) covers all O365 subscriptions;
		/// otherwise only the matching one. Only subscriptions whose settings enable
		/// DeleteOnArchive are cleaned.
		/// </summary>
		private void ClearEmptyFolder(ISubscriptionStore subStore, IGraphService client, SyncRequest syncRequest, CancellationToken cancellationToken)
		{
			bool foundLinkedSubscription = false;
			foreach (var cloud in subStore.ListClouds().Where(c => c.Type == CloudType.O365))
			{
				var subscriptionO365Dtos = subStore.ListSubscription(cloud.CloudId);
				foreach (var sub in subscriptionO365Dtos )
				{
					// Set for any subscription found, whether or not it matches the request or has
					// DeleteOnArchive, so the timer stays on while any subscription exists.
					foundLinkedSubscription = true;
					if (cancellationToken.IsCancellationRequested)
					{
						// Only the inner loop is left; later clouds are still listed, but each of
						// their loops breaks at its first subscription.
						break;
					}

					if (string.IsNullOrEmpty(syncRequest.SubscriptionId) || sub.SubscriptionId == syncRequest.SubscriptionId)
					{
						bool deleteOnArchive = sub.Settings?.DeleteOnArchive ?? false;
						if (deleteOnArchive)
						{
							ClearEmptyFolderSub(sub, client, cancellationToken);
						}					
					}
				}
			}

			// With no O365 subscription at all, the cleanup timer is disposed and cleared and is
			// not recreated by this class until StartAsync runs again.
			if (!foundLinkedSubscription)
			{
				if (_timerCleanEmptyFolder != null)
				{
					_logger.LogInformation("Cleaning of empty folder is not needed, switching off {subscriptionId}", syncRequest?.SubscriptionId);
					_timerCleanEmptyFolder.DisposeAsync();
					_timerCleanEmptyFolder = null;
				}
			}
		}

		/// <summary>
		/// Counts deletions and skipped (modified) folders and times one cleanup run; one instance
		/// is shared by every recursive ClearFolder call of that run.
		/// </summary>
		private record ClearFolderResult
		{
			private readonly Stopwatch _elapsed;
			public ClearFolderResult()
			{
				// The stopwatch starts at construction, so the logged duration includes the root
				// lookup and a run that ends in an error.
				_elapsed = Stopwatch.StartNew();
			}

			public void AddDeleted()
			{
				DelCount += 1;
			}

			public void AddModified()
			{
				ModifiedCount += 1;
			}

			public int DelCount { get; private set; }
			public int ModifiedCount { get; private  set; }
			
			public Stopwatch Elapsed => _elapsed;

			public void Stop()
			{
				Elapsed.Stop();
			}
		}

		/// <summary>
		/// Clear empty folders
		/// </summary>
		/// <param name="client"></param>
		/// <param name="minAge">Folders changed after this date (UTC) are kept</param>
		/// <param name="folder"></param>
		/// <param name="parent"></param>
		/// <param name="clearFolderResult"></param>
		/// <param name="cancellationToken"></param>
		/// <returns>1 if the folder was deleted, otherwise 0</returns>
		private int ClearFolder(IGraphService client, DateTime minAge, DriveItemFolder folder, string parent, ClearFolderResult clearFolderResult, CancellationToken cancellationToken)
		{
			// This check comes first, so a recent folder is neither deleted nor descended into,
			// and empty folders below it are kept as well.
			if (folder.LastModified > minAge)
			{
				_logger.LogDebug("ClearFolder: Keep    FolderId: {folderId} Path: {parent}/{folderName} -> Too recent (changed: {lastModified}, min. date: {minAge} UTC)", folder.FolderId, parent, folder.Name, folder.LastModified, minAge);
				return 0;
			}

			if (folder.ChildCount == 0)
			{
				// remove empty
				if (client.DeleteItem(folder.DriveId, folder.FolderId, folder.ETag).Result)
				{
					// DeleteItem gets the listed ETag; true counts as a deletion, false is
					// recorded as the folder having changed since it was listed.
					clearFolderResult.AddDeleted();
					_logger.LogDebug("ClearFolder: Deleted FolderId: {folderId} Path: {parent}/{folderName} -> Removed, no children!", folder.FolderId, parent, folder.Name);
					return 1;
				}

				clearFolderResult.AddModified();
				_logger.LogWarning("ClearFolder: Deleted FolderId: {folderId} Path: {parent}/{folderName} -> item was modified between calls!", folder.FolderId, parent, folder.Name);
				return 0;
				
			}
			else
			{
				// Counts how many child folders the recursive calls deleted; each call returns 1
				// or 0.
				int count = 0;
				// Recurses into each item ListFolder passes back, extending the path for logging;
				// Wait blocks until the listing and all recursion finish.
				client.ListFolder(folder.DriveId,  folder.FolderId, item =>
				{
					count += ClearFolder(client, minAge, item, parent + "/" + folder.Name, clearFolderResult, cancellationToken);
				}, cancellationToken).Wait(cancellationToken);

				// Example: a folder listed with 3 children whose 2 subfolders were deleted gives 1
				// and is kept; one with 2 children, both deleted, gives 0 and is checked again.
				var childCount = folder.ChildCount - count; // how many does not come back from the list?
				if (childCount == 0)
				{
					
					// The item is fetched again to read its current child count and ETag, since
					// the listed values are from before the children were deleted.
					DriveItem? driveItem = client.GetDriveItem(folder.DriveId, folder.FolderId).Result;
					// A missing item or folder facet counts as one child, so the folder is kept.
					int count1 = driveItem?.Folder?.ChildCount ?? 1;
					if (count1 == 0)
					{
						// remove empty
						if (client.DeleteItem(folder.DriveId, folder.FolderId, driveItem.ETag).Result)
						{
							clearFolderResult.AddDeleted();
							_logger.LogDebug("ClearFolder: Deleted FolderId: {folderId} Path: {parent}/{folderName} -> {childCount} children deleted!", folder.FolderId, parent, folder.Name, count);
							return 1;
						}
						else
						{
							clearFolderResult.AddModified();
							_logger.LogWarning("ClearFolder: Deleted FolderId: {folderId} Path: {parent}/{folderName} -> item was modified between calls", folder.FolderId, parent, folder.Name);
							return 0;
						}
					}

					_logger.LogDebug("ClearFolder: Keep    FolderId: {folderId} Path: {parent}/{folderName} -> {childCount} children left (after refresh)", folder.FolderId, parent, folder.Name, count1);

				}
				else
				{
					_logger.LogDebug("ClearFolder: Keep    FolderId: {folderId} Path: {parent}/{folderName} -> {childCount} children left", folder.FolderId, parent, folder.Name, childCount);

				}
				// nothing deleted
				return 0;
			}

		}

		/// <summary>
		/// Resolves the subscription's resource URL to its drive item and runs ClearFolder on each
		/// of its children, so the watched folder itself is never deleted. Any error is logged and
		/// the summary with counts and seconds is still written.
		/// </summary>
		private void ClearEmptyFolderSub(SubscriptionO365Dto sub, IGraphService client, CancellationToken cancellationToken)
		{
			_logger.LogInformation("ClearEmptyFolderSub Id: {id} - Path: {ResourcePath}", sub.Id, sub.Resource ?? sub.ResourcePath);
			ClearFolderResult clearFolderResult = new ClearFolderResult();
			DateTime minAge;
			DriveItem driveItem;
			try
			{
				// Only resources given as http(s) URLs are supported; anything else throws, and
				// the catch below logs it.
				if (sub.Resource.StartsWith("http", StringComparison.CurrentCultureIgnoreCase))
				{
					driveItem = client.GetDriveItem(sub.Resource).Result;
				}
				else
				{
					throw new NotSupportedException("Not supported for a resource given by " + sub.Resource);
				}
				DateTime utcNow = DateTime.UtcNow;
				// Duration() makes the configured age positive whatever its sign. Example: a
				// setting of 30 days at noon UTC gives a cutoff at noon 30 days earlier; folders
				// modified after it are kept.
				minAge = utcNow.Subtract(_appSettings.CleanUpEmptyFolderLastModified.Duration());
				_logger.LogInformation("ClearEmptyFolderSub Id: {id} - Path: {ResourcePath} -> delete older then min. date: {minAge} (local)", sub.Id, sub.Resource ?? sub.ResourcePath, minAge.ToLocalTime());
				client.ListFolder(driveItem!.ParentReference!.DriveId, driveItem!.Id, item =>
				{
					// The root folder's name starts the logged path; the per-child return values
					// are not needed here, as the shared result keeps the counts.
					ClearFolder(client, minAge, item, driveItem.Name!, clearFolderResult, cancellationToken);
				}, cancellationToken).Wait(cancellationToken);
			}
			catch (Exception e)
			{
				_logger.LogError(e, "Error cleaning the folder:  Id: {id} - Path: {ResourcePath}", sub.Id, sub.Resource ?? sub.ResourcePath);
			}
			clearFolderResult.Stop();
			_logger.LogInformation("ClearEmptyFolderSub Id: {id} - Path: {ResourcePath} - Duration: {ElapsedSeconds}, Deleted: {Deleted}, Modified: {Modified}", sub.Id, sub.Resource ?? sub.ResourcePath, clearFolderResult.Elapsed.ElapsedMilliseconds / 1000.0d, clearFolderResult.DelCount, clearFolderResult.ModifiedCount);
		}

		/// <summary>
		/// Renews subscriptions that ListSubscription returns for a cutoff one hour ahead; the
		/// timer runs this hourly, so each is renewed before its 24-hour expiry. A failure on one
		/// subscription is logged and the rest continue.
		/// </summary>
		private void RefreshExpired(ISubscriptionStore subStore, IGraphService client)
		{
			var expiredPeriod = DateTime.UtcNow.AddHours(1);
			foreach (var cloud in subStore.ListClouds().Where(c => c.Type == CloudType.O365))
			{
				var subscriptionO365Dtos = subStore.ListSubscription(cloud.CloudId, expiredPeriod);
				foreach (var sub in subscriptionO365Dtos)
				{
					string subId = sub.SubscriptionId;
					string tenant = cloud.TenantCloud;
					try
					{
						EnsureResourcePath(client, sub);
						// The new expiry is 24 hours from now; Subscribe gets the current id and
						// returns the id that is stored.
						sub.Expiration = DateTime.UtcNow.AddHours(24);
						sub.SubscriptionId = client.Subscribe(sub.ResourcePath, sub.ClientState, sub.Expiration, sub.SubscriptionId).Result;
						// The store is updated only after Subscribe succeeds; on failure the
						// stored record stays as it was.
						subStore.UpdateSubscription(cloud.CloudId, sub);
						_logger.LogInformation("Refresh expired '{tenantCloud}' and 'subscription' {subscriptionId}", tenant, subId);
					}
					catch (Exception e)
					{
						_logger.LogError(e, "Error refreshing expired '{tenantCloud}' and 'subscription' {subscriptionId}", tenant, subId);
					}
				}
			}
		}
		
		/// <summary>
		/// Handles one subscription's change notification: runs the delta query from the stored
		/// delta and saves the new delta only when every item succeeded, so failed items come back
		/// on the next run.
		/// </summary>
		void SyncSubscription(ISubscriptionStore subStore, IGraphService client, SyncRequest syncRequest, CancellationToken cancellationToken)
		{
			string subscriptionId = syncRequest.SubscriptionId!;
			(CloudDto? cloud, SubscriptionO365Dto? sub) = subStore.FindSubscription(syncRequest.SubscriptionId!); // could also by the internal ID
			if (cloud == null || sub == null)
			{
				// A notification for an unknown subscription is logged and dropped.
				_logger.LogWarning("SyncSubscription: The subscription '{subscriptionId}' was not found, ignore the request: {syncRequest}", subscriptionId, syncRequest);
				return;
			}
			string tenant = cloud!.TenantCloud;
			bool hadError = false;
			// Started after EnsureResourcePath, so only enumerating changes and uploading are
			// timed; if that call throws, the logged time is 0:00.
			Stopwatch stopwatch = new Stopwatch();
			int uploads = 0;
			try
			{
				EnsureResourcePath(client, sub);
				stopwatch.Start();
				// FindChanges calls the callback once per changed item and returns the new delta
				// link; Result blocks this worker thread until all items are handled.
				string newDelta = client.FindChanges(sub.ResourcePath, sub.Delta, item =>
				{
					if (!UploadDocument(client, subStore, cloud, sub, item))
					{
						hadError = true;
					}
					else
					{
						uploads++;
					}
					
				}, cancellationToken).Result;
				stopwatch.Stop();
				
				// On any failed item the old delta stays, so the next sync repeats the whole set
				// of changes, including items already uploaded.
				if (hadError)
				{
					_logger.LogError("SyncSubscription: Changes in '{tenantCloud}' and 'subscription' {subscriptionId} one or more files failed!' ", tenant, subscriptionId);
				}
				else
				{
					// Stored only when it differs from the old one and is non-empty.
					if (!String.Equals(sub.Delta, newDelta, StringComparison.Ordinal) && !string.IsNullOrEmpty(newDelta))
					{
						subStore.UpdateDeltaLink(sub.Id, newDelta);
					}
					_logger.LogInformation("SyncSubscription: Changes in '{tenantCloud}' and 'subscription' {subscriptionId} new delta: '{newDelta}' ", tenant, subscriptionId, newDelta);
				}
			} 
			catch (Exception e)
			{
				_logger.LogError(e, "SyncSubscription: Error finding the changes of the cloud '{tenantCloud}' and 'subscription' {subscriptionId}.", tenant, subscriptionId);
			}

			TimeSpan duration = stopwatch.Elapsed;
			// Example: 125 seconds gives "2:05 (mm:ss)"; minutes are not capped at 59.
			string durationStr = $"{(int)duration.TotalMinutes}:{duration.Seconds:00} (mm:ss)";
			_logger.LogInformation("SyncSubscription: Changes in '{tenantCloud}' and 'subscription' {subscriptionId} - watch for changes - Upload Time: {duration}, Count: {count}!", tenant, subscriptionId, durationStr, uploads);

		}

		/// <summary>
		/// Fills ResourcePath only when it is empty, changing the given object in memory; callers
		/// that persist the subscription afterwards also save the derived values.
		/// </summary>
		internal static void EnsureResourcePath(IGraphService client, SubscriptionO365Dto sub)
		{
			if (string.IsNullOrEmpty(sub.ResourcePath))
			{
				if (sub.Resource.StartsWith("https:", StringComparison.InvariantCultureIgnoreCase) || sub.Resource.StartsWith("http:", StringComparison.InvariantCultureIgnoreCase))
				{
					// add the path
					int index = sub.Resource.IndexOf("||", StringComparison.Ordinal);
					// A value of the form "U||P" is split: Resource becomes U and ResourcePath
					// becomes P, with no Graph call.
					if (index > 0)
					{
						sub.ResourcePath = sub.Resource.Substring(index + 2);
						sub.Resource = sub.Resource.Substring(0, index);
					}
					else
					{
						// Without a separator the URL is resolved through Graph and the parent
						// reference path is used with any trailing ':' trimmed, so
						// "/drives/d/root:" becomes "/drives/d/root".
						DriveItem? driveItem = client.GetDriveItem(sub.Resource).Result;
						sub.ResourcePath = string.IsNullOrEmpty(driveItem.ParentReference.Path) ?
							// Path can be null for WebUrl "." 
							$"/drives/{driveItem.ParentReference.DriveId}/root" :
							driveItem.ParentReference.Path.TrimEnd(':');
					}
				}
				else
				{
					// A resource that is not a URL is already a Graph path and is used as it is.
					sub.ResourcePath = sub.Resource;
				}
			}
		}
		
		/// <summary>
		/// Runs once per startup request: for every O365 subscription it runs a delta sync, gives
		/// it a ClientState if it has none, subscribes again for 24 hours and saves the record.
		/// Cancellation ends the whole walk at the next subscription.
		/// </summary>
		void SyncAll(ISubscriptionStore subStore, IGraphService client, CancellationToken cancellationToken)
		{
			foreach (CloudDto cloud in subStore.ListClouds().Where(c => c.Type == CloudType.O365))
			{
				var subscriptionO365Dtos = subStore.ListSubscription(cloud.CloudId);
				foreach (SubscriptionO365Dto sub in subscriptionO365Dtos )
				{
					if (cancellationToken.IsCancellationRequested)
					{
						return;
					}
					string subscriptionId = sub.SubscriptionId;
					string tenant = cloud.TenantCloud;
					var stopwatch = new Stopwatch();
					int uploads = 0;
					try
					{
						EnsureResourcePath(client, sub);
						stopwatch.Start();
						bool hadError = false;
						string newDelta = client.FindChanges(sub.ResourcePath, sub.Delta, (item) =>
						{
							if (!UploadDocument(client, subStore, cloud, sub, item))
							{
								hadError = true;
							}
							else
							{
								uploads++;
							}
						}, cancellationToken).Result;
						stopwatch.Stop();

						if (hadError)
						{
							_logger.LogError("SyncAll: Changes in '{tenantCloud}' and 'subscription' {subscriptionId} one or more files failed!' ", tenant, subscriptionId);
						}
						else
						{
							// Kept on the object only; it is saved with the new subscription id by
							// UpdateSubscription below.
							sub.Delta = newDelta;
							_logger.LogInformation("SyncAll: Changes in '{tenantCloud}' and 'subscription' {subscriptionId} new delta: '{newDelta}' ", tenant, subscriptionId, newDelta);
						}

						// Generated only when missing, so an existing value is reused when
						// subscribing again.
						if (string.IsNullOrEmpty(sub.ClientState))
						{
							sub.ClientState = Guid.NewGuid().ToString("d", System.Globalization.CultureInfo.InvariantCulture);				
						}

						TimeSpan duration = stopwatch.Elapsed;
						string durationStr = $"{(int)duration.TotalMinutes}:{duration.Seconds:00} (mm:ss)";
						_logger.LogInformation("SyncAll: Changes in '{tenantCloud}' and 'subscription' {subscriptionId} - watch for changes - Upload Time: {duration}, Count: {count}!", tenant, subscriptionId, durationStr, uploads);

						// The subscription is renewed even when some items failed; only the delta
						// is left unchanged.
						sub.Expiration = DateTime.UtcNow.AddHours(24);
						sub.SubscriptionId = client.Subscribe(sub.ResourcePath, sub.ClientState, sub.Expiration, sub.SubscriptionId).Result;
						subStore.UpdateSubscription(cloud.CloudId, sub);
					} 
					catch (Exception e)
					{
						// An exception skips Subscribe and the store update, so the stored record
						// keeps its old delta, id and expiry.
						_logger.LogError(e, "SyncAll: Error finding the changes of the cloud '{tenantCloud}' and 'subscription' {subscriptionId}. -> will not watch for changes!", tenant, subscriptionId);

					}
				}
				
			}
			
		}

		/// <summary>
		/// Each failed attempt is logged with its zero-based index and the loop goes on; after five
		/// failed attempts the generic exception below is thrown.
		/// </summary>
		private (FileStream stream, string sha1, long length, string cTag, string webUrl, string webDavUrl) DownloadFileWithRetry(IGraphService client, DriveItem item)
		{			
			for (int i = 0; i < DownloadRetryCount; i++)
			{
				try
				{
					return DownloadFile(client, item);
				}
				catch (Exception e)
				{
					if (i < DownloadRetryCount)
					{
						_logger.LogError(e, "Retry download: {retry} of {downloadRetryCount}!",i ,DownloadRetryCount);
					}
					else
					{
						throw;
					}
				}
			}
			throw new Exception("Retry download failed!");
		}


		/// <summary>
		/// Copies the download into a temp file while MD5 and QuickXorHash run over the same bytes
		/// in one pass; the value returned as sha1 is the hex digest of the first hasher, which is
		/// MD5. Ownership of the returned stream passes to the caller.
		/// </summary>
		private (FileStream stream, string sha1, long length, string cTag, string webUrl, string webDavUrl) DownloadFile(IGraphService client, DriveItem item)
		{
			FileStream? stream = null;
			try
			{
				using FileDownload fileDownload = client.GetStreamAsync(item.ParentReference!.DriveId, item.Id).Result;
				using MultiHasher multiHasher = new MultiHasher(System.Security.Cryptography.MD5.Create(), new QuickXorHash());
				// DeleteOnClose removes the temp file when the stream is disposed, whether by the
				// caller or by the finally block on failure.
				stream = new FileStream(Path.GetTempFileName(), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None,
					4096, FileOptions.DeleteOnClose);
				// Returns the number of bytes copied, which becomes the returned length.
				long count = multiHasher.CopyStream(fileDownload.Content, stream);
				string sha1 = multiHasher.Hash1AsHex;
				string quickxor = multiHasher.Hash2AsBase64;
				string remXorHash = fileDownload.QuickXorHash;
				// The local QuickXor digest is compared, ignoring case, with the remote one only
				// when the download reports one.
				if (!string.IsNullOrEmpty(remXorHash))
				{
					// very late in 2021 some tenant started to return a checksum for a folder "4AAAAAAAAAAAAAAAAAAAAAAAAAA=", 
					// that's why we compare only when checksum is set.
					if (!string.Equals(remXorHash, quickxor, StringComparison.InvariantCultureIgnoreCase))
					{
						string id = item.Id;
						_logger.LogError("Download a file failed: {fileId} Url: {webUrl} the checksum don't match ({expectedXOR}, {actualXOR})", id, fileDownload.WebUrl, remXorHash, quickxor);
						throw new Exception("Checksum error downloading a file: " + id);
					}
				}
				// Rewound so the caller reads from the start.
				stream.Position = 0;
				var result =(stream, sha1, count, fileDownload.CTag!, fileDownload.WebUrl!, fileDownload.WebDavUrl!);
				// Cleared so the finally block does not dispose the stream being returned.
				stream = null;
				return result;
			}
			finally
			{
				// Reached with a stream only when an error occurred after the temp file was
				// opened.
				stream?.Dispose();
			}
		}

		/// <summary>
		/// Example: "a/b/c" gives "a/b"; a path with no '/' or with its last '/' at index 0, and
		/// null or empty input, give null.
		/// </summary>
		private static string? GetParentPath(string? path)
		{
			if (!string.IsNullOrEmpty(path))
			{
				int index = path.LastIndexOf('/');
				if (index > 0)
				{
					return path.Substring(0, index);
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the text after the first ":/", e.g. "/drives/d/root:/A/B" gives "A/B"; a path
		/// without it is the root and gives ""; null or empty input returns null.
		/// </summary>
		private static string GetPathFromRoot(string referencePath)
		{
			if (!string.IsNullOrEmpty(referencePath))
			{
				int pathUrlIndex = referencePath.IndexOf(":/", StringComparison.Ordinal);
				if (pathUrlIndex > 0)
				{
					return referencePath.Substring(pathUrlIndex + 2);
				}
				// root 
				return string.Empty;
			}

			return null!;
		}

		/// <summary>
		/// Resolves each user and group mail to a cyroRel id, one blocking lookup per entry;
		/// entries whose lookup returns 0 are dropped. User rights carry group id 0 and group
		/// rights carry user id 0.
		/// </summary>
		private List<Core.API.Model.ItemRightDTO> CreatecyroRelSecurity(int tenant, FolderPermissions folderPermissions)
		{
			List<Core.API.Model.ItemRightDTO> security = new List<Core.API.Model.ItemRightDTO>();

			if (folderPermissions.Users != null)
			{
				foreach (var user in folderPermissions.Users)
				{
					int userId = _cyroRelService.FindUserByMail(tenant, user.Mail).Result;
					if (userId != 0)
					{
						security.Add(new Core.API.Model.ItemRightDTO(userId, 0, PermissionHelper.GetcyroRelRights(user.Role)));
					}
				}
			}

			if (folderPermissions.Groups != null)
			{
				foreach (var group in folderPermissions.Groups)
				{
					int groupId = _cyroRelService.FindGroupByMail(tenant, group.Mail).Result;
					if (groupId != 0)
					{
						security.Add(new Core.API.Model.ItemRightDTO(0, groupId, PermissionHelper.GetcyroRelRights(group.Role)));
					}
				}
			}
			
			return security;
		}

		/// <summary>
		/// Returns true for items handled or deliberately skipped and false only when an exception
		/// occurs, which makes the callers keep the old delta.
		/// </summary>
		private bool UploadDocument(IGraphService client, ISubscriptionStore subStore, CloudDto cloud, SubscriptionO365Dto sub, DriveItemChange driveItemChange)
		{
			var (change, fullSync) = driveItemChange;
			bool deleteOnArchive = sub.Settings.DeleteOnArchive;
			_logger.LogInformation("Upload Document: Id: {changeId} Name: {changeName}  CTag: {changeCTag}, User: {changeLastModifiedByUserId}, Drive: {changeParentDrive}, fullSync={fullSync}", change.Id, change.Name, change.CTag, change.LastModifiedBy?.User?.Id, change.ParentReference?.DriveId, fullSync);

			// The WebDAV URL is preferred; it is what the folder checks and the relative path
			// below use.
			string? webUrl = (change.WebDavUrl ?? change.WebUrl);
			try
			{
				// Deleted items are acknowledged without any change in cyroRel.
				if (change.Deleted?.State == "deleted")
				{
					// file deleted
					_logger.LogInformation("Upload Document: Id: {changeId} Item deleted!", change.Id);
					return true;
				}
				// Subscriptions with a folder URI take both files and folders inside the watched
				// URL; others take only files.
				if (sub.HasFolderUri)
				{
					if (webUrl == null)
					{
						_logger.LogError("Upload Document: Id: {changeId} Item does not have 'WebUrl' or 'WebDavUrl' (unable to check if outside of folder, name: {changeName})!", change.Id, change.Name);
						return true;
					}
				
					// Example with Resource "R/Docs": "R/Docs/a.txt" passes, while "R/Docs" itself
					// and "R/DocsOld/a.txt" are skipped because the prefix includes the trailing
					// '/'.
					if (!webUrl.StartsWith(sub.Resource + "/", StringComparison.InvariantCultureIgnoreCase) || webUrl.Equals(sub.Resource, StringComparison.InvariantCultureIgnoreCase) )
					{
						_logger.LogInformation("Upload Document: Id: {changeId} Item is not watched by cyroRel (outside of folder) {webUrl}!", change.Id, webUrl);
						return true;
					}
				}
				else
				{
					if (change.File == null)
					{
						_logger.LogInformation("Upload Document: Id: {changeId} Not a file !", change.Id);
						return true;
					}
				}
				bool newFileFolder = false;
				// Folders skip the lookup, so they always count as unknown here.
				var fileItems = change.File == null ? null : subStore.FindItems(sub.Id, change.Id);
				// Unknown items are created only for folder-URI subscriptions; other subscriptions
				// update only files already recorded in the store.
				if (fileItems == null || fileItems.Count == 0)
				{
					if (sub.HasFolderUri)
					{
						_logger.LogInformation("Upload Document: Id: {changeId}, Url: {webUrl} File is not watched by cyroRel -> create new!", change.Id, webUrl);
						newFileFolder = true;
					}
					else
					{
						_logger.LogInformation("Upload Document: Id: {changeId}, Url: {webUrl} File is not watched by cyroRel!", change.Id, webUrl);
						return true;
					}					
				}

				FolderDto? folderItem = null;
				Dictionary<string, object?>? addExtraFields = null;
				
				if (newFileFolder)
				{
					FolderDto folderCyroRelRoot = _cyroRelService.GetOrCreateFolder(cloud.CyroRelTenant, sub.FolderUri).Result;
					string folderUrl;
					string pathFromRoot;
					// For a file the folder to create is its parent; for a folder it is the folder
					// itself, and its own name is added to the path from the drive root.
					if (change.File != null)
					{
						folderUrl = GetParentPath(webUrl);
						pathFromRoot = GetPathFromRoot(change.ParentReference.Path);
					}
					else
					{
						folderUrl = webUrl;
						pathFromRoot= GetPathFromRoot(change.ParentReference.Path) + "/" + change.Name;
					}

					// folder: path on server -> Relative for cyroRel -> new Path for cyroRel -> folderItem 
					// Unescape -> %20 will be replaced by blanks
					string configPath = Uri.UnescapeDataString(sub.Resource); // sub.Resource is non null ensured above
					folderUrl = Uri.UnescapeDataString(folderUrl);
					// Both sides are unescaped so their lengths line up. Example: configPath
					// "R/Docs" and folderUrl "R/Docs/A/B" give "A/B".
					string relativPath = folderUrl.Substring(configPath.Length).Trim('/');
					if (_appSettings.LimitFolderLevels is {} levelCount && levelCount > 0 && sub.ParentFolderLevel > 0)
					{
						// Example: LimitFolderLevels 5 and ParentFolderLevel 2 give 2; then
						// "A/B/C/D" is joined as "A/B" plus "_C_D", giving "A/B_C_D".
						int maxLevelCount = levelCount - sub.ParentFolderLevel - 1;
						if (maxLevelCount <= 0)
						{
							// Thrown inside the outer try, so the item is logged as failed and the
							// sync keeps its old delta.
							throw new ArgumentOutOfRangeException($"The configured folder is already deeper then the allowed level count! Check the configuration (Folder: {sub.FolderUri}, LimitFolderLevels: {levelCount})!");
						}

						string[] parts = relativPath.Split('/');
						if (parts.Length > maxLevelCount)
						{
							var truncatedPath = string.Join('/', parts.Take(maxLevelCount));
							truncatedPath += "_" + string.Join('_', parts.Skip(maxLevelCount)); 
							
							string url = $"{folderCyroRelRoot.FolderPath}/{truncatedPath}";
						}
						else
						{
							string url = $"{folderCyroRelRoot.FolderPath}/{relativPath}";
						}
					}
					else
					{
						string url = $"{folderCyroRelRoot.FolderPath}/{relativPath}";
					}
					_logger.LogInformation("Upload Document: Id: {changeId}, Url: {webUrl} create or get folder {relativPath}!", change.Id, webUrl, relativPath);
					// Called back with a folder path and allowInherited; it returns null when
					// every permission on that item is inherited and inheritance is allowed, and
					// otherwise the mapped cyroRel rights. The path equal to pathFromRoot is read
					// by the changed item's id, every other path by its path in the same drive.
					FindCloudPermission findPermissions = (folderPath, allowInherited) =>
					{

						if (string.Equals(pathFromRoot, folderPath, StringComparison.InvariantCulture))
						{
							// for files use the item / folder with the permission, otherwise we will take the parent folder
							var folderPermissions = FindFolderPermissionById(client, change.ParentReference!.DriveId, change.Id, _logger).Result;
							// Non-short-circuit & on two bools gives the same result as &&.
							if (folderPermissions.Inherited & allowInherited)
							{
								return null;
							}
							return CreatecyroRelSecurity(cloud.CyroRelTenant, folderPermissions);
						}

						var folderPermissionsByPath = FindFolderPermissionByPath(client,change.ParentReference!.DriveId, folderPath, _logger).Result;
						if (folderPermissionsByPath.Inherited & allowInherited)
						{
							return null;
						}

						return CreatecyroRelSecurity(cloud.CyroRelTenant, folderPermissionsByPath);
					};

					// Inherited permissions count only on a full sync or when Graph marks the item
					// with "@microsoft.graph.sharedChanged"; a missing flag reads as false.
					bool allowInherited = fullSync || change.AdditionalData!.GetAdditionalDataOrDefault("@microsoft.graph.sharedChanged", false);

					folderItem = _cyroRelService.GetOrCreateMultipleFolders(cloud.CyroRelTenant, folderCyroRelRoot.ItemUri, relativPath, pathFromRoot, findPermissions, allowInherited).Result;
				}

				// if it is not a file, there is nothing to upload
				if (change.File == null)
				{
					// Folders end here once their cyroRel folder exists.
					return true;
				}

				// The exclude pattern is checked after folder creation, so an excluded file still
				// gets its folder.
				if (sub.Settings.ExcludeRegex is { } regex && regex.IsMatch(change.Name))
				{
					_logger.LogInformation("Upload Document: Id: {changeId}, Url: '{webUrl}' Name matches exclude {name}!", change.Id, webUrl, change.Name);
					return true;
				}
				(FileStream? stream, string sha1, long size, string changeCTag, string fileWebUrl, string webDavUrl) =  (null, null , 0, null, null, null);
				try
				{
					if (fileItems.Count == 0)
					{
						// new file
						if (stream == null || !stream.CanRead)
						{
							(stream, sha1, size, changeCTag, fileWebUrl, webDavUrl) = DownloadFileWithRetry(client, change);
						}
						stream.Position = 0;
						string status;
						// DeleteOnArchive: we will upload as "working document"
						if (deleteOnArchive)
						{
							// With DeleteOnArchive an existing document of the same name in the
							// folder is updated; otherwise a new one is created.
							status = _cyroRelService.FindDocument(folderItem.ItemUri, change.Name).Result;
							if (string.IsNullOrEmpty(status))
							{
								status = _cyroRelService.CreateDocument(folderItem.ItemUri, change.Name, stream, sha1, size, Helper.CopyIfSet(sub.Settings.Extra, addExtraFields), sub.Settings.RetentionMonths).Result;

							}
							else
							{
								_cyroRelService.UpdateDocument(status, stream, sha1, size, Helper.CopyIfSet(sub.Settings.Extra, addExtraFields), sub.Settings.RetentionMonths).Wait();
							}							
						}
						else
						{
							// Without DeleteOnArchive the new document gets extra fields built
							// from the settings, the Graph item id, and the downloaded cTag and
							// URLs.
							var extraField = ExtraFields.GenerateExtraFields(sub.Settings.Extra, sub.Resource, change!.Id, changeCTag, fileWebUrl, webDavUrl);
							status = _cyroRelService.CreateDocument(folderItem.ItemUri, change.Name, stream, sha1, size, extraField, sub.Settings.RetentionMonths).Result;
						}
						_logger.LogInformation("Upload Document: Id: {changeId}, Url: {webUrl} File created {changeCTag} -> ItemUri: {itemUri}!", change.Id, webUrl, changeCTag, status);
					}
					else
					{
						// A change may match several stored records; each with an equal cTag is
						// left alone and each other one gets the new content.
						foreach (var fileItem in fileItems)
						{
							if (string.Equals(fileItem.CTag, change.CTag, StringComparison.Ordinal))
							{
								_logger.LogInformation("Upload Document: Id: {changeId}, Url: {webUrl} Content of file has not changed: {changeCTag}!", change.Id, webUrl, fileItem.CTag);
							}
							else
							{
								if (stream == null || !stream.CanRead)
								{
									(stream, sha1, size, changeCTag, fileWebUrl, webDavUrl) = DownloadFileWithRetry(client, change);
								}
								// Example: ArchiveId 10, UnitId 5 and DocId 42 give "00000000" +
								// "00A" + "005" + "42" = "0000000000A00542".
								string eid = String.Format(System.Globalization.CultureInfo.InvariantCulture,"{0:X8}{1:X3}{2:d3}{3}", 0, cloud.ArchiveId, fileItem.UnitId, fileItem.DocId);

								string link = $"nornenia-item://hierarchy=0@path=@eid={eid}";
								// With DeleteOnArchive no extra fields are sent with the update.
								Dictionary<string, object?>? extraField = deleteOnArchive ? null : ExtraFields.GenerateExtraFields(sub.Settings.Extra, sub.Resource, change!.Id, changeCTag, fileWebUrl, webDavUrl);
								if (addExtraFields != null)
								{
									// if the item is new, we want to set the path from the folder
									foreach (var field in addExtraFields)
									{
										extraField[field.Key] = field.Value;
									}
								}
								// Rewound before each update because the previous upload read it
								// to the end.
								stream.Position = 0;
								_cyroRelService.UpdateDocument(link, stream, sha1, size, extraField, sub.Settings.RetentionMonths).Wait();
								
								_logger.LogInformation("Upload Document: Id: {changeId}, Url: {webUrl} File changed {changeCTag} -> EID: {eid}!", change.Id, webUrl, fileItem.CTag, eid);
							}
						}

						if (deleteOnArchive)
						{
							// The store records are removed since the source file is deleted
							// below.
							subStore.DeleteItems(cloud.CloudId, fileItems);
						}
					}

					if (deleteOnArchive)
					{						
						// With DeleteOnArchive the source is deleted with its ETag even if no
						// record changed; a false result means it was modified and is only logged,
						// and the item still counts as success.
						if (client.DeleteItem(change.ParentReference!.DriveId, change.Id!, change.ETag).Result)
						{
							_logger.LogInformation("Upload Document: Id: {changeId}, Url: {webUrl} File changed {changeCTag} -> file deleted!", change.Id, webUrl, change.CTag);
						}
						else
						{
							_logger.LogWarning("Upload Document: Id: {changeId}, Url: {webUrl} File changed {changeCTag} -> file not deleted (modified)!", change.Id, webUrl, change.CTag);

						}
					}
				}
				finally
				{
					if (stream != null)
					{
						try
						{
							// An already disposed stream is tolerated.
							stream.Dispose();
						}
						catch (ObjectDisposedException)
						{
						}
					}
				}
			}
			catch (Exception e)
			{
				// Every exception, including download, checksum and folder-level errors, ends here
				// and reports the item as failed.
				_logger.LogError(e, "Upload Document: Id: {changeId}, Url: {webUrl} failed!", change.Id, webUrl);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Reads the permissions of the item at a path relative to the drive root, selecting only
		/// the fields FindFolderPermission uses.
		/// </summary>
		private static async Task<FolderPermissions> FindFolderPermissionByPath(IGraphService client, string driveId, string itemPath, ILogger<BackgroundSyncService> logger)
		{
			return await FindFolderPermission(client, await client.GraphClient.Drives[driveId].Root.ItemWithPath(itemPath).Permissions.GetAsync(rc => rc.QueryParameters.Select = "inheritedFrom,grantedToV2,roles,id".Split(',')).ConfigureAwait(false), driveId, itemPath, logger).ConfigureAwait(false);
		}

		/// <summary>
		/// Walks every page of the permission collection by OdataNextLink and collects mails with
		/// roles into two dictionaries. The result is marked inherited only when each permission
		/// has InheritedFrom set, which also holds for an empty collection.
		/// </summary>
		private static async Task<FolderPermissions> FindFolderPermission(IGraphService client, PermissionCollectionResponse? folderPerm, string driveId, string pathOrId, ILogger<BackgroundSyncService> logger)
		{
			var users = new Dictionary<string, Roles>();
			var mailGroups = new Dictionary<string, Roles>();
			bool allInherited = true;
			do
			{
				foreach (Permission p in folderPerm!.Value)
				{
					// The inherited check runs before the skips below, so permissions without
					// grants still decide it.
					if (p.InheritedFrom == null)
					{
						allInherited = false;
					}
					if (p.GrantedToV2 == null)
					{
						logger.LogInformation("Skip permission without grants (drive: {driveId}, item: {itemId}, Permission: {permId})!", driveId, pathOrId, p.Id);
						continue;
					}
					var identity = p.GrantedToV2;
					if (identity.User == null && identity.Group == null)
					{
						logger.LogInformation("Skip permission without user/group (drive: {driveId}, item: {itemId}, Permission: {permId})!", driveId, pathOrId, p.Id);
						continue;
					}
					var role = PermissionHelper.GetRolesAsEnum(p);
					if (identity.User != null)
					{
						// The mail comes from the identity's "email" additional data; an empty
						// value is logged and the entry is not recorded.
						var mail = identity.User?.AdditionalData?.GetAdditionalDataOrDefault("email", "");
						if (!string.IsNullOrEmpty(mail))
						{
							logger.LogInformation("Found Permission for user (drive: {driveId}, item: {itemId}, user: {user} - role: {role}!", driveId, pathOrId, mail, role);

							PermissionHelper.CreateOrAddRole(mailGroups, mail, role);
						}
						else
						{
							logger.LogInformation("The item has a user permission with an empty mail address (drive: {driveId}, item: {itemId}, user: {user}, role: {role}!", driveId, pathOrId, identity.User.Id, role);
							
						}
					}

					if (identity.Group != null)
					{
						var mail = identity.Group?.AdditionalData?.GetAdditionalDataOrDefault("email", "");
						if (!string.IsNullOrEmpty(mail))
						{
							logger.LogInformation("Found Permission for group (drive: {driveId}, item: {itemId}, group: {group} - role: {role}!", driveId, pathOrId, mail, role);
							PermissionHelper.CreateOrAddRole(users, mail, role);
						}
						else
						{
							logger.LogInformation("The item has a group permission with an empty mail address (drive: {driveId}, item: {itemId}, group: {group}, role: {role}!", driveId, pathOrId, identity.Group.Id, role);

						}
					}
				}

				var folderPermPage = folderPerm.OdataNextLink;
				// A null next link ends the loop; otherwise the next page is fetched from that
				// link with the client's request adapter.
				folderPerm = folderPermPage == null ? null : await new PermissionsRequestBuilder(folderPermPage, client.GraphClient.RequestAdapter).GetAsync().ConfigureAwait(false);
			} while (folderPerm != null);

			if (allInherited)
			{
				logger.LogInformation("Permission are inherited (drive: {driveId}, item: {itemId}", driveId, pathOrId);
			}

			return new FolderPermissions(PermissionHelper.GetPermissionList(users), PermissionHelper.GetPermissionList(mailGroups), allInherited);
		}

		/// <summary>
		/// Checks its arguments, then reads the item's permissions by id with the same selected
		/// fields as the path variant.
		/// </summary>
		public static async Task<FolderPermissions> FindFolderPermissionById(IGraphService client, string driveId, string itemId, ILogger<BackgroundSyncService> logger)
		{
			if (client == null)
			{
				throw new ArgumentNullException(nameof(client));
			}
			if (string.IsNullOrEmpty(driveId))
			{
				throw new ArgumentException($"'{nameof(driveId)}' cannot be null or empty.", nameof(driveId));
			}
			if (string.IsNullOrEmpty(itemId))
			{
				throw new ArgumentException($"'{nameof(itemId)}' cannot be null or empty.", nameof(itemId));
			}
			if (logger == null)
			{
				throw new ArgumentNullException(nameof(logger));
			}
			
			return await FindFolderPermission(client, await client.GraphClient.Drives[driveId].Items[itemId].Permissions.GetAsync(rc => rc.QueryParameters.Select = "inheritedFrom,grantedToV2,roles,id".Split(',')).ConfigureAwait(false), driveId, itemId, logger).ConfigureAwait(false);
		}

		/// <summary>
		/// Get a value from "Microsoft.Graph.DriveItem" Field without the list item
		/// </summary>
		/// <param name="folderItem"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		static string? GetAdditionalDataString(DriveItem? folderItem, string name)
		{
			// A value is returned only when the list item field exists and is a JsonElement; a
			// JsonElement that is not a string makes GetString throw.
			object? addObj = null;
			if (folderItem != null && (folderItem.ListItem?.Fields?.AdditionalData?.TryGetValue(name, out addObj) ?? false) && (addObj is System.Text.Json.JsonElement jsonElement))
			{
				return jsonElement.GetString();
			}
			return null;
		}
		
		/// <summary>
		/// Timer callback; it only enqueues, so the work runs on the worker thread in queue order
		/// with other requests.
		/// </summary>
		private void EnqueueSyncRefreshExpired(object? o)
		{
			_taskQueue.Enqueue(new SyncRequest(SyncType.SyncRefreshExpired));
		}
		/// <summary>
		/// The request carries no SubscriptionId, so ClearEmptyFolder considers every subscription.
		/// </summary>
		private void EnqueueCleanEmptyFolder(object? o)
		{
			_taskQueue.Enqueue(new SyncRequest(SyncType.SyncClearEmptyFolder));
		}

		/// <summary>
		/// Creates both timers before base.StartAsync, which starts ExecuteAsync.
		/// </summary>
		public override Task StartAsync(CancellationToken cancellationToken)
		{
			_logger.LogInformation("BackgroundSyncService starting");
			// refresh, before expiring after 24h
			TimeSpan checkPeriod = TimeSpan.FromHours(1);
			// First fires one hour after start, then every hour.
			_timerRefreshSubscription = new Timer(EnqueueSyncRefreshExpired, null, checkPeriod, checkPeriod);
			
			TimeSpan firstCleanUp = TimeSpan.FromMinutes(10);
			// not enqueued immediately, but after 10 minutes, since the database may not be ready
			
			TimeSpan cleanUpPeriod = _appSettings.CleanUpEmptyFolderInterval;
			// A zero interval switches the cleanup timer off for this run.
			if (cleanUpPeriod != TimeSpan.Zero)
			{
				// First fires after ten minutes, then every configured interval.
				this._timerCleanEmptyFolder = new Timer(EnqueueCleanEmptyFolder, null, firstCleanUp, cleanUpPeriod);
				_logger.LogInformation("BackgroundSyncService: CleanEmptyFolder: {cleanUpPeriod}", cleanUpPeriod);
			}
			else
			{
				_logger.LogInformation("BackgroundSyncService: CleanEmptyFolder: {cleanUpPeriod} - switched off", cleanUpPeriod);
			}

			return base.StartAsync(cancellationToken);
		}

		/// <summary>
		/// Unsubscribes every stored O365 subscription; clouds run in parallel through PLINQ and
		/// share the one store and client from this scope. A failure is logged per cloud, and the
		/// rest of that cloud's subscriptions are skipped.
		/// </summary>
		private void DisconnectAll()
		{
			using var scope = _serviceProvider.CreateScope();
			var subStore = scope.ServiceProvider.GetRequiredService<ISubscriptionStore>();
			var client = scope.ServiceProvider.GetRequiredService<IGraphService>();
			
			subStore.ListClouds().Where(c => c.Type == CloudType.O365).AsParallel().ForAll(cloud =>
			{
				try {
					var subscriptionO365Dtos = subStore.ListSubscription(cloud.CloudId);
					foreach (SubscriptionO365Dto sub in subscriptionO365Dtos)
					{
						client.Unsubscribe(sub.SubscriptionId);
					}
				}
				catch (Exception e)
				{
					_logger.LogWarning(e, "Unable to Unsubscribe: {cloudId}", cloud.CloudId);
				}
			});
			
		}
		
		/// <summary>
		/// Unsubscribes before base.StopAsync cancels the worker, so this runs while a request may
		/// still be in progress.
		/// </summary>
		public override Task StopAsync(CancellationToken cancellationToken)
		{
			_logger.LogInformation("BackgroundSyncService stopping");
			DisconnectAll();
			return base.StopAsync(cancellationToken);
		}
	}
}
