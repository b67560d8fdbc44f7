/*
 * Holds the internal plumbing of Field: how a field is attached to its FieldLayout, how its
 * settings and styles are resolved, and how its editors and cell presenters are prepared and
 * reused. Values are looked up in layers: the field first, then its own FieldSettings, then the
 * layout's FieldSettings, then the presenter's FieldSettings. Setting changes at any of those
 * levels are handled by ProcessFieldSettingsPropertyChanged, which clears per-field caches, bumps
 * layout or presenter versions, and raises the matching "…Resolved" notifications.
 * CellValuePresenters are kept in a per-field stack: ReleaseCellValuePresenter pushes them,
 * GetCellValuePresenter pops them, and OnCurrentViewChanged drops them all. Initialize must run
 * before owner-dependent members are used, because it stores _owner and pushes the primary and
 * scroll-tip flags to the layout.
 */
namespace Infragistics.Windows.DataPresenter
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using Infragistics.Windows.DataPresenter.Events;
    using Infragistics.Windows.Controls;
    using Infragistics.Windows.Editors;
    using System.Text;
    using System.Windows.Automation;

    /// <summary>
    /// <see cref="FieldItem"/> class representing a regular field.
    /// </summary>
    /// <remarks>
    /// <p class="body">Field objects provide most of the interesting properties for configuring the appearance and behavior
    /// of the <see cref="XamDataGrid"/> that uses them. They are typically added to a <see cref="FieldLayout"/> in the
    /// <see cref="XamDataGrid.FieldLayouts"/> collection of the data grid.</p>
    /// <p class="body">There are number of general settings that can be configured on the fields within a
    /// <see cref="FieldLayout"/>. The <see cref="FieldLayout"/> also has a <see cref="FieldLayout.FieldSettings"/> property that
    /// allows general settings to be made that apply by default to all fields in that <see cref="FieldLayout"/>.</p>
    /// <p class="body">Similarly, the <see cref="XamDataGrid.FieldSettings"/> property of the <see cref="XamDataGrid"/> allows general
    /// settings to be applied by default to all fields in all FieldLayouts within the data grid.</p>
    /// </remarks>
    public partial class Field : FieldItem, Selection.ISelectableItem
    {
        #region Overrides

        #region GetMappedFields

        /// <summary>
        /// Yields the field itself unless excluded, then, only in a tree-view layout, the matching
        /// field in the default layout, then every other field mapped to that default field.
        /// Example: field A is mapped to default field D, and D's mapped list is {A, B}; the
        /// sequence is A, D, B, and A is not repeated. Outside tree view, or with no owner, only
        /// the field itself (or nothing) comes back.
        /// </summary>
        internal override IEnumerable<FieldItem> GetMappedFields(bool excludeThisField = false)
        {
            if (!excludeThisField)
                yield return this;

            // There are no mapped fields outside of tree view
            //
            var owner = _owner;
            if (owner == null || owner.IsTreeView == false)
                yield break;

            // A mapped field finds its counterpart through MappedTreeField; an unmapped field is
            // its own default-layout field, so the check below yields nothing extra for it.
            var fieldInDefaultLayout = this.IsFieldMapped ? this.MappedTreeField as Field : this;

            if (this != fieldInDefaultLayout)
                yield return fieldInDefaultLayout;

            if (fieldInDefaultLayout._fieldsMappedToThisField != null)
            {
                foreach (Field f in fieldInDefaultLayout._fieldsMappedToThisField)
                {
                    // Skips null entries and the calling field, so a field already yielded at the
                    // top is never returned twice.
                    if (f != null && f != this)
                        yield return f;
                }
            }
        }

        #endregion //GetMappedFields	
    
        #region GetConverterParameterResolved
        /// <summary>
        /// A null ConverterParameter falls back to the record, so a converter always receives some
        /// context; the result is null only when both are null.
        /// </summary>
        internal object GetConverterParameterResolved(DataRecord record)
        {

            object result = this.ConverterParameter;

            if (result == null)
                result = record;

            return result;
        }
        #endregion //GetConverterParameterResolved

        #region GetWidthOrHeight
		internal override FieldLength GetWidthOrHeight(bool width)
		{
			// A field mapped in tree view takes its size from the field it maps to, so all mapped
			// copies share one width or height.
			if (this.IsFieldMapped)
				return this._mappedTreeField.GetWidthOrHeight(width);

			return base.GetWidthOrHeight(width);
		}
		#endregion //GetWidthOrHeight

        #region GetCellValuePresenter

        /// <summary>
        /// Reuses a pooled presenter when its kind matches the field: a TreeCellValuePresenter for
        /// the tree-view expander field, a plain CellValuePresenter otherwise. VerifyLayoutVersion
        /// runs first so the kind is decided against the current layout state.
        /// </summary>
        internal CellValuePresenter GetCellValuePresenter()
        {
            this.VerifyLayoutVersion();

            bool isTreeViewExpanderField = this.IsTreeViewExpander;

            if (_cachedCellValuePresenters != null && _cachedCellValuePresenters.Count > 0)
            {
                CellValuePresenter cvp = _cachedCellValuePresenters.Pop();

                if (isTreeViewExpanderField)
                {
                    if (cvp is TreeCellValuePresenter)
                        return cvp;
                }
                else
                {
                    if (!(cvp is TreeCellValuePresenter))
                        return cvp;
                }

                // On a kind mismatch, the popped presenter and every other pooled presenter are
                // discarded. A new one of the right kind is then created below.
                _cachedCellValuePresenters.Clear();
            }

            if (isTreeViewExpanderField)
                return new TreeCellValuePresenter();

            return new CellValuePresenter();
        }

        #endregion //GetCellValuePresenter

        #region GetFieldSettingsStyleResolved

        /// <summary>
        /// Returns the first non-null style in this order: the optional field-level getter, the
        /// field's own FieldSettings, the layout's FieldSettings (only when allocated), and the
        /// presenter's FieldSettings (only when allocated). It returns null if none supplies one.
        /// </summary>
        internal Style GetFieldSettingsStyleResolved(Func<FieldSettings, Style> fieldSettingsGetter, Func<Field, Style> fieldGetter = null)
        {
            Style result = fieldGetter?.Invoke(this);

            if (result == null)
            {
                if (_settings != null)
                    result = fieldSettingsGetter(_settings);

                if (result == null)
                {
                    var layout = this.Owner;

                    if (layout != null)
                    {
                        if (layout.HasFieldSettings)
                            result = fieldSettingsGetter(layout.FieldSettings);

                        if (result == null)
                        {
                            var presenter = layout.DataPresenter;
                            if (presenter != null && presenter.HasFieldSettings)
                                result = fieldSettingsGetter(presenter.FieldSettings);
                        }
                    }
                }
            }

            return result;
        }

        #endregion //GetFieldSettingsStyleResolved

        #region GetIsEditingAllowed
        /// <summary>
        /// A null record never allows editing; otherwise the record decides for this field.
        /// </summary>
        internal bool GetIsEditingAllowed(DataRecord record)
        {
            if (record == null)
                return false;

            return record.GetIsEditingAllowed(this);
        }
        #endregion //GetIsEditingAllowed

        #region GetResolvedValue
        /// <summary>
        /// A value in the field's own FieldSettings wins when it differs from defaultValue. A value
        /// explicitly set equal to defaultValue is treated as unset, and the lookup continues in
        /// the base (layout/presenter) resolution.
        /// </summary>
        internal override T GetResolvedValue<T>(DependencyProperty property, T defaultValue, T defaultResolvedValue)
        {
            if (this._settings != null)
            {
                T localValue = (T)this._settings.GetValue(property);

                if (!object.Equals(defaultValue, localValue))
                    return localValue;
            }

            return base.GetResolvedValue<T>(property, defaultValue, defaultResolvedValue);
        }

        #endregion //GetResolvedValue

        #region Initialize

        /// <summary>
        /// Binds the field to its layout. Moving a field to a different layout throws, while
        /// re-initializing with the same layout only runs base.Initialize. A first-time call with a
        /// null owner also ends at the early return.
        /// </summary>
        internal override void Initialize(FieldLayout owner)
        {
            if (_owner != null && _owner != owner)
                throw new InvalidOperationException(DataPresenterBase.GetString("LE_InvalidOperationException_9"));

            base.Initialize(owner);

            // base.Initialize runs before this check, so the base class is refreshed on every
            // call, even when the owner is unchanged.
            if (_owner == owner)
                return;

            _owner = owner;

            // clear all cache members
            _cachedCellContentAlignmentResolved = null;
            // Every resolved-value cache depends on the owner chain, so all of them are reset; -1
            // is the "not yet resolved" marker for the data-error-info cache.
            _cachedCellTextConverterInfo = null;
            _cachedDataValueChangedHistoryLimitResolved = null;
            _cachedDataValueChangedNotificationsActiveResolved = null;
            _cachedDataValueChangedScopeResolved = null;
            _cachedEditAsTypeResolved = null;
            _cachedEditAsTypeResolvedUnderlying = null;
            _cachedSupportDataErrorInfoResolved = -1;

            // A tree-view placeholder only takes its name from the field it maps to and skips the
            // DataContext, binding, primary and label setup below.
            if (this.IsPlaceholderForTreeView)
            {
                this.Name = this.MappedTreeField.Name;
                return;
            }

            GridUtilities.SetCurrentValueIfSourceDefault(this, DataContextProperty, _owner?.DataContext);

            if (_owner != null)
            {
                // The pending added/removed lists describe changes made before this owner was set,
                // so they are dropped rather than reported later.
                if (_cellBindings != null)
                    _cellBindings.ClearAddedAndRemovedLists();     
            
                // if there is a fieldbinding wrapper localvalue was reset so reset it 
                if (_settings != null && _settings.HasFieldBinding)
                    _settings.SetCurrentValue(DataContextProperty, this.DataContext);

                // IsPrimary or IsScrollTipField may have been set before the field had an owner;
                // those flags are pushed to the layout here.
                if (_isPrimary)
                    _owner.PrimaryField = this;

                if (_isScrollTip)
                    _owner.ScrollTipField = this;

                if (_owner.IsInitialized)
                {
					// if the field is being parsed and the owner is initialized then we need to
					// update the default label
					//
                    if (this.DefaultLabel == null || this.DefaultLabel == Field.DefaultValueMarker.Instance)
					{
						// The default label is filled from the name only when it is still null or
						// the default marker, and only when the name is non-empty.
						string name = this.Name;
						
						if ( name != null && name.Length > 0 )
							this.InitializeDefaultLabel(name);
					}
                }

                // Filter caches depend on the owner's settings, and bindings on "Owner" (for
                // example converters) need a change notification to re-evaluate.
                this.DirtyRecordFilterRelatedCache(true);
                // Do we have any bindings that rely on the Owner (e.g. converters or the FieldLayoutKey)?
                //
                this.OnPropertyChanged("Owner");
            }
        }

        #endregion //Initialize

        #region InitializeEditorProperties
        /// <summary>
        /// Called when an editor is activated to pull properties of field to editor if neccessary.
        /// </summary>
        protected internal virtual void InitializeEditorProperties(ValueEditor editor, bool isInFilterCell)
        {
            // For a field that has ever been a tree field, mask 24 is passed to
            // ClearEditorProperty when none of its bits are set in _editorPropsSetBits.
            if (this._wasEverTreeField && (this._editorPropsSetBits & 24L) == 0)
                this.ClearEditorProperty(editor, 24);

            // _editorPropsSetBits holds one bit per editor property that was set on the field;
            // with none set there is nothing to push to the editor.
            if (this._editorPropsSetBits == 0)
                return;

            long propertiesLeft = this._editorPropsSetBits;

            const long filterCellAssignedValueFlagForEditorProp = 0x40000000L;
            // In a filter cell, properties are pushed only when the filter operand UI uses the
            // field's own editor. The assigned-value bit is removed so that value is not copied
            // into the filter editor.
            if (isInFilterCell)
            {
                if (this.FilterOperandUITypeResolved != FilterOperandUIType.UseFieldEditor)
                    return;

                if (this.GetIsEditorPropSet(filterCellAssignedValueFlagForEditorProp))
                    propertiesLeft &= ~filterCellAssignedValueFlagForEditorProp;
            }

            // Walks the bits from the lowest up and stops as soon as none are left. Example: bits
            // 0b101 call SetEditorProperty for index 0, skip 1, call it for index 2, then end.
            for (int editorPropIndex = 0; propertiesLeft != 0; editorPropIndex++)
            {
                long editorPropFlag = 0x00000001L << editorPropIndex;

                if ((propertiesLeft & editorPropFlag) == 0)
                    continue;

                //Clear from working bits so we know we've done this. No more reason to look here'
                propertiesLeft &= ~editorPropFlag;

                SetEditorProperty(editor, editorPropIndex);
            }
        }

        #endregion //InitializeEditorProperties

        #region InitializeFilterCellEditor

        /// <summary>
        /// The style is applied for every operand UI type. Only the Combo and Disabled types change
        /// the editor further; all other types leave it as is.
        /// </summary>
        internal void InitializeFilterCellEditor(ValueEditor editor)
        {
            // set the style in any case overriding the existing style if any
            this.SetFilterCellEditorStyle(editor);

            switch (this.FilterOperandUITypeResolved)
            {
                case FilterOperandUIType.Combo:
                    // The IsEditable change is made only when the editor really is a
                    // XamComboEditor; other editor types are left untouched.
                    if (editor is XamComboEditor comboEditor)
                        comboEditor.IsEditable = true;
                    break;
                case FilterOperandUIType.Disabled:
                    editor.IsEnabled = false;
                    break;
            }
        }
        #endregion //InitializeFilterCellEditor	
    
        #region InitializeFrom

        /// <summary>
        /// Copies a source field's configuration onto this field. The base copy runs first, and a
        /// source that is not a Field stops after it.
        /// </summary>
        internal protected override void InitializeFrom(FieldItem source)
        {
            base.InitializeFrom(source);

            Field sourceField = source as Field;

            if (sourceField == null)
                return;

            // The source's DataContext is copied only when it was not set locally on the source; a
            // locally set value is left out.
            if (DependencyPropertyHelper.GetValueSource(source, DataContextProperty).BaseValueSource != BaseValueSource.Local)
                this.DataContext = sourceField.DataContext;

            // For each editor-property bit set on the source, the field-side property is copied
            // when the info has one, otherwise the editor property. Each bit is cleared once
            // handled so the loop stops when none remain.
            long localSetEditorBits = sourceField._editorPropsSetBits;

            for (int index = 0; localSetEditorBits != 0; index++)
            {
                long bitFlag = 0x00000001L << index;

                if (!sourceField.GetIsEditorPropSet(bitFlag))
                    continue;

                //Clear from working bits so we know we've done this. No more reason to look here'
                localSetEditorBits &= ~bitFlag;

                Field.EditorPropertyInfo info = _EditorPropInfos[index];

                var dp = info._fieldProperty != null ? info._fieldProperty : info._editorProperty;

                if (dp != null)
                    this.SetValue(dp, sourceField.GetValue(dp));
            }

            this.AllowEdit = sourceField.AllowEdit;
            this.AllowGroupBy = sourceField.AllowGroupBy;
            this.AllowRecordFiltering = sourceField.AllowRecordFiltering;
            this.AlternateBinding = sourceField.AlternateBinding;
            this.AlternateBindingRetentionMode = sourceField.AlternateBindingRetentionMode;
            this.BindingType = sourceField.BindingType;

            if (sourceField.HasCellBindings)
                this.CellBindings.InitializeFrom(sourceField.CellBindings);

            this.CellValuePresenterStyle = sourceField.CellValuePresenterStyle;

            this.Converter = sourceField.Converter;
            this.ConverterCulture = sourceField.ConverterCulture;
            this.ConverterParameter = sourceField.ConverterParameter;
            this.DataType = sourceField.DataType;
            this.EditAsType = sourceField.EditAsType;
            this.EditorStyle = sourceField.EditorStyle;
            this.EditorType = sourceField.EditorType;
            this.GroupByMode = sourceField.GroupByMode;
            this.IsEnabled = sourceField.IsEnabled;
            this.IsEnabledInAddRecord = sourceField.IsEnabledInAddRecord;
            this.IsExpandable = sourceField.IsExpandable;
            this.IsPrimary = sourceField.IsPrimary;
            this.IsScrollTipField = sourceField.IsScrollTipField;
            this.IsTabStop = sourceField.IsTabStop;
            this.IsTabStopInAddRecord = sourceField.IsTabStopInAddRecord;
            this.SummaryStringFormats = sourceField.SummaryStringFormats;

            this._dataTypeExplicitySet = sourceField._dataTypeExplicitySet;

            // The edit-as-type caches are cleared because EditAsType and DataType were just
            // replaced. Default is the marker that makes the notification behavior be resolved
            // again.
            this._cachedEditAsTypeResolved = null;
            this._cachedEditAsTypeResolvedUnderlying = null;

            this._cachedNonSpecificNotificationBehavior = NonSpecificNotificationBehavior.Default;

            this._cellOverallPosition = sourceField._cellOverallPosition;
        }

        #endregion //InitializeFrom

        #region InitializeIsBoundToRootProperty
        /// <summary>
        /// Recomputes _isBoundToRootProperty and resets _altBindingValueHolder on every call. The
        /// flag is set only for an UnboundField whose path has a single segment.
        /// </summary>
        internal void InitializeIsBoundToRootProperty()
        {
            _isBoundToRootProperty = false;
            _altBindingValueHolder = null;

            UnboundField unbound = this as UnboundField;
            if (unbound != null)
            {
                // determine if the binding path is an indexer of the object
                PropertyPath binding = unbound.BindingPath;

                // With no BindingPath, the path is taken from the Binding when that is a Binding
                // instance; any other binding type leaves the flag false.
                if (null == binding)
                {
                    Binding bindingObject = unbound.Binding as Binding;

                    if (null != bindingObject)
                        binding = bindingObject.Path;
                }

                if (null != binding)
                {
                    string path = binding.Path;

                    if (null != path && path.Length > 0)
                    {
                        // The path is split on '.', '[', '\0' and '/'. "Name" yields one item
                        // (root), "Address.City" yields two, and "Items[0]" yields "Items" and
                        // "0]", so only the first counts as root.
                        string[] pathItems = path.Split(new char[] { '.', '[', '\0', '/' });
                        _isBoundToRootProperty = (1 == pathItems.Length);
                    }
                }
            }
        }

        #endregion //InitializeIsBoundToRootProperty	

        #region InitializePropertyDescriptor

        /// <summary>
        /// Only on first initialization does a non-browsable property collapse the field; a
        /// reinitialize keeps whatever Visibility the field has. The explicit data type flag is
        /// reset in every case.
        /// </summary>
        internal void InitializePropertyDescriptor(PropertyDescriptor propertyDescriptor, bool reinitialize)
        {
            if (null != propertyDescriptor)
            {
                if (!reinitialize && !propertyDescriptor.IsBrowsable)
                    this.Visibility = Visibility.Collapsed;
            }

            this._dataTypeExplicitySet = false;

            this._isPropertyDescriptorInitialized = true;
        }
        #endregion //InitializePropertyDescriptor	

        #region InternalSelect

        /// <summary>
        /// Updates the backing flag and IsSelected only when the value changes, so repeated calls
        /// with the same value do nothing.
        /// </summary>
        internal void InternalSelect(bool value)
        {
            if (_selected == value)
                return;

            _selected = value;

            this.IsSelected = value;
        }

        #endregion //InternalSelect	

        #region OnCellBindingsChanged
        /// <summary>
        /// Raises "CellBindings" only when the field is attached to a layout that has a presenter.
        /// </summary>
        internal void OnCellBindingsChanged()
        {
            try
            {
                if (_owner == null ||
                    _owner.DataPresenter == null)
                    return;

                OnPropertyChanged("CellBindings");
            }
            finally
            {
                // The pending added/removed lists are cleared in the finally block. That happens
                // on every call, even when no notification was raised or the notification threw.
                if ( _cellBindings != null)
                    _cellBindings.ClearAddedAndRemovedLists();
            }
        }
        #endregion //OnCellBindingsChanged	

        #region OnCurrentViewChanged
        internal override void OnCurrentViewChanged(bool formatSettingsChanged)
        {
            // Pooled presenters are dropped when the view changes, so later GetCellValuePresenter
            // calls create new ones.
            _cachedCellValuePresenters?.Clear();

            base.OnCurrentViewChanged(formatSettingsChanged);
        }
        #endregion //OnCurrentViewChanged

        #region PerformLabelClickAction

        /// <summary>
        /// Only the four sorting label-click actions do anything. They build a SortingAction from
        /// the current keyboard modifiers and run it through the presenter's History. Any other
        /// action, or a missing presenter, returns false.
        /// </summary>
        internal bool PerformLabelClickAction(bool isInGroupByArea)
        {
            switch (this.LabelClickActionResolved)
            {
                case LabelClickAction.SortByOneFieldOnly:
                case LabelClickAction.SortByMultipleFields:
                case LabelClickAction.SortByOneFieldOnlyTriState:
                case LabelClickAction.SortByMultipleFieldsTriState:
                    {
                        DataPresenterBase dp = this.DataPresenter;

                        if (dp == null)
                            return false;

                        SortingAction action = new SortingAction(this, isInGroupByArea, System.Windows.Input.Keyboard.Modifiers);

                        return dp.History.PerformAction(action, null);
                    }
            }

            return false;
        }

        #endregion //PerformLabelClickAction	

        #endregion // Overrides

        #region Helper Methods

        #region PostDelayedInvalidation
        /// <summary>
        /// Does nothing when the field has no owning layout.
        /// </summary>
        private void PostDelayedInvalidation()
        {
            if (_owner != null)
                _owner.PostDelayedInvalidation(true);
        }
        #endregion //PostDelayedInvalidation	
    
        #region ProcessIsExpandableChanged
		/// <summary>
		/// Bumps the presenter's scroll-count version, because expandability affects the scroll
		/// count. It then queues a layout invalidation and raises IsExpandableResolved; without a
		/// presenter only the last two steps run.
		/// </summary>
		private void ProcessIsExpandableChanged()
		{
			// need to invalidate the scrollcount
			DataPresenterBase dp = this.DataPresenter;

			if (null != dp)
				dp.BumpScrollCountRecalcVersion();

			this.PostDelayedInvalidation();

			this.RaisePropertyChangedEvent("IsExpandableResolved");
		}
        #endregion //ProcessIsExpandableChanged	
    
        #region ProcessFieldSettingsPropertyChanged
        /// <summary>
        /// Reacts to one FieldSettings property change from settingsOwner (presenter, layout or
        /// field). fieldItem may be null, and work gated by the first-pass flags runs only when
        /// those flags are true. A switch on the property name decides three things: whether to
        /// invalidate presenter styles, whether to raise "&lt;name&gt;Resolved" on fieldItem, and
        /// which extra resolved names to raise. Example: "LabelWidth" clears explicit label widths,
        /// resizes, then raises "LabelWidthResolved".
        /// </summary>
        internal static void ProcessFieldSettingsPropertyChanged(PropertyChangedEventArgs e, FieldSettings settings, object settingsOwner, 
			bool firstPassForPresenterFlag, bool firstPassForFieldLayoutFlag,
			FieldItem fieldItem, FieldLayout fieldLayout, DataPresenterBase presenter)
		{
			bool raiseResolvedPropertyChanged = false;
			Field columnItemField = fieldItem as Field;

            List<string> additionalResolvedProperties = new List<string>();

			// Style invalidation starts enabled for presenter- or layout-level settings and
			// disabled for field-level ones. Cases may switch it off or on; cases that never touch
			// it keep the starting value.
			bool raiseSyntheticChangesOnPresenter = settingsOwner is DataPresenterBase || settingsOwner is FieldLayout;

			switch (e.PropertyName)
			{
				#region AllowGroupBy
				case "AllowGroupBy":
                {
                    // The group-by area style version is bumped only on the presenter's first
                    // pass. Synthetic invalidation is then turned off for this property.
                    if (null != presenter && firstPassForPresenterFlag)
                        presenter.BumpGroupByAreaStyleVersion();

                    raiseResolvedPropertyChanged = true;
					raiseSyntheticChangesOnPresenter = false;
					break;
				}
				#endregion //AllowGroupBy

                // Update the _hasCellValuePresenterStyleSelector flag whenever the 
                // overridden property value changes
                #region CellValuePresenterStyleSelector
                case "CellValuePresenterStyleSelector":
                    {
                        // The selector flag is recomputed from the resolved value, so a selector
                        // set at any level counts. The resolved style is re-announced only when
                        // the field itself owns the changed settings.
                        if (columnItemField == null)
                        break;
                        
                        StyleSelector selector = fieldItem.GetResolvedValue<StyleSelector>(
                            FieldSettings.CellValuePresenterStyleSelectorProperty,
                            null, null);

                        columnItemField._hasCellValuePresenterStyleSelector = selector != null;

                        if (fieldItem != settingsOwner)
                            break;

                        fieldItem.RaisePropertyChangedEventHelper("CellValuePresenterStyleResolved");
                        break;
                    }
                #endregion //CellValuePresenterStyleSelector		
    	            
				#region EditorStyleSelector
				case "EditorStyleSelector":
                {
                    if (columnItemField == null)
                        break;
                    
                    // Same pattern as the cell value presenter selector: refresh
                    // _hasEditorStyleSelector from the resolved selector, and notify
                    // EditorStyleResolved only for field-owned settings.
                    StyleSelector selector = fieldItem.GetResolvedValue<StyleSelector>(
                        FieldSettings.EditorStyleSelectorProperty,
                        null, null);

                    columnItemField._hasEditorStyleSelector = selector != null;

                    if (fieldItem != settingsOwner)
                        break;

                    fieldItem.RaisePropertyChangedEventHelper("EditorStyleResolved");
                    break;
                }
				#endregion //EditorStyleSelector

				#region LabelPresenterStyleSelector
				case "LabelPresenterStyleSelector":
                {
					// Only a Field whose own settings changed gets LabelPresenterStyleResolved; no
					// caches are involved.
					if (columnItemField == null || fieldItem != settingsOwner)
                        break;

                    fieldItem.RaisePropertyChangedEventHelper("LabelPresenterStyleResolved");
                    break;
                }
				#endregion //LabelPresenterStyleSelector

				#region Styles
				// These cases leave raiseSyntheticChangesOnPresenter at its starting value, so
				// presenter- or layout-level changes still invalidate generated styles.
				case "LabelPresenterStyle":
				case "GroupByRecordPresenterStyle":
				case "CellValuePresenterStyle":
				case "ExpandedCellStyle":
				case "MergedCellPresenterStyle":
				{
					raiseResolvedPropertyChanged = true;
					break;
				}
				#endregion //Styles

				#region IsExpandable, LayoutDisplayMode, CellContentAlignment
				case "IsExpandable":
				case "LayoutDisplayMode":
				case "CellContentAlignment":
				{
					// A layout-affecting change forces style invalidation on the presenter's first
					// pass. The field's cached alignment is cleared for CellContentAlignment, and
					// its layout-item version is bumped for all three properties.
					if (null != presenter && firstPassForPresenterFlag)
						raiseSyntheticChangesOnPresenter = true;

					Field columnItem = fieldItem as Field;
					if ( null != columnItem)
					{
						if (e.PropertyName == "CellContentAlignment")
                            columnItem._cachedCellContentAlignmentResolved = null;

						columnItem.BumpLayoutItemVersion();
					}

					raiseResolvedPropertyChanged = true;
					break;
				}
				#endregion //IsExpandable, LayoutDisplayMode, CellContentAlignment

				#region CellMaxWidth
				// In the size cases, the first ProcessSizeChange argument is true for cells and
				// false for labels, and the second is true for widths. Restrict receives NaN for
				// the bound that did not change, so an explicit user resize is clamped to the new
				// maximum only.
				case "CellMaxWidth":
				{
					if (fieldItem != null)
					{
						double newMax = fieldItem.CellMaxWidthResolved_Internal;
						fieldItem.ProcessSizeChange(true, true, SizeChangeType.Max, newMax);

						if (fieldItem.ExplicitResizeInfoMember != null)
							fieldItem.ExplicitResizeInfoMember.Restrict(false, true, double.NaN, newMax);
					}

					raiseResolvedPropertyChanged = true;
					break;
				}
				#endregion //CellMaxWidth

				#region CellMinWidth
				// Same flow for the minimum: apply the new resolved minimum, then clamp any
				// explicit resize with the maximum left as NaN.
				case "CellMinWidth":
				{
					if (columnItemField != null)
					{
						double min = columnItemField.CellMinWidthResolved;
						fieldItem.ProcessSizeChange(true, true, SizeChangeType.Min, min);

						if (fieldItem.ExplicitResizeInfoMember != null)
							fieldItem.ExplicitResizeInfoMember.Restrict(false, true, min, double.NaN);
					}
					raiseResolvedPropertyChanged = true;
					break;
				}
				#endregion //CellMinWidth

				#region CellWidth
				// A new cell width replaces any explicit resize on that dimension, so the explicit
				// value is cleared before the resolved width is applied.
				case "CellWidth":
				{
					if (columnItemField != null)
					{
						if (fieldItem.ExplicitResizeInfoMember != null)
							fieldItem.ExplicitResizeInfoMember.ClearExplicit(false, true);

						fieldItem.ProcessSizeChange(true, true, SizeChangeType.Size, columnItemField.CellWidthResolvedInternal);
					}
					raiseResolvedPropertyChanged = true;
					break;
				}
				#endregion //CellWidth

				#region LabelMaxWidth
				// Label counterpart of CellMaxWidth: apply the resolved label maximum and clamp an
				// explicit label resize to it.
				case "LabelMaxWidth":
				{
					if (fieldItem != null)
					{
						double newMax = fieldItem.LabelMaxWidthResolved;
						fieldItem.ProcessSizeChange(false, true, SizeChangeType.Max, newMax);

						if (fieldItem.ExplicitResizeInfoMember != null)
							fieldItem.ExplicitResizeInfoMember.Restrict(true, true, double.NaN, newMax);
					}
					raiseResolvedPropertyChanged = true;
					break;
				}
				#endregion //LabelMaxWidth

				#region LabelMinWidth
				// Label counterpart of CellMinWidth, with NaN leaving the maximum of an explicit
				// resize unchanged.
				case "LabelMinWidth":
				{
					if (fieldItem != null)
					{
						double min = fieldItem.LabelMinWidthResolved;
						fieldItem.ProcessSizeChange(false, true, SizeChangeType.Min, min);

						if (fieldItem.ExplicitResizeInfoMember != null)
							fieldItem.ExplicitResizeInfoMember.Restrict(true, true, min, double.NaN);
					}
					raiseResolvedPropertyChanged = true;
					break;
				}
				#endregion //LabelMinWidth

				#region LabelWidth
				// Label counterpart of CellWidth: drop any explicit label width, then apply the
				// resolved label width.
				case "LabelWidth":
				{
					if (fieldItem != null)
					{
						if (fieldItem.ExplicitResizeInfoMember != null)
							fieldItem.ExplicitResizeInfoMember.ClearExplicit(true, true);

						fieldItem.ProcessSizeChange(false, true, SizeChangeType.Size, fieldItem.LabelWidthResolvedInternal);
					}
					raiseResolvedPropertyChanged = true;
					break;
				}
				#endregion //LabelWidth
				
								#region CellHeight
				// Height counterpart of CellWidth; the second argument false selects the height
				// dimension.
				case "CellHeight":
				{
					if (columnItemField != null)
					{
						if (fieldItem.ExplicitResizeInfoMember != null)
							fieldItem.ExplicitResizeInfoMember.ClearExplicit(false, false);

						fieldItem.ProcessSizeChange(true, false, SizeChangeType.Size, columnItemField.CellHeightResolvedInternal);
					}
					raiseResolvedPropertyChanged = true;
					break;
				}
				#endregion //CellHeight

				#region CellMaxHeight
				// Height counterpart of CellMaxWidth: apply the resolved cell maximum height and
				// clamp an explicit height resize to it.
				case "CellMaxHeight":
				{
					if (columnItemField != null)
					{
						double newMax = columnItemField.CellMaxHeightResolved;
						fieldItem.ProcessSizeChange(true, false, SizeChangeType.Max, columnItemField.CellMaxHeightResolved);				

						if (fieldItem.ExplicitResizeInfoMember != null)
							fieldItem.ExplicitResizeInfoMember.Restrict(false, false, double.NaN, newMax);
					}
					raiseResolvedPropertyChanged = true;
					break;
				}
				#endregion //CellMaxHeight

				#region CellMinHeight
				// Height counterpart of CellMinWidth for cells.
				case "CellMinHeight":
				{
					if (columnItemField != null)
					{
						double min = columnItemField.CellMinHeightResolved;
						fieldItem.ProcessSizeChange(true, false, SizeChangeType.Min, min);

						if (fieldItem.ExplicitResizeInfoMember != null)
							fieldItem.ExplicitResizeInfoMember.Restrict(false, false, min, double.NaN);
					}
					raiseResolvedPropertyChanged = true;
					break;
				}
				#endregion //CellMinHeight

				#region LabelHeight
				// Label height counterpart of LabelWidth: the explicit label height is cleared,
				// then the resolved height is applied.
				case "LabelHeight":
				{
					if (fieldItem != null)
					{
						if (fieldItem.ExplicitResizeInfoMember != null)
							fieldItem.ExplicitResizeInfoMember.ClearExplicit(true, false);

						fieldItem.ProcessSizeChange(false, false, SizeChangeType.Size, fieldItem.LabelHeightResolvedInternal);
					}
					raiseResolvedPropertyChanged = true;
					break;
				}
				#endregion //LabelHeight

				#region LabelMaxHeight
				// Label height counterpart of LabelMaxWidth.
				case "LabelMaxHeight":
				{
					if (fieldItem != null)
					{
						double newMax = fieldItem.LabelMaxHeightResolved;
						fieldItem.ProcessSizeChange(false, false, SizeChangeType.Max, newMax);

						if (fieldItem.ExplicitResizeInfoMember != null)
							fieldItem.ExplicitResizeInfoMember.Restrict(true, false, double.NaN, newMax);
					}
					raiseResolvedPropertyChanged = true;
					break;
				}
				#endregion //LabelMaxHeight

				#region LabelMinHeight
				// Label height counterpart of LabelMinWidth.
				case "LabelMinHeight":
				{
					if (fieldItem != null)
					{
						double min = fieldItem.LabelMinHeightResolved;
						fieldItem.ProcessSizeChange(false, false, SizeChangeType.Min, min);

						if (fieldItem.ExplicitResizeInfoMember != null)
							fieldItem.ExplicitResizeInfoMember.Restrict(true, false, min, double.NaN);
					}
					raiseResolvedPropertyChanged = true;
					break;
				}
				#endregion //LabelMinHeight

				#region InvalidValueBehavior
				case "InvalidValueBehavior":
				{
					raiseResolvedPropertyChanged = true;
					break;
				}
				#endregion //InvalidValueBehavior

				#region LabelClickAction
				case "LabelClickAction":
				{
					raiseResolvedPropertyChanged = true;
					break;
				}
				#endregion //LabelClickAction

                #region AllowHiding, AllowSummaries
                // Hiding and summary permissions change what the field chooser lists, so its field
                // list is dirtied once, on the presenter's first pass.
                case "AllowHiding":
                case "AllowSummaries":
                {
					raiseResolvedPropertyChanged = true;
					raiseSyntheticChangesOnPresenter = false;

					if (firstPassForPresenterFlag && null != presenter)
						presenter.DirtyFieldChooserFields();

					break;
				}
				#endregion //AllowHiding AllowSummaries

				#region MergedCells
				// Merged-cell settings invalidate the layout's merged-cell field cache. The
				// field's version is bumped only when it is attached to a layout that has a
				// presenter.
				case "MergedCellEvaluator":
				case "MergedCellMode":
				case "MergedCellEvaluationCriteria":
					{
						raiseSyntheticChangesOnPresenter = false;

						if (fieldLayout != null)
							fieldLayout.Fields.DirtyMergedCellFieldCache();

						if (columnItemField != null && columnItemField.Owner != null && columnItemField.Owner.DataPresenter != null)
						{
							columnItemField.BumpVersion();
						}

						break;
					}
				#endregion //MergedCells

				#region MergedCellPresenterStyleSelector
				case "MergedCellPresenterStyleSelector":
					{
						// Same rule as the other selectors: only field-owned settings re-announce
						// MergedCellPresenterStyleResolved.
						if (columnItemField == null || fieldItem != settingsOwner)
							break;

						fieldItem.RaisePropertyChangedEventHelper("MergedCellPresenterStyleResolved");
						break;
					}
				#endregion //MergedCellPresenterStyleSelector

				#region SummaryUIType

				// Besides SummaryUIType, "AllowSummariesResolved" is also raised on the field,
				// through the additional list.
				case "SummaryUIType":
				{
					raiseResolvedPropertyChanged = true;
					raiseSyntheticChangesOnPresenter = false;
                    additionalResolvedProperties.Add("AllowSummariesResolved");
					break;
				}
				#endregion //SummaryUIType

				#region SummaryDisplayArea

				case "SummaryDisplayArea":
				{
					// The summaries version is bumped only on the layout's first pass, and only
					// when summary definitions were already allocated.
					if (null != fieldLayout && firstPassForFieldLayoutFlag && null != fieldLayout.SummaryDefinitionsIfAllocated)
						fieldLayout.SummaryDefinitionsIfAllocated.BumpSummariesVersion();

					raiseSyntheticChangesOnPresenter = false;
					break;
				}
				#endregion //SummaryDisplayArea

				#region AllowFixing

				// The fixed state is dirtied when a field is involved or on the layout's first
				// pass. The layout version is bumped on that first pass or when a Field owns the
				// settings. With no field, nothing more happens.
				case "AllowFixing":
				{
					raiseSyntheticChangesOnPresenter = false;

					if (fieldLayout != null && (fieldItem != null || firstPassForFieldLayoutFlag))
					{
						fieldLayout.DirtyFixedState();

						if (firstPassForFieldLayoutFlag || settingsOwner is Field)
							fieldLayout.InternalVersion++;
					}

					if (fieldItem == null)
						break;

					fieldItem.VerifyFixedState();

					raiseResolvedPropertyChanged = true;
					break;
				}
				#endregion //AllowFixing

				#region AutoSizeScope, AutoSizeOptions
				case "AutoSizeScope":
				case "AutoSizeOptions":
					{
						// Auto-size settings are handled once per layout, on its first pass. This
						// relies on fieldLayout being non-null whenever
						// firstPassForFieldLayoutFlag is true.
						raiseSyntheticChangesOnPresenter = false;

						if (!firstPassForFieldLayoutFlag)
							break;

						fieldLayout.AutoSizeInfo.OnAutoSizeSettingsChanged();
						break;
					}
				#endregion //AutoSizeScope, AutoSizeOptions


                #region Width, Height
                case "Width":
                case "Height":
                {
                    raiseSyntheticChangesOnPresenter = false;

                    if ( null != fieldItem )
                    {
						// Clears the field's cached size on the changed axis and any explicit
						// resize for both its label and cell on that axis. The layout is notified
						// only on its first pass.
						bool isWidth = e.PropertyName == "Width";

						if ( isWidth )
							fieldItem.ClearCachedWidth();
						else
							fieldItem.ClearCachedHeight();

						if (fieldItem.ExplicitResizeInfoMember != null)
						{
							fieldItem.ExplicitResizeInfoMember.ClearExplicit(true, isWidth);
							fieldItem.ExplicitResizeInfoMember.ClearExplicit(false, isWidth);
						}
                    }

                    if (!firstPassForFieldLayoutFlag)
                        break;

                    fieldLayout.OnFieldWidthHeightChanged();
                    break;
                }
                #endregion //Width, Height

				#region ExpandGroupByRecordsByDefault

				case "ExpandGroupByRecordsByDefault":
				{
					// Clearing the cache makes the next read re-resolve
					// ExpandGroupByRecordsByDefault.
					if ( columnItemField != null )
						columnItemField._cachedExpandGroupByRecordsByDefault = null;

					raiseSyntheticChangesOnPresenter = false;
					break;
				}
				#endregion //ExpandGroupByRecordsByDefault

                #region FilterOperatorDropDownItems
                case "FilterOperatorDropDownItems":
                case "EditAsType":
                case "FilterOperatorDefaultValue":
                {
                    // Of the three properties, only EditAsType invalidates presenter styles. All
                    // three clear the edit-as-type caches and the filter caches, and bump the
                    // layout version on its first pass.
                    raiseSyntheticChangesOnPresenter = e.PropertyName == "EditAsType";
                    raiseResolvedPropertyChanged = true;

                    if (columnItemField != null)
                    {
                        columnItemField._cachedEditAsTypeResolved = null;
                        columnItemField._cachedEditAsTypeResolvedUnderlying = null;
                        columnItemField.DirtyRecordFilterRelatedCache(true);
                    }

                    if (null != fieldLayout && firstPassForFieldLayoutFlag)
                        fieldLayout.InternalVersion++;
                    break;
                }
                #endregion //FilterOperatorDropDownItems

                #region AllowCrossFieldRecordFiltering
                case "AllowCrossFieldRecordFiltering":
                {
                    raiseSyntheticChangesOnPresenter = false;
                    raiseResolvedPropertyChanged = true;
                    break;
                }
                #endregion //AllowCrossFieldRecordFiltering

                #region Filtering
                case "FilterOperandUIType":
                case "FilterClearButtonVisibility":
                case "FilterEvaluationTrigger":
                case "AllowRecordFiltering":
				case "FilterStringComparisonType":
                {
                    raiseSyntheticChangesOnPresenter = false;
                    raiseResolvedPropertyChanged = true;

                    // Filter UI settings bump the special-records version and the layout version
                    // once, on the layout's first pass.
                    if (fieldLayout != null && firstPassForFieldLayoutFlag)
                    {
                        fieldLayout.BumpSpecialRecordsVersion();
                        fieldLayout.InternalVersion++;
                    }

                    // AllowRecordFiltering also raises FilterOperandUITypeResolved.
                    // FilterStringComparisonType instead bumps the layout's record filter version,
                    // on every pass that has a layout.
                    if (e.PropertyName == "AllowRecordFiltering")
                        additionalResolvedProperties.Add("FilterOperandUITypeResolved");
					else
						if ( null != fieldLayout && e.PropertyName == "FilterStringComparisonType" )
						fieldLayout.BumpRecordFilterVersion();

                    // Only a FilterOperandUIType change dirties the field's filter caches here.
                    if (null != columnItemField && "FilterOperandUIType" == e.PropertyName )
						columnItemField.DirtyRecordFilterRelatedCache(true);

                    break;
                } 
                #endregion //Filtering
				// Only the resolved notification is raised; no cache or version is touched.
				case "FilterLabelIconDropDownType":
				{
					raiseSyntheticChangesOnPresenter = false; 
					raiseResolvedPropertyChanged = true;
				} break;

                #region Comparer
                case "FilterComparer":
                case "FilterEvaluator":
                    {
                        raiseSyntheticChangesOnPresenter = false;
                        raiseResolvedPropertyChanged = true;

                        // A new comparer or evaluator changes filter results, so the record filter
                        // version is bumped on the layout's first pass.
                        if (null != fieldLayout && firstPassForFieldLayoutFlag)
                            fieldLayout.BumpRecordFilterVersion();

                        break;
                    }
                #endregion //Comparer

                #region FilterCellValuePresenterStyle

                case "FilterCellValuePresenterStyle":
                case "FilterCellEditorStyle":
                    {
                        raiseResolvedPropertyChanged = true;
                        break;
                    }
                #endregion //FilterCellValuePresenterStyle

                #region EditorType, EditorStyle

                case "EditorType":
                case "EditorStyle":
                {
                    // On the layout's first pass the change is handled by style invalidation
                    // alone, with no resolved notification. Otherwise, only field-owned settings
                    // raise the resolved notification.
                    if (null != fieldLayout && firstPassForFieldLayoutFlag)
                    {
                        raiseSyntheticChangesOnPresenter = true;
                        break;
                    }

                    if (fieldItem == null || fieldItem != settingsOwner)
                        break;

                    raiseResolvedPropertyChanged = true;

                    break;
                }
                #endregion //EditorType, EditorStyle

                #region SupportDataErrorInfo

                case "SupportDataErrorInfo":
                {
                    raiseResolvedPropertyChanged = true;
                    // Style invalidation is requested on the presenter's first pass. The field's
                    // tri-state cache is reset to -1 so it resolves again.
                    if (firstPassForPresenterFlag && null != presenter)
                        raiseSyntheticChangesOnPresenter = true;

                    if (columnItemField != null)
                        columnItemField._cachedSupportDataErrorInfoResolved = -1;

					break;
				}
				#endregion //SupportDataErrorInfo

				#region GroupByMode/GroupByEvaluator

				case "GroupByMode":
				case "GroupByEvaluator":
				case "SortComparisonType":
				{
					// The cached evaluator is cleared for all three properties. GroupByMode and
					// SortComparisonType also raise GroupByEvaluatorResolved, which
					// GroupByEvaluator already covers through its own "Resolved" name.
					if (columnItemField != null)
						columnItemField._cachedGroupByEvaluator = null;

					raiseResolvedPropertyChanged = true;

					if ( "GroupByEvaluator" != e.PropertyName )
						additionalResolvedProperties.Add("GroupByEvaluatorResolved");
					break;
				}
				#endregion //GroupByMode/GroupByEvaluator

                #region DataValueChanged
                case "DataValueChangedHistoryLimit":
                case "DataValueChangedScope":
                case "DataValueChangedNotificationsActive":
                {
					raiseSyntheticChangesOnPresenter = false;

                    // Change counts are refreshed on every pass that has a layout, and the field's
                    // three resolved caches are cleared so the next read resolves again.
                    if (null != fieldLayout)
                        fieldLayout.Fields.RefreshDataValueChangedCounts();

                    if (columnItemField != null)
                    {
                        columnItemField._cachedDataValueChangedHistoryLimitResolved = null;
                        columnItemField._cachedDataValueChangedNotificationsActiveResolved = null;
                        columnItemField._cachedDataValueChangedScopeResolved = null;
                    }
					break;
				}
                #endregion //DataValueChanged

                #region ExpandableFieldRecord's
                case "ExpandableFieldRecordExpansionMode":
                case "ExpandableFieldRecordHeaderDisplayMode":
                {
                    // Without a presenter the change is ignored entirely, including the resolved
                    // notification.
                    if (presenter == null)
                        break;

					presenter.BumpScrollCountRecalcVersion();
                    raiseResolvedPropertyChanged = true;
                    break;
                }
                #endregion //ExpandableFieldRecord's

                #region AllowCollapseEmptyCells

                case "AllowCollapseEmptyCells":
                    {
                        raiseSyntheticChangesOnPresenter = false;
                        raiseResolvedPropertyChanged = true;

                        // The layout manager version is bumped once, on the layout's first pass.
                        if (!firstPassForFieldLayoutFlag)
                            break;

                        fieldLayout.BumpLayoutManagerVersion();
                        break;
                    }
                #endregion //AllowCollapseEmptyCells

                #region NonSpecificNotificationBehavior
                case "NonSpecificNotificationBehavior":
                    {
                        raiseSyntheticChangesOnPresenter = false;
                        raiseResolvedPropertyChanged = true;

                        // Default is the reset marker, so the next use resolves the behavior
                        // again.
                        if (null != columnItemField)
                            columnItemField._cachedNonSpecificNotificationBehavior = NonSpecificNotificationBehavior.Default;

                        break;
                    }
                #endregion //NonSpecificNotificationBehavior

                #region ExcelStyleFilterSearchOperator
                case "ExcelStyleFilterSearchOperator":
                {
                    raiseSyntheticChangesOnPresenter = false;
                    raiseResolvedPropertyChanged = true;
                    break;
                }
                #endregion //ExcelStyleFilterSearchOperator

                #region FilterConditionOptimizationThreshold
                case "FilterConditionOptimizationThreshold":
                {
                    raiseSyntheticChangesOnPresenter = false;
                    raiseResolvedPropertyChanged = true;
                    break;
                }
                #endregion //FilterConditionOptimizationThreshold

            }

            // Style invalidation runs at most once, on the presenter's first pass. With no layout,
            // the presenter's generated styles are invalidated asynchronously; otherwise the
            // layout queues a delayed invalidation.
            if (raiseSyntheticChangesOnPresenter && presenter != null &&
				firstPassForPresenterFlag )
            {
                presenter.BumpGroupByAreaStyleVersion();
                
                if (fieldLayout == null)
                    presenter.InvalidateGeneratedStylesAsync(true);
                else
                    fieldLayout.PostDelayedInvalidation(true);
			}

			if ( raiseResolvedPropertyChanged && fieldItem != null)
			{
				// The resolved name is formed by appending "Resolved", for example "CellMinWidth"
				// becomes "CellMinWidthResolved".
				fieldItem.RaisePropertyChangedEventHelper(e.PropertyName + "Resolved");
			}

            if ( null != fieldItem )
            {
                var additionalResolvedPropertiesCount = additionalResolvedProperties.Count;
                for (int i = 0; i < additionalResolvedPropertiesCount; i++)
                {
                    string property = additionalResolvedProperties[i];

                    fieldItem.RaisePropertyChangedEventHelper(property);
                }
            }
		}
        #endregion //ProcessFieldSettingsPropertyChanged

        #region ReleaseCellValuePresenter

        /// <summary>
        /// Pairs with GetCellValuePresenter as a last-in, first-out pool. The stack is created on
        /// first use, and a null presenter is not pooled.
        /// </summary>
        internal void ReleaseCellValuePresenter(CellValuePresenter presenter)
        {
            if (_cachedCellValuePresenters == null)
                _cachedCellValuePresenters = new Stack<CellValuePresenter>();

            if (presenter != null)
                _cachedCellValuePresenters.Push(presenter);
        }

        #endregion //ReleaseCellValuePresenter

        #region SetFilterCellEditorStyle

        /// <summary>
        /// A resolved filter editor style always replaces the editor's style. Without one, only a
        /// locally set style is cleared; ReadLocalValue returns UnsetValue when none was set, and
        /// then nothing changes.
        /// </summary>
        internal void SetFilterCellEditorStyle(ValueEditor editor)
        {
            if (editor == null)
                return;

            Style style = this.FilterCellEditorStyleResolved;
            if (style != null)
            {
                editor.SetValue(FrameworkElement.StyleProperty, style);
            }
            else
            {
                object localValue = editor.ReadLocalValue(FrameworkElement.StyleProperty);
                if (localValue != DependencyProperty.UnsetValue)
                {
                    editor.ClearValue(FrameworkElement.StyleProperty);
                }
            }
        }
        #endregion //SetFilterCellEditorStyle	

		#region SetOverallCellPosition
		/// <summary>
		/// Stores the position as given, with null allowed; InitializeFrom copies this value
		/// between fields.
		/// </summary>
		internal void SetOverallCellPosition(FieldPosition? value)
		{
			_cellOverallPosition = value;
		}
		#endregion //SetOverallCellPosition

        #region SetIsGroupBy
        /// <summary>
        /// IsGroupBy is raised only on an actual change. VisibilityResolved is raised on every call
        /// while grouped-cell visibility resolves to something other than Visible, even when the
        /// group-by state did not change.
        /// </summary>
        internal void SetIsGroupBy(bool isGroupBy)
        {
            if (_isGroupBy != isGroupBy)
            {
                _isGroupBy = isGroupBy;
                this.RaisePropertyChangedEvent("IsGroupBy");
            }

            if (this.CellVisibilityWhenGroupedResolved != Visibility.Visible)
                this.RaisePropertyChangedEvent("VisibilityResolved");
        }
        #endregion //SetIsGroupBy

        #region SetIsPrimaryInternal
        /// <summary>
        /// Sets only the flag, with no notification and no update of the owner's PrimaryField.
        /// Initialize pushes the flag to the owner when the field is attached.
        /// </summary>
        internal void SetIsPrimaryInternal(bool isPrimary)
        {
            _isPrimary = isPrimary;
        }
        #endregion //SetIsPrimaryInternal

        #region SetLastFilterOperator
        /// <summary>
        /// Nullable comparison, so a change between null and a value also notifies; an equal value
        /// raises nothing.
        /// </summary>
        internal void SetLastFilterOperator(ComparisonOperator? filterOperator)
        {
            if (filterOperator != _lastFilterOperator)
            {
                _lastFilterOperator = filterOperator;
                this.RaisePropertyChangedEvent("LastFilterOperator");
            }
        } 
        #endregion //SetLastFilterOperator	
    
        #endregion //Helper Methods
    }
}
