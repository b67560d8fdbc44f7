using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Utils;
using Serilog;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public abstract class BaseEditorControl : IBaseServices, IExtraAttributeEditor
    {
        private readonly ILogger iLog;
        private static readonly ILogger sLog = Log.ForContext<BaseEditorControl>();

        private IExtraAttributesScope? _scope;
        private TokenizerEx? _tokenizer;

        public abstract string DisplayName { get; }
        public abstract object? GetFactoryControl(ExtraAttributeDefinition attributeDefinition);
        /// <summary>
        /// The instance logger carries the runtime type; the static one is used only while iLog is
        /// still null.
        /// </summary>
        protected virtual ILogger _log => iLog ?? sLog;
        protected BaseEditorControl()
        {
            iLog = Log.ForContext(GetType());
            _log.Debug("Creating");
        }

        /// <summary> Gets the Scope </summary>
        /// <exception cref="InvalidOperationException">if accessed before Initialize</exception>
        public IExtraAttributesScope Scope => _scope ?? throw new InvalidOperationException("Scope is not initialized!");
        /// <summary>
        /// Built on first use from Scope, so it throws before Initialize; the single instance is
        /// shared and guarded by the lock in ParseTokens.
        /// </summary>
        protected TokenizerEx Tokenizer => _tokenizer ??= new(Scope.Provider, Scope.UiStateInstance, addElementCustomAttributes: true);

        public virtual void Initialize(IInitializeScope scope)
        {
            _log.Debug("Initialize");
            // Throws InvalidCastException for any other scope type; _scope must be set before
            // InitializeScope because the Scope getter reads it.
            _scope = (IExtraAttributesScope)scope;
            ExtraAttributesStatics.InitializeScope(Scope);
        }

        private bool _wpfLoaded;
        private IExtraAttributeEditorWpf? _wpf;
        /// <summary>
        /// The lookup runs only once a plugin manager is reachable; until then _wpfLoaded stays
        /// false and each access tries again.
        /// </summary>
        protected virtual IExtraAttributeEditorWpf? WPF
        {
            get
            {
                var pluginManager = Scope?.UiStateInstance?.PluginManagerInstance;
                if (!_wpfLoaded && pluginManager is not null)
                {
                    IExtraAttributeEditorWpf? wpfPlugin = null;

                    // Matches on the runtime type, so each subclass finds the WPF plugins
                    // registered for itself rather than for this base.
                    var wpfPlugins = pluginManager.extraAttributeEditorWpfPlugins
                        .GetPluginsBy((metadata) => GetType().Equals(metadata.Base)).ToArray();

                    if (wpfPlugins.Length == 1)
                    {
                        wpfPlugin = wpfPlugins[0];
                        _log.Debug("Using WPF implementations {WpfType} for plugin {Type}", wpfPlugin.GetType(), GetType());
                    }
                    else if (wpfPlugins.Length > 1)
                    {
                        wpfPlugin = wpfPlugins[0]; // Use the first one
                        _log.Debug("Found multiple WPF implementations for plugin {Type}: {WpfTypes}. Using {WpfType}",
                            GetType(),
                            string.Join(", ", wpfPlugins.Select(a => a.GetType().ToString())),
                            wpfPlugin.GetType());
                    }
                    else
                    {
                        _log.Debug("No WPF implementations found for plugin {Type}", GetType());
                    }
                    // A null result is cached too, so a missing companion is not searched for
                    // again.
                    _wpfLoaded = true;
                    _wpf = wpfPlugin;
                    // A companion that implements IBaseEditorControlWpf gets a back-reference to
                    // this control.
                    if (_wpf is IBaseEditorControlWpf wpf)
                        wpf.SetBase(this);
                }

                return _wpf;
            }
        }

        #region Functions for implementations

        /// <summary>
        /// Does nothing by default; subclasses can set values through the
        /// ApplyDefaultValue_ParseTokens helpers.
        /// </summary>
        public virtual void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {

        }

        protected string? ApplyDefaultValue_ParseTokens(ExtraAttributeDefinition attributeDefinition)
            => ParseTokens(attributeDefinition.DefaultValue, () => $"ApplyDefaultValue for AttributeDefinition '{attributeDefinition.Name}'");
        protected string?[]? ApplyDefaultValue_ParseTokensList(ExtraAttributeDefinition attributeDefinition)
        {
            // Every comma splits, e.g. "a, b" gives ["a", " b"], and ParseTokens trims each part;
            // a null DefaultValue yields null.
            var defVal = attributeDefinition.DefaultValue?.Trim().Split(',');
            return ParseTokensList(
                defVal,
                i => $"ApplyDefaultValue for AttributeDefinition, Part {i} '{attributeDefinition.Name}'"
                );
        }

        /// <summary>
        /// Keeps positions and null entries; the index is passed to the scope factory so log lines
        /// name the part.
        /// </summary>
        protected string?[]? ParseTokensList(string?[]? inputValues, Func<int, string>? scope)
        {
            if (inputValues is null) return null;
            return inputValues.Select((val, i) => ParseTokens(val, scope is null ? null : () => scope(i))).ToArray();
        }

        /// <summary>
        /// The scope delegate is only invoked to label log messages; a null input returns null
        /// without touching the tokenizer.
        /// </summary>
        protected internal string? ParseTokens(string? inputValue, Func<string>? scope)
        {
            if (inputValue is null) return null;
            
            HierarchyElement? hierarchyElement = Scope.CurrentHierarchyItem as HierarchyElement;
            HierarchyDocument? hierarchyDocument = Scope.CurrentHierarchyItem as HierarchyDocument;

            string? pfa = null;
            // Only for an element that is not a document and has no ItemUri is the URI of the
            // element selected in the UI passed as a fallback.
            if (hierarchyDocument is null && hierarchyElement is not null)
            {
                if (hierarchyElement?.ItemUri == null || string.IsNullOrEmpty(hierarchyElement?.ItemUri))
                    pfa = Scope.UiStateInstance?.SelectedHierarchyElementStringItemUri;
            }

            string evaluated;
            string res;
            // Reset clears state from the previous parse, and the lock keeps concurrent callers
            // from sharing that state; a null parse result becomes "".
            lock (Tokenizer)
            {
                Tokenizer.Reset();
                evaluated = Tokenizer.Parse(
                    inputValue.Trim(),
                    hierarchyElement,
                    hierarchyDocument,
                    Scope.CurrentConfig.Attributes,
                    Scope.FormDict?.TrueDictionary,
                    Scope.UiStateInstance?.SelectedElementFormat,
                    pfa) ?? "";

                // If evaluation below fails with a caught exception, this tokenizer output (before
                // EncodeUri replacement) is what gets returned.
                res = evaluated;
            }

            _log.Debug("ParseTokens inputValue {InputValue}: Evaluated by Tokenizer into {Expr} in scope {Scope}", inputValue, evaluated, scope?.Invoke());

            // Only InvalidCastException and InvalidExpressionException, which includes syntax and
            // evaluate errors from Compute, are caught; other exceptions propagate.
            try
            {
                var evaluated2 = EvalCustomFunctions(evaluated);
                _log.Debug("ParseTokens expression {Expr}: Evaluated into {Expr1} in scope {Scope}", evaluated, evaluated2, scope?.Invoke());
                evaluated = evaluated2;

                if (IsUnquotedUri.Value.Matches(evaluated).Count > 0)
                {
                    _log.Debug("ParseTokens expression {Expr} is an unquoted URL: Not evaluating complex expressions in scope {Scope}", evaluated, scope?.Invoke());
                    res = evaluated;
                }
                else
                {
                    // Compute evaluates the text as a data-column expression: "1+2" gives "3",
                    // "'abc'" gives "abc", and "true" gives "True". The invariant culture keeps
                    // decimals as "2.5".
                    res = Convert.ToString(new DataTable().Compute(evaluated, ""), CultureInfo.InvariantCulture) ?? "";
                    _log.Debug("ParseTokens expression {Expr}: Evaluated into {Result}! in scope {Scope}", evaluated, res, scope?.Invoke());
                }
            }
            catch (InvalidCastException ex)
            {
                _log.Warning(ex, "ParseTokens inputValue {InputValue}: Expression {Expr} is not evaluating into a String! in scope {Scope}", inputValue, evaluated, scope?.Invoke());
                // keep result
            }
            catch (InvalidExpressionException ex)
            {
                _log.Warning(ex, "ParseTokens inputValue {InputValue}: Expression {Expr} error while evaluating in scope {Scope}", inputValue, evaluated, scope?.Invoke());
                // keep result;
            }
            if(_log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
                _log.Debug("ParseTokens on {InputValue} returns {Result} in scope {Scope)}", inputValue, res, scope?.Invoke());
            return res;
        }
        protected internal bool IsReadonly(ExtraAttributeDefinition attributeDefinition)
        {
            // A non-empty IsReadonlyExpression takes precedence over the static IsReadonly flag.
            if (string.IsNullOrEmpty(attributeDefinition.IsReadonlyExpression?.Value))
            {
                var value = attributeDefinition.IsReadonly;
                _log.Debug("IsReadonly for Attribute {AttributeDefinition} = {IsReadonly}", attributeDefinition.Name, value);
                return value;
            }
            else
            {
                var value = EvalBooleanExpression(attributeDefinition.Name, attributeDefinition.IsReadonlyExpression, nameof(attributeDefinition.IsReadonlyExpression));
                _log.Debug("IsReadonly for Attribute {AttributeDefinition} evaluated to {IsReadonly}", attributeDefinition.Name, value);
                return value;
            }
        }
        protected internal bool IsRequired(ExtraAttributeDefinition attributeDefinition)
        {
            // A non-empty IsRequiredExpression takes precedence over the static IsRequired flag.
            if (string.IsNullOrEmpty(attributeDefinition.IsRequiredExpression?.Value))
                return attributeDefinition.IsRequired;
            else
            {
                _log.Debug("IsRequired for Attribute {AttributeDefinition}", attributeDefinition.Name);
                return EvalBooleanExpression(attributeDefinition.Name, attributeDefinition.IsRequiredExpression, nameof(attributeDefinition.IsRequiredExpression));
            }
        }
        protected internal bool EvalBooleanExpression(string name, ExtraAttributeDefinitionBooleanExpression? booleanExpression, string propertyName)
        {
            // A null expression is replaced by a default instance; its Value then goes through
            // ParseTokens like any other token string.
            booleanExpression ??= new ExtraAttributeDefinitionBooleanExpression();

            string? evaluated = ParseTokens(booleanExpression?.Value, () => $"EvalBooleanExpression for {propertyName} of AttributeDefinition '{name}'");

            // TryParse accepts "True" or "false" in any case; anything else, including null, is
            // logged and yields false.
            if (!bool.TryParse(evaluated, out bool evaluatedAsBoolean))
            {
                _log.Error("Expression {Expr} cannot convert to Boolean! Property {PropertyName} of AttributeDefinition {Name}", evaluated, propertyName, name);
            }
            return evaluatedAsBoolean;
        }

        /// <summary>
        /// Returns no configuration unless a subclass overrides it.
        /// </summary>
        public virtual ExtraAttributeConfigBase? GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            return null;
        }

        /// <summary> Evaluates also some custom functions, which are needed in addition to Tokenizer or for strings with quotes/special characters </summary>
        /// <param name="input">Expression which might contained encoding commands</param>
        /// <returns>The expression with the encoding operations applied</returns>
        protected string EvalCustomFunctions(string input)
        {
            // Each EncodeUri('...') call is replaced by its escaped argument in single quotes,
            // e.g. EncodeUri('a b') becomes 'a%20b', so Compute reads it as a string literal.
            // Replace swaps every identical occurrence, and the argument cannot contain ')'.
            foreach (Match encodeUriRegexMatch in EncodeUriFunction.Value.Matches(input))
            {
                input = input.Replace(
                    encodeUriRegexMatch.Groups[0].Value,
                    "'" + Uri.EscapeUriString(encodeUriRegexMatch.Groups[1].Value) + "'");
            }
            return input;

        }
        /// <summary>
        /// Compiled once on first use and shared by all instances; matching ignores case.
        /// </summary>
        private static readonly Lazy<Regex> EncodeUriFunction = new(
            () => new Regex("EncodeUri\\('([^)]*)'\\)", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant));
        private static readonly Lazy<Regex> IsUnquotedUri = new(
           () => new Regex("^(\\w)+://", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant));
        #endregion

    }
}
