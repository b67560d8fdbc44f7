/*
 * Holds a search request both as text and as typed settings, and converts between the two. Free
 * text is parsed by SearchAttribute.CreateSearchAttributes into display Attributes plus a leftover
 * search term. Scope and sort settings are written out as hidden attributes by
 * CollectHiddenAttributes and read back by ExtractHiddenAttributes. Together,
 * SearchTermWithAllAttributes and SetSearchTermWithAllAttributes carry the whole request through
 * one string. Equality compares those strings token by token, and the static CanExecute helpers
 * check minimum lengths. Every access to the hidden list goes through SearchUriLoggingLock, a
 * Monitor wrapper with a ten-second timeout that records holders per search id for logging.
 */
namespace Nornenia.Unify.Common
{
    using Nornenia.Unify.CommonItemURI;
    using Serilog;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;

    /// <summary>
    /// Serialized through DataContract attributes. That kind of deserialization creates instances
    /// without running constructors or field initializers, so the lock objects can arrive null.
    /// They are then recreated on demand through the initCall callback passed to
    /// SearchUriLoggingLock.
    /// </summary>
    [DataContract]
    public class SearchURI
    {
        /// <summary>
        /// Guards HiddenAttributes. Every lock taken on it goes through SearchUriLoggingLock, whose
        /// callback calls InitLockObjects when this is null.
        /// </summary>
        [DataMember]
        public object _hiddenAttributeListLocker { get; set; }

        [DataMember]
        public object _attributeListLocker { get; set; }

        /// <summary>
        /// Replaces both lock objects. It is passed through lambdas to SearchUriLoggingLock, which
        /// calls it only when the hidden-list lock is null and then locks on the new object the
        /// lambda returns.
        /// </summary>
        public void InitLockObjects()
        {
            this._hiddenAttributeListLocker = new object();
            this._attributeListLocker = new object();
        }

        /// <summary>
        /// Defaults to true for constructed instances, and DataMember lets the value travel with
        /// serialization.
        /// </summary>
        [DataMember]
        private bool _useWildCard = true;
        private static readonly ILogger _log = Log.ForContext<SearchURI>();
        private static readonly bool _extensiveDebugLogging = false;

        /// <summary>
        /// Instance id counter: each call of the string constructor takes the current value and
        /// then increments it, so ids start at 1.
        /// </summary>
        private static int _idcnt = 1;
        /// <summary>
        /// Keys this instance in SearchUriLoggingLock's per-id bookkeeping. It stays 0 for
        /// instances built by the parameterless constructor, so all of those share the id-0 entry.
        /// </summary>
        private int searchuriid;

        public SearchURI()
        {
            _hiddenAttributeListLocker = new object();
            _attributeListLocker = new object();

            // Attributes is a LoggingLockingList, while HiddenAttributes is a plain List that
            // relies on the external hidden-list lock.
            Attributes = new LoggingLockingList<SearchAttribute>("SearchURI Attributes");
            using (var _ = new SearchUriLoggingLock(_hiddenAttributeListLocker, searchuriid, () => { InitLockObjects(); return _hiddenAttributeListLocker; }))
            {
                HiddenAttributes = new List<SearchAttribute>();
            }
        }

        public SearchURI(string searchTermWithAllAttributes, ServerSettings settings)
        {
            _hiddenAttributeListLocker = new object();
            _attributeListLocker = new object();

            // Taken before any lock is created, so the lock bookkeeping below is keyed by this
            // instance's own id.
            searchuriid = _idcnt;
            _idcnt++;

            Attributes = new LoggingLockingList<SearchAttribute>("SearchURI Attributes");
            // An explicit method name replaces the CallerMemberName default, which inside a
            // constructor would only be ".ctor".
            using (var _ = new SearchUriLoggingLock(_hiddenAttributeListLocker, searchuriid, () => { InitLockObjects(); return _hiddenAttributeListLocker; }, "SearchURI(String searchTermWithAllAttributes, ServerSettings settings)"))
            {
                HiddenAttributes = new List<SearchAttribute>();
            }

            // Parsing comes last, once both lists exist, because it replaces both lists and reads
            // the hidden list under its lock.
            SetSearchTermWithAllAttributes(searchTermWithAllAttributes, settings);
        }

        /// <summary>
        /// Copies by round-tripping through SearchTermWithAllAttributes. The scope and sort
        /// properties travel as hidden attributes and are parsed back into the new instance.
        /// ContextorFilter, WordAtCaret and UseWildCard are not part of that string, so they are
        /// assigned afterwards. The clone comes from the parameterless constructor, so its id is 0.
        /// </summary>
        public SearchURI Clone(ServerSettings settings)
        {
            SearchURI ret = new SearchURI();
            ret.SetSearchTermWithAllAttributes(this.SearchTermWithAllAttributes, settings);
            ret.ContextorFilter = this.ContextorFilter;

            ret.WordAtCaret = this.WordAtCaret;
            ret.UseWildCard = this.UseWildCard;
            return ret;
        }

