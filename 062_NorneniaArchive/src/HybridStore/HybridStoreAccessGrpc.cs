/*
 * Wraps a HybridStore gRPC client behind IHybridStoreAccess so callers can read, write, duplicate,
 * delete and inspect archive files and change their retention dates. The constructor stores tenant
 * and archive and decides between URL mode and name mode. Only URL mode can open a channel, which
 * Connect creates on first use and keeps. Each public operation builds a request stamped with the
 * tenant string, runs the gRPC call inside a lambda passed to RetryCall, and maps the response to
 * archive types such as FileOut, FileID and SchemeInfo. Retention can be given as months from now,
 * where a negative value means the 9999-12-31 sentinel, or as an explicit date that is converted
 * to UTC.
 */
using global::HybridStore.API.GRPC;
using Grpc.Core;
using Grpc.Net.Client;
using Grpc.Net.Client.Configuration;
using log4net;
using Nornenia.Archive.Config;
using Nornenia.Archive.Config.Client;
using System;
using System.Runtime.CompilerServices;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Grpc.Net.Client;
using Grpc.Net.Client.Configuration;
using static Nornenia.Archive.Fifs.Fifs;
using Grpc.Net.Client;
using PAMSERVUTILLib;
using System.IO;
using System.ServiceModel;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using HybridStore.API;
using Nornenia.Archive.Config;

namespace Nornenia.Archive.HybridStore
{
    /// <summary>
    /// gRPC implementation of the HybridStore IHybridStoreAccess interface.
    /// Uses GRPC.HybridStore client to communicate with the hybrid store server.
    /// </summary>
    public partial class HybridStoreAccessGrpc : IHybridStoreAccess
    {
        /// <summary>
        /// Delegates with TimeSpan.Zero as the timeout. That value is stored only when urlOrName is
        /// a URL.
        /// </summary>
        public HybridStoreAccessGrpc(string urlOrName, Guid tenantGuid, short archive)
           : this(urlOrName, tenantGuid, archive, TimeSpan.Zero) { }

        /// <summary>
        /// In URL mode the parsed settings get wcfTimeout and Name stays null. In name mode the
        /// settings stay null, so CreateChannel, and with it Connect, will throw
        /// NotSupportedException for this instance.
        /// </summary>
        public HybridStoreAccessGrpc(string urlOrName, Guid tenantGuid, short archive, TimeSpan wcfTimeout)
        {
            this.Tenant = tenantGuid;
            // The "D" format gives the hyphenated 36-character GUID string, which is sent as
            // ClientId on every request.
            TenantStr = tenantGuid.ToString("D");
            this.Archive = archive;

            if (HybridStoreConnection.IsUrl(urlOrName))
            {
                IsUrl = true;
                Name = null;
                HsConnectionSettings = HybridStoreConnection.ParseUrl(urlOrName);
                HsConnectionSettings.timeOut = wcfTimeout;
            }
            else
            {
                IsUrl = false;
                Name = urlOrName;
                HsConnectionSettings = null;
            }
        }

        /// <summary>
        /// The log4net logger is for messages. The SwLog instance is handed to each
        /// NorneniaStopWatch scope that wraps an operation.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(HybridStoreAccessGrpc));
        private static readonly NorneniaStopWatch.SwLog norneniaLog = new NorneniaStopWatch.SwLog(typeof(HybridStoreAccessGrpc));
        /// <summary>
        /// Created lazily by Connect and then reused for every client this instance hands out.
        /// </summary>
        private GrpcChannel channelHybridStore;
        private const int retryMax = 5;
        /// <summary>
        /// Step in milliseconds for GetRetryWait; the wait grows by this much per retry count.
        /// </summary>
        private const int retryDelay = 250;
        /// <summary>
        /// A single static generator, shared by all instances, supplies the random part of the
        /// retry wait.
        /// </summary>
        private static readonly Random retryJitter = new Random();

