/*
 * Renders and manages the WPF form for the extra-attributes classification plugin. It builds one
 * editor per configured attribute for an element format and hierarchy item, tracks whether the
 * user changed anything, and collects validation errors. Nearly all state lives in ViewModel:
 * static members are forwarded through the static properties here, and per-instance members go
 * through Base, which SetBase must assign before any instance member is used. CreateViewControl
 * loads the config, runs auto-fetching data providers, builds the column mapper and the observable
 * value dictionary, and wires change and validation handlers. Edits then flow through
 * formDictPropertyChanged into hasChanged, validateAttribute and the dirty flag, and GetErrors and
 * HasErrors read the result back from Base.
 */
using System.Windows;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes;

using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using cyroRel.Plugins.Helpers;
using cyroRel.Plugins.WPF.WpfHelpers;
using log4net;
using Nornenia.Unify.Common;

[ExportClassificationWpf(typeof(ViewModel))]
public class ViewModelWPF : cyroRel.API.Plugins.ClassificationWpfBase, IViewModelWPF
{
    /// <summary>
    /// Per-instance view model behind the error dictionary, dirty flag and data provider cache. It
    /// is null until IViewModelWPF.SetBase runs, and every instance property below dereferences it.
    /// </summary>
    internal ViewModel Base { get; private set; }

    private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.Classification.WPF.ExtraAttributes.ViewModelWPF");

    /// <summary>
    /// Static and shared by all instances, so each CreateViewControl call replaces the view that
    /// GetWindow, ExtractCurrentData and the validation code see.
    /// </summary>
    protected internal static ViewControl viewControl;

    /// <summary>
    /// Built on first access to ValidationRulesController from the provider, UI state and event
    /// aggregator current at that moment, then reused; later changes to those statics do not reach
    /// it.
    /// </summary>
    private static ValidationRulesLoader _validationRulesController;

    /// <summary>
    /// Maps an attribute name to its current validation messages; validateAttribute keeps a name
    /// present only while its control reports errors.
    /// </summary>
    protected System.Collections.Generic.Dictionary<string, System.Collections.Generic.ICollection<string>> _validationErrors
    {
        get
        {
            return Base._validationErrors;
        }
        set
        {
            Base._validationErrors = value;
        }
    }

    void IViewModelWPF.SetBase(ViewModel value)
    {
        Base = value;
    }

    private ConfigWindow cfgWindow;

    /// <summary>
    /// Shared with ViewModel; GetConfigWindow and CreateViewControl both overwrite it, so it
    /// reflects the last config loaded.
    /// </summary>
    public static Config CurrentConfig
    {
        get
        {
            return ViewModel.CurrentConfig;
        }
        set
        {
            ViewModel.CurrentConfig = value;
        }
    }

    /// <summary>
    /// Form control of the current view; set in CreateViewControl and again on Loaded, and
    /// GetRenderedControl returns null while it is unset.
    /// </summary>
    protected static ItemForm ItemForm { get; set; }

    /// <summary>
    /// This and the other static properties forward to the same-named statics of ViewModel, so both
    /// classes read and write one shared state.
    /// </summary>
    internal static cyroRel.API.IHierarchyProvider _provider
    {
        get
        {
            return ViewModel._provider;
        }
        set
        {
            ViewModel._provider = value;
        }
    }

    internal static cyroRel.API.IUIStateService _uiStateInstance
    {
        get
        {
            return ViewModel._uiStateInstance;
        }
        set
        {
            ViewModel._uiStateInstance = value;
        }
    }

    internal static Prism.Events.IEventAggregator _eventAggregator
    {
        get
        {
            return ViewModel._eventAggregator;
        }
        set
        {
            ViewModel._eventAggregator = value;
        }
    }

    /// <summary>
    /// While true, formDictPropertyChanged returns before any change check, validation or dirty
    /// marking.
    /// </summary>
    internal static bool suspendPropertyChanged
    {
        get
        {
            return ViewModel.suspendPropertyChanged;
        }
        set
        {
            ViewModel.suspendPropertyChanged = value;
        }
    }