        public string SearchTerm
        {
            get
            {
                return this._searchTerm;
            }
        }

        /// <summary>
        /// Swaps the free-text part while keeping the current display attributes, then reparses the
        /// combined string. With _searchTerm "foo" and one attribute whose DisplayForm is D,
        /// newSearchTerm "bar" becomes "bar D". When _searchTerm is empty, the current display
        /// string is " D" (a space before each DisplayForm) and is appended as is, giving "bar D"
        /// again; with no attributes the result is just "bar". Hidden attributes are not touched.
        /// </summary>
        public void SetSearchTerm(string newSearchTerm, ServerSettings settings)
        {
            var currentSearchterm       = this._searchTerm;
            var currentSearchTermDisply = this.SearchTermWithDisplayAttributes;

            string searchTurm;
            if (!string.IsNullOrEmpty(currentSearchterm))
            {
                var searchString = "";
                foreach (var item in Attributes)
                {
                    searchString = searchString + " " + item.DisplayForm;
                }
                searchTurm = newSearchTerm + searchString;
            }
            else
            {
                searchTurm = newSearchTerm + currentSearchTermDisply;
            }

            SetSearchTermWithDisplayAttributes(searchTurm, settings);
        }

        public string SearchTermWithDisplayAttributes
        {
            get
            {
                // Logged at Debug on every read, including the read inside SetSearchTerm.
                _log.Debug("SearchTermWithDisplayAttributes: returning {SearchTermWithDisplayAttributes}", this._searchTermWithDisplayAttributes);
                return this._searchTermWithDisplayAttributes;
            }
        }

        [DataMember]
        private string _searchTermWithDisplayAttributesShort;
        [DataMember]
        private string _searchTermWithDisplayAttributes;
        [DataMember]
        private string _searchTerm;

        public string SearchTermWithDisplayAttributesShort
        {
            get { return this._searchTermWithDisplayAttributesShort; }
        }

        /// <summary>
        /// Reparses the display string from scratch. Attributes is replaced rather than merged,
        /// taking the parsed display attributes minus any marked Invalid, and the parser's leftover
        /// text, trimmed, becomes _searchTerm. Both display strings are then rebuilt from that
        /// term, so the stored value is normalised rather than kept as given. Example: the parser
        /// finds one attribute with DisplayForm D and DisplayFormShort S and leaves " foo ". The
        /// result is _searchTerm "foo", display "foo D" and short "fooS".
        /// </summary>
        public void SetSearchTermWithDisplayAttributes(string searchTermWithDisplayAttributes, ServerSettings settings)
        {
            // Stored first because the parse call below reads this field, not the parameter.
            this._searchTermWithDisplayAttributes = searchTermWithDisplayAttributes;

            // A new list object each time, so any reference to the old Attributes list held
            // elsewhere stops tracking this instance.
            Attributes = new LoggingLockingList<SearchAttribute>("SearchURI Attributes");

            this.Attributes.AddRange(SearchAttribute.CreateSearchAttributes(_searchTermWithDisplayAttributes, SearchAttributeDisplayType.Display, out string reminder, settings).Where(x => x.DisplayType != SearchAttributeDisplayType.Invalid).ToList());

            _log.Debug<string>("_searchTerm will be set to {Reminder}", reminder);
            this._searchTerm = reminder.Trim();

            this._searchTermWithDisplayAttributes = this._searchTerm;

            foreach (var attr in this.Attributes.ToList())
            {
                this._searchTermWithDisplayAttributes = this._searchTermWithDisplayAttributes + " " + attr.DisplayForm;
            }

            // The short form joins DisplayFormShort values with no separator, unlike the long
            // form, which puts a space before each DisplayForm.
            this._searchTermWithDisplayAttributesShort = this._searchTerm;
            foreach (var attr in this.Attributes.ToList())
            {
                this._searchTermWithDisplayAttributesShort = this._searchTermWithDisplayAttributesShort + attr.DisplayFormShort;
            }
        }

        /// <summary>
        /// Reading this property first rebuilds HiddenAttributes from the current property values,
        /// so every read replaces that list. The result is the display string followed by a space
        /// and the DisplayForm of each hidden attribute, in the order CollectHiddenAttributes adds
        /// them.
        /// </summary>
        public string SearchTermWithAllAttributes
        {
            get
            {
                if (_extensiveDebugLogging)
                {
                    _log.Debug("in SearchTermWithAllAttributes");
                }

                this.CollectHiddenAttributes();

                if (_extensiveDebugLogging)
                {
                    _log.Debug(" returning in SearchTermWithAllAttributes");
                }

                return this.SearchTermWithDisplayAttributes + this.HiddenAttributeString;
            }
        }

