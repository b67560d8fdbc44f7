using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Globalization;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Internal;
using System.Windows.Controls.Primitives;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using System.Windows.Threading;
using Infragistics.Windows.Internal;
using System.Windows.Markup;
using Infragistics.Windows.Controls;
using System.Xml;
using System.ComponentModel.Design.Serialization;
using Infragistics.Windows.Editors;
using System.Windows.Media.Effects;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Class providing information defining the behavior and appearance of data items.
	/// </summary>
	public partial class FieldLayout : Infragistics.DependencyObjectNotifier
	{
		#region Implementation

		internal SortEvaluationMode SortEvaluationModeResolvedDefault
		{
			get
			{
				// The resolved sort mode is cached on first read; the fallback is SortNested when
				// the data source pages asynchronously, otherwise SortAll. The cache must be
				// cleared elsewhere for a change in settings or paging to take effect.
				if ( _cachedSortEvaluationModeResolved == null )
					_cachedSortEvaluationModeResolved = this.GetResolvedValue<SortEvaluationMode>(
						FieldLayoutSettings.SortEvaluationModeProperty, SortEvaluationMode.Default,
						this.DataPresenter != null && this.DataPresenter.IsDataSourceAsyncPaging 
							? SortEvaluationMode.SortNested
							: SortEvaluationMode.SortAll );
					
				return _cachedSortEvaluationModeResolved.Value;
			}
		}

		#region SortVersion

		/// <summary>
		/// Returns the number of times that the sort criteria of this layout has changed.
		/// </summary>
		/// <seealso cref="BumpSortVersion"/>
		[EditorBrowsable( EditorBrowsableState.Never )]
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[ReadOnly( true )]
		[Bindable( true )]
		public int SortVersion
		{
			get
			{
				return _sortVersion;
			}
		}

		#endregion //SortVersion

		#region SortOperationVersion

		internal int SortOperationVersion
		{
			get
			{
				return (int)this.GetValue( FieldLayout.SortOperationVersionProperty );
			}
			set
			{
				this.SetValue( FieldLayout.SortOperationVersionProperty, value );
			}
		}

		#endregion //SortOperationVersion	
    
		#region SpecialRecordsVersion

		[Bindable(true)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		internal int SpecialRecordsVersion
		{
			get { return _cachedSpecialRecordsVersion; }
			set { this.SetValue(SpecialRecordsVersionProperty, value); }
		}

		private static void OnSpecialRecordsVersionChanged(System.Windows.DependencyObject dependencyObject, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			// Caches the value so the getter can read a plain field instead of going through
			// GetValue.
			FieldLayout fl = (FieldLayout)dependencyObject;
			fl._cachedSpecialRecordsVersion = (int)e.NewValue;
		}
		#endregion //SpecialRecordsVersion
        
        
		#region SummaryDescriptionVisibility

		internal Visibility SummaryDescriptionVisibilityResolved
		{
			get
			{
				if ( _settings != null && _settings.SummaryDescriptionVisibility != null )
					return (Visibility)_settings.SummaryDescriptionVisibility;

				if ( _presenter != null )
				{
					FieldLayoutSettings fls = _presenter.FieldLayoutSettingsIfAllocated;

					if ( fls != null && fls.SummaryDescriptionVisibility != null )
						return (Visibility)fls.SummaryDescriptionVisibility;
				}

				// for tree views default this to visible
				if ( this.IsTreeView )
					return Visibility.Visible;

				return Visibility.Collapsed;
			}
		}


		#endregion //SummaryDescriptionVisibility

		#region SummaryEvaluationMode

		internal SummaryEvaluationMode SummaryEvaluationModeResolved
		{
			get
			{
				if ( _cachedSummaryEvaluationModeResolved == null )
					_cachedSummaryEvaluationModeResolved = this.GetResolvedValue<SummaryEvaluationMode>(
						FieldLayoutSettings.SummaryEvaluationModeProperty, 
						SummaryEvaluationMode.Default,
						SummaryEvaluationMode.Auto );

				return _cachedSummaryEvaluationModeResolved.Value;
			}
		}


		#endregion //SummaryEvaluationMode

		#region SupportDataErrorInfo

		internal SupportDataErrorInfo SupportDataErrorInfoResolved
		{
			get
			{
				SupportDataErrorInfo resolved = this.SupportDataErrorInfoResolvedDefault;

				// Default is reported as None; the unresolved Default value is still available
				// through SupportDataErrorInfoResolvedDefault.
				if ( resolved != SupportDataErrorInfo.Default )
					return resolved;

				return SupportDataErrorInfo.None;
			}
		}

		internal SupportDataErrorInfo SupportDataErrorInfoResolvedDefault
		{
			get
			{
				if ( !_cachedSupportDataErrorInfoResolvedDefault.HasValue )
					_cachedSupportDataErrorInfoResolvedDefault = this.GetResolvedValue<SupportDataErrorInfo>( FieldLayoutSettings.SupportDataErrorInfoProperty,
						SupportDataErrorInfo.Default,
						SupportDataErrorInfo.Default );

				return _cachedSupportDataErrorInfoResolvedDefault.Value;
			}
		}

		#endregion //SupportDataErrorInfo

		#region StyleGenerator

		internal FieldLayoutTemplateGenerator StyleGenerator
		{
			get { return _styleGenerator; }
		}
		#endregion //StyleGenerator

		#region TemplateDataRecord

		internal DataRecord TemplateDataRecord
		{
			get
			{
				// The template data record is created lazily through an out parameter that assigns
				// the field directly.
				if ( _templateDataRecord == null )
					DataRecord.CreateTemplateDataRecord( this, out _templateDataRecord );

				return _templateDataRecord;
			}
		}
		#endregion //TemplateDataRecord

		#region TemplateGroupByRecord

		internal GroupByRecord TemplateGroupByRecord
		{
			get
			{
				// The template group-by record can only be created once a presenter exists;
				// without one this returns null.
				if ( null == _templateGroupByRecord && null != _presenter )
				{
					RecordCollectionBase tgbrc = _presenter.FieldLayouts.TemplateGroupByRecords;

					_templateGroupByRecord = new GroupByRecord(this, tgbrc); 
					// The record is set expanded before it is added to the shared template
					// collection, and the add is wrapped in BeginUpdate/EndUpdate so the
					// collection raises its change notifications once.
					_templateGroupByRecord.SetIsExpanded(true, null); 
					tgbrc.BeginUpdate();
					tgbrc.AddRecord( _templateGroupByRecord );
					tgbrc.EndUpdate(true);
				}

				return _templateGroupByRecord;
			}
		}


		#endregion //TemplateGroupByRecord

		#region TemplateDataRecordCache

		internal Infragistics.Windows.DataPresenter.Internal.TemplateDataRecordCache TemplateDataRecordCache
		{
			get
			{
				if ( _templateDataRecordCache == null )
					_templateDataRecordCache = new Infragistics.Windows.DataPresenter.Internal.TemplateDataRecordCache( this );

				return _templateDataRecordCache;
			}
		}

		#endregion //TemplateDataRecordCache	
    
		#region TemplateVersion

		private static void OnTemplateVersion( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			FieldLayout fl = (FieldLayout)d;

			// Keeps the private field in sync with the dependency property so TemplateVersion can
			// read it without GetValue.
			fl._templateVersion = (int)e.NewValue;

			// notify the elements bound to the layout manager version so they
			// regenerate their layout elements
			fl.RaisePropertyChangedEvent( "LayoutManagerVersion" );
		}

		internal int TemplateVersion
		{
			get
			{
				return _templateVersion;
			}
		}


		#endregion //TemplateVersion

		#region TreeField

		internal Field TreeField
		{
			get
			{
				// Lookups run in order: empty field set, not a tree view, already resolved, not
				// yet initialised. Only after all of these pass is the tree field resolved and
				// cached.
				if ( _fields == null || _fields.Count == 0 )
					return null;

				// if we are not a tree view bail early
				if ( !this.IsTreeView )
					return null;

				// if we already have the tree field return it
				if ( _treeField != null )
					return _treeField;

				// if we are not initialized yet we can't reliably return
				// the tree field
				if ( _presenter == null || !this.IsInitialized )
					return null;

				// if we aren't the default field layout then the tree field
				// is the field that maps to the default layout's tree field
				if ( !this.IsDefault )
				{
					// make sure the tree mappings have been initialized
					this.VerifyTreeMappings();

					FieldLayout flDefault = _presenter.DefaultFieldLayout;

					if ( flDefault == null )
						return null;

					Field flDefaultTree = flDefault.TreeField;

					if ( flDefaultTree == null )
						return null;

					_treeField = this.GetFieldFromMappedField( flDefaultTree ) as Field;

					if ( _treeField != null )
					{
						_treeField.IsTreeField = true;
						return _treeField;
					}

					// When no field maps to the default layout's tree field, a debugger message
					// explains how to map one by label, and null is returned without caching so
					// the lookup is retried on the next call.
					System.Text.StringBuilder sb = new StringBuilder();

					sb.Append( string.Format( "There is no field in FieldLayout: '{0}'", this ) );

					if ( this.ParentField != null )
						sb.Append( string.Format( " (from parent field: '{0}')", this.ParentField ) );

					sb.Append( " that maps to the tree field in the default FieldLayout. " );
					sb.Append( System.Environment.NewLine );
					sb.Append( "  - To map a tree field from this FieldLayout set its 'Label' property to '" );
					sb.Append( flDefaultTree.Name );
					sb.Append( "'." );
					sb.Append( System.Environment.NewLine );

					GridUtilities.LogDebuggerError( sb.ToString() );
					return null;
				}

				this.UpdateTreeField();

				return _treeField;
			}
		}

		#endregion //TreeField	
   
		#region UseCellPresenters
		/// <summary>
		/// Determines if cell presenters would be used when the corresponding row is displayed
		/// </summary>
		internal bool UseCellPresenters
		{
			get
			{
				// Once a style generator exists its answer is used; before that, cell presenters
				// are assumed only when there is no separate header and labels sit in the cells.
				if ( _styleGenerator != null )
					return _styleGenerator.UseCellPresenters;

				return this.HasSeparateHeader == false && this.LabelLocationResolved == LabelLocation.InCells;
			}
		}
		#endregion //UseCellPresenters	
    
		#region WasRemovedFromCollection

		internal bool WasRemovedFromCollection
		{
			get 
			{
				// The removed flag is cleared lazily once the layout has a valid index again,
				// meaning it was re-added to a collection.
				if ( _wasRemovedFromCollection && this.Index >= 0 )
					_wasRemovedFromCollection = false;

				return _wasRemovedFromCollection; 
			}
		}
		#endregion //WasRemovedFromCollection	
    
		#region WrapsEnumerableObject

		internal bool WrapsEnumerableObject
		{
			get { return _wrapsEnumerableObject; }
		}

		#endregion //WrapsEnumerableObject	

		#region HeaderPresenterCache

		private List<HeaderPresenter> HeaderPresenterCache
		{
			get
			{
				if ( _headerPresenterCache == null )
					_headerPresenterCache = new List<HeaderPresenter>( 3 );

				return _headerPresenterCache;
			}
		}

		#endregion //HeaderPresenterCache
        
		#region Internal Methods

		internal void BumpRecordFilterVersion()
		{
			// The filter version is bumped only if either filter collection has already been
			// allocated, so reading RecordFilters here never creates one just to bump it.
			if ( null != _recordFilters || null != _crossFieldRecordFilters )
				this.RecordFilters.BumpVersion();
		}
		
        internal void BumpGridColumnWidthVersion()
		{
			this.GridColumnWidthVersion++;
		}

		internal void BumpGroupByVersion()
		{
			_groupByVersion++;
			this.RaisePropertyChangedEvent("GroupByVersion");

			if (_presenter != null)
			{
				// the generated styles depend on the groupbys so clear them
				_presenter.InvalidateGeneratedStyles(true, false, false);

				// refresh the items hosts
				_presenter.InvalidateItemsHost();

				// changing the groupbys changes the indentation of the top-level records
				this.BumpRecordIndentVersionAsync();
			}
		}

		/// <summary>
		/// Notifies bound elements that the record indentation offset has changed.
		/// </summary>
		internal void BumpRecordIndentVersion()
		{
			// The pending reference is cleared first so that a request made during the
			// notification can schedule a new bump.
			this._bumpRecordIndentVersionPending = null;
			_indentOffsetVersion++;
			this.RaisePropertyChangedEvent( "RecordIndentVersion" );
			// A change in indentation shifts column widths, so the grid column width version is
			// bumped as well.
			this.BumpGridColumnWidthVersion();
		}

		/// <summary>
		/// Notifies bound elements that the record indentation offset has changed. This may be done asynchronously in which case this method may return before
		/// the notification actually occurs.
		/// </summary>
		internal void BumpRecordIndentVersionAsync()
		{
			if (null == _presenter)
				return;

			// Synchronous controls bump immediately instead of deferring to the Render priority
			// dispatcher queue.
			if (_presenter.IsSynchronousControl)
			{
				this.BumpRecordIndentVersion();
				return;
			}

			// Only one dispatcher operation is queued at a time; further calls before it runs are
			// coalesced into that single bump, and BumpRecordIndentVersion clears the pending
			// reference when it executes.
			if (null == _bumpRecordIndentVersionPending)
			{
				_bumpRecordIndentVersionPending = _presenter.Dispatcher.BeginInvoke(DispatcherPriority.Render, new GridUtilities.MethodDelegate(this.BumpRecordIndentVersion));
			}
		}

		internal void BumpLayoutItemVersion()
		{
			this.BumpLayoutItemVersion(true);
		}
		internal void BumpLayoutItemVersion(bool bumpFieldLayoutVersion)
		{
			// if the op is pending then cancel it and execute the logic immediately
			if (null != _bumpLayoutItemOp)
			{
				if (DispatcherOperationStatus.Pending == _bumpLayoutItemOp.Status)
					_bumpLayoutItemOp.Abort();

				_bumpLayoutItemOp = null;
			}

			if (bumpFieldLayoutVersion)
				_layoutItemVersion++;

			this.BumpGridColumnWidthVersion();

			if (null != _presenter)
				_presenter.RaiseCellsInViewChangedAsyncHelper();
		}

		internal void BumpLayoutItemVersionAsync()
		{
			// Queued at Send priority so the bump runs ahead of other pending dispatcher work;
			// repeated calls while one is queued are coalesced.
			if (null == _bumpLayoutItemOp)
			{
				_bumpLayoutItemOp = this.Dispatcher.BeginInvoke( DispatcherPriority.Send, new GridUtilities.MethodDelegate( this.BumpLayoutItemVersion ) );
			}
		}

		internal void BumpLayoutManagerVersion()
		{
			// Callers can suppress regeneration while this flag is set; in that case neither the
			// layout item version nor the grid column width version is bumped.
			if ( this.PreventBumpLayoutManagerVersionRequired )
				return;

			// increment the version so that bound items regenerate
			// the layout elements created from the fields
			_layoutManagerVersion++;

			this.BumpLayoutItemVersion();

			this.RaisePropertyChangedEvent( "LayoutManagerVersion" );
		}

		internal void BumpRecordSelectorNumberSizeVersion()
		{
			// Clears the pending operation so the next async request can queue again; the version
			// is stored in a read-only dependency property through its key.
			this._bumpRecordNumberSizeVersionPending = null;
			this.SetValue(RecordSelectorNumberSizeVersionPropertyKey, RecordSelectorNumberSizeVersion + 1);
		}

		internal void BumpRecordSelectorNumberSizeVersionAsync()
		{
			if (null == _presenter)
				return;

			if ( _presenter.IsSynchronousControl )
			{
				this.BumpRecordSelectorNumberSizeVersion();
				return;
			}

			if (null == _bumpRecordNumberSizeVersionPending)
			{
				_bumpRecordNumberSizeVersionPending = _presenter.Dispatcher.BeginInvoke(DispatcherPriority.Send, new GridUtilities.MethodDelegate(this.BumpRecordSelectorNumberSizeVersion));
			}
		}

		internal void BumpSortVersion()
		{
			_sortVersion++;

			// Summaries that depend on record order are refreshed before listeners see the new
			// SortVersion.
			if ( _summaryDefinitions != null )
				_summaryDefinitions.RefreshSummariesAffectedBySort();

			this.RaisePropertyChangedEvent( "SortVersion" );

			if ( this.DataPresenter != null )
				this.DataPresenter.OnSortCriteriaChanged( this );
		
		}

		internal void BumpSortOperationVersion()
		{
			this.SortOperationVersion++;

			this._sortOperationVersionPending = null;
		}

		internal void BumpSortOperationVersionAsync()
		{
			// Coalesces requests so the sort operation version is raised at most once per
			// Loaded-priority dispatcher pass; the pending reference is cleared inside
			// BumpSortOperationVersion.
			if ( null == _sortOperationVersionPending )
			{
				_sortOperationVersionPending = Dispatcher.CurrentDispatcher.BeginInvoke( new Action( () =>
				{
					this.BumpSortOperationVersion();
				} ), DispatcherPriority.Loaded );
			}
		}

		internal void BumpSpecialRecordsVersion()
		{
			this.SpecialRecordsVersion++;
		}

		internal void BumpTemplateVersion(bool releaseTemplateCache)
		{
			// Setting the dependency property runs OnTemplateVersion, which updates the cached
			// field and raises the LayoutManagerVersion change.
			this.SetValue( FieldLayout.TemplateVersionProperty, _templateVersion + 1 );

			// The template record cache is not bumped while it is itself being initialised, since
			// that work is already producing the current cache.
			if ( this.TemplateDataRecordCache.IsInitializingCache == false )
				this.TemplateDataRecordCache.BumpCacheVersion( releaseTemplateCache );
		}

		internal void CloneDragFieldLayoutInfo( FieldLayout clonedLayout )
		{
			// The cloned layout receives drag layout info only when the two field item lists have
			// equal length, because items are paired purely by position (index i in each list).
			if ( _fieldLayoutInfo == null || _fieldLayoutInfo.Count == 0 )
				return;

			List<FieldItem> fields = new List<FieldItem>( this.FieldItems.GetFieldItems( true, true, true ) );
			List<FieldItem> clonedfields = new List<FieldItem>( clonedLayout.FieldItems.GetFieldItems( true, true, true ) );

			int count = fields.Count;

			// the fields must map one to one
			if ( count != clonedfields.Count )
				return;

			// A fresh LayoutInfo replaces any previous one on the clone, and only fields that have
			// an entry here are copied.
			clonedLayout._fieldLayoutInfo = new LayoutInfo( clonedLayout );

			for ( int i = 0; i < count; i++ )
			{
				FieldItem currentField = fields[ i ];

				if ( !_fieldLayoutInfo.ContainsKey( currentField ) )
					continue;

				FieldItem clonedField = clonedfields[ i ];

				// Clone the layout info for every field.
				clonedLayout._fieldLayoutInfo.Add( clonedField, _fieldLayoutInfo[ currentField ].Clone() );
			}
		}

        internal void ClearCustomizations(CustomizationType customizations)
        {
            bool dirtyLayout = false;

            List<Field> fields = null;

            // Copies the field list so clearing settings on a field cannot disturb the enumeration
            // if the collection changes during the loop.
            if (null != _fields)
                fields = new List<Field>(_fields);

            #region CustomSize

            if (0 != (customizations & CustomizationType.CustomSize) && null != fields)
            {
                foreach (Field field in fields)
                {
                    field.ClearUserResize();

                    // The layout is marked dirty for each field cleared; an empty field list
                    // leaves it clean.
                    dirtyLayout = true;
                }
            }

            #endregion //CustomSize

            #region Settings

            // clear out any calc-related customizations
            if (0 != (customizations & CustomizationType.Settings))
            {
                // clear any field level settings
                if (null != fields)
                {
                    foreach (Field field in fields)
                        field.CalculationSettings = null;
                }

                // clear any summary-level settings
                if (null != _summaryDefinitions)
                {
                    // stuff can get removed as we go so make a copy
                    List<SummaryDefinition> list = new List<SummaryDefinition>(_summaryDefinitions);

                    foreach (SummaryDefinition summary in list)
                        summary.CalculationSettings = null;
                }
            }

            #endregion // Settings

            #region FieldLayout

            if (0 != (customizations & CustomizationType.FieldLayout))
            {
                if (null != fields)
                {
                    foreach (Field field in fields)
                    {
                        field.FixedLocation = FixedFieldLocation.Scrollable;

                        // clear the set flag
                        field.IgnoreFieldVisibilityOverrides = false;
                    }
                }

                // Discards drag-arranged positions so the layout is rebuilt from its defaults; a
                // delayed invalidation is posted at the end.
                _createDragFieldLayout = false;
                _fieldLayoutInfo = null;
                _autoGeneratedPositions = null;
                dirtyLayout = true;
            }

            #endregion //FieldLayout

            #region Sorting

            if ((0 != (customizations & CustomizationType.Sorting)) &&
                (null != _sortedFields))
                _sortedFields.Clear();

            #endregion //Sorting

            #region Filtering

            if (0 != (customizations & CustomizationType.Filtering))
            {
                if (null != _recordFilters)
                {
                    // Copies the filters because clearing one can change the collection during
                    // enumeration.
                    List<RecordFilter> list = new List<RecordFilter>(_recordFilters);

                    foreach (RecordFilter filter in list)
                        filter.Clear();
                }

                if (null != fields)
                {
                    foreach (Field field in fields)
                        field.SetLastFilterOperator(null);
                }
            }

            #endregion //Filtering

            #region CrossFieldFiltering

            if (0 != (customizations & CustomizationType.CrossFieldFiltering))
                this.CrossFieldRecordFilters = null;

            #endregion //CrossFieldFiltering

            #region Summaries

            if (0 != (customizations & CustomizationType.Summaries) &&
                null != _summaryDefinitions)
                _summaryDefinitions.Clear();

            #endregion //Summaries

            #region Notify History
            // History is notified of every requested customisation type, even when nothing was
            // actually cleared.
            if (null != _presenter)
                _presenter.History.OnCustomizationsChanged(this, customizations);
            #endregion //Notify History

            if (dirtyLayout && null != _presenter)
            {
                this.PostDelayedInvalidation(false);
            }
        }

		internal void ClearFieldIdMap()
		{
			_fieldIdMap = null;
		}

		internal void ClearFieldLayoutInfos()
		{
			_fieldLayoutInfo = null;
			_fixedFieldInfo = null;
			_autoSizeInfo = null;
			_autoGeneratedPositions = null;
		}

		internal void DirtyFixedState()
		{
			_fixedFieldVersion++;

			// Call BumpLayoutManagerVersion to notify bound controls
			// that need to regenerate their layout elements
			this.BumpLayoutManagerVersion();
		}

		/// <summary>
		/// Returns true if this layout has an explicit parent key that matches that of the parent FieldLayout passed in
		/// </summary>
		/// <param name="parentFieldLayout"></param>
		/// <returns></returns>
		internal bool DoesKeyMatchExplicitParentKey( FieldLayout parentFieldLayout )
		{
			if ( parentFieldLayout == null )
				return false;

			object parentLayoutKey = this.ParentFieldLayoutKey;

			if ( parentLayoutKey == null )
				return false;

			// A key that is only the property's default value does not count as an explicit parent
			// key.
			if ( DependencyPropertyHelper.GetValueSource( this, FieldLayout.ParentFieldLayoutKeyProperty ).BaseValueSource == BaseValueSource.Default )
				return false;

			return parentLayoutKey.Equals( parentFieldLayout.Key );
		}

		internal bool DoesParentFieldMatch( Field fieldToTest )
		{
			if ( fieldToTest != null )
			{
				// if the fieldToTest is our owning field then
				// our parent field doesn't match, otherwise the parent 
				// field is that field
				return fieldToTest.Owner != this && ReferenceEquals( fieldToTest, this.ParentField );
			}
			else
			{
				// With no field to test, a match means this layout has neither a parent layout nor
				// a parent layout key, so it is a root layout.
				return
                    this._parentFieldLayout == null && this.ParentFieldLayoutKey == null;
			}
		}

		internal bool DoesParentFieldLayoutMatch( FieldLayout layoutToTest )
		{
			if ( layoutToTest != null )
			{
				// if the layoutToTest is us then
				// our parent field layout doesn't match, otherwise that 
				// layout is our parent field layout
				return !ReferenceEquals( layoutToTest, this ) && ReferenceEquals( layoutToTest, this.ParentFieldLayout );
			}
			else
			{
				// With no layout to test, a match means this layout has neither a parent layout
				// nor a parent layout key.
				return
                    this._parentFieldLayout == null && this.ParentFieldLayoutKey == null;
			}
		}

		internal bool DoesProviderMatchKeyByName( Infragistics.Windows.Internal.PropertyDescriptorProvider propertyDescriptorProvider )
		{
			// if we don't have a string key or no provider then bail
			if ( !( this.Key is string ) || null == this.Key || ((string)this.Key).Length == 0 ||
				null == propertyDescriptorProvider )
				return false;

			string providerName = propertyDescriptorProvider.Name;

			// if the provider doesn't have a name then we're done
			if ( null == providerName )
				return false;

			// compare them ordinally
			if ( providerName != (string)this.Key )
				return false;

			return true;
		}

		internal bool DoesProviderMatchKeyExactly( Infragistics.Windows.Internal.PropertyDescriptorProvider propertyDescriptorProvider )
		{
			object key = this.Key;

			// if the key is null then we certainly don't match
			if ( null == key || null == propertyDescriptorProvider )
				return false;

			// Reference equality is tried first; XML nodes get a looser comparison below.
			if ( key == propertyDescriptorProvider.Source )
				return true;

			// if we get to here then check the xmlnodes
			XmlNode xmlNodeKey = key as XmlNode;
			XmlNode xmlNodeProviderSource = propertyDescriptorProvider.Source as XmlNode;

			// if both are valid
			if ( xmlNodeKey != null && xmlNodeProviderSource != null )
			{
				// if either has an schemainfo object then make sure they both have the same one.
				// (this typically means both have been validated against the same xsd)
				if ( xmlNodeKey.SchemaInfo != null || xmlNodeProviderSource.SchemaInfo != null )
				{
					if ( xmlNodeKey.SchemaInfo == xmlNodeProviderSource.SchemaInfo )
						return true;
				}

				return xmlNodeKey.LocalName == xmlNodeProviderSource.LocalName;
			}

			return false;
		}

		internal void EnsureStyleGeneratorInitialized()
		{
			if (this.StyleGenerator == null)
				this.Initialize( this.DataPresenter.CurrentViewInternal.GetFieldLayoutTemplateGenerator( this ) );
		}

		internal IEnumerable<FieldItem> GetAllFieldItems( bool includeFieldsNotInLayout = false, bool includeGroups = true, bool includeFields = true )
		{
			if ( null != _fields )
			{
				// Nothing is yielded before initialisation, even though fields exist.
				if ( !this.IsInitialized )
					yield break;

				bool isTreeView = this.IsTreeView;

				// Call a helper to ensure the mappings have properly initialized
				if ( isTreeView ) 
					this.VerifyTreeMappings();

				int count = this.Fields.Count;

				// If we are a tree view and we have an alignmentFieldLayout we have
				// to filter in only the fields from our layout
				if ( isTreeView && null != _alignmentFieldLayout )
				{
					foreach ( FieldItem alignmentField in _alignmentFieldLayout.GetAllFieldItems( includeFieldsNotInLayout, includeGroups, includeFields ) )
					{
						FieldItem field = this.GetFieldFromMappedField( alignmentField );

						if ( null != field )
							yield return field;
					}
				}
				else
				{
					foreach ( FieldItem field in this.FieldItems.GetFieldItems( includeFields, includeGroups, true ) )
					{
						if ( includeFieldsNotInLayout || field.IsInLayout )
							yield return field;
					}
				}
			}
		}

		/// <summary>
		/// Returns the Fields in this FieldLayout's Fields collection regardless of whether they are in the FieldLayout's FieldItems collection or not.
		/// </summary>
		/// <param name="includeFieldsNotInLayout">True to also return fields that are not in the layout.</param>
		/// <returns></returns>
		internal IEnumerable<Field> GetAllFields(bool includeFieldsNotInLayout = false)
		{
			if ( this._fields == null || !this.IsInitialized )
				yield break;

			bool isTreeView = this.IsTreeView;

			// Call a helper to ensure the mappings have properly initialized
			if ( isTreeView )
				this.VerifyTreeMappings();

			int count = this.Fields.Count;

			for ( int i = 0; i < count; i++ )
			{
				Field field = this._fields[i];

				if ( includeFieldsNotInLayout || field.IsInLayout )
					yield return field;
			}

			// for tree views also return the placeholder fields
			if ( isTreeView && this._placeholderFields != null )
			{
				for (int i = 0; i < this._placeholderFields.Length; i++)
				{
					Field field = this._placeholderFields[i] as Field;

					if (field != null)
						yield return field;
				}
			}
		}

		internal IEnumerable<FieldItem> GetAllFieldItemsForFieldChooser( bool includeFieldsNotInLayout = false, bool includeGroups = true, bool includeFields = true )
		{
			bool isTreeView = this.IsTreeView;

			// Call a helper to ensure the mappings have properly initialized
			if ( isTreeView )
				this.VerifyTreeMappings();

			// If we are a tree view and we have an alignmentFieldLayout
			// use the fields from that layout
			if ( isTreeView && null != _alignmentFieldLayout )
			{
				return _alignmentFieldLayout.GetAllFieldItemsForFieldChooserImpl( includeFieldsNotInLayout, includeGroups, includeFields );
			}

			return this.GetAllFieldItemsForFieldChooserImpl( includeFieldsNotInLayout, includeGroups, includeFields );
		}
		private IEnumerable<FieldItem> GetAllFieldItemsForFieldChooserImpl( bool includeFieldsNotInLayout = false, bool includeGroups = true, bool includeFields = true )
		{
			// Prefers the FieldItems collection; the plain Fields collection is used only when
			// FieldItems is empty.
			if ( this.FieldItems.Count != 0 )
			{
				foreach ( FieldItem field in this.FieldItems.GetFieldItems( includeFields, includeGroups, true ) )
				{
					if ( includeFieldsNotInLayout || field.IsInLayout )
						yield return field;
				}
			}
			else if ( this.Fields.Count != 0 )
			{
				foreach ( Field field in this.Fields )
				{
					if ( includeFieldsNotInLayout  || field.IsInLayout )
						yield return field;
				} 
			}
		}

		internal ColumnDefinition[] GetCellAreaColumnDefinitions()
		{
			// Without a style generator, empty arrays are returned instead of null.
			if (_styleGenerator == null)
				return new ColumnDefinition[]{};

			return _styleGenerator.GetCellAreaColumnDefinitions();
		}

		internal RowDefinition[] GetCellAreaRowDefinitions()
		{
			if (_styleGenerator == null)
				return new RowDefinition[]{};

			return _styleGenerator.GetCellAreaRowDefinitions();
		}

		/// <summary>
		/// Resolution order: this layout's field settings, then the presenter's field settings; it
		/// may still return Default.
		/// </summary>
		internal AllowFieldFixing GetDefaultAllowFieldFixing()
		{
			AllowFieldFixing af = AllowFieldFixing.Default;

			if ( null != _cachedFieldSettings )
				af = _cachedFieldSettings.AllowFixing;

			if ( af == AllowFieldFixing.Default && null != _presenter )
			{
				FieldSettings fs = _presenter.FieldSettingsIfAllocated;

				if ( null != fs )
					af = fs.AllowFixing;
			}

			return af;
		}

		/// <summary>
		/// Resolution order: layout settings, presenter settings, the caller's default, then the
		/// data type check. A field without a SortComparer whose underlying type is not IComparable
		/// cannot be grouped.
		/// </summary>
		internal bool GetDefaultAllowGroupBy( Field field, bool? defaultValue )
		{
			bool? fieldSetting = null;

			// first try our own settings collection
			if ( null != _cachedFieldSettings )
			{
				fieldSetting = _cachedFieldSettings.AllowGroupBy;

				if ( null != fieldSetting )
					return (bool)fieldSetting;
			}

			// then try the global related settings object
			if ( _presenter != null && _presenter.HasFieldSettings )
			{
				fieldSetting = _presenter.FieldSettings.AllowGroupBy;
				if ( fieldSetting != null )
					return (bool)fieldSetting;
			}

			// if we have a defaultValue, return that
			if (defaultValue != null)
				return (bool)defaultValue;

			if (field != null)
			{
				if (
						// if we don't have settings, then...
						(field.HasSettings == false)
						// OR if we don't have a sortcomparer
						|| (null == field.Settings.SortComparer)
					)
				{
					// then if our field's data type is not something that supports a compare method, we can't allow groupby
					if (!typeof (System.IComparable).IsAssignableFrom(field.DataTypeUnderlying))
						return false;
				}
			}

			return true;
		}

		internal bool GetDefaultAllowResize( FieldItem field )
		{
			bool? fieldSetting = null;

			// first try our own settings collection
			if ( null != _cachedFieldSettings )
			{
				fieldSetting = _cachedFieldSettings.AllowResize;

				if ( null != fieldSetting )
					return (bool)fieldSetting;
			}

			// then try the global related settings object
			if ( _presenter != null && _presenter.HasFieldSettings )
			{
				fieldSetting = _presenter.FieldSettings.AllowResize;
				if ( fieldSetting != null )
					return (bool)fieldSetting;
			}

			// since we couldn't figure out
			// it must allow resizing by default
			return true;
		}

		/// <summary>
		/// Requires field to be non-null. A numeric-only summary UI on a non-numeric field rules
		/// out summaries before any setting is consulted; when nothing is set the answer is false.
		/// </summary>
		internal bool GetDefaultAllowSummaries( Field field )
		{
			// in order for a field to be able to support summaries it must be editable as numeric
			// as well as have an appropriate value for the SummaryUIType
			SummaryUIType ui = field.SummaryUITypeResolved;

			if ( ( SummaryUIType.MultiSelectForNumericsOnly == ui ||
				SummaryUIType.SingleSelectForNumericsOnly == ui ) &&
				field.IsEditAsTypeNumeric == false )
				return false;

			// the order of precedence should be the field's settings, followed
			// by the DataPresenter's FieldSetting's followed by the default value
			bool? fieldSetting = null;

			// first try our own settings collection
			if ( null != _cachedFieldSettings )
			{
				fieldSetting = _cachedFieldSettings.AllowSummaries;

				if ( null != fieldSetting )
					return (bool)fieldSetting;
			}

			// then try the global related settings object
			FieldSettings fs = _presenter != null ? _presenter.FieldSettingsIfAllocated : null;
			if ( null != fs )
			{
				fieldSetting = fs.AllowSummaries;
				if ( null != fieldSetting )
					return (bool)fieldSetting;
			}


			return false;
		}
        		
		/// <summary>
		/// Resolution order: layout settings, presenter settings, the current view, then
		/// EnterEditModeIfAllowed.
		/// </summary>
		internal CellClickAction GetDefaultCellClickAction(Field field)
		{
			CellClickAction action = CellClickAction.Default;

			// first try our own settings collection
			if ( null != _cachedFieldSettings )
			{
				action = _cachedFieldSettings.CellClickAction;
				if ( action != CellClickAction.Default )
					return action;
			}

			// then try the global settings object
			if ( _presenter != null )
			{
				if ( _presenter.HasFieldSettings )
				{
					action = _presenter.FieldSettings.CellClickAction;
					if ( action != CellClickAction.Default )
						return action;
				}

				// then try the view
				if ( _presenter.CurrentViewInternal.DefaultCellClickAction != CellClickAction.Default )
					return _presenter.CurrentViewInternal.DefaultCellClickAction;
			}

			return CellClickAction.EnterEditModeIfAllowed;
		}

		/// <summary>
		/// Hidden labels force ValueOnly after explicit settings but before the view default.
		/// Without a presenter, the generator's default is used, with a separate value for the
		/// primary field.
		/// </summary>
		internal CellContentAlignment GetDefaultCellContentAlignment( Field field )
		{
			CellContentAlignment align = CellContentAlignment.Default;

			// first try our own settings collection
			if ( null != _cachedFieldSettings )
			{
				align = _cachedFieldSettings.CellContentAlignment;

				if ( align != CellContentAlignment.Default )
					return align;
			}

			// then try the global related settings object
			if ( _presenter != null )
			{
				if ( _presenter.HasFieldSettings )
				{
					align = _presenter.FieldSettings.CellContentAlignment;

					if ( align != CellContentAlignment.Default )
						return align;
				}

				// if the labels are hidden then return the 'ValueOnly' value
				if ( this.LabelLocationResolved == LabelLocation.Hidden )
					return CellContentAlignment.ValueOnly;

				// then try the view
				if ( _presenter.CurrentViewInternal.DefaultCellContentAlignment != CellContentAlignment.Default )
					return _presenter.CurrentViewInternal.DefaultCellContentAlignment;
			}

			// if we get here then try to determine what this should be
			// based on what our generator uses
			if ( _styleGenerator != null )
			{
				bool isPrimary = field != null && field.IsPrimary;

				// If this field is the primary field the retrieve the content alignment the  generator assigned
				if ( isPrimary )
					return _styleGenerator.PrimaryFieldDefaultCellContentAlignment;

				return _styleGenerator.DefaultCellContentAlignment;
			}

			// this is our absolute default.
			return CellContentAlignment.LabelAboveValueStretch;
		}

		/// <summary>
		/// Falls back to showing the expansion indicator only when sibling records exist.
		/// </summary>
		internal ExpandableFieldRecordExpansionMode GetDefaultExpandableFieldRecordExpansionMode( Field field )
		{
			var expansionMode = ExpandableFieldRecordExpansionMode.Default;

			// first try our own settings collection
			if ( null != _cachedFieldSettings )
			{
				expansionMode = _cachedFieldSettings.ExpandableFieldRecordExpansionMode;

				if ( expansionMode != ExpandableFieldRecordExpansionMode.Default )
					return expansionMode;
			}

			// then try the global related settings object
			if ( _presenter != null )
			{
				if ( _presenter.HasFieldSettings )
				{
					expansionMode = _presenter.FieldSettings.ExpandableFieldRecordExpansionMode;

					if ( expansionMode != ExpandableFieldRecordExpansionMode.Default )
						return expansionMode;
				}
			}

			return ExpandableFieldRecordExpansionMode.ShowExpansionIndicatorIfSiblingsExist;
		}

		internal ExpandableFieldRecordHeaderDisplayMode GetDefaultExpandableFieldRecordHeaderDisplayMode( Field field )
		{
			var displayMode = ExpandableFieldRecordHeaderDisplayMode.Default;

			// first try our own settings collection
			if ( null != _cachedFieldSettings )
			{
				displayMode = _cachedFieldSettings.ExpandableFieldRecordHeaderDisplayMode;

				if ( displayMode != ExpandableFieldRecordHeaderDisplayMode.Default )
					return displayMode;
			}

			// then try the global related settings object
			if ( _presenter != null )
			{
				if ( _presenter.HasFieldSettings )
				{
					displayMode = _presenter.FieldSettings.ExpandableFieldRecordHeaderDisplayMode;

					if ( displayMode != ExpandableFieldRecordHeaderDisplayMode.Default )
						return displayMode;
				}
			}

			// With fewer than two expandable fields (for example 0 or 1), the header is hidden by
			// default, since there is nothing to tell apart.
			if ( this.Fields.ExpandableFieldsCount < 2 )
				return ExpandableFieldRecordHeaderDisplayMode.NeverDisplayHeader;

			return ExpandableFieldRecordHeaderDisplayMode.AlwaysDisplayHeader;
		}

		/// <summary>
		/// A field with no SortComparer and a non-IComparable type returns Nothing even when the
		/// view defines a click action; an explicit setting still wins over that check.
		/// </summary>
		internal LabelClickAction GetDefaultLabelClickAction( Field field )
		{
			LabelClickAction action = LabelClickAction.Default;

			// first try our own settings collection
			if ( null != _cachedFieldSettings )
			{
				action = _cachedFieldSettings.LabelClickAction;

				if ( action != LabelClickAction.Default )
					return action;
			}

			// then try the global related settings object
			if ( _presenter != null && _presenter.HasFieldSettings )
			{
				action = _presenter.FieldSettings.LabelClickAction;
				if ( action != LabelClickAction.Default )
					return action;
			}

			// if we get here and the field is not sortable we should return LabelClickAction.Nothing
			if ( field != null )
			{
				if (
					// if we don't have settings, then...
					(field.HasSettings == false)
						// OR if we don't have a sortcomparer
						|| (null == field.Settings.SortComparer)
					)
					// then if our field's data type is not something that supports a compare method, we can't sort
					if ( !typeof(System.IComparable).IsAssignableFrom( field.DataTypeUnderlying ) )
						return LabelClickAction.Nothing;
			}

			// then try the view
			if ( _presenter != null && _presenter.CurrentViewInternal.DefaultLabelClickAction != LabelClickAction.Default )
				return _presenter.CurrentViewInternal.DefaultLabelClickAction;

			return LabelClickAction.SortByMultipleFields;
		}

		/// <summary>
		/// Resolution order: layout settings, then presenter settings, then Left.
		/// </summary>
		internal TextAlignment GetDefaultLabelTextAlignment( FieldItem field )
		{
			TextAlignment? align = null;

			// first try our own settings collection
			if ( null != _cachedFieldSettings )
			{
				align = _cachedFieldSettings.LabelTextAlignment;

				if ( null != align )
					return (TextAlignment)align;
			}

			// then try the global related settings object
			if ( _presenter != null && _presenter.HasFieldSettings )
			{
				align = _presenter.FieldSettings.LabelTextAlignment;

				if ( null != align )
					return (TextAlignment)align;
			}

			return TextAlignment.Left;
		}

		/// <summary>
		/// Resolution order: layout settings, then presenter settings, then None.
		/// </summary>
		internal TextTrimming GetDefaultLabelTextTrimming( FieldItem field )
		{
			TextTrimming? trimming = null;

			// first try our own settings collection
			if ( null != _cachedFieldSettings )
			{
				trimming = _cachedFieldSettings.LabelTextTrimming;

				if ( null != trimming )
					return (TextTrimming)trimming;
			}

			// then try the global related settings object
			if ( _presenter != null && _presenter.HasFieldSettings )
			{
				trimming = _presenter.FieldSettings.LabelTextTrimming;

				if ( null != trimming )
					return (TextTrimming)trimming;
			}

			return TextTrimming.None;
		}

		#endregion //Internal Methods

		#endregion //Implementation
	}
}
