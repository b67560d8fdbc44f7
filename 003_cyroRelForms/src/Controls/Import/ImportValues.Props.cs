/*
 * Holds the parameters of one import into a hierarchy element: the target, where the data comes
 * from (a drag, the clipboard or a list of paths) and whether it is copied or moved. A constructor
 * first resolves the target and marks the instance initialized. Only after that will
 * SetDragEventArgs, SetFromClipboard or SetPaths accept input; each records the source, fills
 * DataObject or Paths, picks ImportMode and sets IsValid. Drag input gets copy or move from the
 * kind of data and the Alt key, while clipboard input takes it from the data object's own effects.
 * DeleteSource falls back to a stored setting when no input has fixed it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using cyroRel.API;
using cyroRel.Forms.Services;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.DDE;
using Nornenia.Unify.CommonItemURI;

using Serilog;

namespace cyroRel.Forms.Controls.Import;

public class ImportValues
{
    private static readonly ILogger _log = Log.ForContext<ImportValues>();
    private readonly IHierarchyProvider _hierarchyProvider;

    /// <summary>
    /// Set only once the target is resolved; every Set method returns false while it is still
    /// false.
    /// </summary>
    private bool _isInitialized;

    private DragEventArgs _dragEventArgs;
    private DragDropEffects _effectDataObject;
    /// <summary>
    /// Null means no input has chosen copy or move, so DeleteSource reads the setting instead.
    /// </summary>
    private bool? _deleteSource;

    #region Overrides of Object

    /// <summary>
    /// Diagnostic summary of the whole import state, suited to log output.
    /// </summary>
    public override string ToString()
    {
        return
            $"ImportValues: _deleteSource={_deleteSource.ToStringEx()}, _overrideExtraInfo={OverrideExtraInfo.ToStringEx()}," +
            $" _isValid={IsValid}, _isInitialized={_isInitialized}," +
            $" TargetItemUri='{TargetItemUri.ToStringEx()}', TargetItemURI='{TargetItemURI.ToStringEx()}'," +
            $" _targetElement='{TargetElement.ToStringEx()}', _defaultAttributeValues='{DefaultAttributeValues.ToStringEx()}'," +
            $" _source={Source}, _effectDataObject={_effectDataObject}, _paths='{Paths.ToStringEx()}'";
    }

    #endregion Overrides of Object

    /// <summary>
    /// Parses the URI, keeps its short form, then loads the element synchronously from the
    /// hierarchy provider. The instance becomes initialized only if that lookup succeeds with a
    /// non-null element; a null or empty URI leaves it uninitialized.
    /// </summary>
    public ImportValues(string targetItemUri)
    {
        _hierarchyProvider = HierarchyProviderService.Instance.HierarchyProvider;

        if (string.IsNullOrEmpty(targetItemUri))
        {
            return;
        }

        try
        {
            TargetItemURI = new ItemURI(targetItemUri);
            TargetItemUri = TargetItemURI.ShortUrl;
        }
        catch (Exception e)
        {
            _log.Error(e, "Error initializeinf ImportValues");
        }

        var r = AsyncHelpers.RunSync(() => _hierarchyProvider.Element_GetAsync(TargetItemUri));
        if (r.IsSuccess && r.Result != null)
        {
            TargetElement = r.Result;
            _isInitialized = true;
        }
    }

    public ImportValues(HierarchyElement targetElement)
    {
        _hierarchyProvider = HierarchyProviderService.Instance.HierarchyProvider;

        if (targetElement == null)
        {
            return;
        }

        TargetElement = targetElement.Clone();

        // Here initialization depends only on parsing the element's URI; no lookup through the
        // provider is made.
        try
        {
            TargetItemURI = new ItemURI(TargetElement.ItemUri);
            TargetItemUri = TargetItemURI.ShortUrl;
            _isInitialized = true;
        }
        catch (Exception e)
        {
            _log.Error(e, "Error initializing ImportValues");
        }
    }

    public ImportValues(HierarchyElement targetElement, IReadOnlyCollection<KeyValuePair<string, object>> defaultAttributeValues = null)
        : this(targetElement)
    {
        DefaultAttributeValues = defaultAttributeValues;
    }

    public bool SetDragEventArgs(DragEventArgs dragEventArgs)
    {
        if (dragEventArgs == null || dragEventArgs.Data == null || !_isInitialized)
        {
            return false;
        }

        _dragEventArgs = dragEventArgs;

        DataObject = DataObjectEx.CreateDataObject(_dragEventArgs.Data);
        if (DataObject == null)
        {
            return false;
        }

        Source = Source.DragDrop;

        // Take extra info from drag event.
        if (!string.IsNullOrEmpty(DataObject.ExtraInfo))
        {
            // Extra info carried by the dropped data replaces the current value only when it is
            // non-empty.
            OverrideExtraInfo = DataObject.ExtraInfo;
        }

        _effectDataObject = DataObject.DragDropEffects;

        // The switch handles only Copy and Move. For None, ImportMode, DeleteSource and the
        // event's Effects keep their previous values, and IsValid is still set to true below.
        var effect = getEffect(_dragEventArgs, DataObject);
        switch (effect)
        {
            case DragDropEffects.Copy:
                {
                    ImportMode = ImportMode.Copy;

                    // Not reading setting here.
                    DeleteSource = false;

                    dragEventArgs.Effects = DragDropEffects.Copy;
                    break;
                }
            case DragDropEffects.Move:
                {
                    ImportMode = ImportMode.Move;

                    // Not reading setting here.
                    DeleteSource = true;

                    dragEventArgs.Effects = DragDropEffects.Move;
                    break;
                }
        }

        IsValid = true;

        return IsValid;
    }

    /// <summary>
    /// Alt gives Move only when the drag source allows Move. For cyroRel data every selected URI
    /// must be non-empty. If all contain "eid=" the default is Copy, a single item without it can
    /// only be moved, and any other mix gives None. Outlook messages and OS data default to Copy.
    /// Example: two items both containing "eid=" with no Alt pressed gives Copy; one item without
    /// it and no Alt gives None.
    /// </summary>
    private DragDropEffects getEffect(DragEventArgs e, DataObjectEx dataObject)
    {
        if (dataObject == null)
        {
            return DragDropEffects.None;
        }

        if (dataObject.IsCyroRel)
        {
            if (dataObject.SelectedItems == null || dataObject.SelectedItems.Length == 0
                                                 || dataObject.SelectedItems.Any(x => string.IsNullOrEmpty(x.ItemUri)))
            {
                return DragDropEffects.None;
            }

            if (dataObject.SelectedItems.All(x => x.ItemUri.Contains("eid=")))
            {
                if (e.KeyStates.HasFlag(DragDropKeyStates.AltKey) && e.AllowedEffects.HasFlag(DragDropEffects.Move))
                {
                    return DragDropEffects.Move;
                }

                return DragDropEffects.Copy;
            }

            if (dataObject.SelectedItems.Length == 1 && !dataObject.SelectedItems[0].ItemUri.Contains("eid="))
            {
                if (e.KeyStates.HasFlag(DragDropKeyStates.AltKey) && e.AllowedEffects.HasFlag(DragDropEffects.Move))
                {
                    return DragDropEffects.Move;
                }

                return DragDropEffects.None;
            }
        }
        else
        {
            if (dataObject.IsMsgFromOutlook)
            {
                if (e.KeyStates.HasFlag(DragDropKeyStates.AltKey) && e.AllowedEffects.HasFlag(DragDropEffects.Move))
                {
                    return DragDropEffects.Move;
                }

                return DragDropEffects.Copy;
            }

            if (dataObject.IsOS)
            {
                if (e.KeyStates.HasFlag(DragDropKeyStates.AltKey) && e.AllowedEffects.HasFlag(DragDropEffects.Move))
                {
                    return DragDropEffects.Move;
                }

                return DragDropEffects.Copy;
            }
        }

        return DragDropEffects.None;
    }

    /// <summary>
    /// Reads the current clipboard; returns false if it yields no data object or the instance is
    /// not initialized.
    /// </summary>
    public bool SetFromClipboard()
    {
        return SetDataObjectEx(DataObjectEx.CreateDataObject(Clipboard.GetDataObject()));
    }

    private bool SetDataObjectEx(DataObjectEx dataObjectEx)
    {
        if (dataObjectEx == null || !_isInitialized)
        {
            return false;
        }

        DataObject = dataObjectEx;

        Source = Source.Clipboad;

        _effectDataObject = DataObject.DragDropEffects;

        // Clipboard data has no key state, so the effect recorded in the data object alone decides
        // the mode. Any other value leaves ImportMode and DeleteSource unset.
        switch (_effectDataObject)
        {
            case DragDropEffects.Copy:
                {
                    ImportMode = ImportMode.Copy;

                    // Not reading setting here.
                    DeleteSource = false;

                    break;
                }
            case DragDropEffects.Move:
                {
                    ImportMode = ImportMode.Move;

                    // Not reading setting here.
                    DeleteSource = true;

                    break;
                }
        }

        IsValid = true;

        return IsValid;
    }

    public bool SetPaths(List<string> paths)
    {
        if (paths == null || paths.Count == 0 || !_isInitialized)
        {
            return false;
        }

        Paths = paths;

        Source = Source.Paths;

        // DeleteSource is not set here, so for a path import its value comes from the setting.
        ImportMode = ImportMode.Normal;

        IsValid = true;

        return IsValid;
    }

    public string TargetItemUri { get; }

    public ItemURI TargetItemURI { get; }

    public HierarchyElement TargetElement { get; }

    public IReadOnlyCollection<KeyValuePair<string, object>> DefaultAttributeValues { get; }

    public bool HideWindow { get; set; }

    public bool IsValid { get; set; }

    public bool DeleteSource
    {
        // Example: after SetPaths, _deleteSource is still null, so this returns the DeleteSource
        // setting, converted with false passed as its default. After a Move drop it returns true
        // whatever the setting says.
        get => _deleteSource ?? MainViewModel.MainSettingsProvider.Convert<bool>(SettingsName.DeleteSource, false);
        private set => _deleteSource = value;
    }

    public string OverrideExtraInfo { get; private set; }

    public ImportMode ImportMode { get; private set; }

    public Source Source { get; private set; }

    public List<string> Paths { get; private set; }

    public DataObjectEx DataObject { get; private set; }
}