        /// <summary>
        /// Inverse of SearchTermWithAllAttributes. Hidden attributes are parsed from the full
        /// string first and applied to the properties by ExtractHiddenAttributes while the lock is
        /// still held. Only the parser's remainder, trimmed, goes on to the display parse, so that
        /// parse sees just what the hidden parse left over.
        /// </summary>
        public void SetSearchTermWithAllAttributes(string searchTermWithAllAttributes, ServerSettings settings)
        {
            var x = searchTermWithAllAttributes;
            string reminder;
            using (var _ = new SearchUriLoggingLock(_hiddenAttributeListLocker, searchuriid, () => { InitLockObjects(); return _hiddenAttributeListLocker; }))
            {
                this.HiddenAttributes = new List<SearchAttribute>();

                this.HiddenAttributes.AddRange(SearchAttribute.CreateSearchAttributes(x, SearchAttributeDisplayType.Hidden, out reminder, settings).Where(x => x.DisplayType != SearchAttributeDisplayType.Invalid).ToList());

                this.ExtractHiddenAttributes();
            }
            // Runs after the lock is released. The remainder was assigned through the out
            // parameter inside the using block.
            this.SetSearchTermWithDisplayAttributes(reminder.Trim(), settings);
        }

        [DataMember]
        public string WordAtCaret { get; set; }

        public bool UseWildCard
        {
            get
            {
                return this._useWildCard;
            }

            set
            {
                _useWildCard = value;
            }
        }

        [DataMember]
        public ContextorFilter ContextorFilter { get; set; }

        [DataMember]
        public LoggingLockingList<SearchAttribute> Attributes { get; set; }

        /// <summary>
        /// Returns false when an attribute with the same DisplayForm is already present. Otherwise
        /// it appends the attribute and rebuilds the display string as SearchTerm plus a space
        /// before each DisplayForm. The short display string is not rebuilt here.
        /// </summary>
        public bool AddAttribute(SearchAttribute attribute)
        {
            if (this.Attributes.Where(x => x.DisplayForm == attribute.DisplayForm).FirstOrDefault() != null)
            {
                return false;
            }

            this.Attributes.Add(attribute);

            var searchterm = SearchTerm;
            foreach (var item in this.Attributes.ToList())
            {
                searchterm = searchterm + " " + item.DisplayForm;
            }
            _searchTermWithDisplayAttributes = searchterm;

            return true;
        }

        /// <summary>
        /// Matches by DisplayForm, not by reference, so any attribute with an equal DisplayForm
        /// removes the first stored match. The display string is then rebuilt the same way as in
        /// AddAttribute.
        /// </summary>
        public bool RemoveAttribute(SearchAttribute attribute)
        {
            var searchAttribute = this.Attributes.Where(x => x.DisplayForm == attribute.DisplayForm).FirstOrDefault();
            if (searchAttribute == null)
            {
                return false;
            }

            this.Attributes.Remove(searchAttribute);

            var searchterm = SearchTerm;
            foreach (var item in this.Attributes.ToList())
            {
                searchterm = searchterm + " " + item.DisplayForm;
            }
            _searchTermWithDisplayAttributes = searchterm;

            return true;
        }

        public bool HasAttributes
        {
            get
            {
                return this.Attributes.Count > 0;
            }
        }

        public bool HasAttributeType(SearchAttributeType type)
        {
            return this.Attributes.Any(x => x.Type == type);
        }

        [DataMember]
        public string SelectedElementItemURI { get; set; }

        /// <summary>
        /// Legacy flag. Marking it obsolete as an error blocks compiled uses, while the DataMember
        /// attribute keeps it visible to the serializer. Reads prefer a stored legacy value and
        /// otherwise derive from SearchContext. Writes are ignored once SearchContext has a value.
        /// Otherwise the value is stored, and once both legacy flags are present they are mapped to
        /// a SearchContext.
        /// </summary>
        [DataMember]
        [Obsolete("Use SearchContext!", true)]
        public bool UseAllSites
        {
            get
            {
                if (this._useAllSites.HasValue)
                    return this._useAllSites.Value;

                if (this._searchContext.HasValue)
                {
                    return (this._searchContext == DefinedSearchContext.UseAllSites);
                }

                return false;
            }
            set
            {
                if (this._searchContext.HasValue)
                {
                    return;
                }

                this._useAllSites = value;

                if (this._useAllFolders.HasValue)
                {
                    // Mapping: sites false with folders true gives UseAllFolders, both false gives
                    // UseCurrentFolder, and sites true gives UseAllSites whatever the folder flag
                    // says. Setting SearchContext fills _searchContext, which makes later legacy
                    // writes no-ops.
                    if (!this.UseAllSites && this.UseAllFolders)
                        this.SearchContext = DefinedSearchContext.UseAllFolders;
                    else if (!this.UseAllSites && !this.UseAllFolders)
                        this.SearchContext = DefinedSearchContext.UseCurrentFolder;
                    else
                        this.SearchContext = DefinedSearchContext.UseAllSites;
                }
            }
        }

