/*
 * Prefills the classification fields of a new document from configured attribute rules and from
 * properties parsed out of the source file or email. GetCreateNewControl resets the tokenizer and
 * sourceProperties, loads the rules through GetCurrentConfig, and wraps UpdateDocAttributes
 * between the UI layer's Before/After calls. UpdateDocAttributes fills sourceProperties once per
 * document and sends each rule to ProcessEquals, ProcessRegex or ProcessCustom. Each of those
 * writes through SetFieldValue, which tokenizes, converts and stores the value on the document or
 * on its parent folder. Folder writes raise a flag so that the parent element is saved once at the
 * end, and SaveClassification later advances any autoid counters the tokenizer recorded.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.FileParsers;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Prism.Events;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace cyroRel.Plugins.Classification.DocAttributes
{
    [ExportClassification("DocAttributes", "Plugin that prefills classification attributes (for new documents) based on regular expressions from source email/file.")]
    public class ViewModel : ClassificationBase, IDocAttributeBase
    {
        /// <summary>
        /// Reset at the start of every UpdateDocAttributes pass and set by SetFieldValue whenever a
        /// Folder.* field is written; when still true after all rules have run, the parent element
        /// is saved once.
        /// </summary>
        private bool isParentHierarchyElementChanged;
        
        /// <summary>
        /// Rebuilt on every GetCurrentConfig call; UpdateDocAttributes reads its
        /// DocArchiveAttributes and treats a null config as an empty rule list.
        /// </summary>
        public Config CurrentConfig { get; internal set; }

        #region private process names

        /// <summary>
        /// Common names of the fields that were changed in last UpdateDocAttributes call.
        /// </summary>
        public List<string> lastDocFieldsChanged { get; private set; }

        /// <summary>
        /// Tokenizer with custom sources for tokens for autoid.
        /// </summary>
        public TokenizerEx tokenizer { get; private set; }

        /// <summary>
        /// Properties with value from source of UpdateDocAttributes for parsing ("{SourceEmail.DefaultFrom.Domain}", "{File.Name}", ...)
        /// </summary>
        public Dictionary<string, object> sourceProperties { get; private set; }


        /// <summary>
        /// Bundles the arguments of one UpdateDocAttributes pass so the Process* methods and
        /// SetFieldValue share them. A null ChangedFieldCommonName means no rule is skipped for
        /// being tied to an edited field.
        /// </summary>
        internal class ProcessScope
        {
            public HierarchyElement Element { get; }
            public ElementFormat Format { get; }
            public HierarchyDocument Document { get; }
            public string ChangedFieldCommonName { get; }

            public ProcessScope(HierarchyElement element, ElementFormat format, HierarchyDocument document, string changedFieldCommonName = null)
            {
                Element = element;
                Format = format;
                Document = document;
                ChangedFieldCommonName = changedFieldCommonName;
            }

        }


        #endregion

        #region WPF

        /// <summary>
        /// Goes through Helpers.Stuff.LoadWpf on each access, passing _wpf and _wpfLoaded by
        /// reference; every caller uses ?. so the plugin still runs and returns null controls when
        /// no UI is available.
        /// </summary>
        private IDocAttributesUI WPF => Helpers.Stuff.LoadWpf(this, ref _wpf, ref _wpfLoaded, _log);
        private IDocAttributesUI _wpf;
        private bool _wpfLoaded;
        private static readonly ILogger _log = Log.ForContext<ViewModel>();
        /// <summary>
        /// The source property map ignores case, so a rule naming "file.name" finds the "File.Name"
        /// entry.
        /// </summary>
        public ViewModel() : base()
        {
            lastDocFieldsChanged = new List<string>();
            sourceProperties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        public override void Initialize(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator eventAggregator)
        {
            base.Initialize(provider, uiStateInstance, eventAggregator);
            // The tokenizer exists only after Initialize, which is why the other methods reach it
            // through ?.
            tokenizer = new TokenizerEx(provider, uiStateInstance, false, true);
            WPF?.InitializeEx(provider, uiStateInstance, eventAggregator, this);
        }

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
            if (hierarchyItem is not HierarchyDocument doc)
            {
                return null;
            }
            _log.Debug("starting docAttributes for {ItemUri}", doc.ItemUri);
            // Clearing sourceProperties leaves Count at 0, which makes the following
            // UpdateDocAttributes call parse the new document instead of reusing the previous
            // document's properties.
            tokenizer?.Reset();
            sourceProperties.Clear();

            _log.Debug("parsing configuration for docAttributes");
            // With no configured rules, no create control is returned and no fields are prefilled.
            if (!GetCurrentConfig(elementFormat))
            {
                return null;
            }

            // The token returned here is handed back to AfterUpdateDocAttributes, so both calls
            // must stay paired around UpdateDocAttributes.
            var subToken = WPF?.BeforeUpdateDocAttributes(parentHierarchyElement, elementFormat, doc);

            UpdateDocAttributes(parentHierarchyElement, elementFormat, doc);

            return WPF?.AfterUpdateDocAttributes(subToken);
        }


        /// <summary>
        /// Returns true when the plugin config for this format holds at least one
        /// DocArchiveAttribute; a missing plugin info passes a null PluginConfig to Config.
        /// </summary>
        public bool GetCurrentConfig(ElementFormat elementFormat)
        {
            ElementFormatPluginInfo pluginInfo = elementFormat.GetPluginInfo<ViewModel>();
            CurrentConfig = new Config(pluginInfo?.PluginConfig);

            if (CurrentConfig == null || CurrentConfig.DocArchiveAttributes == null || CurrentConfig.DocArchiveAttributes.Count == 0)
            {
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Applies every configured rule to the document in list order, so a later rule writing the
        /// same field overwrites an earlier one. Any exception, including the one SetFieldValue
        /// rethrows, lands in the outer catch. It stops the remaining rules and the parent save and
        /// is only logged. A non-null changedFieldCommonName makes ProcessEquals and ProcessCustom
        /// skip rules tied to that field.
        /// </summary>
        public void UpdateDocAttributes(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyDocument doc, string changedFieldCommonName = null)
        {
            _log.Debug("DocAttributes.UpdateDocAttributes(parent: {ParentItemUri}, doc: {DocItemUri}, changed: {ChangedFieldCommonName})", parentHierarchyElement?.ItemUri, doc.ItemUri, changedFieldCommonName);

            isParentHierarchyElementChanged = false;
            lastDocFieldsChanged.Clear();

            try
            {
                // Properties are evaluated once per document. Later calls reuse them until
                // GetCreateNewControl clears the map; even a parse that finds nothing leaves
                // File.Name behind, so it is not retried.
                if (sourceProperties.Count == 0)
                {
                    _log.Debug("DocAttributes.updateDocAttributes() - sourceProperties need to be evaluated");
                    // Items whose ItemUri starts with "nornenia-item:" are not parsed as files and only
                    // get File.Name.
                    if ((doc.ItemUri ?? string.Empty).StartsWith("nornenia-item:") == false)
                    {
                        try
                        {
                            _log.Debug("DocAttributes.updateDocAttributes() - parsing document");
                            // The parser gets the extension from WebDavName, for example ".pdf"
                            // for "scan.pdf". If it throws, the assignment never happens and the
                            // cleared map stays in place.
                            sourceProperties = FileParser.ParseDocument(doc.ItemUri, Path.GetExtension(doc.WebDavName));
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex, "Cannot Parse document {ItemUri}", doc.ItemUri);
                        }
                    }
                    // Covers ParseDocument returning null, so the File.Name step below always has
                    // a dictionary.
                    sourceProperties ??= new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

                    // A File.Name from the parser wins; otherwise the document's WebDavName field
                    // is used.
                    if (sourceProperties.ContainsKey("File.Name") == false)
                    {
                        sourceProperties.Add("File.Name", doc[DocumentField.WebDavName]?.ToString());
                    }
                    _log.Debug("DocAttributes.updateDocAttributes() - found total of {Count} properties", sourceProperties.Count);
                }

                var scope = new ProcessScope(parentHierarchyElement, elementFormat, doc, changedFieldCommonName);

                // Rules without a Name are skipped, and unknown match types fall through doing
                // nothing. The continue after a skipped equals rule has the same effect as break,
                // because nothing follows the switch.
                foreach (DocArchiveAttribute docAttribute in CurrentConfig?.DocArchiveAttributes ?? new List<DocArchiveAttribute>())
                {
                    if (docAttribute.Name == null)
                    {
                        continue;
                    }
                    switch (docAttribute.MatchType)
                    {
                        case MatchType.equals:
                            if (!ProcessEquals(scope, docAttribute))
                            {
                                continue;
                            }
                            break;
                        case MatchType.regex:
                            ProcessRegex(scope, docAttribute);
                            break;
                        case MatchType.custom:
                            ProcessCustom(scope, docAttribute);
                            break;
                        default:
                            break;
                    }
                }

                //update the parent hierarchy element if attribute on the folder has changed
                if (isParentHierarchyElementChanged)
                {
                    _log.Debug("DocAttributes.updateDocAttributes() - updating parentHierarchyElement");
                    // Blocks on the async modify. On success the tree is told to refresh the
                    // parent's URI; on failure the error is only logged, and the document changes
                    // stay in place.
                    HierarchyProviderResult<HierarchyElement> increment = AsyncHelpers.RunSync(() => Provider.Element_ModifyAsync(parentHierarchyElement, null));
                    if (increment.IsSuccess)
                    {
                        if (HasEventAggregator && parentHierarchyElement.ItemUri != null)
                        {
                            EventAggregator.GetEvent<TreeItemUriRefresh>().PublishUpdateItem(parentHierarchyElement.ItemUri);
                        }
                    }
                    else
                    {
                        _log.Error(increment.Exception, "Cannot update parent HierarchyElement {ParentHierarchyElement}", parentHierarchyElement?.ItemUri);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error while setting DocAttributes");
            }
        }

        /// <summary>
        /// Copies a source property into the target field. It returns false without writing when
        /// the target is the field named by ChangedFieldCommonName, so a value the user just edited
        /// is not overwritten. A found property goes to SetFieldValue as its raw object, keeping
        /// non-string types. Otherwise "{MatchProperty}" is passed as a string and resolved by the
        /// tokenizer.
        /// </summary>
        private bool ProcessEquals(ProcessScope scope, DocArchiveAttribute docAttribute)
        {
            if (docAttribute.Name == null)
            {
                return false;
            }
            if (scope.ChangedFieldCommonName != null && docAttribute.Name.EqualsCommonName("Doc." + scope.ChangedFieldCommonName))
            {
                return false;
            }
            if (docAttribute.MatchProperty != null && sourceProperties.TryGetValue(docAttribute.MatchProperty, out var v))
            {
                SetFieldValue(scope, docAttribute.Name, v);
            }
            else
            {
                SetFieldValue(scope, docAttribute.Name, "{" + docAttribute.MatchProperty + "}");
            }
            return true;
        }

        /// <summary>
        /// Unlike the other two processors, this one has no ChangedFieldCommonName check and runs
        /// on every pass. The text to match is the property's ToString or the tokenized
        /// "{MatchProperty}". A null Pattern or an empty source writes nothing, and so does a
        /// failed match.
        /// </summary>
        private void ProcessRegex(ProcessScope scope, DocArchiveAttribute docAttribute)
        {
            if (docAttribute.Name == null)
            {
                return;
            }
            string source;
            if (docAttribute.MatchProperty != null && sourceProperties.TryGetValue(docAttribute.MatchProperty, out var v))
            {
                source = v?.ToString();
            }
            else
            {
                source = ParseValue(scope, "{" + docAttribute.MatchProperty + "}");
            }
            if (docAttribute.Pattern != null && !string.IsNullOrEmpty(source))
            {
                var regex = new Regex(docAttribute.Pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                Match m = regex.Match(source);
                if (m != null && m.Success)
                {
                    // Value placeholders $0–$9 are replaced by the first capture of that group.
                    // For example, Pattern "INV-(\d+)" on "Re: inv-4711" with Value "Invoice $1"
                    // gives "Invoice 4711". Only one digit is read, so "$12" becomes group 1
                    // followed by "2", and a placeholder for a group that does not exist stays as
                    // written.
                    if (docAttribute.Value != null && docAttribute.Value.Contains('$'))
                    {
                        string v1 = docAttribute.Value;
                        Regex r = new Regex(@"\$[0-9]", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant);
                        foreach (Match ma in r.Matches(v1))
                        {
                            // The pattern guarantees a single digit after $, so this parse cannot
                            // fail.
                            int i = short.Parse(ma.Value.Substring(1));
                            if (m.Groups.Count > i && m.Groups[i].Captures.Count > 0)
                            {
                                v1 = v1.Replace(ma.Value, m.Groups[i].Captures[0].Value);
                            }
                        }

                        // The substituted text still passes through the tokenizer inside
                        // SetFieldValue, so it may contain {tokens} as well.
                        SetFieldValue(scope, docAttribute.Name, v1);
                    }
                    else
                    {
                        SetFieldValue(scope, docAttribute.Name, docAttribute.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the rule's Value as a template that the tokenizer resolves. It skips the rule
        /// when the template begins with the changed field's "Doc." name, as judged by
        /// StartsWithCommonName, so a field derived from the just-edited field is left alone.
        /// </summary>
        private bool ProcessCustom(ProcessScope scope, DocArchiveAttribute docAttribute)
        {
            if (docAttribute.Name == null)
            {
                return false;
            }
            if (scope.ChangedFieldCommonName != null && docAttribute.Value.StartsWithCommonName("Doc." + scope.ChangedFieldCommonName))
            {
                return false;
            }
            SetFieldValue(scope, docAttribute.Name, docAttribute.Value);
            return true;
        }

        /// <summary>
        /// Non-string values become an empty string before tokenizing, and a missing tokenizer
        /// yields "". The tokenizer gets sourceProperties, so source tokens such as "{File.Name}"
        /// resolve against the parsed file.
        /// </summary>
        private string ParseValue(ProcessScope scope, object value)
        {
            string str = value as string ?? string.Empty;
            str = tokenizer?.Parse(str, scope.Element, scope.Document, null, sourceProperties, scope.Format) ?? string.Empty;
            return str;
        }

        /// <summary>
        /// The name must split into exactly two parts: "Doc.X" looks up X among the format's
        /// document field settings and writes scope.Document, while "Folder.X" writes
        /// scope.Element. Any other shape, such as "Doc.A.B" or "Item.X", reaches the warning at
        /// the end. A known prefix with no matching field settings returns without a warning.
        /// </summary>
        internal void SetFieldValue(ProcessScope scope, string name, object value)
        {
            _log.Debug("DocAttributes.setFieldValue(format: #{FormatId}, name: {Name}, value: {Value})", scope.Format?.Id, name, value);
            string parsedValue = ParseValue(scope, value);
            var fieldname = name.Split('.');
            if (fieldname.Length == 2)
            {
                if (fieldname[0].EqualsCommonName("Doc"))
                {
                    // field - for formats there is one field per field type or standard fields
                    var docFieldSettings = scope.Format.DocumentFieldViewSettings?.FirstOrDefault(f => f.CommonName.EqualsCommonName(fieldname[1]));
                    if (docFieldSettings != null)
                    {
                        // String values are stored in their tokenized form, while other values are
                        // converted from the raw object and parsedValue is ignored. A WebDavName
                        // target is trimmed and made a valid file name within MaxLength.
                        if (value is string)
                        {
                            if (docFieldSettings.Field == DocumentField.WebDavName)
                            {
                                parsedValue = PathHelper.CreateValidFileName(parsedValue.Trim(), docFieldSettings.MaxLength);
                            }
                            //evaluate if string value can be properly converted to field type
                            try
                            {
                                object v = ConvertValue(parsedValue, HierarchyDocument.Type(docFieldSettings.Field));
                                scope.Document[docFieldSettings.Field] = v;
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex, "Error applying value for Attribute named {Name}. value={Value}, parsedValue={ParsedValue}, field={Field}", name, value, parsedValue, docFieldSettings.Field);
                                // Rethrowing aborts the whole UpdateDocAttributes loop through its
                                // outer catch, so rules after a failing one are not applied.
                                throw;
                            }
                        }
                        else
                        {
                            object v = ConvertValue(value, HierarchyDocument.Type(docFieldSettings.Field));
                            scope.Document[docFieldSettings.Field] = v;
                        }

                        if (docFieldSettings.CommonName != null)
                        {
                            // each time this method is called, it adds same field to the list - count of fields with changed value will be greater
                            lastDocFieldsChanged.Add(docFieldSettings.CommonName);
                        }
                    }
                    return;
                }

                if (fieldname[0].EqualsCommonName("Folder"))
                {
                    var elementFieldSettings = scope.Format.ElementFieldViewSettings?.FirstOrDefault(f => f.CommonName.EqualsCommonName(fieldname[1]));
                    if (elementFieldSettings != null)
                    {
                        value = value is string ? value : ConvertValue(value, HierarchyElement.Type(elementFieldSettings.Field));
                        if (value is string)
                        {
                            if (elementFieldSettings.Field == ElementField.WebDavName)
                            {
                                parsedValue = PathHelper.CreateValidFolderName(parsedValue.Trim(), elementFieldSettings.MaxLength);
                            }

                            //evaluate if string value can be properly converted to field type
                            try
                            {
                                object v = ConvertValue(parsedValue, HierarchyElement.Type(elementFieldSettings.Field));
                                scope.Element[elementFieldSettings.Field] = v;
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex, "Error applying value for Attribute named {Name}. value={Value}, parsedValue={ParsedValue}, field={Field}", name, value, parsedValue, elementFieldSettings.Field);
                                throw;
                            }
                        }
                        else
                        {
                            object v = ConvertValue(value, HierarchyElement.Type(elementFieldSettings.Field));
                            scope.Element[elementFieldSettings.Field] = v;
                        }

                        // The parent save is deferred to the end of UpdateDocAttributes, so
                        // several folder rules cause one modify call.
                        isParentHierarchyElementChanged = true;
                    }

                    return;
                }
            }
            // Reached when the name does not have exactly two parts or its prefix is neither Doc
            // nor Folder.
            _log.Warning("Trying to set default value for Attribute named {Name} failed. value={Value}, parsedValue={ParsedValue}", name, value, parsedValue);
        }

        /// <summary>
        /// Converts string to proper type. In case of EmailDate (string) returns DateTime value.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="fieldType"></param>
        /// <returns></returns>
        private static object ConvertValue(object value, TypeEnum fieldType)
        {
            // String, List and Folder fields get a string, DateTime and Decimal fields are parsed,
            // and any other field type receives the value unchanged.
            switch (fieldType)
            {
                case TypeEnum.String:
                case TypeEnum.List:
                case TypeEnum.Folder:
                    value = ConvertToString(value);
                    break;
                case TypeEnum.DateTime:
                    value = ConvertToDateTime(value);
                    break;
                case TypeEnum.Decimal:
                    value = ConvertToDecimal(value);
                    break;
                default:
                    break;
            }
            return value;
        }

        /// <summary>
        /// Null and strings pass through; anything else is formatted by interpolation, so 5m
        /// becomes "5".
        /// </summary>
        private static object ConvertToString(object value)
        {
            return value is null or string ? value : $"{value}";
        }

        /// <summary>
        /// Blank strings give null. Other values are formatted and parsed with DateTime.Parse under
        /// the current culture, and an unparseable value is logged and becomes null, so a bad date
        /// clears the field instead of throwing.
        /// </summary>
        private static object ConvertToDateTime(object value)
        {
            if (value == null || value is DateTime || value is DateTime?)
            {
                return value;
            }

            if (value is string str)
            {
                if (string.IsNullOrWhiteSpace(str))
                {
                    return null;
                }
            }

            try
            {
                return DateTime.Parse($"{value}");
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error converting value {Value} to DateTime", value);
                return null;
            }
        }

        /// <summary>
        /// Blank strings give null. Convert.ToDecimal uses the current culture, so "12.5" and
        /// "12,5" may parse differently, and a failure is logged and returns null.
        /// </summary>
        private static object ConvertToDecimal(object value)
        {
            if (value == null)
            {
                return null;
            }

            if (value is string str)
            {
                if (string.IsNullOrWhiteSpace(str))
                {
                    return null;
                }
            }

            try
            {
                return Convert.ToDecimal(value);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error converting value {Value} to decimal", value);
                return null;
            }
        }

        #region WPF

        public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            return WPF?.GetConfigWindow(elementFormat, pluginInfo);
        }

        /// <summary>
        /// Forwards to ClassificationBase.RaisePropertyChanged; pcea is annotated as never null.
        /// </summary>
        public void RaisePropertyChanged([DisallowNull] Func<PropertyChangedEventArgs> pcea)
        {
            base.RaisePropertyChanged(pcea);
        }

        #endregion

        /// <summary>
        /// For documents whose ItemUri has the Nornenia item prefix, each autoid counter the
        /// tokenizer used goes up by one and its element is saved, so a counter at 41 reads 42 for
        /// the next document. Failed saves are only logged, and the item is returned unchanged.
        /// </summary>
        public override HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
        {
            if (hierarchyItem is HierarchyDocument doc
                    && doc.ItemUri.StartsWithItemUri(Nornenia.Unify.CommonItemURI.ItemURI.Prefix))
            {
                if (tokenizer?.AutoidSource?.Any() == true)
                {
                    foreach (var source in tokenizer.AutoidSource)
                    {
                        //increment the AutoId field by one for next use
                        var fieldCommonName = source.Key;
                        (HierarchyElement autoIdElement, NumberExtraField autoIdField) = source.Value;
                        _log.Debug($"Incrementing {fieldCommonName} from {autoIdField.Value} at {autoIdElement.WebDavName} ({autoIdElement.ItemUri})");
                        autoIdField.Value++;
                        var autoIdRes = AsyncHelpers.RunSync(() => Provider.Element_ModifyAsync(autoIdElement, null));
                        if (!autoIdRes.IsSuccess)
                        {
                            _log.Error(autoIdRes.Exception, "Cannot update autoid counter {FieldCommonName} at {ItemUri}", fieldCommonName, autoIdElement.ItemUri);
                        }
                    }
                }
            }
            return hierarchyItem;
        }
    }
}
