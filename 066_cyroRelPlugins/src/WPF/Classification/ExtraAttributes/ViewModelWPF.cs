/*
 * Builds and drives the WPF form for the extra-attributes classification view model, keeping its
 * edit state and validation errors on the Base model. SetBase must run first, because Scope and
 * the error store are both read through Base. The three Get*Control entry points record the
 * current format and item on Scope, then call CreateViewControl. That method loads the config,
 * runs auto-fetching data providers, picks an editor per attribute and binds a case-insensitive
 * value dictionary as the form's DataContext. It also snapshots that dictionary and hooks change
 * events, so each edit flows through FormDictPropertyChanged into HasChanged, IsDirty and
 * ValidateAttribute. ExtractCurrentData later copies the edited values back into the config
 * attributes.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Helpers;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes;

[ExportClassificationWpf(typeof(ViewModel))]
public class ViewModelWPF : ClassificationWpfBase, IViewModelWPF
{
    /// <summary>
    /// A single logger shared by all instances, tagged with this type as its Serilog source
    /// context.
    /// </summary>
    private static readonly ILogger _log = Log.ForContext<ViewModelWPF>();

    private ConfigWindow cfgWindow;

    /// <summary>
    /// Null until SetBase runs; Scope, the data providers and the validation error store are all
    /// reached through it, so no other member may run before SetBase.
    /// </summary>
    internal ViewModel Base { get; private set; }

    void IViewModelWPF.SetBase(ViewModel value)
    {
        Base = value;
        // Gives the scope a way to find the hosting window; the delegate returns null while no
        // view control has been built.
        Scope.GetWindow = GetWindow;
    }


    internal IExtraAttributesScope Scope => Base.Scope;

    /// <summary>
    /// The rendered form used by GetRenderedControl; set when the view is built and set again when
    /// the form's Loaded event fires.
    /// </summary>
    private ItemForm ItemForm { get; set; }

    /// <summary>
    /// Reset by every CreateViewControl call and set by the first real edit after it, so "IsDirty"
    /// is raised on Base at most once per built view.
    /// </summary>
    private bool IsDirty { get; set; }
    /// <summary>
    /// Snapshot of the form values taken before rendering; HasChanged compares current values
    /// against it.
    /// </summary>
    private ObservableDictionary<string, object> SavedForm { get; set; }

    private Window GetWindow()
    {
        if (ViewControl == null)
        {
            return null;
        }

        return Window.GetWindow(ViewControl);
    }

    public override object GetConfigWindow(
        ElementFormat elementFormat,
        ElementFormatPluginInfo pluginInfo)
    {
        try
        {
            // A missing plugin config is replaced with a default one and written back into
            // pluginInfo, so the window always edits an existing object.
            if (pluginInfo.PluginConfig == null)
            {
                pluginInfo.PluginConfig =
                    new Config().ConvertToPluginConfig();
            }

            try
            {
                // A failure here is only logged, so the window still opens even when the current
                // config cannot be built.
                Scope.CurrentConfig = new Config(pluginInfo.PluginConfig).ApplyModuleCache(Scope.ModuleCache);
            }
            catch (Exception exception)
            {
                _log.Error(exception, "Failed set the current config");
            }

            cfgWindow = new ConfigWindow(elementFormat, pluginInfo.PluginConfig, Scope);

            return cfgWindow;
        }
        catch (Exception exception)
        {
            // Any other failure is shown to the user, and the method then returns null instead of
            // a window.
            WpfStuff.Error(exception.Message + Environment.NewLine + exception.InnerException?.Message, exception);
        }

        return null;
    }

    private ViewControl ViewControl { get; set; }

    public override object GetEditAttributesControl(
        ElementFormat elementFormat,
        HierarchyItem hierarchyItem)
    {
        // Scope is updated before the document check, so it reflects the current item even when no
        // control is returned for a document.
        Scope.CurrentElementFormat = elementFormat;
        Scope.CurrentHierarchyItem = hierarchyItem;

        if (hierarchyItem is HierarchyDocument)
        {
            return null;
        }

        else
        {
            // Edit mode; the three Get*Control methods differ only in the mode flags they pass.
            return CreateViewControl(elementFormat, hierarchyItem, ModelModes.ShowClassification | ModelModes.Edit | ModelModes.ForElement);
        }
    }

    public override object GetCreateNewControl(
        HierarchyElement parentHierarchyElement,
        ElementFormat elementFormat,
        HierarchyItem hierarchyItem)
    {
        Scope.CurrentElementFormat = elementFormat;
        Scope.CurrentHierarchyItem = hierarchyItem;

        if (hierarchyItem is HierarchyDocument)
        {
            return null;
        }
        else
        {
            return CreateViewControl(elementFormat, hierarchyItem, ModelModes.ShowClassification | ModelModes.Create | ModelModes.ForElement);
        }
    }

    public override object GetViewControl(
        ElementFormat elementFormat,
        HierarchyItem hierarchyItem)
    {
        Scope.CurrentElementFormat = elementFormat;
        Scope.CurrentHierarchyItem = hierarchyItem;

        if (hierarchyItem is HierarchyDocument)
        {
            return null;
        }

        else
        {
            return CreateViewControl(elementFormat, hierarchyItem, ModelModes.ShowPanel | ModelModes.ForElement);
        }
    }

    public void ExtractCurrentData()
    {
        // Does nothing when no view has been built. The DataContext is read on the dispatcher
        // thread because it belongs to the WPF control.
        if (ViewControl?.Dispatcher != null)
        {
            // The copy is case-insensitive, so attribute "Title" still matches a form key stored
            // as "title".
            Dictionary<string, object> formData =
                new(ViewControl.Dispatcher.Invoke(() =>
                        ViewControl.ctlForm.DataContext as ObservableDictionary<string, object>),
                    StringComparer.InvariantCultureIgnoreCase);

            if (Scope.CurrentConfig?.Attributes != null)
            {
                foreach (var attribute in Scope.CurrentConfig.Attributes)
                {
                    // Only attributes that have a form entry are overwritten; the rest keep their
                    // current values.
                    if (formData.ContainsKey(attribute.Name))
                    {
                        attribute.Value = formData[attribute.Name];

                        _log.Debug("ExtractCurrentData} Attributes[{Name}] = {Value}",
                            attribute.Name, attribute.Value);
                    }
                }
            }
        }
    }

    public object CreateViewControl(
        ElementFormat elementFormat,
        HierarchyItem hierarchyItem,
        ModelModes mode)
    {
        try
        {
            // The mode is stored before anything can fail, so Scope reports the requested mode
            // even when the build is aborted.
            Scope.Mode = mode;

            IsDirty = false;

            // Cleared because GetCreateControlFactory only registers an editor when its name is
            // absent; without this, editors from an earlier build would stay in place.
            Scope.EditorInstances.Clear();

            ElementFormatPluginInfo pluginInfo = null;

            if (mode.HasFlag(ModelModes.ForDocument))
            {
                pluginInfo = elementFormat.GetPluginInfo<DocViewModel>();
            }

            // Checked after ForDocument, so when both flags are set the element plugin info wins.
            if (mode.HasFlag(ModelModes.ForElement))
            {
                pluginInfo = elementFormat.GetPluginInfo<ViewModel>();
            }

            if (pluginInfo == null)
            {
                string message =
                    $"Cannot load plugin info for {mode} and element format #{elementFormat?.Id}";
                _log.Error(message);
                throw new Exception(message);
            }

            Scope.CurrentConfig = new Config(pluginInfo.PluginConfig).ApplyModuleCache(Scope.ModuleCache);

            // Without a layout nothing is built or wired, and the caller gets null.
            if (Scope.CurrentConfig?.Layout == null)
            {
                return null;
            }

            Scope.CurrentConfig.Layout = Form.PrepareLayout(Scope.CurrentConfig.Layout);

            // Sorted by SourceName so providers run in a stable order on every build.
            ExtraAttributeDataProviderSource[] dataProviderSources = Scope.CurrentConfig.DataProviderSources
                .OrderBy(p => p.SourceName).ToArray();

            for (int i = 0; i < dataProviderSources.Length; i++)
            {
                ExtraAttributeDataProviderSource dataProviderParams = dataProviderSources[i];

                IExtraAttributeDataProvider dataProvider = Base.GetOrCreateDataProvider(dataProviderParams);

                // A missing provider is logged and skipped; the form is still built without it.
                if (dataProvider == null)
                {
                    _log.Error("DataProvider {DataProvider} could not be found!",
                        dataProviderParams.DataProviderName);
                }
                else if (dataProvider.AutoGet && dataProvider is not IExtraAttributeDataRowsProvider)
                {
                    // Providers run synchronously, before the form dictionary is built, so any
                    // values they write into the attributes are already in place when those
                    // attributes are copied into the form.
                    AsyncHelpers.RunSync(() => dataProvider.GetDataAsync(dataProviderParams, hierarchyItem,
                        Scope.CurrentConfig.Attributes));
                }
            }

            // Must run before CreateExpandoCollection: each editor's ApplyDefaultValue fills
            // attr.Value here, and the dictionary then copies those defaulted values.
            MakeSimpleColumns cols = GetColumnCollection(Scope.CurrentConfig.Attributes);

            Scope.FormDict = CreateExpandoCollection(Scope.CurrentConfig.Attributes);

            // Outside WPF no control is created, and execution falls through to return null.
            if (WpfStuff.IsWpf())
            {
                // The view binds to this object, while the form inside it binds to Scope.FormDict
                // further down.
                ViewControl = new ViewControl
                {
                    DataContext = this
                };

                Curion.WPF.Controls.mGlobal.Defaults["Form.Validator.Required"] =
                    Localization.ExtraAttributes_FieldEmpty;
                Curion.WPF.Controls.mGlobal.Defaults["Form.Validator.MaxLength"] =
                    Localization.ExtraAttributes_FieldMaxLength;
                // set defaults
                #region Defaults

                using (new ContextDefaults())
                {
                    Curion.WPF.Controls.mGlobal.Defaults["Form.MaxWidth"] = 500;

                    // A LabelWidth of 0 leaves the header width default unchanged.
                    if (Scope.CurrentConfig.LabelWidth != 0)
                    {
                        Curion.WPF.Controls.mGlobal.Defaults["Form.Column.SimpleHeader.Width"] =
                            Scope.CurrentConfig.LabelWidth;
                    }

                    Curion.WPF.Controls.mGlobal.Defaults["Form.ShowTooltips"] = true;
                    Curion.WPF.Controls.mGlobal.Defaults["Form.Column.SimpleHeader.Alignment"] =
                        HorizontalAlignment.Right;
                    Curion.WPF.Controls.mGlobal.Defaults["Form.Column.SimpleHeader.Padding"] =
                        new Thickness(0, 3, 10, 0);
                    Curion.WPF.Controls.mGlobal.Defaults["Form.Column.GroupBox.StyleName"] = "groupBoxStyle";
                    Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Expander.StyleName"] = "GroupBoxExpander";


                    // add form notifications
                    foreach (string key in Scope.FormDict.Keys)
                    {
                        // A change inside a collection value does not replace the dictionary
                        // entry, so each collection's CollectionChanged is forwarded under its own
                        // key.
                        if (Scope.FormDict[key] is INotifyCollectionChanged collection)
                        {
                            collection.CollectionChanged += (_, _) => { FormDictPropertyChanged(key); };
                        }
                    }

                    ((INotifyPropertyChanged)Scope.FormDict).PropertyChanged +=
                        (_, e) => { FormDictPropertyChanged(e.PropertyName); };


                    // wire attributes when form has rendered
                    ItemForm = ViewControl.ctlForm;
                    // Controls exist only once the form has rendered, so the first validation of
                    // every editable attribute that has a data source runs here, followed by the
                    // hook for later binding errors.
                    ViewControl.ctlForm.Loaded += (s, _) =>
                    {
                        ItemForm = ViewControl.ctlForm;

                        foreach (ExtraAttributeDefinition attr in Scope.CurrentConfig.Attributes
                                     .Where(a => !a.IsReadonly &&
                                                 !a.DataSourceName.Equals(ExtraAttributeProvider.None.ToString(),
                                                     StringComparison.InvariantCultureIgnoreCase)))
                        {
                            ValidateAttribute(attr);
                        }

                        ViewControl.AddHandler(Validation.ErrorEvent, new RoutedEventHandler(OnErrorEvent));
                    };

                    using (new SuspendFormGeneration(ViewControl.ctlForm))
                    {
                        ViewControl.ctlForm.HeaderMaker = new MakeSimpleHeader();
                        ViewControl.ctlForm.ColumnMaker = cols;
                        ViewControl.ctlForm.DataContext = Scope.FormDict;

                        // save unedited form
                        SavedForm = new ObservableDictionary<string, object>(
                            Scope.FormDict,
                            StringComparer.OrdinalIgnoreCase);

                        if (!string.IsNullOrEmpty(Scope.CurrentConfig.FormTitle))
                        {
                            ViewControl.ctlForm.Title = new TextBlock
                            {
                                Text = Scope.CurrentConfig.FormTitle,
                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                Style = ViewControl.TryFindResource("Heading1") as Style,
                                TextAlignment = TextAlignment.Left,
                            };
                        }

                        // The form maker is built from the layout that PrepareLayout returned
                        // above.
                        ViewControl.ctlForm.FormMaker = WpfForm.FormMaker(Scope.CurrentConfig.Layout);
                    }
                }

                #endregion Defaults

                return ViewControl;
            }
        }
        catch (Exception exception)
        {
            WpfStuff.Error(exception.Message + Environment.NewLine + exception.InnerException?.Message, exception);
        }

        return null;
    }

    private void FormDictPropertyChanged(string propertyName)
    {
        // Ignored while the scope suspends notifications, for example during programmatic updates.
        if (Scope.SuspendPropertyChanged)
        {
            return;
        }

        // These names come from the dictionary itself rather than from an attribute, so they are
        // dropped.
        if (propertyChangesToIgnore.Contains(propertyName))
        {
            return;
        }

        _log.Debug("PropertyChanged({PropertyName})", propertyName);

        // Change detection runs before validation; both results are needed for every accepted key.
        bool propertyChanged = HasChanged(propertyName);

        ValidateAttribute(propertyName);

        // Only the first change after a build flips IsDirty and raises the notification on Base.
        if (!IsDirty & propertyChanged)
        {
            IsDirty = true;

            Base.DoRaisePropertyChanged("IsDirty");
        }
    }

    public MakeSimpleColumns GetColumnCollection(List<ExtraAttributeDefinition> attributes)
    {
        // Only attributes whose editor returns a CreateControl get an entry in
        // ColumnMapperExceptions; the others are left out of that map.
        MakeSimpleColumns mColumns = new MakeSimpleColumns();

        foreach (ExtraAttributeDefinition attr in attributes)
        {
            CreateControl createControl = GetCreateControlFactory(attr);

            if (createControl != null)
            {
                mColumns.ColumnMapperExceptions.Add(attr.Name, createControl);
            }
        }

        return mColumns;
    }

    public ObservableDictionary<string, object> CreateExpandoCollection(List<ExtraAttributeDefinition> attributes)
    {
        // Ordinal, case-insensitive keys, so lookups by attribute name ignore case.
        ObservableDictionary<string, object> res = new(StringComparer.OrdinalIgnoreCase);
        foreach (ExtraAttributeDefinition attr in attributes)
        {
            res.Add(attr.Name, attr.Value);
        }

        return res;
    }


    public CreateControl GetCreateControlFactory(
        ExtraAttributeDefinition attr)
    {
        CreateControl res = null;

        IExtraAttributeEditor extraAttributeEditor = null;

        IPluginCatalogFactory<IExtraAttributeEditor, IExtraAttributeEditorMetadata> pluginCatalogFactory =
            Scope.UiStateInstance.PluginManagerInstance.extraAttributeEditorPlugins;

        // The editor is looked up by the attribute's Format string.
        extraAttributeEditor = pluginCatalogFactory.GetPluginByName(attr.Format);

        if (extraAttributeEditor != null)
        {
            _log.Debug(
                "GetCreateControlFactory Editor for Attribute {Attribute}, format {Format}: Using {EditorControl}",
                attr.Name, attr.Format, extraAttributeEditor.GetType().FullName);
        }
        else
        {
            // An unknown format falls back to the "Text" editor, and a warning is logged.
            extraAttributeEditor = pluginCatalogFactory.GetPluginByName("Text");
            _log.Warning(
                "GetCreateControlFactory Editor for Attribute {Attribute}, format {Format} not found. Using {EditorControl}",
                attr.Name, ExtraAttributeFormat.Text, extraAttributeEditor.GetType().FullName);
        }

        if (extraAttributeEditor != null)
        {
            // Each editor is initialized with the shared scope and may set the attribute's default
            // value before the form dictionary is built.
            extraAttributeEditor.Initialize(Scope);

            extraAttributeEditor.ApplyDefaultValue(attr);

            // First registration wins: a second attribute with the same name keeps the editor
            // registered first.
            if (!Scope.EditorInstances.ContainsKey(attr.Name))
            {
                Scope.EditorInstances[attr.Name] = extraAttributeEditor;
            }

            _log.Debug("GetCreateControlFactory for {Attribute}", attr.Name);

            // The result is null when the editor's factory object is not a CreateControl.
            return extraAttributeEditor.GetFactoryControl(attr) as CreateControl;
        }

        return res;
    }

    private void OnErrorEvent(object sender, RoutedEventArgs e)
    {
        ValidationErrorEventArgs ve = e as ValidationErrorEventArgs;
        BindingExpression be = ve.Error.BindingInError as BindingExpression;

        if (be.ResolvedSourcePropertyName == null)
        {
            return;
        }

        // Indexer paths are reduced to the key, for example "[Title]" becomes "Title".
        string prop = be.ResolvedSourcePropertyName.Replace("[", "").Replace("]", "");

        if (prop == null)
        {
            return;
        }

        // For this input the failing binding targets "IsValidLocal", so the real attribute name is
        // taken from the Binding stored in the control's Tag.
        if (prop == "IsValidLocal") // new MaskedInput
        {
            prop = ((e.OriginalSource as FrameworkElement).Tag as Binding)
                ?.Path?.Path?.Replace("[", "")
                ?.Replace("]", "");
            if (prop == null)
            {
                return;
            }
        }

        _log.Debug("Validation OnError.{Action}: {AttributeName}: {Error}", ve.Action, prop,
            ve.Error.ErrorContent);
        // Re-reads the control's full error state rather than acting on this single event.
        ValidateAttribute(prop);
    }

    private void ValidateAttribute(string attributeName)
    {
        // Unknown names do nothing, so stray property names cannot fail here.
        ExtraAttributeDefinition attr =
            Scope.CurrentConfig.Attributes.GetByName(attributeName);

        if (attr != null)
        {
            ValidateAttribute(attr);
        }
    }

    public DependencyObject GetRenderedControl(ExtraAttributeDefinition attribute)
    {
        if (attribute == null)
        {
            return null;
        }

        if (ItemForm == null)
        {
            _log.Warning("Cannot locate RenderedControl for {Attribute}: ItemForm is not initialized!", attribute);

            return null;
        }

        // Panel titles are plain labels and have no control to return.
        if (attribute.Format == "PanelTitle")
        {
            // labels have no control
            return null;
        }

        try
        {
            // Buttons are addressed by their name directly; every other attribute is resolved to a
            // form path through the FormDict.
            string path = attribute.Format == ExtraAttributeFormat.Button.ToString()
                ? attribute.Name
                : mSupport.GetPath(Scope.FormDict, attribute.Name);

            return ItemForm.GetControl(path);
        }
        catch (Exception exception)
        {
            // Fail silently
            _log.Warning(exception, "Cannot locate RenderedControl for {Attribute}", attribute);
        }

        return null;
    }

    /// <summary>
    /// Property names that the observable dictionary raises for its own bookkeeping.
    /// </summary>
    private static string[] propertyChangesToIgnore { get; } = ["Count", "Item[]", "Keys", "Values"];

    private void ValidateAttribute(ExtraAttributeDefinition attribute)
    {
        _log.Debug("ValidateAttribute({Attribute})", attribute.Name);

        // Attributes without a data source are never validated, so they never hold entries in the
        // error store.
        if (attribute.DataSourceName.Equals(ExtraAttributeProvider.None.ToString(),
                StringComparison.InvariantCultureIgnoreCase))
        {
            return;
        }

        DependencyObject c = null;

        try
        {
            if (attribute.Format != "PanelTitle") // labels have no control
            {
                string path = attribute.Format == ExtraAttributeFormat.Button.ToString()
                    ? attribute.Name
                    : mSupport.GetPath(Scope.FormDict, attribute.Name);

                // Failures finding the control are logged; without a control the error store is
                // left untouched.
                c = ViewControl.ctlForm.GetControl(path);
            }
        }
        catch (Exception exception)
        {
            _log.Error(exception, "ValidateAttribute: Could not get rendered control for {Attribute}", attribute.Name);
        }

        if (c != null)
        {
            bool valuesChanged = false;
            if (Validation.GetHasError(c))
            {
                ReadOnlyObservableCollection<ValidationError> errors = Validation.GetErrors(c);

                // An existing entry is replaced without raising an event, so only the switches
                // from valid to invalid and back raise ErrorsChanged.
                valuesChanged = !_validationErrors.ContainsKey(attribute.Name);

                // Non-string error contents become null entries because of the "as string" cast.
                _validationErrors[attribute.Name] =
                    errors.Select(e => e.ErrorContent as string).ToArray();
            }
            else
            {
                if (_validationErrors.ContainsKey(attribute.Name))
                {
                    valuesChanged = true;

                    _validationErrors.Remove(attribute.Name);
                }
            }

            if (valuesChanged)
            {
                OnErrorsChanged(attribute.Name);
            }
        }
    }

    /// <summary>
    /// Returns true if the attribute value has been chanaged - or is not saved, 
    ///  so that it shuld be saved even if not changed
    /// </summary>
    /// <param name="attributeName"></param>
    /// <returns></returns>
    private bool HasChanged(string attributeName)
    {
        try
        {
            // The current values are read from the form's DataContext, which CreateViewControl set
            // to Scope.FormDict.
            ObservableDictionary<string, object> formData = ViewControl.ctlForm.DataContext as ObservableDictionary<string, object>;

            ExtraAttributeDefinition attr = Scope.CurrentConfig.Attributes.GetByName(attributeName);

            // Button attributes always count as changed.
            if (attr?.Format == ExtraAttributeFormat.Button.ToString())
            {
                return true;
            }

            // A key that is missing from the snapshot counts as changed.
            if (SavedForm.TrueDictionary.TryGetValue(attributeName, out object savedValue))
            {
                object newValue = formData.TrueDictionary[attributeName];

                // A reference comparison: two boxed values of 5 are different objects, so equal
                // value types still enter this branch.
                if (newValue != savedValue)
                {
                    _log.Debug("{AttributeName} newValue {NewValue} != savedValue {SavedValue}", attributeName, newValue, savedValue);

                    //Byte array does not work with !=
                    if ((newValue != null) && (newValue is byte[]) && !((IStructuralEquatable)newValue).Equals(savedValue,
                           StructuralComparisons.StructuralEqualityComparer))
                    {
                        _log.Debug(" -> grid hasChanges");
                        return true;
                    }
                    else
                    {
                        // Otherwise any reference difference on an attribute that has a data
                        // source counts as a change. This check is case-sensitive, while
                        // ValidateAttribute ignores case.
                        bool shouldBeSaved = attr != null && !attr.DataSourceName.Equals(ExtraAttributeProvider.None.ToString());


                        _log.Debug(" -> shouldBeSaved: {ShouldBeSaved}", shouldBeSaved);

                        if (shouldBeSaved)
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }
            else
            {
                _log.Debug("{AttributeName} could not be found!", attributeName);
                return true;

            }
        }
        catch (Exception ex)
        {
            // Errors are logged, and the attribute is then reported as unchanged.
            _log.Error(ex, "ViewModel.hasChanged threw error");
        }
        return false;
    }

    /// <summary>
    /// The error store belongs to Base, so this class and the base view model share one set of
    /// errors.
    /// </summary>
    private Dictionary<string, ICollection<string>> _validationErrors => Base._validationErrors;

    private void OnErrorsChanged(string propertyName)
    {
        // Notification is delegated to Base, which owns the error store.
        Base.OnErrorsChanged(propertyName);
    }
    public IEnumerable GetErrors(string propertyName)
    {
        return Base.GetErrors(propertyName);
    }

    public bool HasErrors => Base.HasErrors;
}
