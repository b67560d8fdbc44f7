/*
 * Prefills a new document's fields, and optionally its parent folder's fields, from rules in the
 * element format's plugin configuration. GetCreateNewControl resets the tokenizer and the cached
 * source properties, loads the configuration into the static CurrentConfig, then runs
 * UpdateDocAttributes between the UI's Before and After hooks. UpdateDocAttributes parses the
 * source file's properties once and caches them in sourceProperties, then applies each configured
 * rule through setFieldValue. setFieldValue tokenizes the value, converts it to the target field's
 * type and writes it to the document or to the folder. Folder changes are saved in one modify call
 * after all rules, and SaveClassification later advances the autoid counters held by the
 * tokenizer.
 */
namespace cyroRel.Plugins.Classification.DocAttributes
{
    using API.Plugins;
    using log4net;
    using Nornenia.Unify.Common;
    using Helpers = cyroRel.Plugins.Helpers;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using cyroRel.API;
    using cyroRel.API.Events;
    using Prism.Events;
    using System.Text.RegularExpressions;
    using System.ComponentModel;
    using cyroRel.Utils;
    using System.Linq;
    using cyroRel.FileParsers;

    [ExportClassification("DocAttributes", "Plugin that prefills classification attributes (for new documents) based on regular expressions from source email/file.")]
    public class ViewModel : ClassificationBase, IDocAttributeBase
    {
        /// <summary>
        /// Static, so it is shared by every instance and replaced by each GetCurrentConfig call;
        /// UpdateDocAttributes reads it and needs GetCurrentConfig to have run first.
        /// </summary>
        public static Config CurrentConfig;
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.Classification.DocAttributes.ViewModel");

        public ViewModel() : base()
        {
            this.lastDocFieldsChanged = new List<string>();
            // Case-insensitive keys let a rule's MatchProperty such as "file.name" find
            // "File.Name"; once the parser's dictionary replaces this one, lookups use that
            // dictionary's comparer instead.
            this.sourceProperties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Common names of document fields written by the latest UpdateDocAttributes call; cleared
        /// at its start, and a name appears twice when two rules write the same field.
        /// </summary>
        public List<string> lastDocFieldsChanged { get; private set; }
        public TokenizerEx tokenizer { get; private set; }
        /// <summary>
        /// Set by setFieldValue when a folder field is written and reset at the start of each
        /// UpdateDocAttributes; it decides whether the parent element is saved.
        /// </summary>
        private bool isParentHierarchyElementChanged;
        public Dictionary<string, object> sourceProperties { get; private set; }

        private IDocAttributesUI _wpf;
        private bool _wpfLoaded;

        /// <summary>
        /// Loads the UI lazily through the two ref fields; it can be null, so every caller uses ?.
        /// and then returns null.
        /// </summary>
        private IDocAttributesUI WPF => this.LoadWpf<IDocAttributesUI>(ref this._wpf, ref this._wpfLoaded, _log);

        #region Initialize
        public override void Initialize(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator eventAggregator)
        {
            base.Initialize(provider, uiStateInstance, eventAggregator);
            // Created only here, so Initialize must run before GetCreateNewControl, which calls
            // tokenizer.Reset; only file tokens are enabled, not email tokens.
            this.tokenizer = new TokenizerEx(provider, uiStateInstance, isEmailTokens: false, isFileTokens: true);
            WPF?.InitializeEx(provider, uiStateInstance, eventAggregator, vm: this);
        }
        #endregion

        #region general methods

        public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return WPF?.GetViewControl(elementFormat, hierarchyItem);
        }

        public override object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return WPF?.GetEditAttributesControl(elementFormat, hierarchyItem);
        }

        public override object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            // Folders and other non-document items get no create-new control.
            if (hierarchyItem is not HierarchyDocument doc)
                return null;

            _log.DebugFunc(() => "starting docAttributes for " + doc.ItemUri);

            //initialize
            this.tokenizer.Reset();
            // Emptying the cache makes UpdateDocAttributes parse the source again, because it
            // re-parses only when the count is zero.
            this.sourceProperties.Clear();

