using System;
using System.Collections.Generic;
using System.Linq;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Maps a document's extra fields from the source element format to the target format by the fields' CommonName
    /// (both ItemValidationsUtils call MapByCommonName).
    /// </summary>
    public static class HierarchyItemHelper
    {
        public static HierarchyDocument MapByCommonName(HierarchyDocument sourceDocument, ElementFormat sourceElementFormat, ElementFormat targetElementFormat,
            Serilog.ILogger log, IList<DocumentFieldViewSettings> notMappedSrcFields = null)
            => MapByCommonName(sourceDocument, sourceElementFormat, targetElementFormat, notMappedSrcFields,
                (field, commonName) => log?.Debug("MapByCommonName: source field {Field} ({CommonName}) has no target field", field, commonName));

        public static HierarchyDocument MapByCommonName(HierarchyDocument sourceDocument, ElementFormat sourceElementFormat, ElementFormat targetElementFormat,
            Microsoft.Extensions.Logging.ILogger log, IList<DocumentFieldViewSettings> notMappedSrcFields = null)
            => MapByCommonName(sourceDocument, sourceElementFormat, targetElementFormat, notMappedSrcFields,
                (field, commonName) => Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(log ?? Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance,
                    "MapByCommonName: source field {Field} ({CommonName}) has no target field", field, commonName));

        /// <summary>
        /// Returns a copy of the document whose extra fields are keyed by the target format's fields:
        /// every extra field of the source is looked up by its CommonName (case-insensitive) in the
        /// target format; a field without a match is left out and added to notMappedSrcFields.
        /// The fixed fields (name, dates, ...) are kept as they are.
        /// </summary>
        private static HierarchyDocument MapByCommonName(HierarchyDocument sourceDocument, ElementFormat sourceElementFormat, ElementFormat targetElementFormat,
            IList<DocumentFieldViewSettings> notMappedSrcFields, Action<DocumentField, string> logNotMapped)
        {
            if (sourceDocument == null) throw new ArgumentNullException(nameof(sourceDocument));
            var mapped = sourceDocument.Clone();
            mapped.ExtraFields = new Dictionary<DocumentField, HierarchyItemExtraField>();
            if (sourceDocument.ExtraFields == null)
                return mapped;

            foreach (var extraField in sourceDocument.ExtraFields)
            {
                var sourceSetting = sourceElementFormat?.GetSetting(extraField.Key);
                var commonName = sourceSetting?.CommonName;
                var targetSetting = string.IsNullOrEmpty(commonName)
                    ? null
                    : targetElementFormat?.DocumentFieldViewSettings?.FirstOrDefault(t => string.Equals(t.CommonName, commonName, StringComparison.OrdinalIgnoreCase));
                if (targetSetting == null)
                {
                    if (sourceSetting != null)
                        notMappedSrcFields?.Add(sourceSetting);
                    logNotMapped(extraField.Key, commonName);
                    continue;
                }
                mapped.ExtraFields[targetSetting.Field] = extraField.Value;
            }
            return mapped;
        }
    }
}
