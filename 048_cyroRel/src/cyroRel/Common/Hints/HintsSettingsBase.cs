/*
 * Holds database hint settings: a result size plus a list of hint groups, each keyed either to
 * count queries or to a sorted column and direction. The settings are rendered as SQL Server table
 * or query hint text, or as Oracle hint text. The nested factory is created lazily over one
 * settings instance; it edits that instance's group list (add, remove, enable) and reads the same
 * list back when a query's hints are built. Settings round-trip as type-tagged JSON, which
 * ToBase64GZipJSON gzips and Base64-encodes; Decompress and FromJSON undo the gzip and JSON steps.
 * Equality and hashing compare the result size and the ordered group list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using cyroRel.Utils;
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Common.Hints
{
    public abstract class HintsSettingsBase
    {
        #region Properties

        /// <summary>
        /// Serialized under the key DS; JSON carrying another key would leave this unset on
        /// deserialization.
        /// </summary>
        [JsonProperty("DS")]
        public ResultSize ResultSize { get; set; }

        [JsonProperty("DH")]
        public List<HintsBase> HintsByQueryType { get; set; }

        #endregion

        #region Ctor
        /// <summary>
        /// The list must exist for the factory's add path to store a newly created group, because
        /// that path appends with a null-conditional Add and would silently drop the group on a
        /// null list.
        /// </summary>
        public HintsSettingsBase() { 
            HintsByQueryType = new List<HintsBase>();
        }
        #endregion

        #region Methods
        /// <summary>
        /// The JSON from ToJSON carries type names, is encoded as UTF-8 bytes, gzipped by Compress
        /// and finally turned into Base64 text.
        /// </summary>
        public string ToBase64GZipJSON()
        {
            var hintsSettingsAsJSON = HintsSettingsFactory.ToJSON(this);
            var hintsSettingsAsGzip = Convert.ToBase64String(HintsSettingsFactory.Compress(hintsSettingsAsJSON));
            return hintsSettingsAsGzip;
        }

        #endregion

        /// <summary>
        /// Cached after first use and bound to this instance, so every edit made through Factory
        /// changes this object; JsonIgnore keeps it out of the serialized form.
        /// </summary>
        private HintsSettingsFactory factory;
        [JsonIgnore]
        public HintsSettingsFactory Factory => factory ?? (factory = new HintsSettingsFactory(this));

        #region Equality members

        public override bool Equals(object obj) => Equals(obj as HintsSettingsBase);

        /// <summary>
        /// A null group list hashes like an empty one, matching Equals, which also treats null and
        /// empty as the same list.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;
            unchecked
            {
                hash = hash
                       ^ ResultSize.SafeGetHashCode().ROL(0)
                       ^ (HintsByQueryType?.ToArray() ?? Array.Empty<HintsBase>()).ArrayGetHashCode().ROL(1)
                ;
            }
            return hash;
        }

        /// <summary>
        /// The comparison is order-sensitive through SequenceEqual, so the same groups added in a
        /// different order are not equal; the groups are compared with HintsBase's own equality.
        /// </summary>
        public virtual bool Equals(HintsSettingsBase other) => other != null 
                                                               && ResultSize == other.ResultSize
                                                               && (HintsByQueryType ?? new List<HintsBase>()).SequenceEqual(other.HintsByQueryType ?? new List<HintsBase>())
        ;
        #endregion

        public class HintsSettingsFactory
        {
            #region Variables

            private HintsSettingsBase hintsSettings;

            #endregion

            #region Ctor

            public HintsSettingsFactory(HintsSettingsBase hintsSettings)
            {
                this.hintsSettings = hintsSettings ?? throw new ArgumentNullException(nameof(hintsSettings));
            }

            #endregion

            #region Methods

            /// <summary>
            /// If no enabled group matches, BuildHint is still called with null, so its output for
            /// null is what callers receive; otherwise only the hints rendered for queryTableType
            /// are wrapped.
            /// </summary>
            public string BuildTableHints(DBSearchQueryType dBSearchQueryType, string sortedColumn, QueryTableType queryTableType, ListSortDirection sortDirection = ListSortDirection.Ascending)
            {
                var hintsByQueryType = GetEnabledHintsByQueryType(dBSearchQueryType, sortedColumn, sortDirection);
                if (hintsByQueryType == null)
                    return MSSQLTableHint.BuildHint(null);

                var result = hintsByQueryType.GenerateString<MSSQLTableHint>(queryTableType);
                return MSSQLTableHint.BuildHint(result);
            }

            /// <summary>
            /// Unlike table hints, a missing or disabled group yields an empty string here rather
            /// than a BuildHint result.
            /// </summary>
            public string BuildQueryHints(DBSearchQueryType dBSearchQueryType, string sortedColumn, Dictionary<string, NameValue> variables = null, ListSortDirection sortDirection = ListSortDirection.Ascending)
            {
                var hintsByQueryType = GetEnabledHintsByQueryType(dBSearchQueryType, sortedColumn, sortDirection);
                if (hintsByQueryType != null)
                {
                    // Each OptimizeFor hint in the group is handed the caller's variables before
                    // the string is generated, so its rendered text can depend on them.
                    var optimizeFors = hintsByQueryType.OfType<OptimizeFor>();
                    optimizeFors?.Foreach((a) =>
                    {
                        a.SetVariables(variables);
                    });

                    var result = hintsByQueryType.GenerateString<MSSQLQueryHint>();
                    return MSSQLQueryHint.BuildHint(result);
                }

                return "";
            }

            /// <summary>
            /// The block name is used both to render each hint and to wrap the result;
            /// queryTableTypes is passed through to the per-hint rendering.
            /// </summary>
            public string BuildOracleHints(DBSearchQueryType dBSearchQueryType, string sortedColumn, QueryBlockName queryBlockName, Dictionary<QueryTableType, string> queryTableTypes = null, ListSortDirection sortDirection = ListSortDirection.Ascending)
            {
                var hintsByQueryType = GetEnabledHintsByQueryType(dBSearchQueryType, sortedColumn, sortDirection);
                if (hintsByQueryType != null)
                {
                    var stringOracle = hintsByQueryType.GenerateStringOracle(queryBlockName, queryTableTypes);
                    return Oracle.OracleHintBase.BuildHint(queryBlockName, stringOracle);
                }

                return "";
            }

            /// <summary>
            /// The four public add/check methods share one routine; the check-only variants report
            /// what an add would return without changing the list.
            /// </summary>
            public bool AddOrUpdateForSort(HintBase hint, string sortedColumn = null, ListSortDirection sortDirection = ListSortDirection.Ascending)
                => AddOrUpdateOrCheck_Internal(hint, forCount: false, checkIfAllowedOnly: false, sortedColumn: sortedColumn, sortDirection);

            public bool IsAllowedForSort(HintBase hint, string sortedColumn = null, ListSortDirection sortDirection = ListSortDirection.Ascending)
                => AddOrUpdateOrCheck_Internal(hint, forCount: false, checkIfAllowedOnly: true, sortedColumn: sortedColumn, sortDirection);

            public bool AddOrUpdateForCount(HintBase hint)
                => AddOrUpdateOrCheck_Internal(hint, forCount: true);

            public bool IsAllowedForCount(HintBase hint)
                => AddOrUpdateOrCheck_Internal(hint, forCount: true, checkIfAllowedOnly: true);

            /// <summary>
            /// Removes the hint from every matching sort group, not just the first, and leaves
            /// emptied groups in place. The column match ignores case, and a null column matches
            /// only groups whose column is also null.
            /// </summary>
            public void RemoveFromSort(HintBase hint, string sortedColumn = null, ListSortDirection sortDirection = ListSortDirection.Ascending)
            {
                hintsSettings
                    .HintsByQueryType
                    ?.OfType<HintsForSort>()
                    ?.Where((a) => string.Equals(a.SortedColumn, sortedColumn, StringComparison.InvariantCultureIgnoreCase)
                                   && a.SortDirection == sortDirection)
                    ?.Foreach((a) => a.Hints.Remove(hint));
            }

            /// <summary>
            /// Unlike RemoveFromSort, this drops the matching groups themselves.
            /// </summary>
            public void RemoveAllFromSort(string sortedColumn = null, ListSortDirection sortDirection = ListSortDirection.Ascending)
            {
                hintsSettings
                    .HintsByQueryType
                    ?.RemoveAll((a) => a is HintsForSort hintsForSort
                                       && string.Equals(hintsForSort.SortedColumn, sortedColumn, StringComparison.InvariantCultureIgnoreCase)
                                       && hintsForSort.SortDirection == sortDirection);
            }

            /// <summary>
            /// Affects every count group in the list.
            /// </summary>
            public void RemoveFromCount(HintBase hint)
            {
                hintsSettings
                    .HintsByQueryType
                    ?.OfType<HintsForCount>()
                    ?.Foreach((a) => a.Hints.Remove(hint));
            }

            public void RemoveAllFromCount()
            {
                hintsSettings
                    .HintsByQueryType
                    ?.RemoveAll((a) => a is HintsForCount);
            }

            /// <summary>
            /// Only the first matching group is changed; with no match nothing happens.
            /// </summary>
            public void SetEnabledForSort(bool enabled, string sortedColumn = null, ListSortDirection sortDirection = ListSortDirection.Ascending)
            {
                hintsSettings
                    .HintsByQueryType
                    ?.OfType<HintsForSort>()
                    ?.FirstOrDefault((a) => string.Equals(a.SortedColumn, sortedColumn, StringComparison.InvariantCultureIgnoreCase)
                                            && a.SortDirection == sortDirection)
                    ?.SetEnabled(enabled);
            }

            /// <summary>
            /// Only the first count group is changed.
            /// </summary>
            public void SetEnabledForCount(bool enabled)
            {
                hintsSettings
                    .HintsByQueryType
                    ?.OfType<HintsForCount>()
                    ?.FirstOrDefault()
                    ?.SetEnabled(enabled);
            }

            public void SetResultSize(ResultSize resultSize) => hintsSettings.ResultSize = resultSize;


            #region Internal single functions

            /// <summary>
            /// leaveOpen keeps the memory stream usable after the gzip stream is disposed. That
            /// disposal writes the final compressed block, which is why ToArray runs only after the
            /// inner using closes.
            /// </summary>
            internal static byte[] Compress(string value)
            {
                var bytes = Encoding.UTF8.GetBytes(value);

                using (var memoryStreamOutput = new MemoryStream())
                {
                    using (var gzipStream = new GZipStream(memoryStreamOutput, CompressionMode.Compress, leaveOpen: true))
                    {
                        gzipStream.Write(bytes, 0, bytes.Length);
                    }

                    return memoryStreamOutput.ToArray();
                }
            }

            /// <summary>
            /// Null input returns null; otherwise the stream is read in 4096-byte chunks until Read
            /// returns zero, and the collected bytes are decoded as UTF-8.
            /// </summary>
            internal static string Decompress(byte[] gzip)
            {
                if (gzip == null) return null;

                using (var gzipStream = new GZipStream(new MemoryStream(gzip), CompressionMode.Decompress))
                {
                    const int size = 4096;
                    byte[] buffer = new byte[size];
                    using (MemoryStream memory = new MemoryStream())
                    {
                        int count = 0;
                        do
                        {
                            count = gzipStream.Read(buffer, 0, size);
                            if (count > 0)
                            {
                                memory.Write(buffer, 0, count);
                            }
                        }
                        while (count > 0);
                        return Encoding.UTF8.GetString(memory.ToArray());
                    }
                }
            }

            /// <summary>
            /// Serializing against the declared abstract type with type names records the concrete
            /// subclass, so FromJSON can rebuild it as HintsSettingsBase.
            /// </summary>
            public static string ToJSON(HintsSettingsBase hintsSettings) => JsonConvert.SerializeObject(hintsSettings, typeof(HintsSettingsBase), FactoryJsonSerializerSettings());

            public static HintsSettingsBase FromJSON(string hintsSettingsJSON)
            {
                // Null and empty text both give null instead of a deserialization error.
                if (hintsSettingsJSON == null || string.IsNullOrEmpty(hintsSettingsJSON)) return null;
                return JsonConvert.DeserializeObject<HintsSettingsBase>(hintsSettingsJSON, FactoryJsonSerializerSettings());
            }
            #endregion

            #endregion

            #region Private methods


            /// <summary>
            /// Finds the count group or the first sort group matching column and direction, then
            /// returns true if the hint could be added and false if it is already there. Unless
            /// checking only, it adds the hint, creating and storing a new group when needed. An
            /// existing hint is never replaced. For example, adding hint X for column Name,
            /// Descending with no such group creates HintsForSort(Descending, Name) holding X and
            /// returns true; a second identical call finds X and returns false.
            /// </summary>
            private bool AddOrUpdateOrCheck_Internal(HintBase hint, bool forCount, bool checkIfAllowedOnly = false, string sortedColumn = null, ListSortDirection sortDirection = ListSortDirection.Ascending)
            {
                HintsBase hintsByQueryType = null;
                if (forCount)
                    hintsByQueryType = hintsSettings
                                            .HintsByQueryType
                                            ?.OfType<HintsForCount>()
                                            ?.FirstOrDefault();
                else
                    hintsByQueryType = hintsSettings
                                        .HintsByQueryType
                                        ?.OfType<HintsForSort>()
                                        ?.FirstOrDefault((a) => string.Equals(a.SortedColumn, sortedColumn, StringComparison.InvariantCultureIgnoreCase)
                                                                && a.SortDirection == sortDirection);

                // No group yet, so the hint is allowed; a null hint is rejected only when actually
                // adding, not when checking.
                if (hintsByQueryType == null)
                {
                    if (!checkIfAllowedOnly)
                    {
                        if (forCount)
                            hintsByQueryType = new HintsForCount();
                        else
                            hintsByQueryType = new HintsForSort(sortDirection, sortedColumn);

                        hintsByQueryType.Hints.Add(hint ?? throw new ArgumentNullException(nameof(hint)));
                        hintsSettings.HintsByQueryType?.Add(hintsByQueryType);
                    }
                    return true;
                }

                // The group's indexer returning null is taken to mean the hint is not yet present.
                if (hintsByQueryType.Hints[hint] == null)
                {
                    if (!checkIfAllowedOnly)
                        hintsByQueryType.Hints.Add(hint ?? throw new ArgumentNullException(nameof(hint)));
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Objects mode writes a type name for each object, letting polymorphic hints
            /// deserialize to their concrete types. Default and null values are left out of the
            /// JSON, so properties at those values do not appear in it.
            /// </summary>
            static JsonSerializerSettings FactoryJsonSerializerSettings() => new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Objects,
                DefaultValueHandling = DefaultValueHandling.Ignore,
                NullValueHandling = NullValueHandling.Ignore,
            };

            /// <summary>
            /// List and Position queries both use the sort groups; Count uses the count group; any
            /// other query type gets null. Disabled groups are skipped even when they match, so a
            /// disabled group produces the same output as having no group at all.
            /// </summary>
            HintsCollection GetEnabledHintsByQueryType(DBSearchQueryType dBSearchQueryType, string sortedColumn = null, ListSortDirection sortDirection = ListSortDirection.Ascending)
            {
                switch (dBSearchQueryType)
                {
                    case DBSearchQueryType.List:
                    case DBSearchQueryType.Position:
                        var hintsForSort = hintsSettings
                           .HintsByQueryType
                           ?.OfType<HintsForSort>()
                           ?.Where((h) => h.Enabled
                                           && string.Equals(h.SortedColumn, sortedColumn, StringComparison.InvariantCultureIgnoreCase)
                                           && h.SortDirection == sortDirection)
                           ?.ToList()
                        ;
                        // When several enabled groups match, only the first in list order is used.
                        if (hintsForSort != null && hintsForSort.Count > 0)
                            return hintsForSort[0].Hints;
                        break;
                    case DBSearchQueryType.Count:
                        var hintsForCount = hintsSettings
                            .HintsByQueryType
                            ?.OfType<HintsForCount>()
                            ?.Where((h) => h.Enabled)
                            ?.ToList()
                        ;
                        // As with sort groups, only the first enabled count group contributes
                        // hints.
                        if (hintsForCount != null && hintsForCount.Count > 0)
                            return hintsForCount[0].Hints;
                        break;
                    default:
                        break;
                }

                return null;
            }

            #endregion Private methods
        }
    }
}
