/*
 * Combines several IValidateBase validators into one. Validate runs every child with the same
 * property name, and HasErrors is true when any child reports errors. ErrorsChanged from each
 * child is re-raised by this collector. The constructor and AddValidators subscribe children to
 * that forwarding, and Dispose unsubscribes, disposes and empties them.
 */
using System.ComponentModel;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.WPF;

/// <summary>
/// Represents a collection of validators that implements the <see cref="IValidateBase" /> interface
/// </summary>
public class ValidationCollector : IValidateBase
{
    internal IValidateBase[] _validators;

    /// <summary>
    /// Initializes a new instance of the <see cref="ValidationCollector" /> class.
    /// </summary>
    /// <param name="validators">Validators which form this validator</param>
    public ValidationCollector(params IValidateBase[] validators)
    {
        // Null entries are dropped and a null array becomes empty, so the loops below never meet a
        // null child.
        _validators = validators?.Where(a => a != null).ToArray() ?? [];
        _validators.ForEach(a => a.ErrorsChanged += this.validator_ErrorsChanged);
    }

    /// <inheritdoc />
    public void Dispose()
    {
        // Handlers are detached before the children are disposed, so events raised during their
        // disposal are not forwarded.
        _validators.ForEach(a => a.ErrorsChanged -= this.validator_ErrorsChanged);
        _validators.ForEach(a => a.Dispose());
        _validators = [];
    }

    /// <summary>
    /// Gets the validators.
    /// </summary>
    /// <value>
    /// The validators.
    /// </value>
    /// <exception cref="System.ObjectDisposedException">When disposed</exception>
    public IValidateBase[] Validators
    {
        get
        {
            if (_validators == null)
            {
                throw new System.ObjectDisposedException(GetType().Name);
            }

            return _validators;
        }
    }

    /// <summary>
    /// Adds the new validators.
    /// </summary>
    /// <param name="newValidators">The new validators.</param>
    public void AddValidators(params IValidateBase[] newValidators)
    {
        // Duplicates are found by reference against this growing list, so a validator passed twice
        // in one call is added and subscribed once: adding [a, a] to [b] gives [b, a].
        var validators = _validators.ToList();
        foreach (var newValidator in newValidators)
        {
            var alreadyUsed = false;
            foreach (var validator in validators)
            {
                if (ReferenceEquals(newValidator, validator))
                {
                    alreadyUsed = true;
                }
            }

            if (!alreadyUsed)
            {
                validators.Add(newValidator);
                newValidator.ErrorsChanged += this.validator_ErrorsChanged;
            }
        }

        _validators = validators.ToArray();
    }

    /// <summary>
    /// The sender stays the child validator, so listeners can tell which one changed.
    /// </summary>
    private void validator_ErrorsChanged(object sender, DataErrorsChangedEventArgs e) =>
        this.ErrorsChanged?.Invoke(sender, e);

    /// <inheritdoc />
    public void Validate(string propertyName = null) =>
        Validators.ForEach(a => a.Validate(propertyName));

    /// <inheritdoc />
    public bool HasErrors
    {
        get
        {
            if (_validators == null)
            {
                return false;
            }

            return Validators.Any(a =>
            {
                // A child that throws ObjectDisposedException counts as error-free instead of
                // failing the whole check.
                try
                {
                    return a.HasErrors;
                }
                catch (System.ObjectDisposedException)
                {
                    return false;
                }
            });
        }
    }

    /// <inheritdoc />
    public event System.EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    /// <inheritdoc cref="object.ToString" />
    public override string ToString()
    {
        // Only children with errors are listed, each through its own ToString.
        var present = Validators.Where(v => v.HasErrors).Select(v => v.ToString()).ToArray();
        if (present.Length > 0)
        {
            return GetType().Name + "(Errors: " + string.Join(", ", present) + ")";
        }

        return GetType().Name + "(No errors)";
    }
}
