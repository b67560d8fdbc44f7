/*
 * Holds a nullable date for a classification element field and marks the owning view model dirty
 * whenever the date is set. Through IDataErrorInfo it reports a required-field error, and every
 * result is also passed to the shared ErrorCollector. GetValueAsString hands back the date's
 * default string form, or null when no date is set.
 */
using System;
using System.ComponentModel;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Classification;
using Resources = cyroRel.Resources;

/// <summary>
///     A date attribute bound to <see cref="DateTime"/> with optional mask.
///     Value is returned as string.
/// </summary>
public class ElementAttributeDateEx : ElementAttribute, IDataErrorInfo
{
    private bool _isVisibleDate;
    private DateTime? _date;
    private bool _isRequiredDate;

    public override ElementAttributeType ElementAttributeType => ElementAttributeType.Date;

    #region **--Constructors--**

    public ElementAttributeDateEx(ElementFieldViewSettings setting, ClassificationDefaultElementViewModel viewModel, ErrorCollectorTracker tracker) 
        : base(setting.MaxLength, !setting.ReadOnly, setting.Field, viewModel, tracker)
    {
    }

    #endregion

    #region **--Properties--**

    public bool IsVisibleDate
    {
        get => _isVisibleDate;
        set { this.SetProperty(ref _isVisibleDate, value); }
    }

    public DateTime? Date
    {
        get { return _date; }
        set
        {
            // Assigned without an equality check, so setting the same value again still marks the
            // view model dirty and raises the notification.
            _date = value;
            ViewModel.IsDirty = true;
            Notify(nameof(Date));
        }
    }

    public string CaptionDate { get; set; }

    public bool IsRequiredDate
    {
        get { return _isRequiredDate; }
        set
        {
            _isRequiredDate = value;
            // Also copies the flag into the base class's _isRequired, so both required flags stay
            // equal when set through this property.
            _isRequired = value;
            Notify(nameof(IsRequiredDate));
        }
    }

    public string DateMask { get; set; }

    [Obsolete("Not used in WPF!", true)]
    public string Error => null;

    public string this[string columnName]
    {
        get
        {
            var errorMessage = string.Empty;
            // Only the Date column with IsRequiredDate set is checked. Other columns, and optional
            // dates, yield an empty message that Update still receives for that column.
            if (columnName == nameof(Date) && IsRequiredDate)
            {
                if (!Date.HasValue)
                    errorMessage = Resources.Localization.ValidationError_FieldEmpty;
            }

            ErrorCollector.Update(columnName, errorMessage);
            return errorMessage;
        }
    }

    internal override string GetValueAsString()
    {
        // DateTime.ToString without arguments formats with the current culture, so the string
        // differs between cultures. A null date gives null, not an empty string.
        return _date?.ToString();
    }

    #endregion
}
