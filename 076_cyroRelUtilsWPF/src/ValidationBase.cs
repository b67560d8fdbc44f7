/*
 * Base class for view-model validators: it listens to the model's PropertyChanged event and runs
 * the validation method bound to the changed property, or runs every validator when no name is
 * given. Validation methods are found by reflection from ValidationMethod attributes (exact
 * property names) and ValidationMethodMatch attributes (regular expressions), and the resulting
 * maps are cached per subclass type. A validation method reports its result through SetErrors or
 * ValidateAndSetErrors, which write into the model's Errors and skip the write when nothing
 * changed. The ValueValidator rule methods at the end each yield zero or more localized messages
 * for one value and can be combined in ValidateAndSetErrors. Dispose unsubscribes from the model,
 * and most later calls that go through Model or Validate throw ObjectDisposedException.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using cyroRel.DependencyInjection;
using cyroRel.Utils.WPF.Messages;

namespace cyroRel.Utils.WPF {
  public abstract class ValidationBase<TViewModel> : IValidateBase, IDisposable
    where TViewModel : class, INotifyDataErrorInfo, INotifyDataErrorInfoHandler, INotifyPropertyChanged {
    /// <summary>
    /// Bound to Allow, a rule that yields no messages, so a subclass can pass it wherever a string
    /// validator is required but no check is wanted.
    /// </summary>
    protected readonly ValueValidator<string> AllowString;

    /// <summary>
    /// Built once per subclass type and cached in the static maps below; each instance uses the
    /// maps of its own subclass.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, Dictionary<string, MethodInfo>> _validatorsByType = new ConcurrentDictionary<Type, Dictionary<string, MethodInfo>>();
    /// <summary>
    /// Same per-type caching as the name map, but keyed by compiled patterns; invalid patterns
    /// never get an entry.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, Dictionary<Regex, MethodInfo>> _matchValidatorsByType = new ConcurrentDictionary<Type, Dictionary<Regex, MethodInfo>>();
    /// <summary>
    /// Instance copies of this subclass's cached maps, read on every validation without going back
    /// to the static dictionaries.
    /// </summary>
    private Dictionary<string, MethodInfo> _validators;
    private Dictionary<Regex, MethodInfo> _matchValidators;
    /// <summary>
    /// Kept separately from the Model property so that Dispose and Validate(null) can reach the
    /// model without the disposed check in the getter.
    /// </summary>
    internal readonly TViewModel _model;
    private bool _disposed;

    /// <summary>
    /// The subscription happens before the maps are loaded, so any PropertyChanged raised on
    /// another thread during construction could reach Validate before the maps are set.
    /// </summary>
    protected ValidationBase(TViewModel model) {
      AllowString = Allow;

      _model = model ?? throw new ArgumentNullException(nameof(model));
      _model.PropertyChanged += Model_PropertyChanged;
      // Must run before the two lookups below, because those use the indexer, which throws
      // KeyNotFoundException for a type that has not been registered yet.
      initialize(GetType(), LogError);
      _validators = _validatorsByType[GetType()];
      _matchValidators = _matchValidatorsByType[GetType()];
    }

    protected abstract void LogError(Func<string> message, Exception exception = null);

    /// <summary>
    /// Builds both reflection maps for one subclass type, warns about properties claimed by more
    /// than one method, and keeps only the first method of each group.
    /// </summary>
    private static void initialize(Type instanceType, Action<Func<string>, Exception> logError) {
      // Filled only once per subclass type; the checks are not synchronized, so concurrent first
      // constructions may each scan and assign.
      if (!_validatorsByType.ContainsKey(instanceType)) {
        var byNameValidations = findByNameValidations(instanceType);

        warnDuplicateHandlers(false, byNameValidations, logError);

        // First() keeps the method that GetMethods listed first; the others are only reported in
        // the warning above.
        _validatorsByType[instanceType] = byNameValidations.ToDictionary(a => a.Key, a => a.Value.First());
      }

      // Checked separately from the name map, so each map is built only if it is still missing.
      if (_matchValidatorsByType.ContainsKey(instanceType))
        return;

      var byNameMatchValidations = findByNameMatchValidations(instanceType, logError);

      warnDuplicateHandlers(true, byNameMatchValidations, logError);

      _matchValidatorsByType[instanceType] = byNameMatchValidations.ToDictionary(a => a.Key, a => a.Value.First());
    }

    /// <summary>
    /// Logs one message per key that has more than one method. The text is built inside a Func, so
    /// it is only formatted if the logger calls it.
    /// </summary>
    private static void warnDuplicateHandlers<TKey>(bool forMatchAttribute, KeyValuePair<TKey, MethodInfo[]>[] byNameValidations, Action<Func<string>, Exception> logError) {
      var nonUniqueValidations = byNameValidations.Where(a => a.Value.Length > 1);

      Func<IEnumerable<MethodInfo>, string> format = values => string.Join(", ", values.Select(a => $"{a}"));

      foreach (var nonUnique in nonUniqueValidations)
        logError(() => string.Join(Environment.NewLine,
                                   forMatchAttribute
                                     ? $"The property match expression {nonUnique.Key.FormatValue()} is referenced {(nonUnique.Value.Length)} times by ValidationMethodMatch attributes."
                                     : $"The property {nonUnique.Key.FormatValue()} is referenced {(nonUnique.Value.Length)} times by ValidationMethod attributes.",
                                   " Properties are only be validated by a single method!",
                                   $"      TViewModel: {typeof(TViewModel).FullName}",
                                   $"     used method: {format(nonUnique.Value.Take(1))}",
                                   $" ignored methods: {format(nonUnique.Value.Skip(1))}"), null);
    }

    /// <summary>
    /// Expands each attributed method into one pair per named property and groups the pairs by
    /// property. For example, a method marked with the names "Name" and "Age" plus another marked
    /// with "Name" gives Name → [m1, m2] and Age → [m1].
    /// </summary>
    private static KeyValuePair<string, MethodInfo[]>[] findByNameValidations(Type instanceType) {
      Func<MethodInfo, IEnumerable<string>> getValidationMethodAttributes = type => type.GetCustomAttributes(true)
                                                                                        .Where(a => a is ValidationMethodAttribute)
                                                                                        .Cast<ValidationMethodAttribute>()
                                                                                        .Select(a => a.PropertyNames)
                                                                                        .SelectMany(a => a);

      // Scans public and non-public instance methods, including inherited public ones; null or
      // empty property names are dropped here.
      return instanceType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                         .Select(a => new { method = a, properties = getValidationMethodAttributes(a).ToArray() })
                         .Where(a => a.properties.Length != 0)
                         .SelectMany(a => a.properties, (a, property) => new { a.method, property })
                         .Where(a => !string.IsNullOrEmpty(a.property))
                         .GroupBy(a => a.property, a => a.method)
                         .Select(a => new KeyValuePair<string, MethodInfo[]>(a.Key, a.ToArray()))
                         .ToArray();
    }

    /// <summary>
    /// Like findByNameValidations, but groups by pattern text and compiles each pattern. Only null
    /// patterns are dropped, so an empty pattern is kept and its regex matches every property name.
    /// </summary>
    private static KeyValuePair<Regex, MethodInfo[]>[] findByNameMatchValidations(Type instanceType, Action<Func<string>, Exception> logError) {
      Func<MethodInfo, IEnumerable<string>> getValidationMethodMatchAttributes = type => type.GetCustomAttributes(true)
                                                                                             .Where(a => a is ValidationMethodMatchAttribute)
                                                                                             .Cast<ValidationMethodMatchAttribute>()
                                                                                             .Select(a => a.PropertyNameMatches)
                                                                                             .SelectMany(a => a);

      return instanceType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                         .Select(a => new { method = a, properties = getValidationMethodMatchAttributes(a).ToArray() })
                         .Where(a => a.properties.Length != 0)
                         .SelectMany(a => a.properties, (a, property) => new { a.method, property })
                         .Where(a => a.property != null)
                         .GroupBy(a => a.property, a => a.method)
                         .Select(g => toKey(g, logError))
                         .Where(a => a.Key != null)
                         .ToArray();
    }

    /// <summary>
    /// Compiles the grouped pattern. If the Regex constructor throws, the error is logged with the
    /// exception and a null key is returned, which disables every method in that group.
    /// </summary>
    private static KeyValuePair<Regex, MethodInfo[]> toKey(IGrouping<string, MethodInfo> grouping, Action<Func<string>, Exception> logError) {
      var methods = grouping.ToArray();

      Regex regex = null;

      try {
        regex = new Regex(grouping.Key);
      }
      catch (Exception ex) {
        logError(() => string.Join(Environment.NewLine,
                                   $"The expression {grouping.Key.FormatValue()} of ValidationMethodMatchAttribute is invalid.",
                                   $"The validation methods: {string.Join(", ", methods.Select(a => $"{a}"))} are disabled!"),
                 ex);
      }

      // A null key is only a marker for the Where filter that follows; it never reaches
      // the match validator maps.
      return new KeyValuePair<Regex, MethodInfo[]>(regex, methods);
    }

    /// <summary>
    /// Detaches from the model and marks the instance disposed; the model itself is not disposed
    /// here.
    /// </summary>
    public void Dispose() {
      _model.PropertyChanged -= Model_PropertyChanged;
      _disposed = true;
    }

    /// <summary>
    /// Throws once Dispose has run, and so do HasErrors, ErrorsChanged, SetErrors and ToString,
    /// which all go through it.
    /// </summary>
    public TViewModel Model {
      get {
        if (_disposed)
          throw new ObjectDisposedException(GetType().Name);

        return _model;
      }
    }

    public bool HasErrors => Model.HasErrors;

    /// <summary>
    /// Forwards subscriptions to the model's own ErrorsChanged event, so this class never raises it
    /// itself.
    /// </summary>
    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged {
      add => Model.ErrorsChanged += value;
      remove => Model.ErrorsChanged -= value;
    }

    /// <summary>
    /// A null or empty property name, the usual "all properties changed" signal, triggers full
    /// validation.
    /// </summary>
    protected virtual void Model_PropertyChanged(object sender, PropertyChangedEventArgs e) {
      if (string.IsNullOrEmpty(e.PropertyName))
        Validate();
      else
        Validate(e.PropertyName);
    }

    /// <summary>
    /// Each validator is invoked by reflection with the property name as its only argument, so
    /// validation methods must take a single string parameter.
    /// </summary>
    public virtual void Validate(string propertyName = null) {
      if (propertyName == null) {
        if (_disposed)
          throw new ObjectDisposedException(GetType().Name);

        // Runs every named validator, including those whose names are not public properties of the
        // model.
        foreach (var property in _validators)
          property.Value?.Invoke(this, new object[] {property.Key});

        // Each model property without a named validator goes to the first pattern validator that
        // matches its name.
        foreach (var property in _model.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Select(p => p.Name).Distinct())
          if (!_validators.ContainsKey(property))
            _matchValidators.FirstOrDefault(a => a.Key.IsMatch(property)).Value?.Invoke(this, new object[] {property});
      }
      else {
        // Single-property path: the named validator wins over pattern validators, and conflicts
        // are logged.
        var validator = findValidatorByPropertyName(propertyName);
        validator?.Invoke(this, new object[] {propertyName});
      }
    }


    /// <summary>
    /// Picks one validator for a property. Example: with a named validator for "Name" and a pattern
    /// "^N" that also matches, the named one is returned and the pattern is logged as ignored; with
    /// two matching patterns and no named one, the first in dictionary order runs. Returns null
    /// when nothing applies.
    /// </summary>
    private MethodInfo findValidatorByPropertyName(string propertyName) {
      if (_disposed)
        throw new ObjectDisposedException(GetType().Name);

      var methodInfo = _validators.GetOrDefault(propertyName);

      var matchMethodInfos = _matchValidators
                             .Where(a => a.Key.IsMatch(propertyName))
                             .ToArray();

      Func<IEnumerable<KeyValuePair<Regex, MethodInfo>>, string> format = l => string.Join(", ", l.Select(a => $"{a.Value} with expression {a.Key.FormatValue()}"));

      if ((methodInfo != null) && (matchMethodInfos.Length > 0)) {
        LogError(() => string.Join(Environment.NewLine
                                 , $"Multiple validators are matching for the same property {propertyName.FormatValue()}:"
                                 , $"   called validator: {methodInfo}"
                                 , $" ignored validators: {format(matchMethodInfos)}"));
      }
      else if (matchMethodInfos.Length > 1) {
        LogError(() => string.Join(Environment.NewLine
                                 , $"Multiple validators are matching for the same property {propertyName.FormatValue()}:"
                                 , $"   called validator: {format(matchMethodInfos.Take(1))}"
                                 , $" ignored validators: {format(matchMethodInfos.Skip(1))}"));
      }

      // Only one log message is written per lookup: the first branch covers named-plus-pattern
      // cases, the second only pure pattern conflicts.
      return methodInfo ?? matchMethodInfos.Select(a => a.Value).FirstOrDefault();
    }


    /// <summary>
    /// Null and empty messages are dropped, so calling this with no messages or only empty ones
    /// clears the property's errors.
    /// </summary>
    protected void SetErrors(string propertyName, params string[] messages) {
      var errors = new List<string>();
      addMessages(errors, messages);
      updateModel(propertyName, errors);
    }

    private static void addMessages(List<string> errors, string[] messages) {
      if (messages != null)
        foreach (var error in messages)
          if (!string.IsNullOrEmpty(error))
            errors.Add(error);
    }

    /// <summary>
    /// Compares the new list with the stored one, treating a stored null as empty, and returns
    /// early when they are equal. A property with no errors is stored as null rather than an empty
    /// list. For example, stored ["a"] and new [] writes null; stored null and new [] writes
    /// nothing.
    /// </summary>
    private void updateModel(string propertyName, List<string> errors) {
      if ((Model.Errors[propertyName] ?? new string[0]).SequenceEqual(errors))
        return;

      Model.Errors[propertyName] = errors.Count > 0
                                     ? errors
                                     : null;
    }

    /// <summary>
    /// Lists each key of the model's Errors with its message count, for example
    /// "MyValidation(Errors: Name(1), Age(2))".
    /// </summary>
    public override string ToString() {
      var errors = Model.Errors;
      var messages = errors.Keys.Select(k => $"{k}({errors[k]?.Count})").ToArray();

      return messages.Length > 0 ? $"{GetType().Name}(Errors: {string.Join(", ", messages)})" : $"{GetType().Name}(No errors)";
    }


    /// <summary>
    /// Runs all validators on the value, flattens their messages in order and stores them, clearing
    /// the property when there are none. Returns true when at least one message was produced.
    /// </summary>
    protected bool ValidateAndSetErrors<TValue>(string propertyName, TValue value, params ValueValidator<TValue>[] validators) {
      var validationErrors = validators.SelectMany(v => v?.Invoke(value)).ToArray();
      if (validationErrors.Length > 0)
        SetErrors(propertyName, validationErrors);
      else
        SetErrors(propertyName, Array.Empty<string>());
      return validationErrors.Length > 0;
    }


    /// <summary>
    /// A rule takes one value and yields its error messages; an empty sequence means the value
    /// passed.
    /// </summary>
    public delegate IEnumerable<string> ValueValidator<TValue>(TValue value);

    private IEnumerable<string> Allow<TValue>(TValue value) {
      yield break;
    }

    /// <summary>
    /// Equals(null, value) is only true for a null reference or an empty Nullable, so a
    /// non-nullable value type always passes.
    /// </summary>
    protected IEnumerable<string> NotNull<T>(T value) {
      if (Equals(null, value))
        yield return WPFLocalizations.Validation_FieldCannotBeNotEmpty;
    }

    protected IEnumerable<string> NotNullOrEmpty(string value) {
      return NotNullOrEmpty(value, WPFLocalizations.Validation_FieldCannotBeNotEmpty);
    }

    protected IEnumerable<string> NotNullOrEmpty(string value, string errorMessage) {
      if (string.IsNullOrEmpty(value))
        yield return errorMessage;
    }

    protected IEnumerable<string> NotNullOrWhiteSpace(string value) {
      if (string.IsNullOrWhiteSpace(value))
        yield return WPFLocalizations.Validation_FieldCannotBeNotEmpty;
    }

    /// <summary>
    /// An empty or null string passes; combine with NotNullOrEmpty to require a value.
    /// </summary>
    protected IEnumerable<string> LetterOrDigit(string value) {
      if (string.IsNullOrEmpty(value))
        yield break;

      if (value.ToCharArray().Any(c => !char.IsLetterOrDigit(c)))
        yield return WPFLocalizations.Validation_FieldOnlyLetterOrDigit;
    }

    /// <summary>
    /// Can yield two messages for one value; for "1a-" the first character is not a letter and '-'
    /// is not allowed, so both are returned.
    /// </summary>
    protected IEnumerable<string> StartsLetterThanLetterOrDigitOrUnderscore(string value) {
      if (string.IsNullOrEmpty(value))
        yield break;

      if (!char.IsLetter(value[0]))
        yield return WPFLocalizations.Validation_FieldOnlyStartsWithLetter;

      if (value.ToCharArray().Any(c => !char.IsLetterOrDigit(c) && (c != '_')))
        yield return WPFLocalizations.Validation_FieldOnlyLetterOrDigitsOrUnderscore;
    }

    /// <summary>
    /// For strings, an empty value passes, a null list counts as empty, and the default comparison
    /// ignores case with ordinal rules, so "abc" is reported as in use when "ABC" exists.
    /// </summary>
    protected IEnumerable<string> ValueInUse<T>(T value, IEnumerable<T> existingValues, IEqualityComparer<T> comparer = null) {
      if (typeof(T) == typeof(string)) {
        if (string.IsNullOrEmpty(value as string))
          return Array.Empty<string>();

        // The double cast only reinterprets the comparer; because T is string in this branch, a
        // given comparer is already an IEqualityComparer<string>.
        return ValueInUseEx((value as string), existingValues == null ? Array.Empty<string>() : existingValues.Cast<string>(), a => a, comparer: (IEqualityComparer<string>) (object) comparer ?? StringComparer.OrdinalIgnoreCase);
      }

      return ValueInUseEx(value, existingValues, a => a, comparer: comparer);
    }

    /// <summary>
    /// Yields nothing when value equals default(TItem) (null for reference item types) or when
    /// existingItems is null. Otherwise it compares each item's looked-up value with value and, on
    /// a match, names the first matching item when itemLookup is given.
    /// </summary>
    protected IEnumerable<string> ValueInUseEx<TItem, TValue>(TValue value, IEnumerable<TItem> existingItems, Func<TItem, TValue> valueLookup, Func<TItem, string> itemLookup = null, IEqualityComparer<TValue> comparer = null) {
      if (Equals(value, default(TItem)) || (existingItems == null))
        yield break;

      var comparer2 = comparer ?? EqualityComparer<TValue>.Default;
      var items = existingItems.Where(item => comparer2.Equals(valueLookup(item), value)).ToArray();

      if (items.Any())
        if (itemLookup == null)
          yield return string.Format(WPFLocalizations.Validation_FieldValueAlreadyInUseFormat, value);
        else
          yield return string.Format(WPFLocalizations.Validation_FieldValueAlreadyInUseByFormat, value, itemLookup(items.First()));
    }

    /// <summary>
    /// A null result from TryParseInt is reported as not an integer.
    /// </summary>
    protected IEnumerable<string> Integer32(string value) {
      var number = value.TryParseInt();
      if (number == null)
        yield return WPFLocalizations.Validation_FieldOnlyInteger;
    }

    /// <summary>
    /// The same check as Integer32, but through TryParseLong, so values outside the Int32 range can
    /// pass.
    /// </summary>
    protected IEnumerable<string> Integer64(string value) {
      var number = value.TryParseLong();
      if (number == null)
        yield return WPFLocalizations.Validation_FieldOnlyInteger;
    }

    protected IEnumerable<string> NonNegativeNumber(int value) {
      return NonNegativeNumber((int?) value);
    }

    /// <summary>
    /// Null fails; for example -1 yields the message and 0 passes.
    /// </summary>
    protected IEnumerable<string> NonNegativeNumber(int? value) {
      if (value.HasValue && value.Value >= 0)
        yield break;

      yield return WPFLocalizations.Validation_FieldNonNegative;
    }

    /// <summary>
    /// Widens to long and shares the nullable overload, where 0 and null fail and 1 passes.
    /// </summary>
    protected IEnumerable<string> PositiveNumber(int value) {
      return PositiveNumber((long) value);
    }

    protected IEnumerable<string> PositiveNumber(long value) {
      return PositiveNumber((long?) value);
    }

    protected IEnumerable<string> PositiveNumber(long? value) {
      if (value.HasValue && value.Value >= 1)
        yield break;

      yield return WPFLocalizations.Validation_FieldPositive;
    }

    /// <summary>
    /// A null input is replaced by an empty string, which Guid.TryParse rejects, so null yields the
    /// message.
    /// </summary>
    protected IEnumerable<string> IsGuid(string value) {
      if (Guid.TryParse(value ?? "", out _))
        yield break;

      yield return WPFLocalizations.Validation_IsGuid;
    }

    /// <summary>
    /// Both bounds are inclusive and null always fails; with range 1 to 5, the value 5 passes and 6
    /// yields the formatted message with value, minimum and maximum.
    /// </summary>
    protected IEnumerable<string> NumberRange(long? value, long minValue, long maxValue) {
      if (value.HasValue && (value.Value >= minValue) && (value.Value <= maxValue))
        yield break;

      yield return string.Format(WPFLocalizations.Validation_NumberRangeFormat, value, minValue, maxValue);
    }
  }
}