        /// <summary>
        /// Sentinel for "keep forever". CalcRetention returns it for negative months, and
        /// RetDateDisplay shows any date at or after it as "Forever".
        /// </summary>
        private static readonly Timestamp s_DateForever = Timestamp.FromDateTime(new DateTime(9999, 12, 31, 0, 0, 0, DateTimeKind.Utc));
        public static DateTime DateForever => s_DateForever.ToDateTime();

        public string Name { get; private set; }
        public HybridStoreConnection.ConnectionSettings HsConnectionSettings { get; private set; }
        public Guid Tenant { get; private set; }
        public string TenantStr { get; private set; }
        public bool IsUrl { get; private set; }
        public short Archive { get; private set; }
        public const string ColumnName = "HSFILEID";

        /// <summary>
        /// Builds a channel whose service config applies one retry policy to every method
        /// (MethodName.Default). A call gets at most 5 attempts in total, and only Unavailable and
        /// DeadlineExceeded responses trigger a retry. The backoff ceiling starts at 250 ms and
        /// grows by 1.5 times per attempt up to 1250 ms: 250, 375, 562.5 and then 843.75 ms. The
        /// actual delay is drawn at random below each ceiling.
        /// </summary>
        private GrpcChannel CreateChannel()
        {
            if (!IsUrl)
                throw new NotSupportedException("Cannot create channel for configured/logical name [" + Name + "]. Need real server endpoint (URL).");

            var defaultMethodConfig = new MethodConfig
            {
                Names = { MethodName.Default },
                RetryPolicy = new RetryPolicy
                {
                    MaxAttempts = 5,
                    InitialBackoff = TimeSpan.FromMilliseconds(250),
                    MaxBackoff = TimeSpan.FromMilliseconds(1250),
                    BackoffMultiplier = 1.5,
                    RetryableStatusCodes =
                    {
                        StatusCode.Unavailable,
                        StatusCode.DeadlineExceeded
                    }
                }
            };

            // DisposeHttpClient = true means disposing the channel also disposes the HTTP client
            // built over the WinHttpHandler.
            var channel = GrpcChannel.ForAddress(HsConnectionSettings.url, new GrpcChannelOptions
            {
                HttpHandler = new System.Net.Http.WinHttpHandler(), DisposeHttpClient = true,
                
                ServiceConfig = new ServiceConfig
                {
                    MethodConfigs = { defaultMethodConfig }
                }
            });

            return channel;
        }

        /// <summary>
        /// Linear wait plus jitter. For example, retryCount 2 gives 2 × 250 = 500 ms plus 0 to 124
        /// ms from Next(125), so between 500 and 624 ms.
        /// </summary>
        private TimeSpan GetRetryWait(int retryCount)
        {
            return TimeSpan.FromMilliseconds(retryDelay * retryCount + retryJitter.Next(125));
        }

        /// <summary>
        /// Turns server error trailers into a HybridStoreFault. A UTF-8 detail trailer is preferred
        /// as the message; without it the RpcException message is used. Status and operation text
        /// that is missing or does not parse as the enum becomes UnknownError and unknown.
        /// </summary>
        private static HybridStoreFault ToHybridStoreFault(RpcException rpcException)
        {
            if (rpcException == null)
                throw new ArgumentNullException(nameof(rpcException));

            var errorText = rpcException.Trailers?.GetValue(GrpcMetaDataKeys.HsErrorText) ?? string.Empty;
            var operationValue = rpcException.Trailers?.GetValue(GrpcMetaDataKeys.HsOperation) ?? string.Empty;
            var detailBytes = rpcException.Trailers?.GetValueBytes(GrpcMetaDataKeys.HsErrorDetail) ?? Array.Empty<byte>();
            var message = detailBytes.Length > 0 ? Encoding.UTF8.GetString(detailBytes) : rpcException.Message;

            if (!Enum.TryParse<HybridStoreStatus>(errorText, out var errorCode))
                errorCode = HybridStoreStatus.UnknownError;

            if (!Enum.TryParse<HybridStoreOperation>(operationValue, out var operation))
                operation = HybridStoreOperation.unknown;

            return new HybridStoreFault
            {
                ErrorCode = errorCode,
                Operation = operation,
                ErrorMessage = message
            };
        }

