/*
 * Base view model for display controls. It holds focus, mouse-over, fade and visibility state as
 * notifying properties, which DelegateCommands built in the constructor set. It also keeps a
 * registry of per-property callbacks: OnPropertyChanged files a callback under the last member
 * name of an expression. The instance's own PropertyChanged handler then looks that name up,
 * evaluates the stored expression and hands the result to the name's callback collection. A static
 * table gives the order of operators to try when prefilling date or number fields.
 */
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.SearchForm;
using cyroRel.Forms.Services.Caches;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using cyroRel.WPF.ImageViewer;
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq.Expressions;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading;

namespace cyroRel.Forms.Controls.Display;


public class DisplayViewModelBase : ViewModelBase, IDisplayViewModel
{
    #region PropettyChangedCallbacks

    // START: PropertyChangedCallbacks
    private class PropertyChangedCallbackData
    {
        /// <summary>
        /// Callbacks registered for one property name. Add returns the CancellationTokenSource that
        /// OnPropertyChanged passes back to its caller.
        /// </summary>
        public CancelableCallbackCollection<object> CBColl { get; set; }
        /// <summary>
        /// Evaluated on every change to read the property's current value, because the event
        /// arguments carry only the name.
        /// </summary>
        public Expression<Func<object>> Expr { get; set; }
    }
    /// <summary>
    /// Keyed by the expression's last member name, so two expressions ending in the same name share
    /// one entry and one collection.
    /// </summary>
    private Dictionary<string, PropertyChangedCallbackData> propertyChangedCallbacks;

    protected Action OnCallbackAdded;

    public DisplayViewModelBase()
    {
        propertyChangedCallbacks = new Dictionary<string, PropertyChangedCallbackData>();
        // Subscribing to its own event lets registered callbacks run whenever this instance raises
        // PropertyChanged for a registered name.
        this.PropertyChanged += DisplayAttributeViewModelBase_PropertyChanged;

        GotFocusCommand = new DelegateCommand(GotFocus_Execute);
        LostFocusCommand = new DelegateCommand(LostFocus_Execute);

        MouseEnterCommand = new DelegateCommand(MouseEnter_Execute);
        MouseLeaveCommand = new DelegateCommand(MouseLeave_Execute);

        FadeOutCompletedCommand = new DelegateCommand(FadeOutCompleted_Execute);
        FadeInCompletedCommand = new DelegateCommand(FadeInCompleted_Execute);

        ViewModelInstanceName = "DisplayViewModelBase";
    }
    public string ViewModelInstanceName { get; set; }

    public bool IsFirst
    {
        get => _isFirst;
        set => SetProperty(ref _isFirst, value);
    }
    private bool _isFirst;

    /// <summary>
    /// The completion commands reset the fade flags to false once the view reports that the fade
    /// has finished.
    /// </summary>
    private void FadeInCompleted_Execute()
    {
        FadeIn = false;
    }
    private void FadeOutCompleted_Execute()
    {
        FadeOut = false;
    }

    private void MouseEnter_Execute()
    {
        IsMouseOver = true;
    }
    private void MouseLeave_Execute()
    {
        IsMouseOver = false;
    }

    /// <summary>
    /// HasFocus is written only when it differs, so a repeated focus event of the same kind leaves
    /// the property untouched.
    /// </summary>
    private void LostFocus_Execute()
    {
        if (HasFocus)
        {
            HasFocus = false;
        }
    }

    private void GotFocus_Execute()
    {
        if (!HasFocus)
        {
            HasFocus = true;
        }
    }

    private void DisplayAttributeViewModelBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Property names with no registration are ignored.
        if(propertyChangedCallbacks.TryGetValue(e.PropertyName, out var callbackData))
        {
            var val = callbackData.Expr.GetValue();
            callbackData.CBColl.Invoke(val);
        }
    }

    /// <summary>
    /// Registering again under an existing name adds the callback to that name's collection and
    /// replaces the stored expression with the new one. Later changes are then read through the
    /// latest expression.
    /// </summary>
    public CancellationTokenSource OnPropertyChanged(Expression<Func<object>> expr, Action<object> callback)
    {
        _log.Information("OnPropertyChanged called");
        _log.Debug("Expression {Expression}", expr.GetLastName());

        CancellationTokenSource cts = null;

        var exprName = expr.GetLastName();

        if (propertyChangedCallbacks.TryGetValue(exprName, out var cbData))
        {
            cbData.Expr = expr;
            cts = cbData.CBColl.Add(callback);
        }
        else
        {
            // The collection starts empty through a collection expression before the first
            // callback is added.
            var cbd = new PropertyChangedCallbackData
            {
                CBColl = []
            };
            propertyChangedCallbacks[exprName] = cbd;
            cts = cbd.CBColl.Add(callback);
            cbd.Expr = expr;
        }
        return cts;
    }
    #endregion PropettyChangedCallbacks

    #region FadeOut
    public bool FadeOut
    {
        get => _fadeOut;
        set => SetProperty(ref _fadeOut, value);
    }
    private bool _fadeOut;

    public bool FadeIn
    {
        get => _fadeIn;
        set => SetProperty(ref _fadeIn, value);
    }
    private bool _fadeIn;
    public DelegateCommand FadeOutCompletedCommand { get; set; }
    public DelegateCommand FadeInCompletedCommand { get; set; }
    #endregion FadeOut

    #region MouseOver
    public DelegateCommand MouseEnterCommand { get; set; }
    public DelegateCommand MouseLeaveCommand { get; set; }
    #endregion MouseOver

    public DelegateCommand GotFocusCommand { get; set; }

    public DelegateCommand LostFocusCommand { get; set; }

    #region ClearButton
    public ClearButtonViewModel ClearButtonVM
    {
        get => _clearButtonVM;
        set => SetProperty(ref _clearButtonVM, value);
    }
    protected ClearButtonViewModel _clearButtonVM;
    #endregion ClearButton

    public bool IsMouseOver
    {
        get => _isMouseOver;
        set => SetProperty(ref _isMouseOver, value);
    }
    protected bool _isMouseOver;

    public bool HasFocus
    {
        get => _hasFocus;
        set => SetProperty(ref _hasFocus, value);
    }
    private bool _hasFocus;

    public System.Windows.Visibility Visible
    {
        get => _visible;
        set => SetProperty(ref _visible, value);
    }
    private System.Windows.Visibility _visible;

    /// <summary>
    /// One logger shared by all instances, tagged with this type as its source context.
    /// </summary>
    private static readonly ILogger _log = Log.ForContext<DisplayViewModelBase>();

    #region PrefillLogic
    /// <summary>
    /// For each operator, this gives the order in which to try operators when prefilling a date
    /// or number field; the first entry is tried first. Between is never first, not even for
    /// itself: a Between source tries EqualTo first and keeps Between as the last choice. The
    /// less and greater operators take only their own parameters.
    /// </summary>
    protected static readonly Dictionary<SearchOperator, List<SearchOperator>> _datePrefillOperatorPrecedenceMap = new Dictionary<SearchOperator, List<SearchOperator>>
            {
                { SearchOperator.Equal, new List<SearchOperator> { SearchOperator.Equal, SearchOperator.GreaterOrEqual, SearchOperator.SelectPresets, SearchOperator.Between } },
                { SearchOperator.GreaterOrEqual, new List<SearchOperator> { SearchOperator.GreaterOrEqual, SearchOperator.Equal, SearchOperator.SelectPresets, SearchOperator.Between } },
                { SearchOperator.SelectPresets, new List<SearchOperator> { SearchOperator.SelectPresets, SearchOperator.Equal, SearchOperator.GreaterOrEqual, SearchOperator.Between } },
                { SearchOperator.Between, new List<SearchOperator> { SearchOperator.Equal, SearchOperator.GreaterOrEqual, SearchOperator.SelectPresets, SearchOperator.Between } },
                { SearchOperator.LessOrEqual, new List<SearchOperator> { SearchOperator.LessOrEqual } },
                { SearchOperator.Less, new List<SearchOperator> { SearchOperator.Less } },
                { SearchOperator.Greater, new List<SearchOperator> { SearchOperator.Greater } },
                { SearchOperator.LessThanTime, new List<SearchOperator> { SearchOperator.LessThanTime } },
                { SearchOperator.GreaterThanTime, new List<SearchOperator> { SearchOperator.GreaterThanTime } }
            };
    #endregion
}
