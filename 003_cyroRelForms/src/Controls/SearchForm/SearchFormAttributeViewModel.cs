/*
 * Builds and manages the input control for one search form field and forwards the user's edits to
 * the shared current-search view model. The constructor picks a display view model from the
 * attribute type and its default display type. It fills that view model from the attribute's
 * default search string and from any prefill query. It then binds the view model's value changes
 * to `ChangeSearchText`/`ChangeSearchParams` and creates a "more" button that shows on hover or
 * focus. The more button's hovered display type previews an alternative control with a
 * fade-out/fade-in. Its selected display type disposes the old control and builds, prefills and
 * binds a new one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using cyroRel.Forms.Controls.Display;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using cyroRel.Forms.ViewModel;
using Nornenia.API;
using Serilog;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Forms.Controls.Search;

namespace cyroRel.Forms.Controls.SearchForm
{
  // ReSharper disable StyleCop.SA1310
  public class SearchFormAttributeViewModel : ViewModelBase
  {
    /// <summary>
    /// One logger shared by all instances, tagged with this class as its source context.
    /// </summary>
    private static readonly ILogger _log = Log.ForContext<SearchFormAttributeViewModel>();

    /// <summary>
    /// Each display type maps to a one-element list; `DisplayTypeToVM` reads element [0].
    /// Date_Between, Number_Between, the Map types, Json_Search and Contextor have no entry because
    /// their branches never look the operator up. A new display type whose branch reads this map
    /// needs an entry here, or the dictionary indexer throws KeyNotFoundException.
    /// </summary>
    internal static readonly Dictionary<SearchFormFieldDisplayTypeEnum, List<SearchOperator>> _displayTypeToOperatorMap = new Dictionary<SearchFormFieldDisplayTypeEnum, List<SearchOperator>>()
    {
      {SearchFormFieldDisplayTypeEnum.Date_Equal, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.Equal}},
      {SearchFormFieldDisplayTypeEnum.Date_LessThan, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.LessThanTime}},
      {SearchFormFieldDisplayTypeEnum.Date_Relative, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.Equal}},
      {SearchFormFieldDisplayTypeEnum.Date_Rel_LT, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.LessThanTime}},
      {SearchFormFieldDisplayTypeEnum.Date_Rel_GT, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.GreaterThanTime}},
      {SearchFormFieldDisplayTypeEnum.Date_GreaterThan, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.GreaterThanTime}},
      {SearchFormFieldDisplayTypeEnum.DateTime_Equal, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.Equal}},
      {SearchFormFieldDisplayTypeEnum.DateTime_LessThan, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.LessThanTime}},
      {SearchFormFieldDisplayTypeEnum.DateTime_GreaterThan, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.GreaterThanTime}},
      {SearchFormFieldDisplayTypeEnum.Text_EqualsTP, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.Search}},
      {SearchFormFieldDisplayTypeEnum.Text_EqualsTS, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.Search}},
      {SearchFormFieldDisplayTypeEnum.Text_Like, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.Search}},
      {SearchFormFieldDisplayTypeEnum.Text_Search, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.Search}},
      {SearchFormFieldDisplayTypeEnum.Number_Equal, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.Equal}},
      {SearchFormFieldDisplayTypeEnum.Number_LessThan, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.Less}},
      {SearchFormFieldDisplayTypeEnum.Number_GreaterThan, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.Greater}},
      {SearchFormFieldDisplayTypeEnum.LessOrEqual, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.LessOrEqual}},
      {SearchFormFieldDisplayTypeEnum.GreaterOrEqual, new List<SearchOperator> {Nornenia.Unify.Common.Search.SearchOperator.GreaterOrEqual}},
    };

    /// <summary>
    /// Shared search state; value changes are pushed into it, and its `CurrentSearchQuery` prefills
    /// controls built after a display type switch.
    /// </summary>
    private CurrentSearchQueryViewModel _searchQueryVM;
    private SearchFormAttribute _searchFormAttribute;

    private IDisplayViewModel _displayVM;
    /// <summary>
    /// Set only while a hovered display type is being previewed, so the control in place before the
    /// first hover can be restored or disposed. It stays set across repeated hovers until a
    /// selection clears it.
    /// </summary>
    private IDisplayViewModel _originalDisplayVM;
    private IDisplayViewModel _clearBtnVM;
    private IDisplayViewModel _moreBtnVM;

    /// <summary>
    /// `attribute` must not be null. `processedParams` returns the parameters the display control
    /// consumed while prefilling from `prefillSearchQuery`; it is null when there is no prefill
    /// query or the control takes no parameter list.
    /// </summary>
    public SearchFormAttributeViewModel(SearchFormAttribute attribute, CurrentSearchQueryViewModel searchUriVM, SearchQuery prefillSearchQuery, out List<SearchParam> processedParams, SearchFormConfig config)
    {
      _searchFormAttribute = attribute ?? throw new ArgumentNullException(nameof(attribute));
      _searchQueryVM = searchUriVM;
      Config = config;
      FieldName = attribute.FieldName;
      FieldCommonName = Nornenia.Unify.Common.SearchForm.GetCommonNameOrSearchBoxName(attribute);
      Header = attribute.Caption;

      InitDisplayVM(prefillSearchQuery, out processedParams);
    }
    public string Header { get; set; }

    /// <summary>
    /// Base64 of the caption's ASCII bytes, e.g. a header of "Ab" gives bytes 0x41 0x62 and the
    /// string "QWI=".
    /// </summary>
    public string HeaderBase64 => Convert.ToBase64String(Encoding.ASCII.GetBytes(Header));

    public IDisplayViewModel DisplayVM
    {
      get => _displayVM;
      set => SetProperty(ref _displayVM, value);
    }

    public IDisplayViewModel ClearBtnVM
    {
      get => _clearBtnVM;
      set => SetProperty(ref _clearBtnVM, value);
    }

    public IDisplayViewModel MoreBtnVM
    {
      get => _moreBtnVM;
      set => SetProperty(ref _moreBtnVM, value);
    }

    public string FieldName { get; set; }
    public string FieldCommonName { get; set; }

    public SearchFormConfig Config { get; }

    /// <summary>
    /// For `NotSet`, DisplayVM stays null; the prefill and bind steps below check for null, so
    /// construction still completes without a control.
    /// </summary>
    private void InitDisplayVM(SearchQuery prefillSearchQuery, out List<SearchParam> processedParams)
    {
      // This empty list is replaced: `PrefillDisplayVM` sets its out parameter to null first, so
      // the caller sees null or the list the control reports.
      processedParams = new List<SearchParam>();
      switch (_searchFormAttribute.SearchFormAttributeType)
      {
        case SearchFormAttributeType.FieldAttribute:
          DisplayVM = DisplayTypeToVM(_searchFormAttribute.DefaultDisplayType);
          break;
        case SearchFormAttributeType.SearchBox:
          DisplayVM = new DisplaySearchBox2ViewModel(Config);
          break;
        case SearchFormAttributeType.NotSet:
          // something went really wrong now. normally this should not happen
          break;
      }

      // Prefill runs before binding, so values put in while prefilling do not raise the
      // value-changed callbacks that update the search query.
      PrefillDisplayVM(DisplayVM, prefillSearchQuery, out processedParams);

      BindDisplayVM(DisplayVM);
    }

    /// <summary>
    /// First applies the attribute's default search string to controls that take a parameter list,
    /// then, when a query is given, applies the query on top. The query step runs after the
    /// defaults, so its values are the last ones set.
    /// </summary>
    private void PrefillDisplayVM(IDisplayViewModel displayViewModel, SearchQuery prefillSearchQuery, out List<SearchParam> processedParams)
    {
      processedParams = null;
      if (displayViewModel is DisplayMultipleFieldViewModel<List<SearchParam>>)
      {
        var vm = displayViewModel as DisplayMultipleFieldViewModel<List<SearchParam>>;
        // String-valued defaults get their user tokens replaced; other value types are passed
        // through unchanged.
        var searchParams = SearchFormAttribute.ConvertToSearchParams(_searchFormAttribute.DefaultSearchAttributeString);
        foreach (var searchParam in searchParams)
        {
          if (searchParam.ValType == Nornenia.Unify.Common.Search.ValueType.String)
          {
            searchParam.Values = ParseDefaultValue(searchParam.Values as string);
          }
        }

        // The processed-params result of the default prefill is discarded; only the query prefill
        // below is reported to the caller.
        vm.Prefill(searchParams, out _);
      }

      if (prefillSearchQuery == null)
      {
        return;
      }

      // A control can match more than one of the checks below; each matching one is prefilled, and
      // a later parameter-based match overwrites `processedParams`.
      if (displayViewModel != null)
      {
        if (displayViewModel is DisplayMultipleFieldViewModel<string> stringVM)
        {
          stringVM.Prefill(prefillSearchQuery.SearchText, out string _);
        }

        if (displayViewModel is DisplayMultipleFieldViewModel<List<SearchParam>> spVM)
        {
          spVM.Prefill(prefillSearchQuery.Parameters, out processedParams);
        }

        if (displayViewModel is DisplayContextorDDViewModel spDD)
        {
          spDD.Prefill(prefillSearchQuery.Parameters, out processedParams);
        }
      }
    }

    /// <summary>
    /// Runs on construction and again after every display type selection. Each run creates a fresh
    /// more button and replaces `MoreBtnVM`, so handlers from earlier runs stay attached to the old
    /// button and control.
    /// </summary>
    private void BindDisplayVM(IDisplayViewModel displayViewModel)
    {
      if (DisplayVM != null)
      {

        var moreBtnVM = new MoreButtonViewModel(_searchFormAttribute.FieldType);
        this.MoreBtnVM = moreBtnVM;


        if (displayViewModel is DisplayViewModelBase vmBase)
        {
          // The search box gets no hover/focus hooks, so its more button keeps whatever visibility
          // `MoreButtonViewModel` starts with.
          if (!(displayViewModel is DisplaySearchBox2ViewModel))
          {
            _log.Debug("hooking on IsMouseOver of {ViewModelInstanceName}", vmBase.ViewModelInstanceName);
            // Both handlers check both flags, so the button stays visible while the mouse is over
            // the control or it has focus, and collapses only when both are false.
            vmBase.OnPropertyChanged(() => vmBase.IsMouseOver, newVal =>
            {
              _log.Debug("IsMouseOver {ViewModelInstanceName}", vmBase.ViewModelInstanceName);
              if (vmBase.IsMouseOver || vmBase.HasFocus)
              {
                moreBtnVM.Visible = Visibility.Visible;
              }
              else
              {
                moreBtnVM.Visible = Visibility.Collapsed;
              }
            });

            _log.Debug("hooking on HasFocus of {ViewModelInstanceName}", vmBase.ViewModelInstanceName);
            vmBase.OnPropertyChanged(() => vmBase.HasFocus, newVal =>
            {
              _log.Debug("HasFocus {ViewModelInstanceName}", vmBase.ViewModelInstanceName);
              if (vmBase.IsMouseOver || vmBase.HasFocus)
              {
                moreBtnVM.Visible = Visibility.Visible;
              }
              else
              {
                moreBtnVM.Visible = Visibility.Collapsed;
              }
            });
          }

          ClearBtnVM = vmBase.ClearButtonVM;
        }

        // Free-text controls change the query's search text; parameter-list controls below change
        // its search parameters.
        if (displayViewModel is DisplayViewModelBase<string> dvString)
        {
          _log.Debug("hooking on ValueChanged {ViewModelInstanceName}", dvString.ViewModelInstanceName);
          dvString.OnValueChanged(param =>
          {
            _log.Debug("calling searchTermChanged {ViewModelInstanceName}", dvString.ViewModelInstanceName);
            SearchTermChanged(param);
          });
        }

        if (displayViewModel is DisplayViewModelBase<List<SearchParam>> dvSP)
        {
          _log.Debug("hooking on ValueChanged {ViewModelInstanceName}", dvSP.ViewModelInstanceName);
          dvSP.OnValueChanged(param =>
          {
            _log.Debug("calling attribute Changed {ViewModelInstanceName}", dvSP.ViewModelInstanceName);
            AttrChanged(param);
          });

          if (displayViewModel is DisplayContextorViewModel dcDD)
          {
            // Mirrors the more button's popup state onto the contextor control. The cast assumes
            // the property value is a boxed bool.
            moreBtnVM.OnPropertyChanged(() => moreBtnVM.PopupIsOpen, param =>
            {
              dcDD.PopupIsOpen = (bool)param;
            });
          }
        }

        // Hovering over a display type in the more button previews it; selecting one replaces the
        // control permanently.
        moreBtnVM.OnPropertyChanged(() => moreBtnVM.HoveredDisplayType, MoreBtnChangedAfterHoveredDisplayType);

        moreBtnVM.OnPropertyChanged(() => moreBtnVM.SelectedDisplayType, MoreBtnChangedAfterSelectedDisplayType);
      }

      DisplayVM = displayViewModel;
    }

    /// <summary>
    /// The new control is built only after the current one reports FadeOut back to false, so the
    /// swap happens once its fade-out has finished. The preview control is prefilled but not passed
    /// to `BindDisplayVM`, so edits made in it do not reach the search query.
    /// </summary>
    private void MoreBtnChangedAfterHoveredDisplayType(object hoveredDS)
    {
      _log.Debug("hovered DS Type changed triggered");

      // The boxed enum or null unboxes to a nullable; null means the pointer has left the display
      // type list.
      var dType = (SearchFormFieldDisplayTypeEnum?)hoveredDS;
      if (dType != null)
      {
        _log.Debug("hovered DS Type has Value");
        // Only the first hover records the original, so hovering over several types in a row still
        // returns to the control that was there before any preview.
        if (_originalDisplayVM == null)
        {
          _originalDisplayVM = DisplayVM;
        }

        var currentDVM = DisplayVM as DisplayViewModelBase;

        currentDVM.FadeOut = true;
        currentDVM.OnPropertyChanged(() => currentDVM.FadeOut, newVal =>
        {
          if ((bool)newVal == false)
          {
            DisplayVM = DisplayTypeToVM((SearchFormFieldDisplayTypeEnum)dType);
            PrefillDisplayVM(DisplayVM, _searchQueryVM.CurrentSearchQuery, out var _);
            (DisplayVM as DisplayViewModelBase).FadeIn = true;
          }
        });
      }
      else
      {
        _log.Debug("hovered DS Type has NO Value");
        // With no preview active there is nothing to restore, so leaving the list does nothing.
        if (_originalDisplayVM != null)
        {
          var tmpVM = DisplayVM as DisplayViewModelBase;

          tmpVM.FadeOut = true;
          tmpVM.OnPropertyChanged(() => tmpVM.FadeOut, newVal =>
          {
            if ((bool)newVal == false)
            {
              if (_originalDisplayVM != null)
              {
                DisplayVM = _originalDisplayVM;
                (_originalDisplayVM as DisplayViewModelBase).FadeIn = true;
              }
              else
              {
                _log.Debug("_originalDisplayVM null");
              }
            }
          });
        }
      }
    }

    /// <summary>
    /// A null selection is ignored. Otherwise the control that was active before any preview is
    /// disposed if it implements IDisposable, and a new control for the chosen type is built,
    /// prefilled from the current query and bound like the first one.
    /// </summary>
    private void MoreBtnChangedAfterSelectedDisplayType(object selectedDType)
    {
      _log.Debug("selected DS Type changed triggered");

      var dType = (SearchFormFieldDisplayTypeEnum?)selectedDType;
      if (dType != null)
      {
        _log.Debug("selected DS Type has Value");
        ((_originalDisplayVM ?? DisplayVM) as IDisposable)?.Dispose();
        // Clearing the original here stops a later hover-out from restoring the control that was
        // just disposed.
        _originalDisplayVM = null;
        DisplayVM = DisplayTypeToVM((SearchFormFieldDisplayTypeEnum)dType);
        PrefillDisplayVM(DisplayVM, _searchQueryVM.CurrentSearchQuery, out var _);
        (DisplayVM as DisplayViewModelBase).FadeIn = true;

        BindDisplayVM(DisplayVM);
      }
    }

    #region DisplaVM instancing
    /// <summary>
    /// Contextor is checked before the field type, so it gives a contextor control for any field
    /// type. A display type that does not fit the field type returns null. For example, an Int1
    /// field with Number_LessThan gets a number control with the Less operator, while
    /// Number_LessThan on a Date1 field returns null.
    /// </summary>
    private IDisplayViewModel DisplayTypeToVM(SearchFormFieldDisplayTypeEnum displayEnum)
    {
      // Context has its own type
      if (displayEnum == SearchFormFieldDisplayTypeEnum.Contextor)
      {
        // The contextor control takes the whole query view model and the In operator instead of a
        // field name and a mapped operator.
        return new DisplayContextorViewModel(_searchFormAttribute, _searchQueryVM, Nornenia.Unify.Common.Search.SearchOperator.In);
      }

      switch (_searchFormAttribute.FieldType)
      {
        case SearchFormFieldTypeEnum.String1:
        case SearchFormFieldTypeEnum.Text1:
          switch (displayEnum)
          {
            case SearchFormFieldDisplayTypeEnum.Text_EqualsTP:
            case SearchFormFieldDisplayTypeEnum.Text_EqualsTS:
            case SearchFormFieldDisplayTypeEnum.Text_Like:
            case SearchFormFieldDisplayTypeEnum.Text_Search:
              return DisplayTextBoxViewModel.CreateForAttribute(
                _searchFormAttribute,
                FieldName,
                FieldCommonName,
                _displayTypeToOperatorMap[displayEnum][0],
                displayEnum, Config);
            case SearchFormFieldDisplayTypeEnum.Json_Search:
              return new DisplayContextorViewModel(_searchFormAttribute, _searchQueryVM, Nornenia.Unify.Common.Search.SearchOperator.EntityJson);
          }
          break;
        case SearchFormFieldTypeEnum.Date1:
          switch (displayEnum)
          {
            case SearchFormFieldDisplayTypeEnum.Date_Equal:
            case SearchFormFieldDisplayTypeEnum.Date_LessThan:
            case SearchFormFieldDisplayTypeEnum.Date_GreaterThan:
              // Date_LessThan, for example, maps to LessThanTime, so the date control is built
              // with that operator.
              return new DisplayDateViewModel2(
                _searchFormAttribute,
                FieldName,
                FieldCommonName,
                _displayTypeToOperatorMap[displayEnum][0],
                displayEnum);
            case SearchFormFieldDisplayTypeEnum.DateTime_Equal:
            case SearchFormFieldDisplayTypeEnum.DateTime_LessThan:
            case SearchFormFieldDisplayTypeEnum.DateTime_GreaterThan:
              return new DisplayDateTimeViewModel2(
              _searchFormAttribute,
              FieldName,
              FieldCommonName,
              _displayTypeToOperatorMap[displayEnum][0],
              displayEnum);
            case SearchFormFieldDisplayTypeEnum.Date_Between:
              // The between controls get no operator from the map, only the display type.
              return new DisplayFromToDateViewModel(
                _searchFormAttribute,
                FieldName,
                FieldCommonName,
                displayEnum);
            case SearchFormFieldDisplayTypeEnum.DateTime_Between:
              return new DisplayFromToDateTimeViewModel(
                _searchFormAttribute,
                FieldName,
                FieldCommonName,
                displayEnum);
            case SearchFormFieldDisplayTypeEnum.Date_Relative:
            case SearchFormFieldDisplayTypeEnum.Date_Rel_LT:
            case SearchFormFieldDisplayTypeEnum.Date_Rel_GT:
              return new DisplayRelativeDateViewModel(
                _searchFormAttribute,
                FieldName,
                FieldCommonName,
                _displayTypeToOperatorMap[displayEnum][0],
                displayEnum);
          }
          break;
        case SearchFormFieldTypeEnum.Int1:
        case SearchFormFieldTypeEnum.Decimal1:
          switch (displayEnum)
          {
            case SearchFormFieldDisplayTypeEnum.Number_Equal:
            case SearchFormFieldDisplayTypeEnum.Number_LessThan:
            case SearchFormFieldDisplayTypeEnum.Number_GreaterThan:
              return DisplayNumberViewModel.CreateForAttribute(
                _searchFormAttribute,
                FieldName,
                FieldCommonName,
                _displayTypeToOperatorMap[displayEnum][0],
                displayEnum);
            case SearchFormFieldDisplayTypeEnum.Number_Between:
              return new DisplayFromToNumberViewModel(
                _searchFormAttribute,
                FieldName,
                FieldCommonName,
                displayEnum);
          }
          break;
        // GeoLoc1 fields use value type Geo1; GeoGeom1 fields below use Geo2. The InOut variants
        // use the Intersects operators, while the others use InCircleStrict or InBox.
        case SearchFormFieldTypeEnum.GeoLoc1:
          switch (displayEnum)
          {
            case SearchFormFieldDisplayTypeEnum.Map_Radius:
              return new DisplayGeoRadiusViewModel(_searchFormAttribute, FieldName, FieldCommonName, Nornenia.Unify.Common.Search.SearchOperator.InCircleStrict, displayEnum, Nornenia.Unify.Common.Search.ValueType.Geo1);
            case SearchFormFieldDisplayTypeEnum.Map_Area:
              return new DisplayGeoAreaViewModel(_searchFormAttribute, FieldName, FieldCommonName, Nornenia.Unify.Common.Search.SearchOperator.InBox, displayEnum, Nornenia.Unify.Common.Search.ValueType.Geo1);
          }
          break;
        case SearchFormFieldTypeEnum.GeoGeom1:
          switch (displayEnum)
          {
            case SearchFormFieldDisplayTypeEnum.Map_Radius_InOut:
              return new DisplayGeoRadiusViewModel(_searchFormAttribute, FieldName, FieldCommonName, Nornenia.Unify.Common.Search.SearchOperator.IntersectsCircle, displayEnum, Nornenia.Unify.Common.Search.ValueType.Geo2);
            case SearchFormFieldDisplayTypeEnum.Map_Radius_Geo2:
              return new DisplayGeoRadiusViewModel(_searchFormAttribute, FieldName, FieldCommonName, Nornenia.Unify.Common.Search.SearchOperator.InCircleStrict, displayEnum, Nornenia.Unify.Common.Search.ValueType.Geo2);
            case SearchFormFieldDisplayTypeEnum.Map_Area_InOut:
              return new DisplayGeoAreaViewModel(_searchFormAttribute, FieldName, FieldCommonName, Nornenia.Unify.Common.Search.SearchOperator.IntersectsBox, displayEnum, Nornenia.Unify.Common.Search.ValueType.Geo2);
            case SearchFormFieldDisplayTypeEnum.Map_Area_Geo2:
              return new DisplayGeoAreaViewModel(_searchFormAttribute, FieldName, FieldCommonName, Nornenia.Unify.Common.Search.SearchOperator.InBox, displayEnum, Nornenia.Unify.Common.Search.ValueType.Geo2);
            case SearchFormFieldDisplayTypeEnum.Map_Area_GeoPoly2Stpl:
              return new DisplayGeoAreaPointViewModel(_searchFormAttribute, FieldName, FieldCommonName, Nornenia.Unify.Common.Search.SearchOperator.InBox, displayEnum, Nornenia.Unify.Common.Search.ValueType.Geo2);
          }
          break;
      }

      // Reached for field types with no case and for display types not listed under the field
      // type.
      return null;
    }
    #endregion

    private string ParseDefaultValue(string defaultValue)
    {
      defaultValue = defaultValue.Replace("@user.name", _hierarchyProvider.GetCurrentUserDetailsSync().Name);
      defaultValue = defaultValue.Replace("@user", _hierarchyProvider.GetCurrentUserDetailsSync().DisplayName);
      return defaultValue;
    }

    /// <summary>
    /// Passes this view model along with the new parameters to the query view model.
    /// </summary>
    private void AttrChanged(List<SearchParam> newAttributes)
    {
      // pass to searchVM
      _searchQueryVM.ChangeSearchParams(newAttributes, this);
    }

    /// <summary>
    /// Free text from the search box or other string controls replaces the query's search text.
    /// </summary>
    private void SearchTermChanged(string newSearchTerm)
    {
      _searchQueryVM.ChangeSearchText(newSearchTerm);
    }
  }
  // ReSharper restore StyleCop.SA1310
}