        /// <summary>
        /// If CreateChannel throws, the field stays null, so a later call tries to create the
        /// channel again. Each successful call returns a fresh client over the shared channel.
        /// </summary>
        internal global::HybridStore.API.GRPC.HybridStore.HybridStoreClient Connect()
        {
            try
            {
                if (channelHybridStore == null)
                {
                    channelHybridStore = CreateChannel();
                }
                return new global::HybridStore.API.GRPC.HybridStore.HybridStoreClient(channelHybridStore);
            }
            catch (Exception ex)
            {
                // In name mode HsConnectionSettings is null, so the logged URL is empty.
                log.Error($"Failed to connect with url/name=[{HsConnectionSettings?.url}]", ex);
                throw;
            }
        }

        /// <summary>
        /// Falls back to the fault's ToString when ErrorMessage is null, so the exception always
        /// gets a reason text.
        /// </summary>
        private static FaultException<HybridStoreFault> CreateFault(HybridStoreFault fault)
        {
            return new FaultException<HybridStoreFault>(fault, fault.ErrorMessage ?? fault.ToString());
        }

        /// <summary>
        /// The FaultException check must come first. FaultException derives from
        /// CommunicationException, so testing the later branch first would make every fault
        /// retryable. A fault whose detail or error code is null is treated as retryable.
        /// </summary>
        public static bool IsRetryableError(Exception ex, [CallerMemberName] string name = "")
        {
            if (ex is FaultException<HybridStoreFault> fault)
            {
                var faultCode = fault?.Detail?.ErrorCode;
                if (faultCode is HybridStoreStatus code)
                {
                    // These are all faults reported by HybridStore explcitly. Retry is not necessary.
                    if ((int)code >= 3 && (int)code <= 20)
                        return false;
                }

                return true;
            }

            if (ex is CommunicationException)
                return true;

            if (ex is TimeoutException)
                return true;

            return false;
        }

        public static int RetMonthsFromNow(DateTime retDate, DateTime date2)
        {
            // Any year of 9999, such as the sentinel, yields -1. CalcRetention maps that back to
            // the forever date.
            if (retDate.Year >= 9999)
                return -1;

            DateTime dateTimeNow = System.DateTime.UtcNow;
            // The result is months from now to retDate, counting calendar months only and ignoring
            // days. For example, retDate 2030-03 seen in 2025-01 gives (2030-2025)*12+(3-1) = 62,
            // so a past date gives a negative value. date2 is not used.
            int months = (retDate.Year - dateTimeNow.Year) * 12 + (retDate.Month - dateTimeNow.Month);
            return months;
        }

        /// <summary>
        /// Negative months give the sentinel, and zero gives the current UTC instant. AddMonths
        /// clamps the day to the target month's length: 31 January plus 1 month gives the last day
        /// of February.
        /// </summary>
        private static Timestamp CalcRetention(int months)
        {
            if (months < 0)
                return s_DateForever;

            DateTime dt = System.DateTime.UtcNow;
            if (months > 0)
                dt = dt.AddMonths(months);
            return Timestamp.FromDateTime(dt);
        }

        /// <summary>
        /// Timestamp.FromDateTime accepts only UTC values. Local and Unspecified kinds are
        /// converted first, and ToUniversalTime treats Unspecified as local time.
        /// </summary>
        private static Timestamp ToGrpc(DateTime dateTime)
        {
            if (dateTime.Kind != DateTimeKind.Utc)
                dateTime = dateTime.ToUniversalTime();
            return Timestamp.FromDateTime(dateTime);
        }

        /// <summary>
        /// Convenience form that starts from a default FileOut and returns it after the ref
        /// overload has filled it in.
        /// </summary>
        public FileOut GetFile(long hsFileId)
        {
            FileOut fileOut = default;
            GetFile(hsFileId, ref fileOut);
            return fileOut;
        }

