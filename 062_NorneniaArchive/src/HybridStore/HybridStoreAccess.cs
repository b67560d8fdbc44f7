using Google.Protobuf.WellKnownTypes;
using HybridStore.API;
using log4net;
using Nornenia.Archive.Config.Client;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using static Nornenia.Archive.Fifs.Fifs;


namespace Nornenia.Archive.HybridStore {
	public partial class HybridStoreAccess : IHybridStoreAccess {
		public const string ColumnName = "HSFILEID";

		static ILog log = LogManager.GetLogger(typeof(HybridStoreAccess));
		static NorneniaStopWatch.SwLog norneniaLog = new NorneniaStopWatch.SwLog(typeof(HybridStoreAccess));
		static readonly Random retryJitter = new Random();

		static readonly DateTime s_DateForever = new DateTime(9999, 12, 31);
		public static DateTime DateForever { get { return s_DateForever; } }

		public string Name { get; private set; }
		public HybridStoreConnection.ConnectionSettings HsConnectionSettings { get; private set; }
		public Guid Tenant { get; private set; }
		public string TenantStr { get; private set; }
		public bool IsUrl { get; private set; }
		public Int16 Archive { get; private set; }

		ChannelFactory<IHybridStore> factoryHybridStore;

		const int retryMax = 5;
		const int retryDelay = 250;

		public HybridStoreAccess (string urlOrName, Guid tenantGuid, Int16 archive) : this(urlOrName, tenantGuid, archive, TimeSpan.Zero) {
		}

		public HybridStoreAccess (string urlOrName, Guid tenantGuid, Int16 archive, TimeSpan wcfTimeout) {
			Tenant    = tenantGuid;
			TenantStr = tenantGuid.ToString("D");
			Archive   = archive;

			if (HybridStoreConnection.IsUrl(urlOrName)) {
				IsUrl = true;
				Name = null;

				// The connection settings are taken from the URL and used in place of the config file settings.
				HsConnectionSettings = HybridStoreConnection.ParseUrl(urlOrName);
				// TimeSpan.Zero from the shorter constructor is passed through unchanged, so the
				// binding built from these settings decides how a zero timeout is treated.
				HsConnectionSettings.timeOut = wcfTimeout;

			} else {
				IsUrl = false;
				// Without a URL the string is used as an endpoint name in the client configuration
				// file, and the name is resolved only when the factory is first created in
				// Connect.
				Name = urlOrName;
				HsConnectionSettings = null;
			}
		}

		/// <summary>
		/// A faulted factory can no longer create channels, so it is reported as absent and Connect
		/// builds a fresh one; Opened or Created factories are reused.
		/// </summary>
		ChannelFactory<IHybridStore> TestChannelFactory (ref ChannelFactory<IHybridStore> factoryToTest) {
			ChannelFactory<IHybridStore> factory = factoryToTest;
			if (factory != null) {
				if (factory.State != CommunicationState.Faulted) {
					return factory;
				}
			}
			return null;
		}

		ChannelFactory<IHybridStore> ChannelFactory () {
			ChannelFactory<IHybridStore> factory;
			if (IsUrl) {
				//
				// If connection specified by URL, create the binding with these settings instead of app.config for client.
				//

				var wcfBinding = HybridStoreConnection.CreateBinding(HsConnectionSettings);
				var endpoint = new EndpointAddress(HsConnectionSettings.url);

				factory = new ChannelFactory<IHybridStore>(wcfBinding, endpoint);
			} else {
				//
				// If Name is not a proper http or net.tcp URI it is treated as a endpoint name
				// for an old-fashioned configuration file and an exception is thrown if the name is not found.
				// ChannelFactory derives the endpoint from the config file and only implements the class instance returned by CreateChannel() 
				//
#if NETFRAMEWORK
				factory = new ChannelFactory<IHybridStore>(Name);
#else
				// endpoint names from an app.config client section exist only on .NET Framework
				throw new PlatformNotSupportedException("HybridStore endpoint name '" + Name + "' needs the .NET Framework client configuration; give a URL.");
#endif
			}
			return factory;
		}

		/// <summary>
		/// Wait grows linearly with the attempt number plus up to 124 ms of random jitter, e.g.
		/// retryCount 2 gives 500 to 624 ms, so parallel callers do not retry in lockstep.
		/// </summary>
		TimeSpan GetRetryWait (int retryCount) => TimeSpan.FromMilliseconds(retryDelay * retryCount + retryJitter.Next(125));