    [Obsolete("TODO 73936 Find a better solution for this static field!")]
    protected static Nornenia.Unify.Common.ElementFormat _currentElementFormat
    {
        get
        {
            return ViewModel._currentElementFormat;
        }
        set
        {
            ViewModel._currentElementFormat = value;
        }
    }

    [Obsolete("TODO 73936 Find a better solution for this static field!")]
    internal static Nornenia.Unify.Common.HierarchyItem _currentHierarchyItem
    {
        get
        {
            return ViewModel._currentHierarchyItem;
        }
        set
        {
            ViewModel._currentHierarchyItem = value;
        }
    }

    /// <summary>
    /// CreateViewControl resets it to false for each new view; formDictPropertyChanged sets it when
    /// a stored value really changes.
    /// </summary>
    protected bool _isDirty
    {
        get
        {
            return Base._isDirty;
        }
        set
        {
            Base._isDirty = value;
        }
    }

    /// <summary>
    /// Live form values, bound as the inner form's DataContext and keyed case-insensitively by
    /// attribute name.
    /// </summary>
    internal static cyroRel.Utils.ObservableDictionary<string, object> formDict
    {
        get
        {
            return ViewModel.formDict;
        }
        set
        {
            ViewModel.formDict = value;
        }
    }

    /// <summary>
    /// Case-insensitive snapshot of formDict taken when the form is bound; hasChanged compares
    /// current values against it.
    /// </summary>
    internal static cyroRel.Utils.ObservableDictionary<string, object> savedForm
    {
        get
        {
            return ViewModel.savedForm;
        }
        set
        {
            ViewModel.savedForm = value;
        }
    }

    /// <summary>
    /// Property names whose change notifications formDictPropertyChanged skips entirely.
    /// </summary>
    private static string[] propertyChangesToIgnore
    {
        get
        {
            return ViewModel.propertyChangesToIgnore;
        }
    }

    /// <summary>
    /// Cache of initialized data provider plugins keyed by DataProviderName, filled by
    /// GetOrCreateDataProvider.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, IExtraAttributeDataProvider> dataProviderInstances
    {
        get
        {
            return Base.dataProviderInstances;
        }
        set
        {
            Base.dataProviderInstances = value;
        }
    }

    internal static ModelMode Mode
    {
        get
        {
            return ViewModel.Mode;
        }
        set
        {
            ViewModel.Mode = value;
        }
    }

    /// <summary>
    /// Null when no view has been created yet; otherwise the window hosting the current view, if
    /// any.
    /// </summary>
    internal static System.Windows.Window GetWindow()
    {
        if (viewControl == null)
        {
            return null;
        }

        return System.Windows.Window.GetWindow(viewControl);
    }

    internal static ValidationRulesLoader ValidationRulesController
    {
        get
        {
            if (_validationRulesController == null)
            {
                _validationRulesController = new ValidationRulesLoader(_provider, _uiStateInstance, _eventAggregator);
            }

            return _validationRulesController;
        }
    }

    public ViewModelWPF()
    {
    }

    /// <inheritdoc />
    public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
    {
        try
        {
            // A format without stored plugin config gets a default Config in plugin form, so the
            // window always edits a non-null config.
            if (pluginInfo.PluginConfig == null)
            {
                pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();
            }

            try
            {
                // A parse failure is swallowed and CurrentConfig keeps its previous value; the
                // window is still built from the raw plugin config.
                CurrentConfig = new Config(pluginInfo.PluginConfig);
            }
            catch
            {
                // ignored
            }

            cfgWindow = new ConfigWindow(elementFormat, pluginInfo.PluginConfig);
            return cfgWindow;
        }
        catch (Exception ex)
        {
            // The inner exception's message is appended when present, and the caller gets null
            // instead of a window.
            WpfStuff.Error(ex.Message + Environment.NewLine + ex.InnerException?.Message, ex);
            return null;
        }
    }