        /// <summary>
        /// Reads the whole file as a single stream.
        /// </summary>
        internal static async Task<(HsFileMetadata metadata, Stream file)> ReadAsyncStream(global::HybridStore.API.GRPC.HybridStore.HybridStoreClient hs,
            global::HybridStore.API.GRPC.HsReadRequest fileid, CancellationToken cancellationToken = default)
        {
            // The first message of the read stream must exist and must carry the metadata. Its
            // data chunk, together with metadata.Size, seeds the AsyncStream, which goes on to
            // pull the remaining chunks from the same response stream and also receives the call
            // object.
            if (hs is null)
                throw new ArgumentNullException(nameof(hs));
            if (fileid is null)
                throw new ArgumentNullException(nameof(fileid));

            var readResp = hs.ReadFile(fileid);
            if (await readResp.ResponseStream.MoveNext() == false)
            {
                // An empty response stream is reported as InternalProgramError for the readFile
                // operation, not as a missing file.
                var message = CreateFault(new HybridStoreFault { ErrorCode = HybridStoreStatus.InternalProgramError, ErrorMessage = $"Missing response from data stream (readFile)", Operation = HybridStoreOperation.readFile });
                throw message;
            }

            var current = readResp.ResponseStream.Current;
            var metadata = current.Metadata;
            if (metadata is null)
            {
                var message = CreateFault(new HybridStoreFault { ErrorCode = HybridStoreStatus.InternalProgramError, ErrorMessage = $"Missing metadata on read stream ", Operation = HybridStoreOperation.readFile });
                throw message;
            }

            var data = current.Data;
            // Only the first message has been consumed at this point. The rest of the file is read
            // lazily as the caller reads the returned stream.
            var stream = new AsyncStream<HsReadResponse>(readResp.ResponseStream, metadata.Size, data.Memory, readResp, cancellationToken);

            return (metadata, stream);
        }