        [DataMember]
        [Obsolete("Use SearchContext!", true)]
        public bool UseAllFolders
        {
            get
            {
                if (this._useAllFolders.HasValue)
                    return this._useAllFolders.Value;

                if (this._searchContext.HasValue)
                {
                    // Derived from the context, UseAllSites also counts as all folders, so only
                    // UseCurrentFolder reads as false here.
                    return this._searchContext == DefinedSearchContext.UseAllFolders || this._searchContext == DefinedSearchContext.UseAllSites;
                }

                return false;
            }
            set
            {
                if (this._searchContext.HasValue)
                {
                    return;
                }

                this._useAllFolders = value;

                if (this._useAllSites.HasValue)
                {
                    if (!this.UseAllSites && this.UseAllFolders)
                        this.SearchContext = DefinedSearchContext.UseAllFolders;
                    else if (!this.UseAllSites && !this.UseAllFolders)
                        this.SearchContext = DefinedSearchContext.UseCurrentFolder;
                    else
                        this.SearchContext = DefinedSearchContext.UseAllSites;
                }
            }
        }

        /// <summary>
        /// Null until a legacy setter runs, which lets the getters fall back to SearchContext.
        /// </summary>
        private bool? _useAllSites = null;
        private bool? _useAllFolders = null;

        [DataMember]
        public DefinedSearchContext SearchContext
        {
            // An unset context reads as UseAllSites. That is also the fallback when a hidden
            // SearchContext value fails to parse.
            get { return this._searchContext.GetValueOrDefault(DefinedSearchContext.UseAllSites); }
            set { this._searchContext = value; }
        }

        private DefinedSearchContext? _searchContext = null;

        [DataMember]
        public HierarchySiteType SiteType { get; set; }

        [DataMember]
        public int FormID { get; set; }

        [DataMember]
        public MailField SortByMailField { get; set; }

        [DataMember]
        public bool SortDescending { get; set; }

