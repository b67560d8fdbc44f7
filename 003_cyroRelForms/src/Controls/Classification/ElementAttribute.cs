using System.Text.RegularExpressions;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Classification
{
  /// <summary>
  /// Base of the field view models of the default classification element (ElementAttributeTextEx,
  /// ...DateEx, ...NumberEx, ...Image, ...DefaultName, ...DefaultDescription, ...DefaultDates);
  /// ClassificationDefaultElementViewModel enables/disables, focuses and reads the values.
  /// </summary>
  public abstract class ElementAttribute : BaseNotifyPropertyChanged
  {
    /// <summary>A plain e-mail address (local@domain.tld, no blanks); also used by OneClassificationVisual and AddExternalUserViewModel.</summary>
    public static readonly Regex EmailAddressRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

    protected bool _isRequired;
    private bool _isEnabled;
    private bool _isFocused;

    protected ElementAttribute(int maxLength, bool isEnabled, ElementField field, ClassificationDefaultElementViewModel viewModel, ErrorCollectorTracker tracker)
    {
      MaxLength = maxLength;
      _isEnabled = isEnabled;
      Field = field;
      ViewModel = viewModel;
      ErrorCollector = tracker;
    }

    public abstract ElementAttributeType ElementAttributeType { get; }

    /// <summary>The value as text; empty marks a field the user still has to fill.</summary>
    internal abstract string GetValueAsString();

    /// <summary>Maximum text length; 0 means unlimited.</summary>
    public int MaxLength { get; }

    public ElementField Field { get; }

    public ClassificationDefaultElementViewModel ViewModel { get; }

    /// <summary>Collects the validation errors of the element's fields (IDataErrorInfo indexers).</summary>
    protected ErrorCollectorTracker ErrorCollector { get; }

    protected IMessageBoxHelper MessageBoxHelper => CommonService.MessageBoxHelper;

    /// <summary>The field view models raise their change notifications through Notify (the base's Notify is obsolete as error).</summary>
    protected new void Notify([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) => RaisePropertyChanged(propertyName);

    public bool IsRequired => _isRequired;

    public bool IsEnabled
    {
      get => _isEnabled;
      set => SetProperty(ref _isEnabled, value);
    }

    public virtual bool IsFocused
    {
      get => _isFocused;
      set => SetProperty(ref _isFocused, value);
    }
  }
}