    /// <inheritdoc />
    public override object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
    {
        // All three Get*Control entry points store the format and item in the shared statics
        // first, because getCreateControlFactory passes _currentHierarchyItem to every editor it
        // initializes.
        _currentElementFormat = elementFormat;
        _currentHierarchyItem = hierarchyItem;

        // Document items get no control in any mode; other items get an edit form.
        return hierarchyItem is HierarchyDocument ? null : CreateViewControl(elementFormat, hierarchyItem, ModelMode.EditView);
    }

    /// <inheritdoc />
    public override object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
    {
        _currentElementFormat = elementFormat;
        _currentHierarchyItem = hierarchyItem;

        // Same as the edit entry point but in CreateView mode.
        return hierarchyItem is HierarchyDocument ? null : CreateViewControl(elementFormat, hierarchyItem, ModelMode.CreateView);
    }

    /// <inheritdoc />
    public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
    {
        _currentElementFormat = elementFormat;
        _currentHierarchyItem = hierarchyItem;

        // Same again, in ReadonlyView mode.
        return hierarchyItem is HierarchyDocument ? null : CreateViewControl(elementFormat, hierarchyItem, ModelMode.ReadonlyView);
    }

    /// <summary>
    /// Copies the values entered in the current form back into the attribute definitions of
    /// CurrentConfig, so callers can read them from the config; does nothing when no view exists.
    /// </summary>
    public void ExtractCurrentData()
    {
        if (viewControl is not null && viewControl.Dispatcher is not null)
        {
            System.Collections.Generic.IDictionary<string, object> formVals = null;
            // The form belongs to the UI thread, so its data context is copied inside
            // Dispatcher.Invoke, which lets this method be called from other threads.
            viewControl.Dispatcher.Invoke(() =>
            {
                // The copy uses case-insensitive keys, so attribute names match the form entries
                // regardless of casing.
                formVals = new System.Collections.Generic.Dictionary<string, object>(viewControl.ctlForm.DataContext as cyroRel.Utils.ObservableDictionary<string, object>, StringComparer.InvariantCultureIgnoreCase);
                return;
            });

            // Attributes with no entry in the form keep their existing Value.
            foreach (ExtraAttributeDefinition attr in CurrentConfig.Attributes)
            {
                if (formVals.ContainsKey(attr.Name))
                {
                    attr.Value = formVals[attr.Name];
                }
            }
        }
    }