		/// <summary>
		/// A fault carrying one of the listed status codes describes a request the service has
		/// rejected on its merits, so repeating it cannot succeed; any other fault, including one
		/// with no detail or code, is retried.
		/// </summary>
		public static bool IsRetryableError (Exception ex, [CallerMemberName] string name = "") {
			if (ex is FaultException<HybridStoreFault> hsFaultException) {
				if (hsFaultException?.Detail?.ErrorCode is HybridStoreStatus statusErrorCode) {
					switch (statusErrorCode) {
					case HybridStoreStatus.NotFound:
					case HybridStoreStatus.OpenFailed:
					case HybridStoreStatus.WriteProtected:
					case HybridStoreStatus.BadHandle:
					case HybridStoreStatus.BadRequest:
					case HybridStoreStatus.BadPolicy:
					case HybridStoreStatus.WriteFailed:
					case HybridStoreStatus.BadCheckSum:
					case HybridStoreStatus.NoPlace:
					case HybridStoreStatus.BadType:
					case HybridStoreStatus.BadName:
					case HybridStoreStatus.NotAllowed:
					case HybridStoreStatus.Canceled:
					case HybridStoreStatus.BadSchemeID:
					case HybridStoreStatus.BadRange:
					case HybridStoreStatus.BadClientID:
					case HybridStoreStatus.BadDate:
						return false;
					}
				}
				return true;
			}

			//
			// Treat all communication errors as retryable, known parameters to faults are not.
			//

			if (ex is CommunicationException) return true;
			if (ex is TimeoutException) return true;
			return false;
		}

		/// <summary>
		/// The factory is cached per instance and rebuilt only after it faults; each call still
		/// gets a new channel, which the caller is responsible for closing or aborting.
		/// </summary>
		internal IHybridStore Connect () {
			ChannelFactory<IHybridStore> factory = TestChannelFactory(ref factoryHybridStore);
			if (factory == null) {
				factory = ChannelFactory();
				this.factoryHybridStore = factory;
			}

			IHybridStore chan;

			chan = factory.CreateChannel();

			return chan;
		}

		/// <summary>
		/// Only year and month count, so the day of month is ignored, and date2 is not used; a year
		/// of 9999 or later returns -1, matching the forever value that CalcRetention maps negative
		/// counts to.
		/// </summary>
		public static int RetMonthsFromNow (DateTime retDate, DateTime date2) {
			if (retDate.Year >= 9999) return -1;

			DateTime now = DateTime.UtcNow;
			// Example: retention in March 2026 seen from November 2025 gives 1 * 12 + (3 - 11) = 4
			// months; a past date gives a negative count.
			int yearDif = retDate.Year - now.Year;
			int monthDif = retDate.Month - now.Month;
			int dif = yearDif * 12 + monthDif;
			return dif;
		}

		public static DateTime CalcRetention (int months) {
			//
			// Calculates the retention date from a given months count.
			// 0 is now or never, -1 is forever.
			//
			// 0 = DateTime.UtcNow
			// negative = DateForever
			// else DateTime.UtcNow + months
			//

			if (months == 0) return DateTime.UtcNow;

			if (months < 0)
				return s_DateForever;

			// AddMonths clamps to the last day of the target month, so one month from 31 January
			// becomes 28 or 29 February.
			return DateTime.UtcNow.AddMonths(months);
		}

        public FileOut GetFile (long hsFileId) {
			FileOut fo = default;
            GetFile (hsFileId, ref fo);
            return  fo;
		}

