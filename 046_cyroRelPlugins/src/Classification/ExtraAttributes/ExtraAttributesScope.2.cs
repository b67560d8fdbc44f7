/*
 * Declares the ModelModes flags that describe how extra attributes are shown and edited. Also
 * declares the scope interface holding the current config, view model, window accessor, mode,
 * module cache and image utilities.
 */
#pragma warning disable IDE0060 // Remove unused parameter

using System;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    /// <summary>
    /// Each value is a distinct bit, so modes combine; for example, Edit | ForDocument is 20.
    /// </summary>
    [Flags]
    public enum ModelModes
    {
        None = 0,
        ShowPanel = 1,
        ShowClassification = 2,
        Edit = 4, Create = 8,
        ForDocument = 16, ForElement = 32,
    }

    public interface IExtraAttributesScope : IInitializeScope
    {
        Config CurrentConfig { get; set; }
        bool SuspendPropertyChanged { get; set; }
        IViewModelWPF ViewModelWPF { get; }
        Func<object> GetWindow { get; set; }
        ModelModes Mode { get; set; }
        IModuleCache ModuleCache { get; }
        IImageUtils ImageUtils { get; }
    }
}
#pragma warning restore IDE0060 // Remove unused parameter
