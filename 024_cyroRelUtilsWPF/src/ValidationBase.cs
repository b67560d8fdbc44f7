/*
 * Runs validator methods of a view model wrapper whenever a model property changes, and stores
 * their messages in the model's error map. On first construction of each derived type, reflection
 * collects methods marked with ValidationMethod (exact property names) and ValidationMethodMatch
 * (regular expressions), and caches one method per name or pattern in static per-type maps. A
 * PropertyChanged event with a name runs the single method found for that name, and one with no
 * name runs them all; each method is invoked with the property name as its only argument.
 * Validator methods typically combine the message-producing helpers at the bottom through
 * ValidateAndSetErrors, which writes into Model.Errors.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using cyroRel.Utils.WPF.Messages;

namespace cyroRel.Utils.WPF;

public abstract class ValidationBase<TViewModel> : IValidateBase, IDisposable where TViewModel : class, INotifyDataErrorInfo, INotifyDataErrorInfoHandler, INotifyPropertyChanged {
    /// <summary>
    /// Built once per derived type and cached in the static maps below; each instance uses the
    /// maps of its own derived type.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, Dictionary<string, MethodInfo>> _validatorsByType = new();
    /// <summary>
    /// Keys are compiled patterns, grouped by their pattern text, so two attributes with the same
    /// text share one entry.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, Dictionary<Regex, MethodInfo>> _matchValidatorsByType = new();
    /// <summary>
    /// Instance references to the cached maps of this derived type, filled once in the constructor.
    /// </summary>
    private readonly Dictionary<string, MethodInfo>? _validators;
    private readonly Dictionary<Regex, MethodInfo>? _matchValidators;

    /// <summary>
    /// Read directly, without the disposed check that the Model property applies.
    /// </summary>
    internal readonly TViewModel _model;
    private bool _disposed;

    public delegate IEnumerable<string> ValueValidator<TValue>(TValue value);

    /// <summary>
    /// A validator that never yields a message, usable where a validator is required but nothing
    /// should be checked.
    /// </summary>
    protected readonly ValueValidator<string> AllowString;

    protected ValidationBase(TViewModel model) {
        AllowString = Allow;

        _model = model ?? throw new ArgumentNullException(nameof(model));
        _model.PropertyChanged += Model_PropertyChanged;

        // Runs after the subscription. Scanning only happens while a map of this derived type is
        // still missing, so later constructions skip the reflection.
        initialize(GetType(), LogError);
        // These indexers cannot miss, because initialize has just ensured both entries for this
        // type exist.
        _validators = _validatorsByType[GetType()];
        _matchValidators = _matchValidatorsByType[GetType()];
    }

    /// <summary>
    /// Each map is built only when its key is absent; a duplicate is reported through logError, and
    /// ToDictionary keeps the first method in GetMethods order, matching the "used method" named in
    /// that report.
    /// </summary>
    private static void initialize(Type instanceType, Action<Func<string>, Exception?> logError) {
        if (!_validatorsByType.ContainsKey(instanceType)) {
            var byNameValidations = findByNameValidations(instanceType);
            warnDuplicateHandlers(false, byNameValidations, logError);
            _validatorsByType[instanceType] = byNameValidations.ToDictionary(a => a.Key, a => a.Value.First());
        }

        if (!_matchValidatorsByType.ContainsKey(instanceType)) {
            var byNameValidations = FindByNameMatchValidations(instanceType, logError);
            warnDuplicateHandlers(true, byNameValidations, logError);
            _matchValidatorsByType[instanceType] = byNameValidations.ToDictionary(a => a.Key, a => a.Value.First());
        }
    }

    /// <summary>
    /// Reports each name or pattern claimed by more than one method; the message is passed as a
    /// Func so it is only built if the logger asks for it.
    /// </summary>
    private static void warnDuplicateHandlers<TKey>(bool forMatchAttribute, KeyValuePair<TKey, MethodInfo[]>[] byNameValidations, Action<Func<string>, Exception?> logError) {
        var nonUniqueProperty = byNameValidations.Where(a => a.Value.Length > 1);
        Func<IEnumerable<MethodInfo>, string> format = values =>
            string.Join(", ", values.Select(a => $"{a}"));

        foreach (var nonUnique in nonUniqueProperty)
            logError(() => string.Join(Environment.NewLine,
                $"The {(forMatchAttribute ?
                    $"property match expression {nonUnique.Key.FormatValue()} is referenced {nonUnique.Value.Length} times by ValidationMethodMatch attributes." :
                    $"property {nonUnique.Key.FormatValue()} is referenced {nonUnique.Value.Length} times by ValidationMethod attributes."
                )}",
                " Properties are only be validated by a single method!",
                $"      TViewModel: {typeof(TViewModel).FullName}",
                $"     used method: {format(nonUnique.Value.Take(1))}",
                $" ignored methods: {format(nonUnique.Value.Skip(1))}"
            ), null);
    }

    /// <summary>
    /// Scans instance methods, public and non-public, including inherited attributes, and pairs
    /// every listed property name with its method. One method may serve several names, and null or
    /// empty names are dropped. After grouping, each name maps to every method that claims it, so
    /// duplicates surface for the warning.
    /// </summary>
    private static KeyValuePair<string, MethodInfo[]>[] findByNameValidations(Type instanceType) {
        Func<MethodInfo, IEnumerable<string>> getValidationMethodAttributes =
            type => type.GetCustomAttributes(true).Where(a => a is ValidationMethodAttribute)
                .Cast<ValidationMethodAttribute>().Select(a => a.PropertyNames).SelectMany(a => a);
        return instanceType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Select(a => new {
                method = a,
                properties = getValidationMethodAttributes(a).ToArray()
            })
            .Where(a => a.properties.Length != 0)
            .SelectMany(a => a.properties, (a, property) => new {
                a.method,
                property
            })
            .Where(a => !string.IsNullOrEmpty(a.property))
            .GroupBy(a => a.property, a => a.method)
            .Select(a => new KeyValuePair<string, MethodInfo[]>(a.Key, a.ToArray()))
            .ToArray();
    }

    /// <summary>
    /// Same scan for match attributes, but null patterns are skipped and each pattern is compiled
    /// by ToKey; patterns that fail to compile are removed with their methods. IsMatch is
    /// unanchored, so a pattern "Name" also matches "FirstName" unless written as "^Name$".
    /// </summary>
    private static KeyValuePair<Regex, MethodInfo[]>[] FindByNameMatchValidations(Type instanceType, Action<Func<string>, Exception?> logError) {
        Func<MethodInfo, IEnumerable<string>> getValidationMethodMatchAttributes =
            type => type.GetCustomAttributes(true).Where(a => a is ValidationMethodMatchAttribute)
                .Cast<ValidationMethodMatchAttribute>().Select(a => a.PropertyNameMatches).SelectMany(a => a);
        return instanceType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Select(a => new {
                method = a,
                properties = getValidationMethodMatchAttributes(a).ToArray()
            })
            .Where(a => a.properties.Length != 0)
            .SelectMany(a => a.properties, (a, property) => new {
                a.method,
                property
            })
            .Where(a => a.property != null)
            .GroupBy(a => a.property!, a => a.method)
            .Select(g => ToKey(g, logError))
            .Where(a => a.HasValue)
            .Cast<KeyValuePair<Regex, MethodInfo[]>>()
            .ToArray();
    }

    /// <summary>
    /// The Regex constructor throws on an invalid pattern; the exception is logged and null
    /// returned, which disables every method tied to that pattern.
    /// </summary>
    private static KeyValuePair<Regex, MethodInfo[]>? ToKey(IGrouping<string, MethodInfo> grouping, Action<Func<string>, Exception?> logError) {
        var methods = grouping.ToArray();
        try {
            return new KeyValuePair<Regex, MethodInfo[]>(new Regex(grouping.Key), methods);
        } catch (Exception ex) {
            logError(() => string.Join(Environment.NewLine, "The expression " + grouping.Key.FormatValue() + " of ValidationMethodMatchAttribute is invalid.",
                "The validation methods: " + string.Join(", ", methods.Select(a => $"{a}")) + " are disabled!"), ex);
            return null;
        }
    }

    /// <summary>
    /// Stops reacting to model changes; afterwards Model, Validate and the ErrorsChanged accessors
    /// throw ObjectDisposedException.
    /// </summary>
    public void Dispose() {
        _model.PropertyChanged -= Model_PropertyChanged;
        _disposed = true;
    }

    public TViewModel Model {
        get {
            if (_disposed) throw new ObjectDisposedException(GetType().Name);
            return _model;
        }
    }

    /// <summary>
    /// The Model getter throws once disposed; that case is reported as having no errors instead of
    /// propagating.
    /// </summary>
    public bool HasErrors {
        get {
            try {
                return Model.HasErrors;
            } catch (ObjectDisposedException) {
                // model might already be disposed => no validation messages available!
                return false;
            }
        }
    }

    /// <summary>
    /// Handlers are attached to the model itself, so they receive the model's error notifications
    /// directly.
    /// </summary>
    public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged {
        add { Model.ErrorsChanged += value; }
        remove { Model.ErrorsChanged -= value; }
    }

    /// <summary>
    /// A null or empty property name signals that all properties changed, so every validator runs.
    /// </summary>
    protected virtual void Model_PropertyChanged(object sender, PropertyChangedEventArgs e) {
        if (string.IsNullOrEmpty(e.PropertyName))
            Validate();
        else Validate(e.PropertyName);
    }

    protected abstract void LogError(Func<string> message, Exception? exception = null);

    /// <summary>
    /// With no name, every exact validator runs with its own key, then each public instance
    /// property of the model that has no exact validator runs the first pattern that matches it. A
    /// property with neither yields a default pair whose null Value skips the call. Return values
    /// of validator methods are discarded.
    /// </summary>
    public virtual void Validate(string? propertyName = null) {
        if (propertyName == null) {
            if (_disposed) throw new ObjectDisposedException(GetType().Name);
            if (_validators != null)
                foreach (var validator in _validators)
                    _ = validator.Value?.Invoke(this, [validator.Key]);
            if (_matchValidators != null)
                foreach (var property in _model.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Select(p => p.Name).Distinct())
                    if (_validators?.ContainsKey(property) != true)
                        _ = _matchValidators.FirstOrDefault(a => a.Key.IsMatch(property)).Value?.Invoke(this, [property]);
        } else
            _ = FindValidatorByPropertyName(propertyName)?.Invoke(this, [propertyName]);
    }

    /// <summary>
    /// An exact-name validator takes precedence over any pattern; otherwise the first matching
    /// pattern in the map's enumeration order wins. Conflicts are logged on every lookup, not only
    /// once.
    /// </summary>
    private MethodInfo? FindValidatorByPropertyName(string propertyName) {
        if (_disposed) throw new ObjectDisposedException(GetType().Name);
        var validator = _validators?.GetOrDefault(propertyName, null);
        var matchMethodInfos = _matchValidators?.Where(a => a.Key.IsMatch(propertyName))
            .ToArray() ?? [];

        Func<IEnumerable<KeyValuePair<Regex, MethodInfo>>, string> format = l =>
            string.Join(", ", l.Select(a => $"{a.Value} with expression {a.Key.FormatValue()}"));
        if (validator != null && matchMethodInfos.Length != 0)
            LogError(() =>
                string.Join(Environment.NewLine,
                    $"Multiple validators are matching for the same property {propertyName.FormatValue()}:",
                    $"   called validator: {validator}",
                    $" ignored validators: {format(matchMethodInfos)}")
            );
        else if (matchMethodInfos.Length > 1)
            LogError(() => string.Join(Environment.NewLine,
                $"Multiple validators are matching for the same property {propertyName.FormatValue()}:",
                $"   called validator: {format(matchMethodInfos.Take(1))}",
                $" ignored validators: {format(matchMethodInfos.Skip(1))}")
            );

        return validator ?? matchMethodInfos.Select(a => a.Value).FirstOrDefault();
    }

    /// <summary>
    /// Null and empty messages are filtered out, so calling this with no messages clears the
    /// property's errors.
    /// </summary>
    protected void SetErrors(string propertyName, params string[] messages) {
        var errors = new List<string>();
        addMessages(errors, messages);
        updateModel(propertyName, errors);
    }

    private static void addMessages(List<string> errors, string[] messages) {
        if (messages == null) return;
        foreach (var error in messages)
            if (!string.IsNullOrEmpty(error)) errors.Add(error);
    }

    /// <summary>
    /// A write is skipped when the stored list, with null treated as empty, already holds the same
    /// messages in the same order. An empty result is stored as null, e.g. going from ["x"] to []
    /// writes null, while null to [] writes nothing.
    /// </summary>
    private void updateModel(string propertyName, List<string> errors) {
        if ((Model.Errors[propertyName] ?? Array.Empty<string>()).SequenceEqual(errors)) return;
        Model.Errors[propertyName] = errors.Count > 0 ? errors : null;
    }

    /// <summary>
    /// Lists each key with its count, e.g. "MyValidation(Errors: Name(2))"; a null entry shows
    /// empty parentheses.
    /// </summary>
    public override string ToString() {
        var errors = Model.Errors;
        var keyInfos = errors.Keys.Select(k => $"{k}({errors[k]?.Count})").ToArray();
        return keyInfos.Length != 0 ? $"{GetType().Name}(Errors: {string.Join(", ", keyInfos)})" : $"{GetType().Name}(No errors)";
    }

    /// <summary>
    /// Messages of all validators are concatenated in argument order and null validators contribute
    /// nothing. The result is true when the property is invalid; it counts messages before
    /// SetErrors drops null or empty ones.
    /// </summary>
    protected bool ValidateAndSetErrors<TValue>(string propertyName, TValue value, params ValueValidator<TValue>[] validators) {
        var errors = validators.SelectMany(v => v?.Invoke(value) ?? Enumerable.Empty<string>()).ToArray();
        SetErrors(propertyName, errors.Length != 0 ? errors : []);
        return errors.Length != 0;
    }

    private IEnumerable<string> Allow<TValue>(TValue value) { yield break; }

    /// <summary>
    /// Boxed non-nullable value types are never null, so only references and Nullable values
    /// without a value produce the message.
    /// </summary>
    protected IEnumerable<string> NotNull<T>(T value) {
        if (Equals(null, value)) yield return WPFLocalizations.Validation_FieldCannotBeNotEmpty;
    }

    protected IEnumerable<string> NotNullOrEmpty(string? value) => NotNullOrEmpty(value, WPFLocalizations.Validation_FieldCannotBeNotEmpty);

    /// <summary>
    /// A null errorMessage is yielded as is and later dropped by SetErrors.
    /// </summary>
    protected IEnumerable<string> NotNullOrEmpty(string? value, string? errorMessage) {
        if (string.IsNullOrEmpty(value)) yield return errorMessage!;
    }

    protected IEnumerable<string> NotNullOrWhiteSpace(string? value) {
        if (string.IsNullOrWhiteSpace(value)) yield return WPFLocalizations.Validation_FieldCannotBeNotEmpty;
    }

    /// <summary>
    /// Null or empty input passes, so combine with NotNullOrEmpty when the field is required.
    /// </summary>
    protected IEnumerable<string> LetterOrDigit(string value) {
        if (string.IsNullOrEmpty(value)) yield break;
        if (value.ToCharArray().Any(c => !char.IsLetterOrDigit(c))) yield return WPFLocalizations.Validation_FieldOnlyLetterOrDigit;
    }

    /// <summary>
    /// Can yield both messages: "1a-b" fails the first-letter rule and, because of '-', the
    /// character rule. Underscores are allowed only after the first character.
    /// </summary>
    protected IEnumerable<string> StartsLetterThanLetterOrDigitOrUnderscore(string value) {
        if (string.IsNullOrEmpty(value)) yield break;
        if (!char.IsLetter(value[0])) yield return WPFLocalizations.Validation_FieldOnlyStartsWithLetter;
        if (value.ToCharArray().Any(c => !char.IsLetterOrDigit(c) && c != '_')) yield return WPFLocalizations.Validation_FieldOnlyLetterOrDigitsOrUnderscore;
    }

    /// <summary>
    /// Strings get special handling: empty values never conflict, and comparison defaults to
    /// OrdinalIgnoreCase, so "abc" clashes with an existing "ABC". A supplied comparer is used when
    /// it is a string comparer.
    /// </summary>
    protected IEnumerable<string> ValueInUse<T>(T value, IEnumerable<T>? existingValues, IEqualityComparer<T>? comparer = null) {
        if (typeof(T) == typeof(string)) {
            if (string.IsNullOrEmpty(value as string)) return [];
            return ValueInUseEx(value as string, (existingValues?.Cast<string>()) ?? [], a => a, null, (comparer as IEqualityComparer<string>) ?? StringComparer.OrdinalIgnoreCase);
        }

        return ValueInUseEx(value, existingValues, a => a, null, comparer);
    }

    /// <summary>
    /// A null item list yields nothing. When itemLookup is given, the message names the first item
    /// holding the value; the format uses the current thread's culture.
    /// </summary>
    protected IEnumerable<string> ValueInUseEx<TItem, TValue>(TValue value, IEnumerable<TItem>? existingItems, Func<TItem, TValue> valueLookup, Func<TItem, string>? itemLookup = null, IEqualityComparer<TValue>? comparer = null) {
        if (Equals(value, default(TItem)) || existingItems == null) yield break;
        var localComparer = comparer ?? EqualityComparer<TValue>.Default;
        var existingItemsWithSameValue = existingItems.Where(item => localComparer.Equals(valueLookup(item), value)).ToArray();
        if (existingItemsWithSameValue.Any()) {
            if (itemLookup == null)
                yield return string.Format(Thread.CurrentThread.CurrentCulture, WPFLocalizations.Validation_FieldValueAlreadyInUseFormat, value);
            else yield return string.Format(Thread.CurrentThread.CurrentCulture, WPFLocalizations.Validation_FieldValueAlreadyInUseByFormat, value, itemLookup(existingItemsWithSameValue.First()));
        }
    }

    /// <summary>
    /// A null parse result, meaning the text is not a valid 32-bit integer, produces the message.
    /// </summary>
    protected IEnumerable<string> Integer32(string value) {
        if (value.TryParseInt() == null) yield return WPFLocalizations.Validation_FieldOnlyInteger;
    }

    protected IEnumerable<string> Integer64(string value) {
        if (value.TryParseLong() == null) yield return WPFLocalizations.Validation_FieldOnlyInteger;
    }

    protected IEnumerable<string> NonNegativeNumber(int value) => NonNegativeNumber((int?)value);

    /// <summary>
    /// Null fails as well as negatives: -1 and null yield the message, 0 passes.
    /// </summary>
    protected IEnumerable<string> NonNegativeNumber(int? value) {
        if (value is >= 0) yield break;
        yield return WPFLocalizations.Validation_FieldNonNegative;
    }

    /// <summary>
    /// Widened to long so every int and long overload ends in the nullable version.
    /// </summary>
    protected IEnumerable<string> PositiveNumber(int value) => PositiveNumber((long)value);
    protected IEnumerable<string> PositiveNumber(long value) => PositiveNumber((long?)value);

    /// <summary>
    /// Null and 0 both fail because the pattern requires at least 1.
    /// </summary>
    protected IEnumerable<string> PositiveNumber(long? value) {
        if (value is >= 1) yield break;
        yield return WPFLocalizations.Validation_FieldPositive;
    }

    protected IEnumerable<string> IsGuid(string value) {
        // Null is parsed as an empty string, which fails, so a missing value counts as not a Guid.
        if (Guid.TryParse(value ?? "", out var _)) yield break;
        yield return WPFLocalizations.Validation_IsGuid;
    }

    protected IEnumerable<string> NumberRange(long? value, long minValue, long maxValue) {
        // Bounds are inclusive: with 1 to 10, 10 passes and 11 fails. A null value makes both
        // lifted comparisons false and is reported with the range.
        if (value >= minValue && value <= maxValue) yield break;
        yield return string.Format(Thread.CurrentThread.CurrentCulture, WPFLocalizations.Validation_NumberRangeFormat, value, minValue, maxValue);
    }
}
