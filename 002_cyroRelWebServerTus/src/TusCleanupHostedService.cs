/*
 * Runs a timer-driven background cleanup of the tus temp directory. Every expiration interval it
 * first lets the disk store remove uploads whose tus expiration has passed. It then deletes
 * finished uploads that are older than the interval on disk and have no live expiration. The
 * store, directory and interval come from the shared TusConfiguration, and without an expiration
 * the job never starts.
 */
using cyroRel.Web.Domain;
using Microsoft.Extensions.Hosting;
using Serilog;
using tusdotnet.Interfaces;
using tusdotnet.Models.Expiration;
using tusdotnet.Stores;

namespace cyroRel.Web.Server.Tus
{
    /// <summary>
    /// Each tick hands its work to a thread-pool task and returns at once, so a slow pass can still
    /// be running when the next tick starts.
    /// </summary>
    public class TusCleanupHostedService : IHostedService, IDisposable
    {
        private static readonly ILogger logger = Log.ForContext<TusCleanupHostedService>();
        private readonly ExpirationBase? expiration;
        private readonly TusDiskStore? store;
        private readonly string path;

        private Timer? timer;
        private CancellationToken cancellationToken;

        public TusCleanupHostedService(TusConfiguration config)
        {
            ArgumentNullException.ThrowIfNull(config, nameof(config));
            // The job relies on the disk store's expiry and delete operations, so the configured
            // store is taken as a TusDiskStore.
            store = (TusDiskStore)config.Store;
            path = config.TusOptions!.TusTempDir;
            expiration = config.Expiration;
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            logger.LogTrace("{ns}.{method} is starting", nameof(TusCleanupHostedService), nameof(StartAsync));

            if (expiration == null)
            {
                logger.LogInformation("UploadTemp: Not running cleanup job as no expiration has been set.");
                return Task.CompletedTask;
            }

            // The token given at startup is kept and passed to every later pass, so no pass is
            // tied to the stopping token.
            this.cancellationToken = cancellationToken;
            // A due time of zero runs the first pass immediately, and later passes follow every
            // Timeout. With ExpirationMinutes = 30, passes run at start, then at 30 and 60
            // minutes, and so on.
            timer = new Timer(DoWork, null, TimeSpan.Zero, expiration.Timeout);

            return Task.CompletedTask;
        }

        private void DoWork(object? state)
        {
            logger.LogTrace("{ns}.{method} is working", nameof(TusCleanupHostedService), "DoWork");
            // The two purges run in order. If the first one rethrows, the second is skipped for
            // that tick, and the exception stays inside the discarded task.
            _ = Task.Run(async () =>
            {
                await PurgeNotFullyUploadedFiles(cancellationToken);
                await PurgeNotArchivedFiles(cancellationToken);
            });
        }

        private async Task PurgeNotFullyUploadedFiles(CancellationToken cancellationToken)
        {
            try
            {
                // This loop only logs each expired id. The removal itself is done in one call by
                // RemoveExpiredFilesAsync below.
                var expiredFileIds = await store!.GetExpiredFilesAsync(cancellationToken);

                if (expiredFileIds.Any())
                {
                    logger.LogInformation("UploadTemp: Processing expired files...");
                    foreach (var fileId in expiredFileIds)
                    {
                        if (string.IsNullOrEmpty(fileId))
                        {
                            logger.LogInformation("UploadTemp: fileId in expired files null or empty");
                            continue;
                        }

                        logger.LogInformation($"UploadTemp: Start working on expired file with id {fileId}");

                        try
                        {
                            var originalFile = await store!.GetFileAsync(fileId, cancellationToken);
                            // Log the file deletion
                            if (originalFile != null)
                            {
                                logger.LogInformation($"UploadTemp: FileId {fileId} marked as expired and will be removed!");
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.LogError(ex, $"UploadTemp: Error while working on expired file with the id {fileId}");
                        }
                    }
                }
                logger.LogInformation("UploadTemp: Removing expired files...");
                // RemoveExpiredFilesAsync returns the number of removed uploads, and the log line
                // reports it.
                var beSilent = await store.RemoveExpiredFilesAsync(cancellationToken);
                logger.LogInformation(
                    $"UploadTemp: Removed {beSilent} expired files. Scheduled to run again in {expiration?.Timeout.TotalMinutes} mins");
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "UploadTemp: Error while checking for expired files");
                // The rethrow ends this pass, so PurgeNotArchivedFiles does not run until the next
                // tick.
                throw;
            }
        }


        /// <summary>
        /// Removes completed uploads that were never turned into documents, judged by file age on
        /// disk and, since that can carry the client's file time, by the upload's tus expiration.
        /// </summary>
        private async Task PurgeNotArchivedFiles(CancellationToken cancellationToken)
        {
            // Check if the directory in uploadPath exists
            try
            {
                // Passes that find no directory return quietly, because the worker recreates it on
                // the next create request.
                var sourceDirectory = new DirectoryInfo(path);
                if (!sourceDirectory.Exists)
                {
                    logger.LogInformation("UploadTemp: File store directory does not exist.");
                    return;
                }

                // Get all files in the directory
                var files = sourceDirectory.GetFiles();

                // Keep only files not modified within the expiration timeout.
                var filteredFiles = files.Where(f => f.LastWriteTime < DateTime.Now - expiration!.Timeout).ToArray();

                // Example: with a 30-minute timeout and a pass at 12:00, only files last written
                // before 11:30 are in this array.
                if (filteredFiles.Length != 0)
                {
                    logger.LogInformation("UploadTemp: Processing not archived files...");
                    int numberOfRemovedFiles = 0;
                    // Each file's failure is logged and the loop goes on, so one bad upload does
                    // not stop the others from being removed.
                    foreach (var file in filteredFiles)
                    {
                        // if file has extension - skip it!
                        if (!string.IsNullOrEmpty(file.Extension)) { continue; }

                        try
                        {
                            // The write time may carry the client's own file time, so an upload
                            // whose sliding expiration has not passed yet is still in use.
                            if (await store!.GetExpirationAsync(file.Name, cancellationToken) > DateTimeOffset.UtcNow) { continue; }

                            logger.LogInformation($"UploadTemp: Deleting file: {file.Name}, Last Modified: {file.LastWriteTime}");
                            // Deletion goes through the store by id, not through the FileInfo, so
                            // the store removes the upload as a whole.
                            var tusFile = await store!.GetFileAsync(file.Name, cancellationToken);
                            await store.DeleteFileAsync(tusFile.Id, cancellationToken);
                            numberOfRemovedFiles = numberOfRemovedFiles + 1;
                        }
                        catch (Exception ex)
                        {
                            logger.LogError(ex, $"UploadTemp: An error occurred during the deletion of {file.Name}: {ex.Message}");
                        }

                    }
                    logger.LogInformation($"UploadTemp: Removed {numberOfRemovedFiles} uploaded but not archived files. Scheduled to run again in {expiration?.Timeout.TotalMinutes} mins");
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "UploadTemp: Error while checking for not archived files: " + ex.Message);
            }
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            logger.LogTrace("{ns}.{method} is stopping", nameof(TusCleanupHostedService), nameof(StopAsync));
            // A due time of -1 (infinite) stops further ticks, but a pass already running keeps
            // going. The timer is only released in Dispose.
            _ = timer?.Change(-1, 0);
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The timer is disposed whether or not disposing is true, and it is null when no
            // expiration was set.
            timer?.Dispose();
        }
    }
}