        /// <summary>
        /// Blocks on the async read with GetAwaiter().GetResult(). The FileOut gets checksum, name
        /// and size from the first message's metadata. Its File is an HsStreamSeekableRead over the
        /// live stream, built with this instance, the id and fo.
        /// </summary>
        public void GetFile(long hsFileId, ref FileOut fo)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "GetFile", Tenant, hsFileId))
            {
                if (log.IsInfoEnabled)
                    log.InfoFormat("[{0}] Reading file [{1}]", Tenant, hsFileId);

                // Flags 0 is sent unchanged on every read and info request in this class.
                var request = new HsReadRequest { ClientId = TenantStr, Id = hsFileId, Flags = 0 };
                var result = RetryCall(hs =>
                {
                   return ReadAsyncStream(hs, request).GetAwaiter().GetResult();
                }, "GetFile");

                var metadata = result.Item1;
                var stream = result.Item2;
                fo.Md5 = new Md5Value(metadata.CheckSum);
                fo.FileName = metadata.Name;
                fo.FileSize = metadata.Size;
                fo.File = new HsStreamSeekableRead(this, hsFileId, fo, stream);
            }
        }

        /// <summary>
        /// The int length is widened to long when it is passed on to the ref overload.
        /// </summary>
        public FileOut GetFileRange(long hsFileId, long pos, int length)
        {
            FileOut fileOut = default;
            GetFileRange(hsFileId, pos, length, ref fileOut);
            return fileOut;
        }

        /// <summary>
        /// Unlike GetFile, this overload reads the whole range into memory before returning.
        /// </summary>
        public void GetFileRange(long hsFileId, long pos, long length, ref FileOut fo)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "GetFile", Tenant, hsFileId))
            {
                if (log.IsInfoEnabled)
                    log.InfoFormat("[{0}] Reading range file [{1}] at pos: {2} length: {3}", Tenant, hsFileId, pos, length);

                var request = new HsReadRangeRequest { ClientId = TenantStr, Id = hsFileId, Flags = 0, Position = pos, Length = length };
                var result = RetryCall(hs =>
                {
                    HsFileMetadata md = null;
                    // The buffer is created inside the lambda, so each run of the lambda starts
                    // with an empty one and does not mix in data from an earlier attempt.
                    var memoryData = new MemoryStream();
                    using (var stream = hs.ReadFileRange(request))
                    {
                        while (stream.ResponseStream.MoveNext().GetAwaiter().GetResult()) //This is not optimal. The files read/written from hybridstore is normally less than 1MB so it should be ok for now.
                        {
                            var response = stream.ResponseStream.Current;
                            if (response == null)
                                break;

                            // Every chunk is appended in arrival order. The metadata kept is the
                            // last non-null one seen, and a missing Data is skipped.
                            response.Data?.WriteTo(memoryData);
                            if (response.Metadata != null)
                                md = response.Metadata;
                        }
                    }
                    // Rewinds the buffer so the caller reads the range from its first byte.
                    memoryData.Position = 0;
                    return (memoryData, md);
                }, "GetFileRange");

                // No message carried metadata, which includes an empty response stream, so the
                // call is reported as a readFile fault with the id, position and length in the
                // message.
                if (result.Item2 == null)
                {
                    var fault1 = new HybridStoreFault();
                    fault1.ErrorCode = HybridStoreStatus.UnknownError;
                    fault1.ErrorMessage = string.Format("[{0}] returned empty data - hsFileId: {1} pos: {2} length: {3}", "GetFileRange", hsFileId, pos, length);
                    fault1.Operation = HybridStoreOperation.readFile;
                    throw new FaultException<HybridStoreFault>(fault1);
                }

                fo.Md5 = new Md5Value(result.Item2.CheckSum);
                fo.FileName = result.Item2.Name;
                fo.FileSize = result.Item2.Size;
                fo.File = result.Item1;
            }
        }

        /// <summary>
        /// The months are turned into an absolute date by CalcRetention: negative means forever and
        /// 0 means the current instant.
        /// </summary>
        public void ExtendRetentionTime(long hsFileId, int retentionMonthsFromNow)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "ExtendRetentionTime", Tenant, hsFileId))
            {
                if (log.IsInfoEnabled)
                    log.InfoFormat("[{0}] Extend retention time on [{1}] with [{2}] months", Tenant, hsFileId, retentionMonthsFromNow);

                var request = new HsChangeRetentionTimeRequest { ClientId = TenantStr, Id = hsFileId, RetentionDate = CalcRetention(retentionMonthsFromNow) };
                RetryCall<HsChangeRetentionTimeResponse>(hs =>
                {
                    return hs.ChangeRetentionTime(request);
                }, "ExtendRetentionTime");
            }
        }

        /// <summary>
        /// The date goes through ToGrpc, so a local or unspecified DateTime is converted to UTC
        /// before it is sent.
        /// </summary>
        public void ExtendRetentionTime(long hsFileId, DateTime retentionDate)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "ExtendRetentionTime", Tenant, hsFileId))
            {
                if (log.IsInfoEnabled)
                    log.InfoFormat("[{0}] Extend retention time on [{1}] to [{2}] retention date", Tenant, hsFileId, retentionDate);

                var request = new HsChangeRetentionTimeRequest { ClientId = TenantStr, Id = hsFileId, RetentionDate = ToGrpc(retentionDate) };
                var response = RetryCall<HsChangeRetentionTimeResponse>(hs =>
                {
                    return hs.ChangeRetentionTime(request);
                }, "ExtendRetentionTime");
            }
        }

        /// <summary>
        /// Yields the upload as a sequence of messages with chunks of up to 512 KiB. Because this
        /// is an async iterator, the null checks run only when enumeration starts, not when the
        /// method is called.
        /// </summary>
        internal static async IAsyncEnumerable<HsWriteRequest> CreateFileEnumerable(HsWriteRequestMetadata request, Stream data, CancellationToken? cancellationToken = default)
        {
            if (request is null)
                throw new ArgumentNullException(nameof(request));

            if (data is null)
                throw new ArgumentNullException(nameof(data));

            var readCt = cancellationToken ?? CancellationToken.None;
            const int maxChunkSize = 512 * 1024;
            // One buffer is reused for every chunk, and UnsafeWrap does not copy it. Each yielded
            // message must therefore be consumed before the enumerator advances and the next read
            // overwrites the buffer.
            byte[] buffer = new byte[maxChunkSize];

            // The first message is always sent and always carries the metadata, even for an empty
            // stream, where bytesRead is 0 and the chunk is empty.
            int bytesRead = await data.ReadAsync(buffer, 0, buffer.Length, readCt);

            yield return new HsWriteRequest
            {
                Data = UnsafeByteOperations.UnsafeWrap(new ReadOnlyMemory<byte>(buffer, 0, bytesRead)),
                Metadata = request
            };

            // Later messages carry only data. The loop ends at the first read that returns 0
            // bytes.
            while ((bytesRead = await data.ReadAsync(buffer, 0, buffer.Length, readCt)) > 0)
            {
                yield return new HsWriteRequest { Data = UnsafeByteOperations.UnsafeWrap(new ReadOnlyMemory<byte>(buffer, 0, bytesRead)) };
            }
        }

        /// <summary>
        /// The stopwatch scope and the log line get the scheme number in the position where other
        /// operations put a file id.
        /// </summary>
        public FileID SaveFile(INorneniaFileInfo info, int hsScheme, int retentionMonthsFromNow)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "WriteFile", Tenant, hsScheme))
            {
                if (log.IsInfoEnabled)
                    log.InfoFormat("[{0}] Writing to file [{1}] with retention time [{2}] months", Tenant, hsScheme, retentionMonthsFromNow);

                // The checksum and size come from the caller's file info and are sent as they are,
                // not computed from the stream.
                var hsMetadata = new HsWriteRequestMetadata
                {
                    ClientId = TenantStr,
                    CheckSum = info.ClientMd5.AsString,
                    Name = info.Name,
                    RetentionDate = CalcRetention(retentionMonthsFromNow),
                    Scheme = hsScheme,
                    Size = info.Size
                };

                var response = RetryCall<HsWriteResponse>(hs =>
                {
                    // Rewinds a seekable stream before each run of the lambda, so a repeated write
                    // sends the file from the start. A stream that cannot seek is read from
                    // wherever it currently stands.
                    if (info.ClientFile.CanSeek)
                        info.ClientFile.Position = 0;
                    return WriteFile(hs, hsMetadata, info.ClientFile).GetAwaiter().GetResult();
                }, "WriteFile");

                // The server-assigned id is paired with this instance's Archive, and the resulting
                // other id is recorded on the file info before the FileID is returned.
                var fileId = new FileID(new HybridStoreFile(response.Id, Archive));
                info.SetServerFile(fileId.OtherID);
                return fileId;
            }
        }

        /// <summary> Writes a full file to the server in a streaming fashion.
        /// </summary>
        /// <exception cref="ArgumentNullException">Missing client, metadata or data.</exception>
        private static async Task<HsWriteResponse> WriteFile(global::HybridStore.API.GRPC.HybridStore.HybridStoreClient hs,
            HsWriteRequestMetadata request, Stream data, CancellationToken cancellationToken = default)
        {
            // The data stream is not checked here. A null stream surfaces from
            // CreateFileEnumerable on the first step of the await foreach, after the
            // client-streaming call has been opened.
            if (request is null)
                throw new ArgumentNullException(nameof(request));

            if (hs is null)
                throw new ArgumentNullException(nameof(hs));

            var enumerable = CreateFileEnumerable(request, data, cancellationToken);
            // Each message is awaited before the next is requested, which keeps the shared chunk
            // buffer stable while it is written. Completing the request stream tells the server
            // the upload has ended, and only then is the response with the new id awaited.
            using var call = hs.WriteFile(cancellationToken: cancellationToken);
            await foreach (var item in enumerable.ConfigureAwait(false))
                await call.RequestStream.WriteAsync(item).ConfigureAwait(false);
            await call.RequestStream.CompleteAsync().ConfigureAwait(false);
            return await call.ResponseAsync.ConfigureAwait(false);
        }

        /// <summary>
        /// Same flow as the months overload, except the retention date is converted with ToGrpc
        /// instead of computed by CalcRetention.
        /// </summary>
        public FileID SaveFile(INorneniaFileInfo info, int hsScheme, DateTime retentionDate)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "WriteFile", Tenant, hsScheme))
            {
                if (log.IsInfoEnabled)
                    log.InfoFormat("[{0}] Writing to file [{1}] with retention on date [{2}]", Tenant, hsScheme, retentionDate);

                var hsMetadata = new HsWriteRequestMetadata
                {
                    ClientId = TenantStr,
                    CheckSum = info.ClientMd5.AsString,
                    Name = info.Name,
                    RetentionDate = ToGrpc(retentionDate),
                    Scheme = hsScheme,
                    Size = info.Size
                };

                var response = RetryCall<HsWriteResponse>(hs =>
                {
                    if (info.ClientFile.CanSeek)
                        info.ClientFile.Position = 0;
                    return WriteFile(hs, hsMetadata, info.ClientFile).GetAwaiter().GetResult();
                }, "WriteFile");

                var fileId = new FileID(new HybridStoreFile(response.Id, Archive));
                info.SetServerFile(fileId.OtherID);
                return fileId;
            }
        }

        /// <summary>
        /// Reads only the file info, not the content. Timestamp.ToDateTime returns a UTC DateTime.
        /// </summary>
        public DateTime GetFileRetentionDate(long hsFileId)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "GetFileRetentionDate", Tenant))
            {
                if (log.IsInfoEnabled)
                    log.InfoFormat("[{0}] Extend retention time on [{1}]", Tenant, hsFileId);

                var request = new HsReadRequest { ClientId = TenantStr, Id = hsFileId, Flags = 0 };
                var retentionDate = RetryCall<DateTime>(hs =>
                {
                    return hs.ReadInfo(request).Metadata.RetentionDate.ToDateTime();
                }, "GetFileRetentionDate");

                return retentionDate;
            }
        }

        /// <summary>
        /// Values at or after the sentinel are shown as "Forever". Other values use the current
        /// culture's DateTime.ToString, either in UTC or converted to local time.
        /// </summary>
        private string RetDateDisplay(Timestamp retDateUtc, bool useUtc)
        {
            if (retDateUtc >= s_DateForever)
                return "Forever";

            DateTime dtUtc = retDateUtc.ToDateTime();
            return !useUtc ? dtUtc.ToLocalTime().ToString() : dtUtc.ToString();
        }

        /// <summary>
        /// The returned keys are matched case-insensitively. The creation date also passes through
        /// RetDateDisplay, and the server's extra info text is passed to JsonHelper.FormatJson
        /// before display.
        /// </summary>
        public Dictionary<string, string> GetFileInfo(long hsFileId)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "GetFileInfo", Tenant))
            {
                if (log.IsInfoEnabled)
                    log.InfoFormat("[{0}] Extend retention time on [{1}]", Tenant, hsFileId);

                var request = new HsReadRequest { ClientId = TenantStr, Flags = 0, Id = hsFileId };
                var response = RetryCall<HsInfoResponse>(hs =>
                {
                    return hs.ReadInfo(request);
                }, "GetFileInfo");

                var metadata = response.Metadata;
                return new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
                {
                    ["Name"] = metadata.Name,
                    ["Retention Date"] = RetDateDisplay(metadata.RetentionDate, true),
                    ["Scheme"] = metadata.Scheme.ToString(),
                    ["File size"] = metadata.Size.ToString(),
                    ["Checksum"] = metadata.CheckSum,
                    ["Creation date"] = RetDateDisplay(metadata.CreationDate, true),
                    ["File type"] = metadata.FileType.ToString(),
                    ["# Other Info"] = JsonHelper.FormatJson(response.Info)
                };
            }
        }

        public bool DeleteFile(long hsFileId)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "DeleteFile", Tenant))
            {
                if (log.IsInfoEnabled)
                    log.InfoFormat("[{0}] Delete file [{1}]", Tenant, hsFileId);

                var del = new global::HybridStore.API.GRPC.HsDeleteFileRequest { ClientId = TenantStr, Id = hsFileId };
                // Returns the server's Done flag as the result, so false is a normal answer from
                // the server rather than an exception.
                bool deleted = RetryCall<bool>(hs =>
                {
                    return hs.DeleteFile(del).Done;
                }, "DeleteFile");
                return deleted;
            }
        }

        /// <summary>
        /// Asks the server to copy an existing file under a new name, scheme and retention. No file
        /// data passes through this client, and the new id is recorded on info the same way
        /// SaveFile does it.
        /// </summary>
        public FileID DuplicateFile(long hsFileId, INorneniaFileInfo info, int hsScheme, int retentionMonthsFromNow)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "DuplicateFile", Tenant, hsScheme))
            {
                if (log.IsInfoEnabled)
                    log.InfoFormat("[{0}] Duplicate file scheme [{1}] existingId [{2}] retentionMonths [{3}]", Tenant, hsScheme, hsFileId, retentionMonthsFromNow);

                var request = new HsDuplicateRequest
                {
                    ClientId = TenantStr,
                    ExistingId = hsFileId,
                    Name = info.Name,
                    RetentionDate = CalcRetention(retentionMonthsFromNow),
                    Scheme = (int)hsScheme
                };

                var response = RetryCall<HsWriteResponse>(hs =>
                {
                    return hs.DuplicateFile(request);
                }, "DuplicateFile");

                var fileId = new FileID(new HybridStoreFile(response.Id, Archive));
                info.SetServerFile(fileId.OtherID);
                return fileId;
            }
        }

        /// <summary>
        /// Explicit-date form of DuplicateFile; only the retention conversion differs.
        /// </summary>
        public FileID DuplicateFile(long hsFileId, INorneniaFileInfo info, int hsScheme, DateTime retentionDate)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "DuplicateFile", Tenant, hsScheme))
            {
                if (log.IsInfoEnabled)
                    log.InfoFormat("[{0}] Duplicate file scheme [{1}] existingId [{2}] retentionDate [{3}]", Tenant, hsScheme, hsFileId, retentionDate);

                var request = new HsDuplicateRequest
                {
                    ClientId = TenantStr,
                    ExistingId = hsFileId,
                    Name = info.Name,
                    RetentionDate = ToGrpc(retentionDate),
                    Scheme = (int)hsScheme
                };

                var response = RetryCall<HsWriteResponse>(hs =>
                {
                    return hs.DuplicateFile(request);
                }, "DuplicateFile");

                var fileId = new FileID(new HybridStoreFile(response.Id, Archive));
                info.SetServerFile(fileId.OtherID);
                return fileId;
            }
        }

        public List<SchemeInfo> ListSchemes()
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "ListSchemes", Tenant))
            {
                if (log.IsInfoEnabled)
                    log.InfoFormat("[{0}] Get Schemes", Tenant);

                var request = new HsSchemeInfoRequest { ClientId = TenantStr };
                var response = RetryCall<HsSchemeInfoResponse>(hs =>
                {
                    return hs.ListSchemes(request);
                }, "ListSchemes");

                // Keeps each scheme's id and name and passes null as the third SchemeInfo
                // argument.
                var schemes = response.SchemeInfoList.Select(s => new SchemeInfo(s.SchemeId, s.Name, null)).ToList();
                return schemes;
            }
        }
    }
}
