/*
 * Extends InitializeScope with a WPF view model, a config, a window getter, a mode and a module
 * cache. Each optional part is guarded in one of two ways: by an allow flag, or by a nullable
 * value that is null when the part was not supplied. Reading or writing a disabled part throws
 * NotImplementedException. This lets a caller build a scope with only the parts it needs.
 * ImageUtils is created lazily from the base Provider.
 */
using System;
using System.ComponentModel.Composition;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.API.Plugins.Classification;
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Prism.Events;

namespace cyroRel.Plugins.Classification.ExtraAttributes;

public class ExtraAttributesScope : InitializeScope, IExtraAttributesScope
{
    /// <summary>
    /// Null means the value was not supplied. The default is false, so the value is present unless
    /// a caller passes null explicitly.
    /// </summary>
    private bool? _suspendPropertyChanged;

    private readonly bool _allowViewModelWPF;
    private readonly IViewModelWPF? _viewModelWPF;

    private readonly bool _allowCurrentConfig;
    private Config? _currentConfig;

    private readonly bool _allowGetWindow;
    private Func<object?>? _getWindow;

    /// <summary>
    /// Same convention as _suspendPropertyChanged. The default ModelModes.None is non-null, so Mode
    /// works unless null is passed.
    /// </summary>
    private ModelModes? _mode;
    private IImageUtils? _imageUtils;

    public ExtraAttributesScope(IHierarchyProvider provider,
        IUIStateService              uiState,
        IEventAggregator?            eventAggregator       = null,
        IValidationRulesLoader?      validationRulesLoader = null,
        bool                         allowFormDict         = true,
        bool                         allowCurrentElementFormat = true,
        bool                         allowCurrentHierarchyItem = true,
        bool                         allowEditorInstances = true,
        bool                         allowDataProviderInstances = true
        , bool? suspendPropertyChanged = false
        , bool                           allowViewModelWPF = true
        , IViewModelWPF? viewModelWPF      = null
        , bool allowCurrentConfig    = true
        , Config? currentConfig         = null
        , bool allowGetWindow = true
        , Func<object>? getWindow = null
        , ModelModes? mode = ModelModes.None
        , IModuleCache? moduleCache = null

    ) : base(provider, uiState, eventAggregator, validationRulesLoader, allowFormDict, allowCurrentElementFormat, allowCurrentHierarchyItem, allowEditorInstances, allowDataProviderInstances)
    {
        this._suspendPropertyChanged = suspendPropertyChanged;
        this._allowViewModelWPF      = allowViewModelWPF;
        this._viewModelWPF           = viewModelWPF;
        this._allowCurrentConfig     = allowCurrentConfig;
        this._currentConfig          = currentConfig;
        this._allowGetWindow         = allowGetWindow;
        this._getWindow              = getWindow;
        this._mode                   = mode;

        // ModuleCache has no allow flag. A null cache is simply exposed as null.
        ModuleCache = moduleCache;
    }

    public bool SuspendPropertyChanged
    {
        get
        {
            // Example: constructing with suspendPropertyChanged: null makes both get and set
            // throw. The setter can never enable the value later, because the check runs before
            // the assignment.
            if (_suspendPropertyChanged == null) { throw new NotImplementedException("No SuspendPropertyChanged provided"); }
            return _suspendPropertyChanged.Value;
        }
        set
        {
            if (_suspendPropertyChanged == null) { throw new NotImplementedException("No SuspendPropertyChanged provided"); }
            _suspendPropertyChanged = value;
        }
    }

    public IViewModelWPF? ViewModelWPF
    {
        get
        {
            if (! _allowViewModelWPF) { throw new NotImplementedException("No ViewModelWPF provided"); }
            return _viewModelWPF;
        }
    }

    public Config CurrentConfig
    {
        get
        {
            if (! _allowCurrentConfig) { throw new NotImplementedException("No CurrentConfig provided"); }
            // Two separate failures: a disabled config throws NotImplementedException, while an
            // enabled but unset config throws InvalidOperationException.
            return _currentConfig ?? throw new InvalidOperationException("CurrentConfig is null");
        }
        set
        {
            if (! _allowCurrentConfig) { throw new NotImplementedException("No CurrentConfig provided"); }
            _currentConfig = value;
        }
    }

    public Func<object?>? GetWindow
    {
        get
        {
            if (! _allowGetWindow) { throw new NotImplementedException("No GetWindow provided"); }
            // Unlike CurrentConfig, an allowed but unset getter returns null instead of throwing.
            return _getWindow;
        }
        set
        {
            if (! _allowGetWindow) { throw new NotImplementedException("No GetWindow provided"); }
            _getWindow = value;
        }
    }

    public ModelModes Mode
    {
        get
        {
            // A mode passed as null makes both accessors throw, so it cannot be assigned
            // afterwards.
            if (_mode == null) { throw new NotImplementedException("No Mode provided"); }
            return _mode.Value;
        }
        set
        {
            if (_mode == null) { throw new NotImplementedException("No Mode provided"); }
            _mode = value;
        }
    }

    public IModuleCache? ModuleCache { get; }

    /// <summary>
    /// Built on first access from the base Provider and then reused for the life of the scope.
    /// </summary>
    public IImageUtils ImageUtils => _imageUtils ??= new ImageUtils(Provider);
}
