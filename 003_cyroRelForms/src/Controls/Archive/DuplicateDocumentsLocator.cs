/*
 * Computes content hashes for a file and searches the hierarchy for documents carrying any of
 * them. For an Outlook .msg, it hashes the message, each attachment, and each nested message,
 * recursing into attached .msg files too. HashInfo holds one hash with its origin and compares by
 * value. Retrieve(path) opens the file with shared access and picks message or content hashing by
 * extension. FindDuplicates sends the hashes as one property search. The hasher and hierarchy
 * provider are created lazily on first use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.Forms.Services;
using cyroRel.Utils;
using Nornenia.Match;
using static Nornenia.Match.OutlookStorage;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Serilog;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;

namespace cyroRel.Forms.Controls.Archive
{
    /// <summary>
    /// Equality and hashing both cover all five properties, so two entries for the same hash but
    /// different file names are distinct.
    /// </summary>
    public class HashInfo : IEquatable<HashInfo>
    {
        public string Hash { get; set; }
        public bool IsMessageId { get; set; }
        public bool IsEmpty { get; set; }
        public string FileName { get; set; }
        public long FileLength { get; set; }

        /// <summary>
        /// With a MessageID, the ID string itself is hashed and IsEmpty is false. Without one, the
        /// saved message bytes are hashed instead and IsEmpty is true, so here IsEmpty marks a
        /// missing ID, not empty content. FileName and FileLength stay at their defaults.
        /// </summary>
        public static HashInfo CreateForMessageID(Lazy<FileHasher> hasher, Message msg)
        {
            string hash = msg.MessageID;
            bool hashIsEmpty;
            if (string.IsNullOrEmpty(hash))
            {
                using var ms = new MemoryStream();
                msg.Save(ms);
                ms.Seek(0, SeekOrigin.Begin);
                FileMatchInfo fileMatchInfo = hasher.Value.HashStream(ms, "dummy.msg");
                hash = fileMatchInfo.UniqueHash;
                hashIsEmpty = true;
            }
            else
            {
                hash = HashHelper.CreateHashFromString(hash);
                hashIsEmpty = false;
            }
            return new HashInfo { Hash = hash, IsMessageId = true, IsEmpty = hashIsEmpty };
        }
        
        /// <summary>
        /// IsEmpty and FileLength come from stream.Length, so the stream must support Length. A
        /// zero-byte file gives IsEmpty true and FileLength 0.
        /// </summary>
        public static HashInfo CreateForContent(Lazy<FileHasher> hasher, Stream stream, string path)
        {
            return new HashInfo { Hash = getMd5OrMessageId(hasher, stream, path), FileName = Path.GetFileName(path), IsEmpty = stream.Length == 0, FileLength = stream.Length };
        }
        
        private static string getMd5OrMessageId(Lazy<FileHasher> hasher, Stream stream, string fileName)
        {
            return hasher.Value.HashStream(stream, fileName).UniqueHash;
        }

        public override string ToString()
        {
            // Examples: "h Empty MessageId" or "h File a.pdf, 120 bytes".
            return IsMessageId ? $"{Hash} {(IsEmpty ? "Empty " : "")}MessageId" : $"{Hash} {(IsEmpty ? "Empty " : "")}File {FileName}, {FileLength} bytes";
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as HashInfo);
        }

        /// <summary>
        /// Each field's hash is rotated by a different amount before XOR, so equal values in
        /// different fields do not cancel out. Uses the same fields as Equals.
        /// </summary>
        public override int GetHashCode() =>
            CommonHelper.ROL(CommonHelper.SafeGetHashCode(Hash), 0) ^
            CommonHelper.ROL(CommonHelper.SafeGetHashCode(IsMessageId), 1) ^
            CommonHelper.ROL(CommonHelper.SafeGetHashCode(IsEmpty), 2) ^
            CommonHelper.ROL(CommonHelper.SafeGetHashCode(FileName), 3) ^
            CommonHelper.ROL(CommonHelper.SafeGetHashCode(FileLength), 4);

        /// <summary>
        /// A null other never matches, because the boxed IsMessageId bool never equals null.
        /// </summary>
        public bool Equals(HashInfo other)
        {
            return
                Equals(Hash, other?.Hash) &&
                Equals(IsMessageId, other?.IsMessageId) &&
                Equals(IsEmpty, other?.IsEmpty) &&
                Equals(FileName, other?.FileName) &&
                Equals(FileLength, other?.FileLength);
        }
    }

    public class DuplicateDocumentsLocator : IDuplicateDocumentsLocator
    {
        /// <summary>
        /// A null provider falls back to HierarchyProviderService's instance, resolved at first
        /// search rather than at construction.
        /// </summary>
        public DuplicateDocumentsLocator(IHierarchyProvider hierarchyProvider = null)
        {
            _hasher = new Lazy<FileHasher>(() => new FileHasher());
            _hierarchyProvider = new Lazy<IHierarchyProvider>(() => hierarchyProvider ?? HierarchyProviderService.Instance.HierarchyProvider);
        }

        /// <summary>
        /// ToArray must run inside the using block, because the enumeration is lazy and reads the
        /// stream. Any failure, such as a missing file, returns null, whereas an empty path gives
        /// an empty array.
        /// </summary>
        public HashInfo[] Retrieve(string path)
        {
            try
            {
                using var fs = getReadingFileStream(path);
                return Retrieve(fs, path).ToArray();
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Failed to retrieve hashes for path={Path}", path);
                return null;
            }
        }

        /// <summary>
        /// An empty path yields nothing, and a .msg extension is parsed as a message whatever its
        /// content.
        /// </summary>
        private IEnumerable<HashInfo> Retrieve(Stream stream, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
            }
            else if (isMessage(path))
            {
                using var msg = new Message(stream, false);
                foreach (var hashInfo in Retrieve(msg))
                    yield return hashInfo;
            }
            else
            {
                var hashInfo = HashInfo.CreateForContent(_hasher, stream, path);
                if (hashInfo == null)
                    _log.Warning("Failed to retrieve hash path {Path}", path);
                yield return hashInfo;
            }
        }
        
        /// <summary>
        /// Yields the message's own hash first, then each attachment in order, then each child
        /// message depth-first. An attached .msg file is itself expanded through Retrieve(stream,
        /// name).
        /// </summary>
        private IEnumerable<HashInfo> Retrieve(Message msg)
        {
            {
                var hashInfo = HashInfo.CreateForMessageID(_hasher, msg);
                if (hashInfo == null)
                    _log.Warning("Failed to retrieve hash from message {MEssage}", msg);
                yield return hashInfo;
            }
            
            if (msg.Attachments != null)
            foreach (var attachment in msg.Attachments)
            {
                // Attachment bytes are wrapped in a read-only MemoryStream, so nested parsing
                // cannot alter them.
                using var attachmentStream = new MemoryStream(attachment.Data, false);
                foreach (var hashInfo in Retrieve(attachmentStream, attachment.SafeFilename))
                {
                    if (hashInfo == null)
                        _log.Warning("Failed to retrieve hash from message {Message} attachment {AttachmentFilename}", msg, attachment.SafeFilename);
                    yield return hashInfo;
                }
            }

            if (msg.Messages != null)
            foreach (var childMessage in msg.Messages)
            {
                foreach (var hashInfo in Retrieve(childMessage))
                {
                    if (hashInfo == null)
                        _log.Warning("Failed to retrieve hash from message {Message} child message {ChildMessage}", msg, childMessage);
                    yield return hashInfo;
                }
            }
        }
        
        private static bool isMessage(string path)
        {
            // Case-insensitive, so "MAIL.MSG" is treated as a message.
            return Path.GetExtension(path).Equals(".msg", StringComparison.InvariantCultureIgnoreCase);
        }

        private static FileStream getReadingFileStream(string path)
        {
            // 1 MiB read buffer, paired with SequentialScan for a single front-to-back read.
            const int buffer = 1024 * 1024;
            try
            {
                return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, buffer, FileOptions.SequentialScan); // Share read and write access on the file to not block other services like backup etc.
            }
            catch (Exception)
            {
                throw;
            }
        }

		/// <summary>
		/// Null hashes are dropped. When none remain, an empty array is returned without querying.
		/// Failures are logged and also return an empty array, so callers cannot tell an error from
		/// no duplicates.
		/// </summary>
		public async Task<SearchResultItem[]> FindDuplicates(params string[] hashes)
		{
			hashes = hashes?.Where(a => a != null).ToArray() ?? Array.Empty<string>();
			if (hashes.Length == 0)
			{
				return Array.Empty<SearchResultItem>();
			}

			var searchParam = new SearchParam()
			{
				CommonName = "fileHashes",
				NodeType = SearchNodeType.Property,
				Occurance = SearchOccurance.Should,
				Operator = SearchOperator.SearchAsYouTypeStartsWith			// add wildcard as an addition to "HashedDocument"
			};
			searchParam.SetValueList(hashes);

			// Deleted items are excluded, and only the single page requested with PageSize 100 is
			// returned.
			var query = new SearchQuery
			{
				Scope = SearchScope.None,
				DelStatus = DeletedStatus.NoDeleted,
				Parameters = new List<SearchParam> { searchParam },
				PageSize = 100
			};
			HierarchyProviderResult<Nornenia.Unify.Common.SearchResult> result = await _hierarchyProvider.Value.Search_FreeTextAsync(query);
			if (result.IsFailure || result.Result == null)
			{
				_log.Error(result.Exception, "Error retrieving duplicates. SearchQuery={Query}", query);
				return Array.Empty<SearchResultItem>();
			}

			return result.Result.Items?.ToArray() ?? Array.Empty<SearchResultItem>();
		}
		private readonly Lazy<FileHasher> _hasher;
        private readonly Lazy<IHierarchyProvider> _hierarchyProvider;
        private static readonly ILogger _log = Log.ForContext<DuplicateDocumentsLocator>();
	}
}
