/*
 * Backs the search-form wizard step where the user picks form fields and arranges them into the
 * search form. Available fields come from the shared FormFieldsFilterViewModel and are narrowed by
 * FilterText and the filter's item-URI flag. The selected fields live in Filter.SelectedFormFields
 * and are added, moved, edited and removed through commands. Each change publishes
 * UpdateLayoutEvent, and add or remove also publishes SearchFormFieldsChangedEvent. FormName is
 * validated through IDataErrorInfo against the list loaded by FillSearchFormList. The constructor
 * subscribes to FormFieldsFilterChangedEvent and Dispose unsubscribes, so each instance should be
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Controls.Search.SearchFormWizard;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using cyroRel.Utils;

using Nornenia.Unify.Common;

using Serilog;
using Localization = cyroRel.Resources.Localization;
using CommonServices = cyroRel.Common.WPF.CommonServices;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
   public class FormFieldSelectionViewModel : ViewModelBase, IDisposable, System.ComponentModel.IDataErrorInfo
   {
      private bool isDisposed;

      private FormFieldsFilterViewModel _filter;
      private string _formName;
      private string _filterText;
      private FormFieldViewModel _selectedFormField;
      private SearchFormAttributeWizardViewModel _selectedSearchFormField;

      /// <summary>
      /// Marked obsolete with error set, so code cannot call it; it feeds the designer a
      /// design-time repository cache and sample names.
      /// </summary>
      [Obsolete("Design time constructor", true)]
      public FormFieldSelectionViewModel()
         : this( null, null, new RepositoryInfoCacheDesignTime(), new FormFieldsFilterViewModel(), null, null, null, false )
      {
         FormName = "DesignForm1";
         FilterText = "DesignFilter1";
      }

      public FormFieldSelectionViewModel(SearchFormConfig config, ILocalizationCache localizationCache, IRepositoryInfoCache repositoryInfoCache, FormFieldsFilterViewModel filter, IShowMessageUI showMessageUI, ILogger log, Window owner, bool hasEditSearchForm)
      {
         // The commands are created before any property is set, because setters such as
         // SelectedFormField call RaiseCanExecuteChanged on them.
         AddSearchBox = new DelegateCommand( AddSearchBox_Execute, AddSearchBox_CanExecute );
         Add = new DelegateCommand<object>( Add_Execute, Add_CanExecute );
         Button_Up = new DelegateCommand<object>( Button_Up_Execute, Button_Up_CanExecute );
         Button_Down = new DelegateCommand<object>( Button_Down_Execute, Button_Down_CanExecute );
         Details = new DelegateCommand<object>( Details_Execute, Details_CanExecute );
         Remove = new DelegateCommand<object>( Remove_Execute, Remove_CanExecute );

         Config = config;
         LocalizationCache = localizationCache;
         RepositoryInfoCache = repositoryInfoCache;
         // A null filter throws here, because nearly every property and command reads Filter
         // without a null check.
         Filter = filter ?? throw new ArgumentNullException( nameof( filter ) );
         ShowMessageUI = showMessageUI;
         _log = log;
         Owner = owner;
         _hasEditSearchForm = hasEditSearchForm;

         // Any change to the selected collection, whoever makes it, triggers a layout refresh.
         Filter.SelectedFormFieldsCollectionChanged += SearchFormFields_CollectionChanged;

         // The handler runs on the UI thread, so a filter change raised from a background thread
         // can still raise the binding notification.
         EventAggregatorService.Instance.EventAggregator.GetEvent<FormFieldsFilterChangedEvent>().Subscribe( FormFieldsFilterChangedUI, Prism.Events.ThreadOption.UIThread );
      }

      protected virtual void Dispose( bool disposing )
      {
         // Repeated Dispose calls do nothing after the first one.
         if ( !isDisposed )
         {
            if ( disposing )
            {
               EventAggregatorService.Instance.EventAggregator.GetEvent<FormFieldsFilterChangedEvent>().Unsubscribe( FormFieldsFilterChangedUI );
            }

            isDisposed = true;
         }
      }

      public void Dispose()
      {
         Dispose( disposing: true );
         GC.SuppressFinalize( this );
      }

      private ILogger _log { get; }

      #region Public Properties

      public SearchFormConfig Config { get; }

      private ILocalizationCache LocalizationCache { get; }

      private IRepositoryInfoCache RepositoryInfoCache { get; }

      public FormFieldsFilterViewModel Filter
      {
         get { return _filter; }
         set { SetProperty( ref _filter, value ); }
      }

      private IShowMessageUI ShowMessageUI { get; }

      public Window Owner { get; }

      private bool _hasEditSearchForm { get; }

      #endregion

      #region UI Properties

      public string FormName
      {
         get { return _formName; }
         set { SetProperty( ref _formName, value ); }
      }

      public string FilterText
      {
         get { return _filterText; }
         set
         {
            SetProperty( ref _filterText, value );
            // Typing in the filter box re-evaluates FilteredFormFields, which is computed on each
            // read rather than stored.
            FormFieldsFilterChangedUI();
         }
      }

      private void FormFieldsFilterChangedUI()
      {
         RaisePropertyChanged( nameof( FilteredFormFields ) );
      }

      /// <summary>
      /// Returns a new list on every read, sorted by FieldCommonName.
      /// </summary>
      public List<FormFieldViewModel> FilteredFormFields
      {
         get
         {
            var result = Filter.FormFields;

            // A null or whitespace-only filter leaves the text filter off.
            if ( !string.IsNullOrWhiteSpace( FilterText ) )
            {
               // The match is a case-insensitive substring on the trimmed text; for example " name
               // " matches "FirstName" and "NAME2" but not "Nam".
               result = Filter.FormFields.Where( x => x.FieldCommonName.ToLower().Contains( FilterText.Trim().ToLower() ) ).ToList();
            }

            if ( Filter.FilterByItemURI )
            {
               // When FilterByItemURI is set, fields flagged ElementFormatFiltered are left out,
               // after the text filter has been applied.
               result = result.Where( x => x.ElementFormatFiltered == false ).ToList();
            }

            return result.OrderBy( x => x.FieldCommonName ).ToList();
         }
      }

      public FormFieldViewModel SelectedFormField
      {
         get { return _selectedFormField; }
         set
         {
            SetProperty( ref _selectedFormField, value );
            // Add is enabled only while a field is selected in the available list.
            Add.RaiseCanExecuteChanged();
         }
      }

      public DelegateCommand AddSearchBox { get; }

      private bool AddSearchBox_CanExecute()
      {
         // At most one SearchBox entry may exist in the selected fields; once one is present the
         // command is disabled.
         if (Filter.SelectedFormFields.Any(x => x.FormAttributeType == Nornenia.Unify.Common.SearchFormAttributeType.SearchBox))
         {
            return false;
         }

         return true;
      }

      public void AddSearchBox_Execute()
      {
         SearchFormAttributeWizardViewModel item = SearchFormAttributeWizardViewModel.AddSearchBoxFormField( Config, LocalizationCache, RepositoryInfoCache );
         // Order is one-based and follows the current count; with three selected fields the new
         // search box gets Order 4.
         item.Order = Filter.SelectedFormFields.Count + 1;

         // Added straight to SelectedFormFields, not through Filter.Add as regular fields are.
         Filter.SelectedFormFields.Add( item );

         OnUpdateLayout();
         OnSearchFormFieldsChanged();
         // Re-queried so the button disables now that a search box exists.
         AddSearchBox.RaiseCanExecuteChanged();
      }

      public DelegateCommand<object> Add { get; }

      private bool Add_CanExecute( object o )
      {
         if ( SelectedFormField != null )
         {
            return true;
         }
         else
         {
            return false;
         }
      }

      private void Add_Execute( object obj )
      {
         // The command parameter, not SelectedFormField, decides which field is added.
         if ( obj is FormFieldViewModel item )
         {
            // Building the field view model is awaited on a thread-pool thread, which keeps the UI
            // responsive while a progress message is shown.
            Task.Run( async () =>
            {
               try
               {
                  var messageUIWrapper = new ShowMessageUiWrapper( ShowMessageUI, Localization.SearchFormWizard_FieldSelection_MessageAddingFormat, item.FieldName );

                  // ConfigureAwait(false) lets the continuation run off the UI thread, so the
                  // collection update below has to be marshalled back.
                  var viewModel = await SearchFormAttributeWizardViewModel.AddSearchFormField( Config, LocalizationCache, RepositoryInfoCache,
                     item, messageUIWrapper ).ConfigureAwait( continueOnCapturedContext: false );

                  // Filter.Add and the command refresh touch bound state, so they run on the UI
                  // thread.
                  DispatcherHelper.InvokeUi( () =>
                  {
                     Filter.Add( viewModel );

                     OnUpdateLayout();
                     OnSearchFormFieldsChanged();
                     AddSearchBox.RaiseCanExecuteChanged();
                  } );
               }
               catch ( Exception e )
               {
                  // A failure is logged with the argument and reported to the user; nothing is
                  // added to the selection.
                  _log.Error( e, "Error in Add_Execute({Argument})", obj );
                  CommonServices.CommonService.MessageBoxHelper.ShowFailureUI( string.Format( CultureInfo.CurrentCulture, Localization.SearchFormWizard_FieldSelection_ErrorAddingFormat, item.FieldName ), null, Owner );
               }
               finally
               {
                  // Passing null clears the progress message, whether the add succeeded or failed.
                  ShowMessageUI?.ShowMessageUI( null );
               }
            } );
         }
      }

      private void SearchFormFields_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
      {
         OnUpdateLayout();
      }

      public SearchFormAttributeWizardViewModel SelectedSearchFormField
      {
         get { return _selectedSearchFormField; }
         set
         {
            // Selecting a different entry in the selected list changes whether it can be removed,
            // detailed or moved, so all four commands are re-queried.
            SetProperty( ref _selectedSearchFormField, value );
            Remove.RaiseCanExecuteChanged();
            Details.RaiseCanExecuteChanged();
            Button_Up.RaiseCanExecuteChanged();
            Button_Down.RaiseCanExecuteChanged();
         }
      }

      public DelegateCommand<object> Button_Up { get; }

      private bool Button_Up_CanExecute( object arg )
      {
         // Enablement follows the selected entry, while Execute acts on the command parameter.
         return Filter.CanMoveUp( SelectedSearchFormField );
      }

      private void Button_Up_Execute( object obj )
      {
         if ( obj is SearchFormAttributeWizardViewModel item )
         {
            Filter.MoveUp( item );
            // Moving changes the item's position, so both directions are re-queried.
            Button_Up.RaiseCanExecuteChanged();
            Button_Down.RaiseCanExecuteChanged();

            OnUpdateLayout();
         }
      }

      public DelegateCommand<object> Button_Down { get; }

      private bool Button_Down_CanExecute( object arg )
      {
         return Filter.CanMoveDown( SelectedSearchFormField );
      }

      private void Button_Down_Execute( object obj )
      {
         if ( obj is SearchFormAttributeWizardViewModel item )
         {
            Filter.MoveDown( item );
            Button_Down.RaiseCanExecuteChanged();
            Button_Up.RaiseCanExecuteChanged();

            OnUpdateLayout();
         }
      }

      public DelegateCommand<object> Details { get; }

      private bool Details_CanExecute( object arg )
      {
         if ( SelectedSearchFormField != null )
         {
            return true;
         }
         else
         {
            return false;
         }
      }

      private void Details_Execute( object obj )
      {
         if ( obj is SearchFormAttributeWizardViewModel item )
         {
            // The dialog edits a clone so that cancelling leaves the original entry untouched.
            var clone = item.Clone();
            // The clone is given the whole selected collection, so the dialog can see the other
            // selected entries.
            clone.Collection = Filter.SelectedFormFields;
            var detailWindow = new SearchFormAttributeDetailWindow( clone );
            Helper.SetWindowOwner( detailWindow );
            var result = detailWindow.ShowDialog();

            // A null dialog result counts as cancelled.
            if ( result.GetValueOrDefault() )
            {
               // The edited values are copied from the dialog's DataContext back into the original
               // entry, so its place in the collection is kept.
               var wizardItem = detailWindow.DataContext as SearchFormAttributeWizardViewModel;
               wizardItem.CopyTo( item );

               OnUpdateLayout();
            }
         }
      }

      public DelegateCommand<object> Remove { get; }

      private bool Remove_CanExecute( object arg )
      {
         // Filter decides which entries are removable.
         return Filter.CanRemove( SelectedSearchFormField );
      }

      private void Remove_Execute( object obj )
      {
         if ( obj is SearchFormAttributeWizardViewModel item )
         {
            Filter.Remove( item );

            OnUpdateLayout();
            OnSearchFormFieldsChanged();
            // Removing a search box should enable AddSearchBox again.
            AddSearchBox.RaiseCanExecuteChanged();
         }
      }

      #endregion

      #region Validation

      /// <summary>
      /// Replaces the known form names with the header of every listed form; it has to finish
      /// before the duplicate check can find anything.
      /// </summary>
      public async Task FillSearchFormList()
      {
         var listFormsInfo = await _hierarchyProvider.Search_ListFormsInfoAsync();
         SearchFormsNames = new List<string>();
         foreach ( var item in listFormsInfo.Result )
         {
            SearchFormsNames.Add( item.Header );
         }
      }

      private List<string> SearchFormsNames { get; set; }

      private bool IsUniqueFormName( string newFormName )
      {
         // The comparison ignores case under the invariant culture; while the list has not been
         // loaded the name counts as unique.
         if ( SearchFormsNames?.Any( x => x.Equals( newFormName, StringComparison.InvariantCultureIgnoreCase ) ) ?? false )
         {
            return false;
         }
         else
         {
            return true;
         }
      }

      [Obsolete( "Not used in WPF!", error: true )]
      public string Error { get { return null; } }

      // this[string columnName] readonly indexer
      public string this[ string columnName ]
      {
         get
         {
            string result = string.Empty;
            if ( columnName == "FormName" )
            {
               // An empty or whitespace name fails first; the duplicate check is skipped when
               // editing an existing search form.
               if ( string.IsNullOrWhiteSpace( FormName ) )
               {
                  result = Localization.SearchFormWizard_FormName_EmptyError;
               }
               else
               {
                  if ( !_hasEditSearchForm && IsUniqueFormName( FormName ) == false )
                  {
                     result = Localization.SearchFormWizard_FormName_DuplicateError;
                  }
               }
            }
            // IsValid is set as a side effect of each lookup, so it reflects the most recently
            // queried column, and a query for any other column sets it back to true.
            if ( string.IsNullOrEmpty( result ) )
            {
               IsValid = true;
            }
            else
            {
               IsValid = false;
            }
            return result;
         }
      }

      private bool _isValid = true;

      public bool IsValid
      {
         get { return _isValid; }
         set { SetProperty( ref _isValid, value ); }
      }

      #endregion

      #region Helpers

      /// <summary>
      /// Publishes without a payload; subscribers re-measure the wizard layout on their own.
      /// </summary>
      public void OnUpdateLayout()
      {
         EventAggregatorService.Instance.EventAggregator.GetEvent<UpdateLayoutEvent>().Publish();
      }

      /// <summary>
      /// Signals that the set of selected fields has changed, unlike a reorder or a details edit.
      /// </summary>
      private void OnSearchFormFieldsChanged()
      {
         EventAggregatorService.Instance.EventAggregator.GetEvent<SearchFormFieldsChangedEvent>().Publish();
      }

      #endregion
   }
}
