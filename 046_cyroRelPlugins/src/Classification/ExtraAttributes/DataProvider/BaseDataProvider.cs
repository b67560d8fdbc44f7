/*
 * Serves as the base for extra-attribute data providers, giving each one a logger tagged with its
 * runtime type, a scope and a lazily built tokenizer. Initialize must run before anything touches
 * Scope or Tokenizer, because it is the only place the scope is stored. BuildSearchValue fills an
 * expression template through the tokenizer and then evaluates it with DataTable.Compute. Static
 * helpers turn multi-value attribute values into comma-joined text and back, treat items with a
 * zero Id as new, and prepare lookup options by setting the page size and mapping sort column
 * names.
 */
using Nornenia.API;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.API.Plugins;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    public abstract partial class BaseDataProvider : IExtraAttributeDataProvider
    {
        /// <summary>
        /// Fallback logger that _log returns whenever iLog is null.
        /// </summary>
        private static readonly ILogger sLog = Serilog.Log.ForContext<BaseDataProvider>();
        private readonly ILogger iLog;

        /// <summary>
        /// Instance Logger. Derived class can overload and use it's own,
        /// but remember to use this log otherwise.
        /// </summary>
        protected virtual ILogger _log => iLog ?? sLog;

        /// <summary>
        /// Creates the instance logger (for derived classes).
        /// Derived classes should invoke the constructor.
        /// </summary>
        protected BaseDataProvider()
        {
            // GetType() gives the derived runtime type, so log entries are tagged with the
            // concrete provider. It is assigned before the Debug call so that "Creating" already
            // carries that context.
            iLog = Log.ForContext(GetType());
            _log.Debug("Creating");
        }

        /// <summary>
        /// Set only by Initialize. Until then Scope throws InvalidOperationException.
        /// </summary>
        private IExtraAttributesScope _scope;

        // derived class should use Scope instead of argument
        protected IExtraAttributesScope Scope =>
                _scope ?? throw new InvalidOperationException("Scope is not initialized!");

        /// <summary>
        /// Built on first access from Scope.Provider and Scope.UiStateInstance and reused
        /// afterwards, so it also requires Initialize to have run.
        /// </summary>
        private TokenizerEx _tokenizer;

        // derived class should use Tokenizer instead of locally created instance
        protected TokenizerEx Tokenizer => _tokenizer ??
               (_tokenizer = new TokenizerEx(this.Scope.Provider, this.Scope.UiStateInstance, true, false));

        public virtual bool AutoGet => true;

        public virtual void Initialize(IInitializeScope scope)
        {
            _log.Debug("Initializing");
            // The explicit cast throws InvalidCastException if the given scope is not an
            // IExtraAttributesScope.
            _scope = (IExtraAttributesScope)scope;
        }

        /// <summary>
        /// Not implemenated result, to avoid warnings
        /// </summary>
        public virtual Task<bool> GetDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item,
            List<ExtraAttributeDefinition> attributes)
        {
            // Providers that read data must override this, since the base only throws.
            throw new ArgumentException("This provider does not implement GetDataAsync()!");
        }

        /// <summary>
        /// Not implemenated result, to avoid warnings
        /// </summary>
        [Obsolete("Migrate to use IExtraAttributeDataProviderEx, Will be removed 2023.1")]
        public virtual Task<bool> SaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item,
            List<ExtraAttributeDefinition> attributes)
        {
            throw new ArgumentException("This provider does not implement SaveDataAsync()!");
        }

        /// <summary>
        /// Build search value by Expression - replaces ${} with current attributes
        /// </summary>
        protected string BuildSearchValue(string searchValue,
            HierarchyItem item,
            List<ExtraAttributeDefinition> attributes,
            Dictionary<string, object> repRow = null)
        {
            _log.Debug("BuildSearchValue searchValue {SearchValue}", searchValue);

            // A null template skips tokenizing entirely. The item is passed both as element and as
            // document, and whichever type does not match arrives as null.
            var expr = searchValue == null
                ? null
                : Tokenizer.Parse(searchValue, item as HierarchyElement, item as HierarchyDocument, attributes, repRow, Scope.UiStateInstance?.SelectedElementFormat);
            var result = expr;
            if (!string.IsNullOrEmpty(result))
            {
                try
                {
                    // Compute evaluates the tokenized text as a DataColumn expression, e.g. "2+3"
                    // gives "5". If one of the two caught exceptions occurs, result keeps the
                    // unevaluated tokenized text.
                    result = Convert.ToString(new DataTable().Compute(expr, ""));
                }
                catch (InvalidCastException ex)
                {
                    _log.Error(ex, "BuildSearchValue expression {Expr} is not evaluating into a String!", expr);
                }
                catch (InvalidExpressionException ex)
                {
                    _log.Error(ex, "BuildSearchValue expression {Expr} error while evaluating", expr);
                }
                _log.Debug("BuildSearchValue {SearchValue} => {Expr} => {Result}", searchValue, expr, result);
            }

            // An empty result is returned as null, so callers only need a null check.
            return !string.IsNullOrEmpty(result) ? result : null;
        }

        /// <summary>
        /// When no value is given, the attribute's own Value is used. An object[] is joined with
        /// commas, e.g. {"a","b"} becomes "a,b". A bool becomes "True" or "False".
        /// </summary>
        public static object ConvertValueToExternal(ExtraAttributeDefinition attributeDefinition, object value = null)
        {
            if (value == null)
                value = attributeDefinition.Value;
            if (attributeDefinition.Config is IExtraAttributeIsMultiple m && value is object[] arr)
                return string.Join(",", arr.Select(o => o as string).ToArray());

            if (value is bool b)
                return b.ToString();

            return value;
        }

        public static object ConvertValueFromExternal(ExtraAttributeDefinition attributeDefinition, object value)
        {
            // Reverses the joining only when IsMultiple is true. "a,b" becomes {"a","b"}, ""
            // becomes {""}, and any non-string value is wrapped in a one-element array.
            if (attributeDefinition.Config is IExtraAttributeIsMultiple m && m.IsMultiple && value != null)
            {
                if (value is string txt)
                {
                    var lst = new List<object>();
                    foreach (var s in txt.Split(new[] { ',' }))
                    {
                        lst.Add(s);
                    }

                    return lst.ToArray();
                }
                else
                {
                    return new[] { value };
                }
            }

            return value;
        }

        /// <summary>
        /// An Id of 0 marks an element or document that has not been saved yet. Any other item type
        /// counts as not new.
        /// </summary>
        public static bool IsNewElement(HierarchyItem item)
        {
            switch (item)
            {
                case HierarchyElement he:
                    return he.Id == 0;
                case HierarchyDocument hd:
                    return hd.Id == 0;
                default:
                    return false;
            }
        }

        /// <summary>
        /// helper function:
        ///   sets the SearchOptions.PageSize to provided size
        ///   maps the SortOptions.ColumnName(s) from AttributeCommonName to LookupColumnName
        /// </summary>
        internal static LookupOptions MapLookupOptions(LookupOptions lookupOptions, int pageSize, ColumnMappingsCollection cms)
        {
            // A null input returns null without any further work.
            if (lookupOptions == null)
                return null;

            // The page size is written into the caller's own object before cloning, so both the
            // caller's instance and the clone carry it.
            SetupPageSize(lookupOptions, pageSize);
            var lo = LookupOptionsHelper.CloneLookupOptions(lookupOptions);

            if (lo?.SearchOptions?.SortedColumns != null
                && lo.SearchOptions.SortedColumns.Count > 0 && cms != null)
            {
                foreach (var so in lo.SearchOptions.SortedColumns)
                {
                    if (so != null)
                    {
                        // Each non-null sort entry is renamed from the attribute common name to
                        // the lookup column name given by the mappings.
                        var attributeName = cms.GetLookupColumnName(so.ColumnName);
                        so.ColumnName = attributeName;
                    }
                }
            }

            return lo;
        }

        /// <summary>
        /// helper function:
        ///   sets the SearchOptions.PageSize to provided size
        /// </summary>
        internal static void SetupPageSize(LookupOptions lookupOptions, int pageSize)
        {
            if (lookupOptions == null)
                return;

            // SearchOptions is created on demand when missing. Negative page sizes are clamped,
            // e.g. -5 becomes 0, while 20 stays 20.
            var so = lookupOptions.SearchOptions ?? (lookupOptions.SearchOptions = LookupOptionsHelper.CreateSearchOptions(1, new List<SortOptions>()) );
            so.PageSize = pageSize <= 0 ? 0 : pageSize;
        }
    }
}