    /// <summary>
    /// Builds the form for one format and item: resolves plugin info for the mode, loads the config
    /// and provider data, maps each attribute to an editor column and binds the form to a fresh
    /// value dictionary. Returns null when the config has no layout, outside WPF, or when any step
    /// throws, in which case the error is reported first.
    /// </summary>
    public object CreateViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem, ModelMode mode)
    {
        try
        {
            Mode = mode;
            // A new view starts clean: not dirty, and with no editors cached from the previous
            // form.
            _isDirty = false;

            editorInstance = new System.Collections.Generic.Dictionary<string, IExtraAttributeEditor>(); //Clean the cached editors

            ElementFormatPluginInfo viewdef = null;
            if (mode.HasFlag(ModelMode.DocView))
            {
                viewdef = Form.GetPluginInfo<DocViewModel>(elementFormat);
            }

            // This check runs second, so for a mode carrying both flags the ViewModel plugin info
            // replaces the DocViewModel one.
            if (mode.HasFlag(ModelMode.EditView))
            {
                viewdef = Form.GetPluginInfo<ViewModel>(elementFormat);
            }

            // A mode with neither flag leaves viewdef null and ends here; the exception is caught
            // at the end of the method, so the caller only receives null.
            if (viewdef == null)
            {
                string msg = "Cannot load plugin info for " + mode + " and element format #" + elementFormat?.Id;
                _log.Error(msg);

                throw new Exception(msg);
            }

            CurrentConfig = new Config(viewdef.PluginConfig);
            if (CurrentConfig == null || CurrentConfig.Layout == null)
            {
                return null;
            }

            CurrentConfig.Layout = Form.PrepareLayout(CurrentConfig.Layout);

            // Sorted by SourceName, so providers run in the same order whatever order the config
            // lists them in.
            ExtraAttributeDataProviderSource[] dataProvidersSources = CurrentConfig.DataProviderSources.OrderBy(p => p.SourceName).ToArray();

            // load the data
            for (int i = 0; i < dataProvidersSources.Length; i++)
            {
                ExtraAttributeDataProviderSource dataProviderParams = dataProvidersSources[i];
                // Providers come from the per-instance cache; an unknown name is logged and
                // skipped rather than aborting the form.
                IExtraAttributeDataProvider dataProvider = GetOrCreateDataProvider(dataProviderParams);
                if (dataProvider == null)
                {
                    _log.Error("DataProvider " + dataProviderParams.DataProviderName + " could not be found!");
                    continue;
                }

                // Auto-fetching providers receive CurrentConfig.Attributes and are awaited
                // synchronously, blocking this call, before the mapper and formDict are built from
                // those attributes.
                if (dataProvider.AutoGet && dataProvider is not IExtraAttributeDataRowsProvider)
                {
                    // for now only autoget values which are not IExtraAttributeDataRowsProvider
                    cyroRel.Utils.AsyncHelpers.RunSync(() => dataProvider.GetDataAsync(dataProviderParams, hierarchyItem, CurrentConfig.Attributes));
                }
            }

            // The mapper must be built before formDict: getCreateControlFactory runs each editor's
            // ApplyDefaultValue on the attribute before CreateExpandoCollection copies attr.Value.
            Curion.WPF.Controls.Form.MakeSimpleColumns mapper = GetColumnCollection(CurrentConfig.Attributes);
            formDict = CreateExpandoCollection(CurrentConfig.Attributes);

            // return the rendered config window
            if (WpfStuff.IsWpf())
            {
                // The outer view's DataContext is this object, while its inner form gets formDict
                // as its DataContext further down.
                viewControl = new ViewControl
                {
                    DataContext = this
                };

                // The localized messages for the required and max-length validators are set before
                // the scoped formatting defaults that follow.
                mGlobal.Defaults["Form.Validator.Required"] = Localization.ExtraAttributes_FieldEmpty;
                mGlobal.Defaults["Form.Validator.MaxLength"] = Localization.ExtraAttributes_FieldMaxLength;

                // default formatting
                using (new ContextDefaults())
                {
                    mGlobal.Defaults["Form.MaxWidth"] = 500;

                    // A LabelWidth of 0 leaves the header width at its default.
                    if (CurrentConfig.LabelWidth != 0)
                    {
                        mGlobal.Defaults["Form.Column.SimpleHeader.Width"] = CurrentConfig.LabelWidth;
                    }

                    mGlobal.Defaults["Form.ShowTooltips"] = true;
                    mGlobal.Defaults["Form.Column.SimpleHeader.Alignment"] = HorizontalAlignment.Right;
                    mGlobal.Defaults["Form.Column.SimpleHeader.Padding"] = new Thickness(0, 3, 10, 0);

                    // tag used to create a visible grid around the subitems
                    mGlobal.Defaults["Form.Column.GroupBox.StyleName"] = "groupBoxStyle";
                    mGlobal.Defaults["Form.Column.Expander.StyleName"] = "GroupBoxExpander";
                    // inform on changes in the model
                    foreach (string key in formDict.Keys)
                        if (formDict[key] is System.Collections.Specialized.INotifyCollectionChanged collection)
                        {
                            // Item changes inside a collection value leave the dictionary entry
                            // itself unchanged, so each collection reports its owning key on its
                            // own; every lambda captures its own key, because foreach declares a
                            // fresh variable per iteration.
                            collection.CollectionChanged += (_, _) => { formDictPropertyChanged(key); };
                        }

                    // Dictionary-level changes are routed by the event's PropertyName, which
                    // formDictPropertyChanged treats as an attribute name.
                    formDict.PropertyChanged += (_, e) => { formDictPropertyChanged(e.PropertyName); };
                    ItemForm = viewControl.ctlForm;
                    viewControl.ctlForm.Loaded += (_, _) =>
                    {
                        // Re-reads the static viewControl, so ItemForm follows whichever view is
                        // current when this form finishes loading.
                        ItemForm = viewControl.ctlForm;
                        // The initial validation pass runs once the controls exist, and skips
                        // read-only and Generated attributes.
                        foreach (ExtraAttributeDefinition attr in CurrentConfig.Attributes
                            .Where(a => !a.IsReadonly && !a.DataSourceName.Equals(ExtraAttributeProvider.Generated.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                        {
                            validateAttribute(attr);
                        }

                        // From now on, binding validation errors raised inside the view re-run
                        // validateAttribute through OnErrorEvent.
                        viewControl.AddHandler(Validation.ErrorEvent, new RoutedEventHandler(OnErrorEvent));
                    };

                    using (new Curion.WPF.Controls.Form.SuspendFormGeneration(viewControl.ctlForm))
                    {
                        viewControl.ctlForm.HeaderMaker = new MakeSimpleHeader();
                        viewControl.ctlForm.ColumnMaker = mapper;
                        viewControl.ctlForm.DataContext = formDict;
                        // Taken right after formDict becomes the DataContext, so this baseline
                        // holds the loaded and defaulted values that hasChanged compares later
                        // edits against.
                        savedForm = new cyroRel.Utils.ObservableDictionary<string, object>(formDict, StringComparer.OrdinalIgnoreCase);
                        if (!string.IsNullOrEmpty(CurrentConfig.FormTitle))
                        {
                            viewControl.ctlForm.Title = new TextBlock
                            {
                                Text = CurrentConfig.FormTitle,
                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                Style = viewControl.TryFindResource("Heading1") as Style,
                                TextAlignment = TextAlignment.Left
                            };
                        }

                        // The layout prepared earlier by Form.PrepareLayout supplies the form
                        // maker.
                        viewControl.ctlForm.FormMaker = CurrentConfig.Layout.FormMaker();
                    }
                }

                return viewControl;
            }

            // Outside WPF the config and provider data are still loaded, but no control is
            // returned.
            return null;
        }
        catch (Exception ex)
        {
            WpfStuff.Error(ex.Message + Environment.NewLine + ex.InnerException?.Message, ex);
            return null;
        }
    }

    /// <summary>
    /// Gets or creates the data provider.
    /// </summary>
    /// <param name="dataProviderSource">The data provider source.</param>
    private IExtraAttributeDataProvider GetOrCreateDataProvider(ExtraAttributeDataProviderSource dataProviderSource)
    {
        _log.DebugFunc(() =>
        {
            return "GetData() DataProviderSource: " + dataProviderSource.SourceName + ", Params: " + dataProviderSource.ToStringEx();
        });

        // get from cache or create new
        if (!dataProviderInstances.TryGetValue(dataProviderSource.DataProviderName, out IExtraAttributeDataProvider dataProvider))
        {
            _log.DebugFunc(() =>
           {
               return "DataProviderName: " + dataProviderSource.DataProviderName + " not found in cache, creating instance";
           });

            dataProvider = _uiStateInstance.PluginManagerInstance.extraAttributeDataProviderPlugins.GetPluginByName(dataProviderSource.DataProviderName);
            if (dataProvider != null)
            {
                dataProvider.Initialize(_provider, _uiStateInstance, _eventAggregator);
                dataProviderInstances[dataProviderSource.DataProviderName] = dataProvider;
            }
        }

        return dataProvider;
    }

    /// <summary>
    /// Handles every form value change. It ignores the change while suspended or when the name is
    /// listed in propertyChangesToIgnore; otherwise it checks for a real change, revalidates the
    /// attribute and marks the view dirty.
    /// </summary>
    private void formDictPropertyChanged(string propertyName)
    {
        if (suspendPropertyChanged)
        {
            return;
        }

        if (propertyChangesToIgnore.Contains(propertyName))
        {
            return;
        }

        _log.DebugFunc(() =>
            {
                return "PropertyChanged(" + propertyName + ")";
            });

        // hasChanged runs before validation, and both run on every change, even when the view is
        // already dirty.
        bool hasDataChanged = hasChanged(propertyName);
        validateAttribute(propertyName);

        // IsDirty is raised only on the false-to-true transition; for example, a second edit after
        // the first finds _isDirty already true and raises nothing.
        if (!_isDirty & hasDataChanged)
        {
            _isDirty = true;
            Base.DoRaisePropertyChanged("IsDirty");
        }
    }

    /// <summary>
    /// Gets the column collection.
    /// </summary>
    /// <param name="attributes">The attributes.</param>
    public static MakeSimpleColumns GetColumnCollection(System.Collections.Generic.List<ExtraAttributeDefinition> attributes)
    {
        // Only attributes whose editor yields a CreateControl are registered as exceptions in the
        // mapper; the rest are left to MakeSimpleColumns itself.
        MakeSimpleColumns mapper = new MakeSimpleColumns();
        foreach (ExtraAttributeDefinition attr in attributes)
        {
            Curion.WPF.Controls.Form.CreateControl cc = getCreateControlFactory(attr);
            if (cc != null)
            {
                mapper.ColumnMapperExceptions.Add(attr.Name, cc);
            }
        }

        return mapper;
    }

    /// <summary>
    /// Creates the expando collection.
    /// </summary>
    /// <param name="attributes">The attributes.</param>
    public static cyroRel.Utils.ObservableDictionary<string, object> CreateExpandoCollection(System.Collections.Generic.List<ExtraAttributeDefinition> attributes)
    {
        // Case-insensitive keys, matching savedForm and the copy in ExtractCurrentData, so lookups
        // by attribute name ignore casing.
        cyroRel.Utils.ObservableDictionary<string, object> retval = new cyroRel.Utils.ObservableDictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (ExtraAttributeDefinition attr in attributes)
        {
            retval.Add(attr.Name, attr.Value);
        }

        return retval;
    }

    private static System.Collections.Generic.Dictionary<string, IExtraAttributeEditor> editorInstance
    {
        get
        {
            return ViewModel.editorInstance;
        }
        set
        {
            ViewModel.editorInstance = value;
        }
    }

    /// <summary>
    /// Gets the create control factory.
    /// </summary>
    /// <param name="attr">The attr.</param>
    public static Curion.WPF.Controls.Form.CreateControl getCreateControlFactory(ExtraAttributeDefinition attr)
    {
        // Editors are looked up by the attribute's Format; an unknown format falls back to the
        // Text editor, and if that is missing too, the attribute gets no custom control.
        IExtraAttributeEditor extraAttributeEditor = _uiStateInstance.PluginManagerInstance.extraAttributeEditorPlugins.GetPluginByName(attr.Format);
        if (extraAttributeEditor == null)
        {
            extraAttributeEditor = _uiStateInstance.PluginManagerInstance.extraAttributeEditorPlugins.GetPluginByName(ExtraAttributeFormat.Text.ToString());
        }

        if (extraAttributeEditor != null)
        {
            // The editor is initialized again for each attribute it serves, with all attributes
            // and the current item, before its default value is applied.
            extraAttributeEditor.Initialize(_provider, _uiStateInstance, _eventAggregator, CurrentConfig.Attributes, _currentHierarchyItem);

            extraAttributeEditor.ApplyDefaultValue(attr);
            // Only the first editor per attribute name is cached; a later attribute with the same
            // name keeps the earlier entry.
            if (!editorInstance.ContainsKey(attr.Name))
            {
                editorInstance[attr.Name] = extraAttributeEditor;
            }

            _log.DebugFunc(() => { return "creatingControlFactory for " + attr.Name.ToStringEx(); });
            // Returns null if the editor's factory object is not a CreateControl.
            return extraAttributeEditor.GetFactoryControl(attr) as Curion.WPF.Controls.Form.CreateControl;
        }

        return null;
    }

    private void OnErrorsChanged(string propertyName)
    {
        Base.OnErrorsChanged(propertyName);
    }

    private void OnErrorEvent(object sender, RoutedEventArgs e)
    {
        ValidationErrorEventArgs valError = e as ValidationErrorEventArgs;
        System.Windows.Data.BindingExpression bindingExpression = valError.Error.BindingInError as System.Windows.Data.BindingExpression;
        if (bindingExpression.ResolvedSourcePropertyName == null)
        {
            return;
        }

        // A binding to a dictionary entry has a path such as [Name], so the brackets are stripped
        // to get the attribute name.
        string attributeName = bindingExpression.ResolvedSourcePropertyName.Replace("[", "").Replace("]", "");
        if (attributeName == null)
        {
            return;
        }

        // Controls bound to an IsValidLocal property carry the real attribute binding in their
        // Tag, and that binding's path supplies the name instead.
        if (attributeName == "IsValidLocal")
        {
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            attributeName = (element.Tag as System.Windows.Data.Binding)?.Path?.Path?.Replace("[", "")?.Replace("]", "");
            if (attributeName == null)
            {
                return;
            }
        }

        _log.DebugFunc(() =>
        {
            return $"Validation OnError.{valError.Action}: {attributeName}: {valError.Error.ErrorContent}";
        });

        // Rather than using the event's error directly, the attribute is revalidated, so the error
        // dictionary mirrors the control's current state for errors both added and removed.
        validateAttribute(attributeName);
    }

    /// <summary>
    /// Validates the attribute.
    /// </summary>
    /// <param name="attributeName">Name of the attribute.</param>
    private void validateAttribute(string attributeName)
    {
        // Names not found in the config, such as other dictionary keys, are ignored.
        ExtraAttributeDefinition attr = CurrentConfig.Attributes.GetByName(attributeName);
        if (attr != null)
        {
            validateAttribute(attr);
        }
    }

    /// <summary>
    /// Finds the control rendered for an attribute. Returns null for a null attribute, before any
    /// form exists, for static text, or when the lookup throws.
    /// </summary>
    public static System.Windows.DependencyObject GetRenderedControl(ExtraAttributeDefinition attribute)
    {
        if (attribute == null)
        {
            return null;
        }

        if (ItemForm == null)
        {
            _log.WarnFunc(() =>
            {
                return $"Cannot locate RenderedControl for {attribute}: ItemForm is not initialized!";
            });
            return null;
        }

        if (attribute.Format == ExtraAttributeFormat.StaticText.ToString())
        {
            return null;
        }

        try
        {
            // DateTime attributes are located by their bare name, all others by the path formDict
            // gives for the key.
            string fullItemName = attribute.Format == ExtraAttributeFormat.DateTime.ToString()
                ? attribute.Name
                : formDict.GetPath(attribute.Name);
            return ItemForm.GetControl(fullItemName);
        }
        catch (Exception ex)
        {
            _log.WarnFunc(() =>
            {
                return $"Cannot locate RenderedControl for {attribute}: {ex}";
            });
            return null;
        }
    }

    private void validateAttribute(ExtraAttributeDefinition attribute)
    {
        _log.DebugFunc(() =>
        {
            return "validateAttribute(" + attribute.Name + ")";
        });

        // Generated attributes are never validated, so they never enter the error dictionary.
        if (attribute.DataSourceName.Equals(ExtraAttributeProvider.Generated.ToString(), StringComparison.InvariantCultureIgnoreCase))
        {
            return;
        }

        DependencyObject control = null;
        try
        {
            // Validation rules of the editors.
            if (attribute.Format != ExtraAttributeFormat.StaticText.ToString())
            {
                string fullItemName = attribute.Format == ExtraAttributeFormat.DateTime.ToString()
                    ? attribute.Name
                    : formDict.GetPath(attribute.Name);
                // A lookup failure is swallowed and leaves control null, which keeps the
                // attribute's recorded error state unchanged.
                control = viewControl.ctlForm.GetControl(fullItemName);
            }
        }
        catch
        {
        }

        if (control != null)
        {
            bool errorChanged = false;
            if (Validation.GetHasError(control))
            {
                var errors = Validation.GetErrors(control);
                // Notification is due only when the attribute had no recorded errors before; new
                // messages for an attribute that was already failing are stored without raising
                // ErrorsChanged.
                errorChanged = !_validationErrors.ContainsKey(attribute.Name);

                _validationErrors[attribute.Name] = errors.Select(e => e.ErrorContent as string).ToArray();
            }
            else
            {
                // Clearing notifies only if errors had been recorded for this attribute.
                if (_validationErrors.ContainsKey(attribute.Name))
                {
                    errorChanged = true;
                    _validationErrors.Remove(attribute.Name);
                }
            }

            if (errorChanged)
            {
                OnErrorsChanged(attribute.Name);
            }
        }
    }

    /// <summary>
    /// Decides whether an edit differs from the saved snapshot. DateTime attributes, and names
    /// missing from the snapshot, always count as changed; any exception counts as unchanged.
    /// </summary>
    private bool hasChanged(string attributeName)
    {
        try
        {
            // Current values are read from the form's DataContext, which CreateViewControl set to
            // formDict.
            cyroRel.Utils.ObservableDictionary<string, object> d = viewControl.ctlForm.DataContext as cyroRel.Utils.ObservableDictionary<string, object>;
            ExtraAttributeDefinition attrDef = CurrentConfig.Attributes.GetByName(attributeName);
            if (attrDef?.Format == ExtraAttributeFormat.DateTime.ToString())
            {
                return true;
            }

            // lookup to be sure it's there 
            if (savedForm.TrueDictionary.TryGetValue(attributeName, out object savedValue))
            {
                object newValue = d.TrueDictionary[attributeName];
                // Only references are compared here; the same reference means unchanged, and the
                // checks below decide whether a difference counts.
                if (newValue != savedValue)
                {
                    {
                        _log.DebugFunc(() =>
                        {
                            return $"{attributeName} newValue '{newValue}' != savedValue '{savedValue}'";
                        });
                    }

                    // get around the string != object compare
                    if (newValue != null && newValue is byte[] && !((System.Collections.IStructuralEquatable)newValue).Equals(savedValue, System.Collections.StructuralComparisons.StructuralEqualityComparer))
                    {
                        // Byte arrays with different content count as changed at once; any other
                        // value, or a byte array with equal content, falls through to the
                        // Generated check.
                        _log.DebugFunc(() =>
                        {
                            return " -> grid hasChanges";
                        });
                        return true;
                    }

                    // A differing value counts as a change only for an attribute found in the
                    // config whose data source is not Generated; this name comparison is
                    // case-sensitive.
                    bool shouldBeSaved = attrDef is not null && !attrDef.DataSourceName.Equals(ExtraAttributeProvider.Generated.ToString());
                    _log.DebugFunc(() =>
                    {
                        return $" -> shouldBeSaved: {shouldBeSaved}";
                    });

                    if (shouldBeSaved)
                    {
                        return true;
                    }
                }
            }
            else
            {
                _log.DebugFunc(() =>
                {
                    return attributeName + " could not be found!";
                });
                return true;
            }
        }
        catch (Exception ex)
        {
            // Failures, for example when no view exists yet, are logged, and the method falls
            // through to return false.
            _log.Exception(ex, "ViewModel.hasChanged threw error");
        }

        return false;
    }

    /// <summary>
    /// GetErrors and HasErrors expose the error state kept in Base, which validateAttribute fills.
    /// </summary>
    public System.Collections.IEnumerable GetErrors(string propertyName)
    {
        return Base.GetErrors(propertyName);
    }

    public bool HasErrors
    {
        get
        {
            return Base.HasErrors;
        }
    }
}