		public void GetFile (long hsFileId, ref FileOut fo) {
			using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "GetFile", Tenant, hsFileId)) {
				if (log.IsInfoEnabled) {
					log.InfoFormat("HSGetFile {0} {1}", Tenant, hsFileId);
				}

				var request = new HsReadRequest(TenantStr, 0, hsFileId);
				// The returned stream keeps a reference to this instance and to fo, so later reads
				// beyond the initial data can go back to the service through the same connection.
				var md5 = RetryCall<HsReadResponse>(hs => hs.ReadFile(request), "GetFile");
                fo.Md5 = new Md5Value(md5.CheckSum);
                fo.FileName = md5.Name;
                fo.FileSize = md5.Size;
                fo.File = new HsStreamSeekableRead(this, hsFileId, fo, md5.Data);
			}
		}

		public FileOut GetFileRange (long hsFileId, long pos, int length) {
			FileOut fo = default;
            GetFileRange (hsFileId, pos, length, ref fo);
            return fo;
		}

		/// <summary>
		/// The int overload above widens its length to long and forwards here; both log under the
		/// same stopwatch name as GetFile.
		/// </summary>
		public void GetFileRange (long hsFileId, long pos, long length, ref FileOut fo) {
			using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "GetFile", Tenant, hsFileId)) {
				if (log.IsInfoEnabled) {
					log.InfoFormat("HSGetFileRange {0} {1} {2} {3}", Tenant, hsFileId, pos, length);
				}

				var request = new HsReadRangeRequest();
				request.ClientId = TenantStr;
				request.Id = hsFileId;
				request.Flags = 0;
				request.Position = pos;
				request.Length = length;
				var md5 = RetryCall<HsReadRangeResponse>(hs => hs.ReadFileRange(request), "GetFileRange");
                fo.Md5 = new Md5Value(md5.CheckSum);
                fo.FileName = md5.Name;
                // FileSize holds the length actually returned for the range, which can be shorter
                // than requested near the end of the file.
                fo.FileSize = md5.RangeSize;
                fo.File = md5.Data;
			}
		}

		public void ExtendRetentionTime (long hsFileId, int retentionMonthsFromNow) {
			using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "ExtendRetentionTime", Tenant, hsFileId)) {
				if (log.IsInfoEnabled) {
					log.InfoFormat("HSExtendRetentionTime {0} {1} {2} (monthsFromNow).", Tenant, hsFileId, retentionMonthsFromNow);
				}

				var request = new ChangeRetentionTimeRequest(TenantStr, hsFileId, CalcRetention(retentionMonthsFromNow));
				RetryCall<ChangeRetentionTimeResponse>(hs => hs.ChangeRetentionTime(request), "ExtendRetentionTime");
			}
		}


		public void ExtendRetentionTime (long hsFileId, DateTime retentionDate) {
			using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "ExtendRetentionTime", Tenant, hsFileId)) {
				if (log.IsInfoEnabled) {
					log.InfoFormat("HSExtendRetentionTime {0} {1} {2}.", Tenant, hsFileId, retentionDate);
				}

				var request = new ChangeRetentionTimeRequest(TenantStr, hsFileId, retentionDate);
				RetryCall<ChangeRetentionTimeResponse>(hs => hs.ChangeRetentionTime(request), "ExtendRetentionTime");
			}
		}

		public FileID SaveFile (INorneniaFileInfo info, int hsScheme, int retentionMonthsFromNow) {
			using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "SaveFile", Tenant, hsScheme)) {
				if (log.IsInfoEnabled) {
					log.InfoFormat("HSSaveFile {0} {1} {2} (monthsFromNow).", Tenant, hsScheme, retentionMonthsFromNow);
				}

				var hsWrite = new HsWriteRequest(info.ClientMd5.AsString, TenantStr, info.Name, CalcRetention(retentionMonthsFromNow), hsScheme, info.Size, info.ClientFile);
				// A retry would resend the stream from wherever the failed attempt left it, so a
				// seekable stream is rewound first; a non-seekable one is sent from its current
				// position.
				var write = RetryCall<HsWriteResponse>(hs => {
					if (hsWrite.Data.CanSeek) hsWrite.Data.Position = 0;
					return hs.WriteFile(hsWrite);
				}, "SaveFile");

				// OtherID carries the numeric service id paired with this archive number, and
				// SetServerFile records it on the caller's file info as well as returning it.
				var fileID = new FileID(new HybridStoreFile(write.Id, Archive));
				info.SetServerFile(fileID.OtherID);    // Stores the Hsfileid in the Filelinks.ServerFile temporarily
				return fileID;
			}
		}

		public FileID SaveFile (INorneniaFileInfo info, int hsScheme, DateTime retentionDate) {
			using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "SaveFile", Tenant, hsScheme)) {
				if (log.IsInfoEnabled) {
					log.InfoFormat("HSSaveFile {0} {1} {2}.", Tenant, hsScheme, retentionDate);
				}

                var hsWrite = new HsWriteRequest(info.ClientMd5.AsString, TenantStr, info.Name, retentionDate, hsScheme, info.Size, info.ClientFile);
				var write = RetryCall<HsWriteResponse>(hs => {
					if (hsWrite.Data.CanSeek) hsWrite.Data.Position = 0;
					return hs.WriteFile(hsWrite);
				}, "SaveFile");

				var fileID = new FileID(new HybridStoreFile(write.Id, Archive));
				info.SetServerFile(fileID.OtherID);    // Stores the Hsfileid in the Filelinks.ServerFile temporarily
				return fileID;
			}
		}

		public DateTime GetFileRetentionDate (long hsFileId) {
			using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "GetFileRetentionDate", Tenant)) {
				if (log.IsInfoEnabled) {
					log.InfoFormat("HSGetFileRetentionDate {0} {1}.", Tenant, hsFileId);
				}

				var request = new HsReadRequest(TenantStr, 0, hsFileId);
				var info = RetryCall(hs => hs.ReadInfo(request).RetentionDate, "GetFileRetentionDate");
				return info;
			}
		}
		string RetDateDisplay (DateTime retDateUtc, bool useUtc) {
			// Any date at or beyond 31 December 9999 is shown as Forever instead of a formatted
			// date.
			if (retDateUtc >= s_DateForever) {
				return "Forever";
			} else {
				return useUtc ? retDateUtc.ToString() : retDateUtc.ToLocalTime().ToString();
			}
		}

		public Dictionary<string, string> GetFileInfo (long hsFileId) {
			using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "GetFileInfo", Tenant)) {
				if (log.IsInfoEnabled) {
					log.InfoFormat("HSGetFileRetentionDate {0} {1}.", Tenant, hsFileId);
				}

				var request = new HsReadRequest(TenantStr, 0, hsFileId);
				var info = RetryCall<HsInfoResponse>(hs => hs.ReadInfo(request), "GetFileInfo");

				// Keys are matched case-insensitively, so callers can look up fields regardless of
				// letter case.
				var d = new Dictionary<string, string> (StringComparer.InvariantCultureIgnoreCase);
				d[Md5Hash.FieldName]        = info.Name;
				// Both dates are passed with useUtc true, so they are displayed without conversion
				// to local time.
				d[RetDate.FieldName]        = RetDateDisplay(info.RetentionDate, true);
				d[Scheme.FieldName]         = info.Scheme.ToString();
				d[Size.FieldName]           = info.Size.ToString();
				d[ClientChecksum.FieldName] = info.CheckSum;
				d[CreationDate.FieldName]   = RetDateDisplay(info.CreationDate, true);
				d[FileType.FieldName]       = info.FileType.ToString();
				d["WormInfo"]               = JsonHelper.FormatJson(info.Info);
				return d;
			}
		}

		public bool DeleteFile (long hsFileId) {
			using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "DeleteFile", Tenant)) {
				if (log.IsInfoEnabled) {
					log.InfoFormat("HSDeleteFile {0} {1}.", Tenant, hsFileId);
				}

				// Tenant.ToString() uses the default D format, giving the same text as TenantStr.
				var del = new DeleteFileRequest(Tenant.ToString(), hsFileId);
				var r = RetryCall(hs => hs.DeleteFile(del).DeleteFileResult, "DeleteFile");
				return r;
			}
		}

		public FileID DuplicateFile (long hsFileId, INorneniaFileInfo info, int hsScheme, int retentionMonthsFromNow) {
			using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "DuplicateFile", Tenant, hsScheme)) {
				if (log.IsInfoEnabled) {
					log.InfoFormat("HSDuplicateFile {0} {1} {2} {3} (monthsFromNow).", Tenant, hsScheme, hsFileId, retentionMonthsFromNow);
				}

				// The copy gets its own name, scheme and retention date; the source id is passed
				// only to select the content to copy.
				var request = new HsDuplicateRequest(TenantStr, hsFileId, info.Name, CalcRetention(retentionMonthsFromNow), hsScheme);
				var write = RetryCall(hs => hs.DuplicateFile(request), "DuplicateFile");

				var fileID = new FileID(new HybridStoreFile(write.Id, Archive));
				info.SetServerFile(fileID.OtherID);    // Stores the Hsfileid in the Filelinks.ServerFile temporarily
				return fileID;
			}
		}

		public FileID DuplicateFile (long hsFileId, INorneniaFileInfo info, int hsScheme, DateTime retentionDate) {
			using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "DuplicateFile", Tenant, hsScheme)) {
				if (log.IsInfoEnabled) {
					log.InfoFormat("HSDuplicateFile {0} {1} {2} {3}.", Tenant, hsScheme, hsFileId, retentionDate);
				}

				var request = new HsDuplicateRequest(TenantStr, hsFileId, info.Name, retentionDate, hsScheme);
				var write = RetryCall(hs => hs.DuplicateFile(request), "DuplicateFile");

				var fileID = new FileID(new HybridStoreFile(write.Id, Archive));
				info.SetServerFile(fileID.OtherID);    // Stores the Hsfileid in the Filelinks.ServerFile temporarily
				return fileID;
			}
		}

		public List<SchemeInfo> ListSchemes () {
			using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "ListSchemes", Tenant)) {
				if (log.IsInfoEnabled) {
					log.InfoFormat("HSGetSchemeInfoByClient {0}.", Tenant);
				}

				var request = new ListSchemesRequest(TenantStr);
				var list = RetryCall(hs => hs.ListSchemes(request), "ListSchemes");

				// The third SchemeInfo field is always left null here because the list response
				// supplies only id and name.
				var schemeList = list.ListSchemesResult.Select (s => new SchemeInfo (s.SchemeId, s.Name, null)).ToList();
				return schemeList;
			}
		}

	}
}
