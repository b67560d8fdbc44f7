/*
 * Holds a nullable decimal for a classification element field and marks the owning view model
 * dirty whenever the number is set. Through IDataErrorInfo it reports a required-field error and
 * passes every result to ErrorCollector. NumberMask and CurrencySign are stored settings that this
 * class does not read. GetValueAsString returns the number's default string form or null.
 */
using System;
using System.ComponentModel;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Classification;
using Resources = cyroRel.Resources;

/// <summary>
///     A decimal numeric attribute bound to <see cref="decimal"/>
///     with optional mask and currency support. Value is returned as string.
/// </summary>
public class ElementAttributeNumberEx : ElementAttribute, IDataErrorInfo
{
    private bool _isVisibleNumber;
    private decimal? _number;
    private bool _isRequiredNumber;

    public override ElementAttributeType ElementAttributeType => ElementAttributeType.Number;

    #region **--Constructors--**

    public ElementAttributeNumberEx(ElementFieldViewSettings setting, ClassificationDefaultElementViewModel viewModel, ErrorCollectorTracker tracker) 
        : base(setting.MaxLength, !setting.ReadOnly, setting.Field, viewModel, tracker)
    {
    }

    #endregion

    #region **--Properties--**

    public bool IsVisibleNumber
    {
        get => _isVisibleNumber;
        set { this.SetProperty(ref _isVisibleNumber, value); }
    }

    public decimal? Number
    {
        get { return _number; }
        set
        {
            // No equality check here, so assigning an unchanged value still marks the view model
            // dirty and notifies.
            _number = value;
            ViewModel.IsDirty = true;
            Notify(nameof(Number));
        }
    }

    public string CaptionNumber { get; set; }

    public bool IsRequiredNumber
    {
        get { return _isRequiredNumber; }
        set
        {
            _isRequiredNumber = value;
            // Mirrors the flag into the base class's _isRequired so both required flags agree when
            // set through this property.
            _isRequired = value;
            Notify(nameof(IsRequiredNumber));
        }
    }

    public string NumberMask { get; set; }

    public string CurrencySign { get; set; }

    [Obsolete("Not used in WPF!", true)]
    public string Error => null;

    public string this[string columnName]
    {
        get
        {
            var errorMessage = string.Empty;
            // Only the Number column is validated, and only when required. Every other column gets
            // an empty message that Update still receives.
            if (columnName == nameof(Number) && IsRequiredNumber)
            {
                if (!Number.HasValue)
                    errorMessage = Resources.Localization.ValidationError_FieldEmpty;
            }

            ErrorCollector.Update(columnName, errorMessage);
            return errorMessage;
        }
    }

    internal override string GetValueAsString()
    {
        // decimal.ToString() without arguments uses the current culture, so 1234.5 may become
        // "1234,5" under a culture that uses a comma as its decimal separator. A null number
        // returns null.
        return _number?.ToString();
    }

    #endregion
}
