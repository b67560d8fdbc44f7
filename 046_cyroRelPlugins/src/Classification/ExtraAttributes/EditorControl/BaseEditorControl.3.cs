/*
 * Shared base for extra-attribute editor controls. Initialize stores the provider, UI state, event
 * aggregator, attribute definitions and hierarchy item, and creates a tokenizer for this instance
 * that all expression evaluation uses. Default values and the read-only and required flags become
 * strings through ParseTokens, which runs the tokenizer, expands EncodeUri calls and then
 * evaluates the text with DataTable.Compute unless it starts like a URL. The WPF property picks a
 * matching WPF plugin from the plugin manager on first use. Initialize must run before ParseTokens
 * or the flag readers, and the static fields hold whatever the most recent Initialize call stored.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using log4net;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public abstract partial class BaseEditorControl : BaseServices, IExtraAttributeEditor
    {
        #region 'Static Instances and Initializers

        /// <summary>
        /// Initialize copies the instance properties into these static fields, so every editor
        /// control shares them and sees the values from the control initialized last.
        /// </summary>
        [Obsolete("Replaced by the UiStateInstance property. Remove this static field!")]
        protected static IUIStateService _uiStateInstance;
        [Obsolete("Replaced by the EventAggregator property. Remove this static field!")]
        protected static IEventAggregator _eventAggregator;


        private static readonly ILog _log = LogManager.GetLogger(typeof(BaseEditorControl));

        /// <summary>
        /// Reads through to the module cache on every access, so it returns whatever provider
        /// Initialize last stored with ModuleCache.Instance.Set.
        /// </summary>
        [Obsolete("Replaced by the Propider property. You can also use ModuleCache.Instance.Provider. Remove this static field!")]
        protected static IHierarchyProvider _provider => ModuleCache.Instance.Provider;

        #endregion
       


        #region 'Constructors

        #endregion



        #region 'Public Methodes

        public abstract string DisplayName { get; }

        public virtual void Initialize(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator eventAggregator, List<ExtraAttributeDefinition> attributes, HierarchyItem item)
        {
            // BaseInitialize must come first, because the Provider, UiStateInstance and
            // EventAggregator properties read below are the ones it fills in.
            BaseInitialize(provider, uiStateInstance, eventAggregator);
            ModuleCache.Instance.Set(Provider);

            _uiStateInstance = UiStateInstance;
            _eventAggregator = EventAggregator;
            // A null provider leaves the image utilities null instead of failing; this uses the
            // provider argument, while the tokenizer uses the Provider property.
            _imageUtils = provider == null ? null : new ImageUtils(provider);
            _attributes = attributes;
            _hierarchyItem = item;
            // Each control gets its own tokenizer, and ParseTokens locks on it, so ParseTokens
            // fails if Initialize has not run.
            _tokenizer = new TokenizerEx(Provider, UiStateInstance, true, true);
        }
        private TokenizerEx _tokenizer { get; set; }
        public IImageUtils ImageUtils => _imageUtils;

        /// <summary>
        /// Each concrete editor builds the control for one attribute definition.
        /// </summary>
        public abstract object GetFactoryControl(ExtraAttributeDefinition attributeDefinition);
        #endregion


        // Wpf related fields and properties
        #region 'Wpf

        private IExtraAttributeEditorWpf _wpf;
        private bool _wpfLoaded;

        
        protected static IImageUtils _imageUtils;

        protected static List<ExtraAttributeDefinition> _attributes;
        protected static Nornenia.Unify.Common.HierarchyItem _hierarchyItem;
        
        
        
        
        protected virtual IExtraAttributeEditorWpf WPF
        {
            get
            {
                // The lookup runs only once; if the plugin manager is not available yet, nothing
                // is cached and the next read tries again.
                if (!_wpfLoaded && _uiStateInstance?.PluginManagerInstance is PluginManager manager)
                {
                    IExtraAttributeEditorWpf wpf = null;
                    // Only plugins whose Base equals this control's runtime type qualify, so a
                    // subclass does not pick up a WPF implementation registered for its parent
                    // type.
                    IExtraAttributeEditorWpf[] extraAttributeEditorWpfPlugins = manager.extraAttributeEditorWpfPlugins.GetPluginsBy(a => GetType().Equals(a.Base)).ToArray();
                    if (extraAttributeEditorWpfPlugins.Length == 1)
                    {
                        wpf = extraAttributeEditorWpfPlugins[0];
                        _log.DebugFunc(() => $"Using WPF implementations {wpf.GetType()} for plugin {GetType()}");
                    }
                    else if (extraAttributeEditorWpfPlugins.Length > 1)
                    {
                        // With several candidates, the first one in the plugin list wins and the
                        // others are only logged.
                        wpf = extraAttributeEditorWpfPlugins[0];
                        _log.DebugFunc(() => $"Found multiple WPF implementations for plugin {GetType()}: {string.Join(", ", extraAttributeEditorWpfPlugins.Select(a => a.GetType().ToString()))}. Using {wpf.GetType()}");
                    }
                    else
                    {
                        _log.DebugFunc(() => $"No WPF implementations found for plugin {GetType()}");
                    }

                    // The flag is set even when no plugin was found, so a null result is cached
                    // and later reads skip the search.
                    _wpfLoaded = true;
                    _wpf = wpf;
                    // Implementations that need a back reference to this control receive it here,
                    // once, when the plugin is chosen.
                    if (_wpf is IBaseEditorControlWpf baseWpf)
                    {
                        baseWpf.SetBase(this);
                    }

                }
                return _wpf;
            }
        }  
        

        #endregion

        // Default property value initializer (applying default values)
        #region 'Apply Default Values

        public virtual void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
        }
        /// <summary>
        /// Parses the whole default value as one expression, e.g. a DefaultValue of "2*3" yields
        /// "6".
        /// </summary>
        protected string ApplyDefaultValue_ParseTokens(ExtraAttributeDefinition attributeDefinition)
        {
            return ParseTokens(attributeDefinition.DefaultValue, () => "ApplyDefaultValue for AttributeDefinition '" + attributeDefinition.Name + "'");
        }
        protected string[] ApplyDefaultValue_ParseTokensList(ExtraAttributeDefinition attributeDefinition)
        {
            // Splits on commas, so "1+1, 'x'" becomes "1+1" and " 'x'"; ParseTokens trims each
            // part and parses it separately, giving "2" and "x".
            string[] allIndividualValues = attributeDefinition.DefaultValue?.Trim().Split(',');
            return ParseTokensList(allIndividualValues, i => $"ApplyDefaultValue for AttributeDefinition, Part {i} '{attributeDefinition.Name}'");
        }
        protected string[] ParseTokensList(string[] inputValues, Func<int,string> scope)
        {
            // The zero-based index of each part is passed to the scope callback so log messages
            // can name the part; a null scope stays null instead of being wrapped.
            return inputValues.Select((val, i) => ParseTokens(val, scope == null ? (Func<string>)null : () => scope(i) )).ToArray();
        }
        protected internal string ParseTokens(string inputValue, Func<string> scope)
        {
            // Whichever cast does not match leaves its variable null, and both variables go to the
            // tokenizer.
            HierarchyElement element = _hierarchyItem as HierarchyElement;
            HierarchyDocument doc = _hierarchyItem as HierarchyDocument;

            string itemUri = null;
            // Only an element with no ItemUri of its own falls back to the URI of the element
            // currently selected in the UI; documents and elements that have a URI pass null.
            if(doc == null && element != null)
            {
                if(string.IsNullOrEmpty(element?.ItemUri))                    
                {
                    itemUri = _uiStateInstance.SelectedHierarchyElementStringItemUri;
                }
            }

            /* The Xaml designer cannot load BaseEditorControl with the static tokenizer instance.
                 * But this is a very quick and dirty solution. Create one instance of the tokenizer
                 * for each control. */
            string expr;
            string result;
            // The tokenizer keeps state between calls, so it is reset and used under a lock, which
            // keeps two parses on the same control from mixing.
            lock (_tokenizer)
            {
                _tokenizer.Reset();
                expr = _tokenizer.Parse(inputValue?.Trim(), element, doc, _attributes, ViewModel.formDict?.TrueDictionary, _uiStateInstance.SelectedElementFormat, itemUri);
                // The result starts as the raw tokenizer output, and that output is what gets
                // returned if the evaluation below throws one of the caught exceptions.
                result = expr;
            }
            _log.DebugFunc(() => new[] { $"ParseTokens inputValue '{inputValue}': Evaluated by Tokenizer into {expr}", scope?.Invoke() }.JoinNotNull(" in "));
            try
            {
                string exprBeforeCustomFunctions = expr;
                expr = EvalCustomFunctions(expr);
                _log.DebugFunc(() => new[] { $"ParseTokens expression '{exprBeforeCustomFunctions}': Evaluated into {expr}", scope?.Invoke() }.JoinNotNull(" in "));

                if (IsUnquotedUri.Value.Matches(expr).Count > 0)
                {
                    _log.DebugFunc(() => new[] { $"ParseTokens expression '{expr}' is an unquoted URL: Not evaluating complex expressions!", scope?.Invoke() }.JoinNotNull(" in "));
                    result = expr;
                }
                else
                {
                    // Compute evaluates the string as a DataTable expression with an empty filter;
                    // e.g. "1+2" gives 3 and "'abc'" gives abc, and the invariant culture keeps a
                    // decimal point regardless of the user's locale.
                    result = Convert.ToString(new System.Data.DataTable().Compute(expr, ""), System.Globalization.CultureInfo.InvariantCulture);
                    _log.DebugFunc(() => new[] { $"ParseTokens expression '{expr}': Evaluated into {result}!", scope?.Invoke() }.JoinNotNull(" in "));
                }
            }
            catch (InvalidCastException ice)
            {
                _log.Warn(new[] { $"ParseTokens inputValue '{inputValue}': Expression '{expr}' is not evaluating into a String!", scope?.Invoke() }.JoinNotNull(" "), ice);
            }
            catch (System.Data.InvalidExpressionException see)
            {
                _log.Warn(new[] { $"ParseTokens inputValue '{inputValue}': Expression '{expr}' error while evaluating", scope?.Invoke() }.JoinNotNull(" "), see);
            }
            _log.DebugFunc(() => new[] { $"ParseTokens on '{inputValue}' returns '{result}'", scope?.Invoke() }.JoinNotNull(" in "));
            return result;
        }

        /// <summary>
        /// Matches EncodeUri('...') with any text up to the first closing parenthesis; the quotes
        /// belong to the pattern, not to the captured group.
        /// </summary>
        private static readonly Lazy<System.Text.RegularExpressions.Regex> EncodeUriFunction = new Lazy<System.Text.RegularExpressions.Regex>(() => new System.Text.RegularExpressions.Regex(@"EncodeUri\('([^)]*)'\)", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.CultureInvariant));

        /// <summary>
        /// Matches when the string starts with one or more word characters followed by "://".
        /// </summary>
        private static readonly Lazy<System.Text.RegularExpressions.Regex> IsUnquotedUri = new Lazy<System.Text.RegularExpressions.Regex>(() => new System.Text.RegularExpressions.Regex(@"^(\w)+://", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.CultureInvariant));

        protected string EvalCustomFunctions(string input)
        {
            foreach (System.Text.RegularExpressions.Match m in EncodeUriFunction.Value.Matches(input).Cast<System.Text.RegularExpressions.Match>())
            {
                // Each call is replaced by a quoted, percent-encoded string literal, e.g.
                // EncodeUri('a b') becomes 'a%20b', so Compute later sees a plain string.
                input = input.Replace(m.Groups[0].Value, $"'{Uri.EscapeDataString(m.Groups[1].Value)}'");
            }
            return input;
        }

        #endregion




        

        // Property reader functions, using the Tokenizer
        #region 'Read Properties

        protected internal bool IsReadonly(ExtraAttributeDefinition attributeDefinition)
        {
            // An empty or missing expression falls back to the fixed IsReadonly flag; otherwise
            // the expression decides and the flag is ignored.
            if (string.IsNullOrEmpty(attributeDefinition.IsReadonlyExpression?.Value))
            {
                bool isReadonly = attributeDefinition.IsReadonly;
                _log.DebugFunc(() => $"IsReadonly for Attribute {attributeDefinition.Name} = {isReadonly}");
                return isReadonly;
            }
            else
            {
                bool isReadonly = EvalBooleanExpression(attributeDefinition.Name, attributeDefinition.IsReadonlyExpression, nameof(ExtraAttributeDefinition.IsReadonlyExpression));
                _log.DebugFunc(() => $"IsReadonly for Attribute {attributeDefinition.Name} evaluated to {isReadonly}");
                return isReadonly;
            }
        }
        protected internal bool IsRequired(ExtraAttributeDefinition attributeDefinition)
        {
            // As with IsReadonly, the fixed flag applies only when no expression text is set.
            if (string.IsNullOrEmpty(attributeDefinition.IsRequiredExpression?.Value))
            {
                return attributeDefinition.IsRequired;
            }
            _log.DebugFunc(() => "IsRequired for Attribute " + attributeDefinition.Name);
            return EvalBooleanExpression(attributeDefinition.Name, attributeDefinition.IsRequiredExpression, nameof(ExtraAttributeDefinition.IsRequiredExpression));
        }
        protected internal bool EvalBooleanExpression(string name, ExtraAttributeDefinitionBooleanExpression booleanExpression, string propertyName)
        {
            string expr = ParseTokens(booleanExpression.Value, () => $"EvalBooleanExpression for {propertyName} of AttributeDefinition '{name}'");
            bool evalResult;
            // If the evaluated text is not "true" or "false" in any letter case, TryParse leaves
            // evalResult false, so an unparsable expression counts as false after the error is
            // logged.
            if (!bool.TryParse(expr, out evalResult))
            {
                _log.ErrorFunc(() => $"{name} Expression '{expr}' cannot convert to Boolean! Property {propertyName} of AttributeDefinition '{name}'");
            }
            return evalResult;
        }
        #endregion





        /// <summary>
        /// By default there is no configuration; editors that need one override this method.
        /// </summary>
        public virtual ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            return null;
        }
    }
}