            //and just update doc attributes
            _log.DebugFunc(() => $"parsing configuration for docAttributes");
            // Without configured attributes nothing is prefilled and no control is returned.
            if (!this.GetCurrentConfig(elementFormat)) { return null; }

            //create a Control
            var tok = WPF?.BeforeUpdateDocAttributes(parentHierarchyElement, elementFormat, doc);
            UpdateDocAttributes(parentHierarchyElement, elementFormat, doc);
            return WPF?.AfterUpdateDocAttributes(tok);
        }

        /// <summary>
        /// Returns false when the format's plugin configuration has no DocArchiveAttributes, so
        /// callers skip the update.
        /// </summary>
        public bool GetCurrentConfig(ElementFormat elementFormat)
        {

            CurrentConfig = new Config(Plugins.Helpers.Form.GetPluginInfo<ViewModel>(elementFormat).PluginConfig);
            if (CurrentConfig == null || CurrentConfig.DocArchiveAttributes == null || CurrentConfig.DocArchiveAttributes.Count == 0)
            {
                //no configuration
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// When changedFieldCommonName is given, for example "Title", an equals rule named
        /// "Doc.Title" and a custom rule whose value begins with "Doc.Title" are skipped; regex
        /// rules are never skipped.
        /// </summary>
        public void UpdateDocAttributes(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyDocument doc, string changedFieldCommonName = null)
        {
            var folder = parentHierarchyElement;
            _log.DebugFunc(() => $"DocAttributes.UpdateDocAttributes(parent: {folder?.ItemUri}, doc: {doc.ItemUri}, changed: {changedFieldCommonName})");
            this.isParentHierarchyElementChanged = false;
            this.lastDocFieldsChanged.Clear();

            //updating the document fields
            try
            {
                // Parses only when the cache is empty; a call with changedFieldCommonName after
                // GetCreateNewControl reuses the cached properties.
                if (sourceProperties.Count == 0)
                {
                    _log.DebugFunc(() => $"DocAttributes.updateDocAttributes() - sourceProperties need to be evaluated");
                    //try to parse the document directly, if saved in datastore
                    if (!doc.ItemUri.StartsWith(@"nornenia-item:"))
                    {
                        // Only URIs not starting with "nornenia-item:" reach the file parser; the
                        // others get only File.Name below.
                        try
                        {
                            _log.DebugFunc(() => $"DocAttributes.updateDocAttributes() - parsing document");
                            // The parser is chosen from the WebDavName extension, and its result
                            // replaces the whole dictionary.
                            sourceProperties = FileParser.ParseDocument(doc.ItemUri, Path.GetExtension(doc.WebDavName));
                        }
                        catch (Exception ex)
                        {
                            _log.Error("Cannot Parse document " + doc.ItemUri, ex);
                        }
                    }
                    //nothing was willing to give us the data
                    if (sourceProperties == null)
                        sourceProperties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    // Provides a "File.Name" property from the original file name whenever the
                    // parser gave none, so rules can always match against it.
                    if (!sourceProperties.ContainsKey(@"File.Name"))
                        sourceProperties.Add(@"File.Name", doc[DocumentField.OriginalFileName].ToString());
                    _log.DebugFunc(() => $"DocAttributes.updateDocAttributes() - found total of {sourceProperties.Count} properties");
                }

                // Rules run in configuration order, so when two rules target the same field the
                // later write wins.
                foreach (DocArchiveAttribute da in CurrentConfig.DocArchiveAttributes)
                {
                    switch (da.MatchType)
                    {
                        // Equals passes the raw property object on, so a non-string value skips
                        // tokenizing and goes straight to type conversion; a missing property
                        // becomes the token text "{X}" for property X and is resolved by the
                        // tokenizer.
                        case MatchType.equals:
                            if (changedFieldCommonName != null && da.Name.Equals(@"Doc." + changedFieldCommonName, StringComparison.InvariantCultureIgnoreCase))
                            { /*dont update the currently changed doc field*/ }
                            else if (sourceProperties.ContainsKey(da.MatchProperty))
                                setFieldValue(folder, doc, elementFormat, da.Name, sourceProperties[da.MatchProperty]);
                            else
                                setFieldValue(folder, doc, elementFormat, da.Name, "{" + da.MatchProperty + "}");
                            break;
                        case MatchType.regex:
                            string sourceValue;
                            // The regex input is the property's text, or else the tokenizer's
                            // result for "{X}"; an empty input leaves the field untouched.
                            if (sourceProperties.ContainsKey(da.MatchProperty))
                                sourceValue = sourceProperties[da.MatchProperty].ToString();
                            else
                                sourceValue = parseValue(folder, doc, elementFormat, "{" + da.MatchProperty + "}");

                            if (!string.IsNullOrEmpty(sourceValue))
                            {
                                // A new Regex is built for every rule on every call, matching
                                // case-insensitively and culture-invariantly.
                                Regex regex = new Regex(da.Pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                                Match match = regex.Match(sourceValue);
                                if (match != null && match.Success)
                                {
                                    // Example: pattern "([A-Z]+)-(\d+)" on "AB-42" with value
                                    // "$2/$1" gives "42/AB"; a $n beyond the group count, such as
                                    // "$5" here, stays as literal text.
                                    if (da.Value.Contains('$'))
                                    {
                                        string value = da.Value;
                                        // Only one digit follows the dollar sign, so "$12" is read
                                        // as $1 followed by "2".
                                        Regex rxVariables = new Regex(@"\$[0-9]", RegexOptions.Compiled | RegexOptions.Multiline | RegexOptions.CultureInvariant);

                                        foreach (Match capGroup in rxVariables.Matches(value))
                                        {
                                            // The match is always a dollar sign and one digit, so
                                            // this parse cannot fail.
                                            int num = short.Parse(capGroup.Value.Substring(1));
                                            if (match.Groups.Count > num && match.Groups[num].Captures.Count > 0)
                                            {
                                                value = value.Replace(capGroup.Value, match.Groups[num].Captures[0].Value);
                                            }
                                        }
                                        // The substituted text still goes through the tokenizer
                                        // inside setFieldValue like any other value.
                                        setFieldValue(folder, doc, elementFormat, da.Name, value);
                                    }
                                    else
                                    {
                                        setFieldValue(folder, doc, elementFormat, da.Name, da.Value);
                                    }
                                }
                            }
                            break;
                        case MatchType.custom:
                            // A custom rule's value is a template resolved only by the tokenizer
                            // in setFieldValue.
                            if (changedFieldCommonName != null && da.Value != null && da.Value.IndexOf(@"Doc." + changedFieldCommonName, StringComparison.InvariantCultureIgnoreCase) == 0)
                            { /*dont update the currently changed doc field*/ }
                            else
                                setFieldValue(folder, doc, elementFormat, da.Name, da.Value);
                            break;
                        default:
                            break;
                    }
                }


                // Update parentHierarchyElement if it was changed
                if (isParentHierarchyElementChanged)
                {
                    _log.DebugFunc(() => $"DocAttributes.updateDocAttributes() - updating parentHierarchyElement");
                    // The parent is saved once, synchronously, after all rules; a failure is
                    // logged rather than thrown, and only a successful save publishes the tree
                    // refresh.
                    var parentRes = AsyncHelpers.RunSync(() => Provider.Element_ModifyAsync(parentHierarchyElement));
                    if (parentRes.OperationResult != HierarchyProviderOperationResult.OK)
                        _log.Exception(parentRes.Exception, "Cannot update parent HierarchyElement: " + parentHierarchyElement?.ItemUri);
                    else if (EventAggregator != null)
                        EventAggregator.GetEvent<TreeItemUriRefresh>().PublishUpdateItem(parentHierarchyElement.ItemUri);
                }
            }
            catch (Exception ex)
            {
                // An exception, including one rethrown by setFieldValue, stops the remaining
                // rules; fields already written stay on the document.
                _log.Exception(ex, @"Error while setting DocAttributes");
            }
        }

        /// <summary>
        /// A non-string value is tokenized as an empty string, and a null result from the tokenizer
        /// also becomes empty, so the return is never null.
        /// </summary>
        private string parseValue(HierarchyElement folder, HierarchyDocument doc, ElementFormat elementFormat, object value)
        {
            string parsedValue = value as string;
            if (parsedValue == null)
                parsedValue = string.Empty;
            parsedValue = tokenizer.Parse(parsedValue, folder, doc, null, sourceProperties, elementFormat);
            if (parsedValue == null)
                parsedValue = string.Empty;
            return parsedValue;
        }

        /// <summary>
        /// The name must be "Doc.X" or "Folder.X", with X matched case-insensitively against the
        /// format's field CommonName; other shapes such as "Doc.A.B" only log a warning, and an
        /// unknown X is ignored.
        /// </summary>
        internal void setFieldValue(HierarchyElement folder, HierarchyDocument doc, ElementFormat elementFormat, string name, object value)
        {
            _log.DebugFunc(() => $"DocAttributes.setFieldValue(format: #{elementFormat?.Id}, name: {name}, value: {value})");
            string parsedValue = parseValue(folder, doc, elementFormat, value);
            string[] fieldname = name.Split('.');
            //setFieldValue
            if ((fieldname.Length == 2) && fieldname[0].Equals(@"Doc", StringComparison.InvariantCultureIgnoreCase))
            {
                DocumentFieldViewSettings fvds = elementFormat.DocumentFieldViewSettings.FirstOrDefault(f => f.CommonName.Equals(fieldname[1], StringComparison.InvariantCultureIgnoreCase));
                if (fvds != null)
                {
                    // String values are written from the tokenized text; other values are
                    // converted directly and the tokenized text is unused.
                    if (value is string)
                    {
                        if (fvds.Field == DocumentField.OriginalFileName)
                        {
                            // The original file name is trimmed and made a valid file name within
                            // the format's MaxLength for that field.
                            parsedValue = parsedValue.Trim();
                            int max = elementFormat.DocumentFieldViewSettings.First(f => f.Field == DocumentField.OriginalFileName).MaxLength;
                            parsedValue = PathHelper.CreateValidFileName(parsedValue, max);
                        }
                        try
                        {
                            object value2 = convertValue(parsedValue, HierarchyDocument.Type(fvds.Field));
                            doc[fvds.Field] = value2;
                        }
                        catch (Exception ex)
                        {
                            _log.Error($"Error applying value for Attribute named {name}. value='{value}', parsedValue='{parsedValue}', field={fvds.Field}", ex);
                            // Rethrowing ends the whole UpdateDocAttributes loop through its outer
                            // catch.
                            throw;
                        }
                    }
                    else
                    {
                        object value2 = convertValue(value, HierarchyDocument.Type(fvds.Field));
                        doc[fvds.Field] = value2;
                    }
                    // Only document writes are recorded here; folder writes set the flag below
                    // instead.
                    this.lastDocFieldsChanged.Add(fvds.CommonName);
                }
            }
            //setFolderValue
            else if ((fieldname.Length == 2) && fieldname[0].Equals(@"Folder", StringComparison.InvariantCultureIgnoreCase))
            {
                ElementFieldViewSettings fvds = elementFormat.ElementFieldViewSettings.FirstOrDefault(f => f.CommonName.Equals(fieldname[1], StringComparison.InvariantCultureIgnoreCase));
                if (fvds != null)
                {
                    // Non-string values are converted before the branch, so the string test below
                    // sees the converted value.
                    value = value is string ? value : convertValue(value, HierarchyElement.Type(fvds.Field));
                    if (value is string)
                    {
                        if (fvds.Field == ElementField.ElementNameUI)
                        {
                            // The folder's display name is trimmed and made a valid folder name
                            // within its configured MaxLength.
                            parsedValue = parsedValue.Trim();
                            int max = elementFormat.ElementFieldViewSettings.First(f => f.Field == ElementField.ElementNameUI).MaxLength;
                            parsedValue = PathHelper.CreateValidFolderName(parsedValue, max);
                        }
                        try
                        {
                            folder[fvds.Field] = convertValue(parsedValue, HierarchyElement.Type(fvds.Field));
                        }
                        catch (Exception ex)
                        {
                            _log.Error($"Error applying value for Attribute named {name}. value='{value}', parsedValue='{parsedValue}', field={fvds.Field}", ex);
                            throw;
                        }
                    }
                    else
                    {
                        folder[fvds.Field] = convertValue(value, HierarchyElement.Type(fvds.Field));
                    }

                    // Marks the parent for saving, which happens once after all rules.
                    this.isParentHierarchyElementChanged = true;
                }
            }
            else
            {
                _log.Warn($"Trying to set default value for Attribute named {name} failed. value='{value}', parsedValue='{parsedValue}'");
            }
        }

        /// <summary>
        /// Text, link and multiline become strings, dateTime a DateTime or null, number a decimal
        /// or null; other field types receive the value unchanged.
        /// </summary>
        private object convertValue(object value, TypeEnum fieldType)
        {
            switch (fieldType)
            {
                case TypeEnum.text:
                case TypeEnum.link:
                case TypeEnum.multiline:
                    value = convertToString(value);
                    break;
                case TypeEnum.dateTime:
                    value = convertToDateTime(value);
                    break;
                case TypeEnum.number:
                    value = convertToDecimal(value);
                    break;
                default:
                    break;
            }
            return value;
        }

        private object convertToString(object value)
        {
            //no conversion needed
            if (value == null || (value is string))
                return value;
            return value.ToString();
        }

        private object convertToDateTime(object value)
        {
            //no conversion needed
            if (value == null || (value is DateTime?) || (value is DateTime))
                return value;
            //empty
            if ((value is string from) && string.IsNullOrWhiteSpace(from))
                return null;
            try
            {
                // DateTime.Parse uses the current culture; text it cannot read is logged and
                // yields null, which is then written to the field.
                return DateTime.Parse($"{value}");
            }
            catch (Exception ex)
            {
                _log.Error($"Error converting value '{value}' to DateTime: {ex.Message}", ex);
                return null;
            }
        }

        private object convertToDecimal(object value)
        {
            //nothing to convert
            if (value == null)
                return null;
            //empty
            if ((value is string from) && string.IsNullOrWhiteSpace(from))
                return null;
            try
            {
                // Convert.ToDecimal reads strings with the current culture; for example "12" gives
                // 12, and text that is not a number is logged and yields null.
                return Convert.ToDecimal(value);
            }
            catch (Exception ex)
            {
                _log.Error($"Error converting value '{value}' to decimal: {ex.Message}", ex);
                return null;
            }
        }

        #endregion

        public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            return WPF?.GetConfigWindow(elementFormat, pluginInfo);
        }


        public override HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
        {
            if (hierarchyItem is HierarchyDocument item && item.ItemUri.StartsWith("nornenia-item://"))
            {
                if (this.tokenizer.AutoidSource.Any())
                    foreach (var autoIdEntry in this.tokenizer.AutoidSource)
                    {
                        string fieldCommonName = autoIdEntry.Key;
                        HierarchyElement autoIdElement = autoIdEntry.Value.expectedAutoidElement;
                        NumberExtraField autoIdField = (NumberExtraField)autoIdEntry.Value.expectedAutoidField;
                        _log.DebugFunc(() => $"Incrementing {fieldCommonName} from {autoIdField.Value} at {autoIdElement.WebDavName} ({autoIdElement.ItemUri})");
                        // Each counter recorded in the tokenizer's AutoidSource goes up by one and
                        // its element is saved; a failed save is logged and the remaining counters
                        // still run.
                        autoIdField.Value++;
                        var autoIdRes = AsyncHelpers.RunSync(() => Provider.Element_ModifyAsync(autoIdElement));
                        if (autoIdRes.OperationResult != HierarchyProviderOperationResult.OK)
                            _log.Exception(autoIdRes.Exception, $"Cannot update autoid counter {fieldCommonName} at {autoIdElement.ItemUri}");
                    }
            }
            return hierarchyItem;
        }

        /// <summary>
        /// Public wrapper that forwards to the base class's RaisePropertyChanged.
        /// </summary>
        public void RaisePropertyChanged(Func<PropertyChangedEventArgs> pcea)
        {
            base.RaisePropertyChanged(pcea);
        }
    }
}
