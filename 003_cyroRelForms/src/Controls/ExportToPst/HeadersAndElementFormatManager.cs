/*
 * Builds a list of column headers from element formats or from the mail field defaults, then turns
 * each SearchResultItem into an ExpandoObject keyed by those headers. AddFormat registers a format
 * by Id and appends its Browse-visible element and document field names. AddMailFormat appends the
 * mail folder name and the Export-visible mail fields. Headers are deduplicated and keep the order
 * in which they were first added. Map sorts the item into one of four kinds, gathers the values
 * for each header and formats a single value with its setting's format. Missing formats, duplicate
 * settings and headers with several values are reported through the log delegate and not thrown.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using Nornenia.Unify.Common;
using cyroRel.Utils;

namespace cyroRel.Forms.Controls.ExportToPst
{
    /// <summary>
    /// Maps a SearchResultItem to an header/ element format structure.
    /// Supports both mail elements and non-mail elements with 
    /// different header structures.
    /// </summary>
    public class HeadersAndElementFormatManager
    {
        /// <summary>
        /// These reserved names get their values in FetchCommon for every item kind, without any
        /// format. They only produce output if they are present in Headers, which is a public list
        /// callers can edit.
        /// </summary>
        public const string TypeHeader = "$Type";
        public const string ItemUriHeader = "$ItemURI";
        public const string BreadCrumbHeader = "$BreadCrumb";
        private readonly InternalLogDelegate _internalLog;
        /// <summary>
        /// Formats are keyed by Id. A later AddFormat with the same Id replaces the stored format,
        /// but the headers added for the earlier one stay in Headers.
        /// </summary>
        private readonly Dictionary<int, ElementFormat> _efMap;

        public HeadersAndElementFormatManager(InternalLogDelegate internalLog)
        {
            _internalLog = internalLog ?? throw new ArgumentNullException(nameof(internalLog));
            _efMap = new Dictionary<int, ElementFormat>();
            Headers = new List<string>();
        }

        /// <summary>
        /// List of headers. Should follow the order of maped expando objects.
        /// </summary>
        public List<string> Headers { get; }

        /// <summary>
        /// Visible mail fields. Helper object.
        /// </summary>
        MailFieldViewSettings[] VisibleMailFieldViewSettings {
            get {
                // The list is computed on first use and cached: default mail settings filtered to
                // Export visibility and sorted by Order.
                return _visibleMailFieldViewSettings ??
                    (_visibleMailFieldViewSettings = MailFieldViewSettings.GetDefaultMailViewSettings()
                        .Where(m => m.Visibility.HasFlag(MailVisibility.Export))
                        .OrderBy(a => a.Order)
                        .ToArray());
            }
        }
        /// <summary>
        /// MailFolderName header settings.
        /// Helper object.
        /// </summary>
        ElementFieldViewSettings[] MailFolderNameSettings {
            get {
                // The single folder name setting is wrapped in an array so FetchMailValue can look
                // it up by header in the same way as the mail field settings.
                return _mailFolderNameSettings ?? (_mailFolderNameSettings = new[]
                {
                    CompleteDefaultElementFormat.GetSetting(ElementField.MailFolderName)
                });
            }
        }

        /// <summary>
        /// Gets the complete default element format
        /// </summary>
        private ElementFormat CompleteDefaultElementFormat {
            get {
                return _completeDefaultElementFormat ??
                    (_completeDefaultElementFormat = ElementFormat.GetCompleteDefaultElementFormat());
            }
        }

        /// <summary>
        /// These caches stay null until their property is first read.
        /// </summary>
        MailFieldViewSettings[] _visibleMailFieldViewSettings;
        ElementFieldViewSettings[] _mailFolderNameSettings;
        ElementFormat _completeDefaultElementFormat;

        public void AddFormat(ElementFormat format)
        {
            _efMap[format.Id] = format ?? throw new ArgumentNullException(nameof(format));
            if (format.ElementFieldViewSettings != null)
            {
                // Only element settings with Browse visibility are added, in Order, and they come
                // before the document headers. For example, element fields A, B and document field
                // B give the headers A, B.
                foreach (var feCols in format.ElementFieldViewSettings
                    .Where(a => a.Visibility.HasFlag(ElementVisibility.Browse))
                    .OrderBy(a => a.Order))
                {
                    AddHeader(feCols.CommonName);
                }
            }
            if (format.DocumentFieldViewSettings != null)
            {
                foreach (var dfCols in format.DocumentFieldViewSettings
                    .Where(a => a.Visibility.HasFlag(DocumentVisibility.Browse))
                    .OrderBy(a => a.Order))
                {
                    AddHeader(dfCols.CommonName);
                }
            }
        }

        /// <summary>
        /// When using a mail-like generator where there 
        /// are no formats added, call this method:
        /// </summary>
        public void AddMailFormat()
        {
            // The folder name header is added before the mail fields, so it comes first in the
            // mail column order.
            foreach (var cn in MailFolderNameSettings)
            {
                AddHeader(cn.CommonName);
            }
            foreach (var cn in VisibleMailFieldViewSettings)
            {
                AddHeader(cn.CommonName);
            }
        }

        private void AddHeader(string commonName)
        {
            // List.Contains uses case-sensitive string equality, so two names that differ only in
            // case become separate headers.
            if (!Headers.Contains(commonName))
            {
                Headers.Add(commonName);
            }
        }

        /// <summary>
        /// Mask an item into a dynamic expando object.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="maxHeaders">Max items to map from the <see cref="Headers"/> property.</param>
        /// <param name="culture">The culture used when formatting values.</param>
        /// <returns></returns>
        public object Map(SearchResultItem item, int maxHeaders, CultureInfo culture)
        {
            // Using the ExpandoObject through IDictionary lets header strings become member names.
            // Keys are added in the order of Headers.
            IDictionary<string, object> expando = new ExpandoObject();
            // A maxHeaders of zero or less gives an empty object; a value larger than the header
            // count maps every header.
            foreach (var header in Headers.Take(maxHeaders))
            {
                // The values combine the reserved-header results with the format or mail results.
                // A format field whose CommonName equals a reserved name would give two values and
                // fall into the multi-value branch.
                var values = FetchValue(item, header).ToArray();
                if (values.Length == 0)
                {
                    // Every mapped header still gets a key, even with a null value, so all mapped
                    // objects have the same set of members.
                    expando.Add(header, null);
                }
                else if (values.Length == 1)
                {
                    var vp = values[0];
                    var formatted = DoFormat(vp, culture);
                    expando.Add(header, formatted);
                }
                else
                {
                    // The log lists the Source of every competing setting, and the header is then
                    // left null.
                    _internalLog(
                        $"Unable to map item {item.ItemUri} with " +
                        $"format {item.FormatId} and CommonName '{header}'. " +
                        $"Got multiple values: \n\t{string.Join("\t", values.Select(a => a.Source))}", 
                        true);
                    expando.Add(header, null);
                }
            }
            return expando;
        }

        private object DoFormat(ValueAndFormat vf, CultureInfo culture)
        {
            // The value is formatted with the setting's CustomFormats entry, using the culture
            // passed to Map.
            return vf.CustomFormat.FormattedValue(vf.Value, false, culture);
        }

        /// <summary>
        /// Pairs a fetched value with the format used to display it. A null setting, or one without
        /// a Format, falls back to RawValue.
        /// </summary>
        private class ValueAndFormat
        {
            public ValueAndFormat(object value, FieldViewSettings setting)
            {
                Value = value;
                CustomFormat = setting?.Format ?? CustomFormats.RawValue;
                Source = setting.FormatValue();
            }

            public object Value { get; }
            public CustomFormats CustomFormat { get; }
            public string Source { get; }

            public override string ToString()
            {
                return $"(Value={Value.FormatValue()}, Source={Source.FormatValue()})";
            }
        }

        enum ItemTypes
        {
            MailDocument,
            MailElement,
            Document,
            Element
        }

        /// <summary>
        /// Mail documents and mail elements take their values from the mail settings; all other
        /// items need a format registered with AddFormat. Both sequences are lazy and are
        /// enumerated by ToArray in Map.
        /// </summary>
        private IEnumerable<ValueAndFormat> FetchValue(SearchResultItem item, string header)
        {
            var itemType = GetItemType(item);
            var commonValues = FetchCommon(item, itemType, header);
            var specializedValues = Nornenia.Unify.Common.EnumExtensions.IsAny(itemType, ItemTypes.MailDocument, ItemTypes.MailElement)
                ? FetchMailValue(item, itemType, header)
                : FetchElementFormatValue(item, itemType, header);

            return commonValues.Concat(specializedValues);
        }

        /// <summary>
        /// The mail format id is checked first; after that, a null ElementType separates documents
        /// from elements.
        /// </summary>
        private ItemTypes GetItemType(SearchResultItem item)
        {
            if (item?.FormatId == ElementFormat.GetMailElementFormatId)
            {
                if (item?.ElementType == null)
                {
                    return ItemTypes.MailDocument;
                }
                return ItemTypes.MailElement;
            }
            if (item?.ElementType == null)
            {
                return ItemTypes.Document;
            }
            return ItemTypes.Element;
        }

        private IEnumerable<ValueAndFormat> FetchCommon(SearchResultItem item, ItemTypes itemType, string header)
        {
            // Because of the else-if chain, at most one reserved value is yielded per header.
            if (header.EqualsCommonName(TypeHeader))
            {
                yield return new ValueAndFormat(itemType, new FieldViewSettings { CommonName = TypeHeader });
            }
            else if (header.EqualsCommonName(ItemUriHeader))
            {
                yield return new ValueAndFormat(item.ItemUri, new FieldViewSettings { CommonName = ItemUriHeader });
            }
            else if (header.EqualsCommonName(BreadCrumbHeader))
            {
                yield return new ValueAndFormat(item.Breadcrumb, new FieldViewSettings { CommonName = BreadCrumbHeader });
            }
        }

        /// <summary>
        /// A mail document looks up the header among the Export-visible mail settings and takes the
        /// matching extra field. A mail element yields only for the folder name header, using the
        /// item's Title. Any other kind yields nothing.
        /// </summary>
        private IEnumerable<ValueAndFormat> FetchMailValue(
            SearchResultItem item,
            ItemTypes itemType,
            string header)
        {
            switch (itemType)
            {
                case ItemTypes.MailDocument:
                    var mailSetting = VisibleMailFieldViewSettings.GetSingleFieldViewSettings(header);
                    if (mailSetting != null)
                    {
                        // SingleOrDefault throws if more than one extra field has this MailField.
                        var exf = item.ExtraFields.SingleOrDefault(a => a.MailField == mailSetting.Field);
                        if (exf != null)
                        {
                            yield return new ValueAndFormat(exf.Value, mailSetting);
                        }
                    }
                    break;
                case ItemTypes.MailElement:
                    var folderNameSetting = MailFolderNameSettings.GetSingleFieldViewSettings(header);
                    if (folderNameSetting != null)
                    {
                        yield return new ValueAndFormat(item.Title, folderNameSetting);
                    }
                    break;
            }
        }

        private IEnumerable<ValueAndFormat> FetchElementFormatValue(SearchResultItem item, ItemTypes itemType, string header)
        {
            // This runs once per header, so an item whose format was never added logs a skip line
            // for every mapped header.
            if (!_efMap.TryGetValue(item.FormatId, out var ef))
            {
                ReportSkip(item, $"element format #{item.FormatId} was not loaded or not found");
                yield break;
            }
            switch (itemType)
            {
                case ItemTypes.Document:
                    // A format with no document settings yields nothing for documents.
                    if (ef.DocumentFieldViewSettings?.Any() == true)
                    {
                        var docSettings = ef.DocumentFieldViewSettings.GetAllFieldViewSettings(header).ToArray();

                        // if the format, by mistake, returns the same fieldSettings, log warning:
                        if (docSettings != null && docSettings.Length > 1)
                        {
                            ReportDuplicate(item.FormatId, header,
                                $"The ElementFormat {ef.Id} returns multiple document settings with CommonName '{header}'."
                                + $" Using first setting of:{Environment.NewLine}\t"
                                + $"{string.Join(Environment.NewLine + "\t", docSettings.Select(a => $"{a}"))}");
                        }
                        // When duplicates exist, the first setting is used, as the warning above
                        // states.
                        var docSetting = docSettings?.FirstOrDefault();

                        if (docSetting != null)
                        {
                            // SingleOrDefault throws if several extra fields match the chosen
                            // document field.
                            var exf = item.ExtraFields.SingleOrDefault(a => a.DocumentField == docSetting.Field);
                            if (exf != null)
                            {
                                yield return new ValueAndFormat(exf.Value, docSetting);
                            }
                        }
                    }
                    break;
                case ItemTypes.Element:
                    if (ef.ElementFieldViewSettings?.Any() == true)
                    {
                        var eleSettings = ef.ElementFieldViewSettings.GetAllFieldViewSettings(header).ToArray();

                        // if the format, by mistake, retruns the same fieldSettings, log warning:
                        if (eleSettings.Length > 1)
                        {
                            ReportDuplicate(item.FormatId, header,
                                $"The ElementFormat {ef.Id} returns multiple element settings with CommonName '{header}'."
                                + $" Using first setting of:{Environment.NewLine}\t"
                                + $"{string.Join(Environment.NewLine + "\t", eleSettings.Select(a => $"{a}"))}");
                        }
                        var eleSetting = eleSettings?.FirstOrDefault();

                        if (eleSetting != null)
                        {
                            // SingleOrDefault throws if several extra fields match the chosen
                            // element field.
                            var exf = item.ExtraFields.SingleOrDefault(a => a.ElementField == eleSetting.Field);
                            if (exf != null)
                            {
                                yield return new ValueAndFormat(exf.Value, eleSetting);
                            }
                        }
                    }
                    break;
            }
        }

        private void ReportSkip(SearchResultItem item, string reason)
        {
            _internalLog($"Skipping {item.ItemUri}: Unable to map item because {reason}!", true);
        }

        /// <summary>
        /// Keyed by format id and header, so each duplicate warning is logged once per manager
        /// instance, however many items hit it.
        /// </summary>
        private readonly HashSet<(int formatId, string commonName)> _reported = new HashSet<(int formatId, string commonName)>();

        private void ReportDuplicate(int formatId, string commonName, string message)
        {
            if (_reported.Contains((formatId, commonName)))
            {
                return;
            }
            _internalLog(message, true);
            _reported.Add((formatId, commonName));
        }

        /// <summary>
        /// A method to report internal log errors.
        /// </summary>
        /// <param name="message">the message.</param>
        /// <param name="isError">True, if the message is an error or a warning.</param>
        public delegate void InternalLogDelegate(string message, bool isError);
    }
}