        /// <summary>
        /// Each hidden attribute contributes a leading space, so a non-empty result starts with a
        /// space and can be appended directly after the display string.
        /// </summary>
        private string HiddenAttributeString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                _log.Debug("HiddenAttributeString: getting lock");
                using (var _ = new SearchUriLoggingLock(_hiddenAttributeListLocker, searchuriid, () => { InitLockObjects(); return _hiddenAttributeListLocker; }))
                {
                    _log.Debug("HiddenAttributeString: got lock");
                    foreach (SearchAttribute attr in this.HiddenAttributes)
                    {
                        sb.Append(" " + attr.DisplayForm);
                    }
                    _log.Debug("HiddenAttributeString: return value computed");
                }
                _log.Debug<StringBuilder>("HiddenAttributeString: lock released, returning {Ret}", sb);
                return sb.ToString();
            }
        }

        /// <summary>
        /// Rebuilds HiddenAttributes from scratch under the lock. SearchContext is always written.
        /// SelectedElementItemURI and SiteType are written only when the context is not
        /// UseAllSites, and FormID only when non-zero. SortByMailField and SortDescending are
        /// written together, only when a sort field is set. Any other hidden attribute parsed
        /// earlier, such as the legacy UseAllSites or UseAllFolders, is dropped.
        /// </summary>
        private void CollectHiddenAttributes()
        {
            _log.Debug("CollectHiddenAttributes: locking");
            if (_extensiveDebugLogging) _log.Debug<string>("_hiddenAttributeListLocker null? {IsNull}", _hiddenAttributeListLocker == null ? "yes" : "no");
            if (_extensiveDebugLogging) _log.Debug<int>("searchuriid is: {SearchUriId}", searchuriid);


            using (var _ = new SearchUriLoggingLock(_hiddenAttributeListLocker, searchuriid, () => { InitLockObjects(); return _hiddenAttributeListLocker; }))
            {
                _log.Debug("CollectHiddenAttributes: got lock");

                HiddenAttributes = new List<SearchAttribute>();
                HiddenAttributes.Add(new SearchAttribute("SearchContext", SearchContext.ToString(), SearchAttributeDisplayType.Hidden));

                if (_log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
                {
                    _log.Debug<string>("CollectHiddenAttributes: added SearchContextAttribute={HiddenAttribute}", HiddenAttributes.Last().ValueString);
                }

                // Skipped for UseAllSites, so a round trip through the string leaves
                // SelectedElementItemURI and SiteType unchanged on the receiving instance in that
                // case.
                if (SearchContext != DefinedSearchContext.UseAllSites)
                {
                    HiddenAttributes.Add(new SearchAttribute("SelectedElementItemURI", SelectedElementItemURI, SearchAttributeDisplayType.Hidden));
                    if (_log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
                        _log.Debug("CollectHiddenAttributes: added SelectedElementItemURIAttribute={HiddenAttribute}" + this.HiddenAttributes.Last().ValueString);

                    HiddenAttributes.Add(new SearchAttribute("SiteType", Enum.GetName(typeof(HierarchySiteType), this.SiteType), SearchAttributeDisplayType.Hidden));
                    if (_log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
                    {
                        _log.Debug<string>("CollectHiddenAttributes: added SiteTypeAttribute={HiddenAttribute}", HiddenAttributes.Last().ValueString);
                    }
                }

                if (this.FormID != 0)
                {
                    this.HiddenAttributes.Add(new SearchAttribute("FormID", this.FormID.ToString(), SearchAttributeDisplayType.Hidden));
                    if (_log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
                    {
                        _log.Debug<string>("CollectHiddenAttributes: added FormIDAttribute={HiddenAttribute}", HiddenAttributes.Last().ValueString);
                    }
                }

                if (this.SortByMailField != MailField.NotSet)
                {
                    this.HiddenAttributes.Add(new SearchAttribute("SortByMailField", Enum.GetName(typeof(MailField), this.SortByMailField), SearchAttributeDisplayType.Hidden));
                    if (_log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
                    {
                        _log.Debug<string>("CollectHiddenAttributes: added SortByMailFieldAttribute={HiddenAttribute}", HiddenAttributes.Last().ValueString);
                    }
                    this.HiddenAttributes.Add(new SearchAttribute("SortDescending", this.SortDescending.ToString(), SearchAttributeDisplayType.Hidden));
                    if (_log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
                    {
                        _log.Debug<string>("CollectHiddenAttributes: added SortDescendingAttribute={HiddenAttribute}", HiddenAttributes.Last().ValueString);
                    }
                }
            }
            if (_log.IsEnabled(Serilog.Events.LogEventLevel.Debug)) _log.Debug("CollectHiddenAttributes: lock released");

        }

        /// <summary>
        /// Applies parsed hidden attributes to the properties and ignores unknown names. Enum and
        /// integer values fall back to defaults when they don't parse. The boolean entries go
        /// through Convert.ToBoolean, which accepts only "true" or "false" in any case (or null,
        /// giving false) and throws FormatException on anything else.
        /// </summary>
        private void ExtractHiddenAttributes()
        {
            bool? hiddenUseAllSites = null;
            bool? hiddenUseAllFolders = null;
            foreach (var hiddenAttr in HiddenAttributes)
            {
                switch (hiddenAttr.Name)
                {
                    case "SelectedElementItemURI":
                        this.SelectedElementItemURI = hiddenAttr.ValueString;
                        break;

                    case "UseAllSites":
                        hiddenUseAllSites = Convert.ToBoolean(hiddenAttr.ValueString);
                        break;

                    case "UseAllFolders":
                        hiddenUseAllFolders = Convert.ToBoolean(hiddenAttr.ValueString);
                        break;

                    case "SearchContext":
                        // An unparsable value becomes UseAllSites, the same value an unset context
                        // reads as.
                        SearchContext = hiddenAttr.ValueString.TryParseObjectAsEnumOrDefault<DefinedSearchContext>(DefinedSearchContext.UseAllSites);
                        break;

                    case "SiteType":
                        this.SiteType = hiddenAttr.ValueString.TryParseObjectAsEnumOrDefault<HierarchySiteType>(HierarchySiteType.NotSet);
                        break;

                    case "FormID":
                        this.FormID = hiddenAttr.ValueString.TryParseObjectAsIntOrDefault(0);
                        break;

                    case "SortByMailField":
                        this.SortByMailField = hiddenAttr.ValueString.TryParseObjectAsEnumOrDefault<MailField>(MailField.NotSet);
                        break;

                    case "SortDescending":
                        this.SortDescending = Convert.ToBoolean(hiddenAttr.ValueString);
                        break;
                }
            }

            // The legacy flags override the context only when both were present, using the same
            // mapping as the obsolete setters. Because this runs after the loop, it wins over a
            // SearchContext attribute wherever that attribute appeared.
            if (hiddenUseAllSites.HasValue && hiddenUseAllFolders.HasValue)
            {
                if (!hiddenUseAllSites.Value && hiddenUseAllFolders.Value)
                    SearchContext = DefinedSearchContext.UseAllFolders;
                else if (!hiddenUseAllSites.Value && !hiddenUseAllFolders.Value)
                    SearchContext = DefinedSearchContext.UseCurrentFolder;
                else
                    SearchContext = DefinedSearchContext.UseAllSites;
            }
        }

        /// <summary>
        /// Private but serialized. Access goes through the hidden-list lock, except in
        /// ExtractHiddenAttributes, whose caller already holds it.
        /// </summary>
        [DataMember]
        private List<SearchAttribute> HiddenAttributes { get; set; }

        /// <summary>
        /// Returns an empty list for every context except UseCurrentFolder. In that case it adds
        /// one mandatory equality clause matching the short URL of the ItemURI parsed from
        /// SelectedElementItemURI.
        /// </summary>
        public List<SearchParameter> GetSearchParameterFilter()
        {
            List<SearchParameter> ret = new List<SearchParameter>();
            if (SearchContext == DefinedSearchContext.UseCurrentFolder)
            {
                var siu = new ItemURI(this.SelectedElementItemURI);
                var shorturi = siu.ShortUrl;

                ret.Add(new SearchParameter()
                {
                    SearchOp = SearchOperatorType.Equal,
                    FieldName = "NORNENIA.ShortUri",
                    Values = shorturi,
                    Occurance = SearchOccurance.Must,
                    UseLevelLookup = false
                });
            }

            return ret;
        }

        public HierarchySiteType? GetHierarchySiteTypeFilter()
        {
            // Null means no site-type restriction. That covers all sites and the current folder,
            // which GetSearchParameterFilter already narrows; any other context, such as
            // UseAllFolders, returns SiteType.
            if (this.SearchContext == DefinedSearchContext.UseAllSites || this.SearchContext == DefinedSearchContext.UseCurrentFolder)
            {
                return null;
            }

            return SiteType;
        }

        /// <summary>
        /// Formats the fields through Extensions.ToStringEx. This string is also what the implicit
        /// string conversion returns, so that conversion yields this diagnostic text rather than
        /// the search text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("SearchURI: _searchTermWithDisplayAttributesShort='{0}', _searchTermWithDisplayAttributes='{1}', _searchTerm='{2}', WordAtCaret='{3}', _useWildCard='{4}', ContextorFilter='{5}', Attributes='{6}', SelectedElementItemURI='{7}', SearchContext='{8}', SiteType='{9}', FormID='{10}', SortByMailField='{11}', SortDescending='{12}', HiddenAttributes='{13}'",
                Extensions.ToStringEx(this._searchTermWithDisplayAttributesShort), // 0
                Extensions.ToStringEx(this._searchTermWithDisplayAttributes), // 1
                Extensions.ToStringEx(this._searchTerm), // 2
                Extensions.ToStringEx(this.WordAtCaret), // 3
                Extensions.ToStringEx(this._useWildCard), // 4
                Extensions.ToStringEx(this.ContextorFilter), // 5
                string.Empty, // 6
                Extensions.ToStringEx(this.SelectedElementItemURI), // 7
                SearchContext.ToString(), // 8
                Extensions.ToStringEx(this.SiteType), // 9
                this.FormID, // 10
                Extensions.ToStringEx(this.SortByMailField), // 11
                this.SortDescending, // 12
                string.Empty // 13
            );
        }

        /// <summary>
        /// Matches each maximal run of non-whitespace characters, that is, each
        /// whitespace-separated token.
        /// </summary>
        static Regex _stringEqualPart = new Regex(@"[^\s]+");

        /// <summary>
        /// Compares two strings by their tokens, ignoring spacing and order. Example: "a  b" and "b
        /// a" each give two tokens, and every token of the first occurs in the second, so the
        /// result is true. A null argument makes Regex.Matches throw ArgumentNullException.
        /// </summary>
        public static bool StringEqual(string s1, string s2)
        {
            var s1Parts = _stringEqualPart.Matches(s1).Cast<Match>().Select(x => x.Value).ToList();
            var s2Parts = _stringEqualPart.Matches(s2).Cast<Match>().Select(x => x.Value).ToList();

            if (s1Parts.Count != s2Parts.Count)
            {
                return false;
            }

            foreach (var s1Part in s1Parts)
            {
                if (!s2Parts.Contains(s1Part))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Null or non-SearchURI objects are unequal. Otherwise it delegates to the typed overload
        /// with WordAtCaret included.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            SearchURI person = obj as SearchURI;
            if ((object)person == null)
            {
                return false;
            }

            return Equals(person);
        }

        /// <summary>
        /// Equal when WordAtCaret matches (unless ignored), the ContextorFilter values compare
        /// equal with ==, and the full attribute strings hold the same tokens. Reading
        /// SearchTermWithAllAttributes rebuilds each side's hidden list, so a comparison takes both
        /// hidden-list locks one after the other.
        /// </summary>
        public bool Equals(SearchURI obj, bool ignoreWordAtCaret = false)
        {
            if (_extensiveDebugLogging && _log.IsEnabled(Serilog.Events.LogEventLevel.Debug)) _log.Debug("in equals");

            if (!ignoreWordAtCaret && this.WordAtCaret != obj.WordAtCaret)
            {
                return false;
            }

            if (this.ContextorFilter == obj.ContextorFilter)
            {
                if (_extensiveDebugLogging && _log.IsEnabled(Serilog.Events.LogEventLevel.Debug)) _log.Debug("returning SearchURI.StringEqual");
                return SearchURI.StringEqual(this.SearchTermWithAllAttributes, obj.SearchTermWithAllAttributes);
            }

            return false;
        }

        public static bool operator ==(SearchURI a, SearchURI b)
        {
            if (_extensiveDebugLogging && _log.IsEnabled(Serilog.Events.LogEventLevel.Debug)) _log.Debug("in equals operator");
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            {
                if (_extensiveDebugLogging && _log.IsEnabled(Serilog.Events.LogEventLevel.Debug)) _log.Debug("ref equals is true");
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                if (_extensiveDebugLogging && _log.IsEnabled(Serilog.Events.LogEventLevel.Debug)) _log.Debug("one of the searchuris is null");
                return false;
            }

            if (_extensiveDebugLogging && _log.IsEnabled(Serilog.Events.LogEventLevel.Debug)) _log.Debug("returning equals");
            return a.Equals(b, false);
        }

        public static bool operator !=(SearchURI a, SearchURI b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Null converts to null; any other instance converts to its ToString text.
        /// </summary>
        public static implicit operator string(SearchURI searchURI)
        {
            if (searchURI != null)
            {
                return searchURI.ToString();
            }

            return null;
        }

        /// <summary>
        /// Minimum trimmed lengths checked by the CanExecute helpers below.
        /// </summary>
        public static readonly int SaytMinLength = 1;

        /// <summary>
        /// Static initializers run in textual order, so this copies the value 1 from SaytMinLength
        /// declared above.
        /// </summary>
        public static readonly int SaytWordAtCaretMinLength = SaytMinLength;

        public static readonly int FTMinLength = 3;

        public static readonly int SaytSearchFormMinLength = 1;

        public static bool CanExecute_Sayt_SearchForm(string searchText)
        {
            var objSearchText = searchText;

            if (checkAndTrim(searchText, out objSearchText))
            {
                return objSearchText?.Length >= SearchURI.SaytSearchFormMinLength;
            }

            return false;
        }

        /// <summary>
        /// The trimmed display text must reach FTMinLength. Example: "  ab " trims to "ab" of
        /// length 2 and fails, while "abc" passes.
        /// </summary>
        public static bool CanExecute_FTSearch(string searchTermWithDisplayAttributes)
        {
            var objSearchTermWithDisplay = searchTermWithDisplayAttributes;

            if (checkAndTrim(searchTermWithDisplayAttributes, out objSearchTermWithDisplay))
            {
                return objSearchTermWithDisplay?.Length >= SearchURI.FTMinLength;
            }

            return false;
        }

        /// <summary>
        /// A null SearchURI cannot run. Otherwise only its display string is checked, so hidden
        /// attributes never count toward the length.
        /// </summary>
        public static bool CanExecute_FTSearch(SearchURI searchUri)
        {
            if (searchUri == null)
            {
                return false;
            }

            return SearchURI.CanExecute_FTSearch(searchUri.SearchTermWithDisplayAttributes);
        }

        public static bool CanExecute_Sayt_SearchText(string searchText)
        {
            var objSearchTerm = searchText;

            if (checkAndTrim(searchText, out objSearchTerm))
            {
                return objSearchTerm?.Length >= SearchURI.SaytMinLength;
            }

            return false;
        }

        public static bool CanExecute_Sayt_WordAtCaret(SearchURI searchUri)
        {
            if (searchUri == null)
            {
                return false;
            }

            return SearchURI.CanExecute_Sayt_WordAtCaret(searchUri.WordAtCaret);
        }

        public static bool CanExecute_Sayt_WordAtCaret(string wordAtCaret)
        {
            var objWordAtCaret = wordAtCaret;

            if (checkAndTrim(wordAtCaret, out objWordAtCaret))
            {
                return objWordAtCaret?.Length >= SearchURI.SaytWordAtCaretMinLength;
            }

            return false;
        }

        /// <summary>
        /// Returns false with result null for null, empty or whitespace-only input, and otherwise
        /// true with the trimmed text. That is why the callers' null-conditional length checks only
        /// ever see non-null values.
        /// </summary>
        private static bool checkAndTrim(string toCheckAndTrim, out string result)
        {
            result = null;

            if (toCheckAndTrim == null || string.IsNullOrEmpty(toCheckAndTrim))
            {
                return false;
            }

            result = toCheckAndTrim.Trim();

            if (string.IsNullOrEmpty(result))
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Holds a Monitor lock for the span of a using block. It also keeps a static record of which
    /// calling method holds which lock object for each search id, so that a timed-out acquire can
    /// log the current holders.
    /// </summary>
    public class SearchUriLoggingLock : IDisposable
    {
        private object _lockObject;
        private string _methodName;
        private int _forUri;
        private bool _lockTaken;

        /// <summary>
        /// A null lock object is replaced by initCall's result before locking. The wait is capped
        /// at 10000 ms. On timeout the constructor does not throw: it logs the failing caller and
        /// every recorded method holding the same object for that id, and the using body then runs
        /// without the lock. methodName defaults to the caller's member name through
        /// CallerMemberName.
        /// </summary>
        public SearchUriLoggingLock(object lockobject, int uriid, Func<object> initCall, [CallerMemberName]string methodName = "")
        {
            if (_extensiveLogging) _log.Debug("in LoggingLock Constructor");

            if (_extensiveLogging) _log.Debug<string>("lockobject null? {YesNo}", lockobject == null ? "yes" : "no");

            if (lockobject == null)
            {
                if (_extensiveLogging) _log.Debug("initialising new lockobject");

                lockobject = initCall();

                if (_extensiveLogging) _log.Debug<string>("lockobject null? {YesNo}", lockobject == null ? "yes" : "no");
            }

            if (_extensiveLogging) _log.Debug<int>("uriid {UriId}", uriid);

            _lockObject = lockobject;
            _methodName = methodName;
            _forUri = uriid;

            bool ok = false;
            if (_extensiveLogging) _log.Debug(" will Monitor.TryEnter");

            Monitor.TryEnter(_lockObject, 10000, ref ok);
            _lockTaken = ok;

            if (_extensiveLogging) _log.Debug(" will after Monitor.TryEnter");

            if (!ok)
            {
                if (_extensiveLogging) _log.Debug(" lock not taken");

                _log.Error<string, int>("Lock cannot be taken by {MethodName} for {Uri}", methodName, _forUri);
                foreach (var x in SearchUriLoggingLock.GetLocks(_forUri))
                {
                    if (x.Value == _lockObject) _log.Error<string, int>("Lock is blocked by method {Method} in {Uri}", x.Key, _forUri);
                }
            }
            else
            {
                if (_extensiveLogging) _log.Debug(" lock taken");

                // Records are keyed by method name. A second holder with the same name for the
                // same id, such as a reentrant call from that method, is not recorded because
                // TryAdd returns false.
                SearchUriLoggingLock.GetLocks(_forUri).TryAdd(_methodName, _lockObject);
                _log.Debug<string, int>("Lock acquired by {Method} for uri {Uri}", methodName, _forUri);
            }
        }

        static private readonly bool _extensiveLogging = false;

        static private readonly ILogger _log = Log.ForContext<SearchUriLoggingLock>();

        static ConcurrentDictionary<string, object> _locks = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Maps each search id to a map from method name to the lock object that method currently
        /// holds.
        /// </summary>
        static ConcurrentDictionary<int, ConcurrentDictionary<string, object>> _searchUriLocks = new ConcurrentDictionary<int, ConcurrentDictionary<string, object>>();

        /// <summary>
        /// Get-or-add for one id's holder map. When TryAdd reports the id already present, it logs
        /// and returns its own new map instead of the stored one.
        /// </summary>
        static private ConcurrentDictionary<string, object> GetLocks(int uriid)
        {
            if (_searchUriLocks.TryGetValue(uriid, out ConcurrentDictionary<string, object> res))
            {
                return res;
            }
            else
            {
                var locks = new ConcurrentDictionary<string, object>();
                if (!_searchUriLocks.TryAdd(uriid, locks))
                {
                    _log.Debug<int>("could not add locks for uri {Uri}", uriid);
                }
                return locks;
            }
        }

        /// <summary>
        /// Removes this method's record, then exits the monitor only if the constructor actually
        /// acquired it, so a timed-out lock is not released here.
        /// </summary>
        public void Dispose()
        {
            _log.Debug<string, int>("Lock by method {Method} is releasing lock for uri {Uri}", _methodName, _forUri);

            if (!SearchUriLoggingLock.GetLocks(_forUri).TryRemove(_methodName, out _))
                _log.Debug<string, int>("could not remove key {Method} for uri {Uri}", _methodName, _forUri);

            if (_lockObject != null && _lockTaken) Monitor.Exit(_lockObject);
        }
    }
}
