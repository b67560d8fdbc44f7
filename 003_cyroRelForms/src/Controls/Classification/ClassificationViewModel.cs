/*
 * Runs the classification dialog where attributes are filled in for a hierarchy element or
 * document before it is created, modified, moved or copied through the hierarchy provider. A
 * Start* method sets the shared state first: the classification type, the parent, the format, the
 * current document and any file or document batch. It also builds the default element or document
 * view model and asks every initialized plugin for its control. Save then dispatches on the type
 * to a routine that checks rights and name uniqueness and starts the provider call as a background
 * task. That call's completion handler publishes events, runs plugin save hooks, raises
 * ExecuteDefaultButton and then either closes the window or moves through a batch with NextFile.
 * Plugin PropertyChanged and ErrorsChanged events feed the dirty flag and the error trackers of
 * the default view models.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Configuration;
using cyroRel.Forms.Controls.Classification.PropertyTabs;
using cyroRel.Forms.Controls.Import;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Nornenia.API;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.DDE;
using Nornenia.Unify.CommonItemURI;
using Serilog;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AsyncHelpers = cyroRel.Utils.AsyncHelpers;
using CompositeCommand = Prism.Commands.CompositeCommand;
using IDataObject = System.Windows.IDataObject;

namespace cyroRel.Forms.Controls.Classification;

/// <summary>
/// One instance serves one dialog run. A Start* method fixes the mode and data, Save performs the
/// operation, and the outcome reaches the owner through CloseWindow, Window.ItemUris, Window.Skip
/// and Window.DocumentAttributeValues.
/// </summary>
public class ClassificationViewModel : ViewModelBase, IChangesGetter
{
    /// <summary>
    /// One logger is shared by all instances and tagged with this class as its source context.
    /// </summary>
    private static readonly ILogger _log = Log.ForContext<ClassificationViewModel>();
    /// <summary>
    /// Runs the plugins' save and after-save hooks once an operation has succeeded; the constructor
    /// rejects null for it.
    /// </summary>
    private readonly ISaveClassificationHelper _saveClassificationHelper;
    /// <summary>
    /// Dialog-level view model that owns the OK command, the enable/disable of commands and the
    /// apply-to-all and delete-source options this class reads and writes.
    /// </summary>
    private readonly IClassificationWindowViewModel _mainViewModel;
    /// <summary>
    /// Outer progress sink supplied by StartNewDocumentFromPath; Document_Create forwards each
    /// reported percentage to it as well as to ProgressBarValue.
    /// </summary>
    private IProgress<int> _progress;

    public ClassificationWindow Window { get; }

    /// <summary>
    /// Assigned by the owner; every success path and most failure paths end by calling it with Ok
    /// or Cancel.
    /// </summary>
    public Action<CloseAction>
        CloseWindow { get; internal set; } //Calls closing function must be in main window (in enabled manager)
    /// <summary>
    /// Bound to the window's close action; while an operation is running it cancels StopArchiving
    /// instead of closing.
    /// </summary>
    public ICommand CloseWindowCommand { get; set; }
    /// <summary>
    /// Receives the new Visibility of the view so a pending automatic OK can run once the dialog is
    /// shown.
    /// </summary>
    public ICommand IsVisibleChangedCommand { get; set; }

    /// <summary>
    /// Token passed to Document_CreateAsync. CloseWindowCommand_Execute cancels it, and each
    /// create, modify, move and copy routine replaces it with a fresh source before starting, so a
    /// cancel only reaches the run in progress.
    /// </summary>
    internal CancellationTokenSource StopArchiving = new();

    /// <summary>
    /// Unmodified element given to StartEditElement; Element_Modify compares the edited element
    /// with it to skip the provider call when nothing changed.
    /// </summary>
    private HierarchyElement _initialElement;
    /// <summary>
    /// Unmodified document given to StartEditDocument, used the same way by
    /// Document_ModifyAttributes.
    /// </summary>
    private HierarchyDocument _initialDocument;
    /// <summary>
    /// Format whose field view settings drive the default view models, the apply-to-all attribute
    /// capture and the plugin field lookups.
    /// </summary>
    private ElementFormat _elementFormat;

    private ClassificationDefaultDocumentViewModel _classificationDocumentViewModel;
    private ClassificationDefaultElementViewModel _classificationElementViewModel;

    private bool _classificationElementVisible;
    private bool _classificationDocumentVisible;
    private bool _isProcessionVisible;
    private bool _isClassificationElementEnabled;
    private bool _isClassificationDocumentEnabled;
    private bool _isEditMode;
    private bool _isClassificationPluginEnabled;
    private bool _classificationPluginVisible;
    /// <summary>
    /// Set by ExecuteButtonOK; when the view becomes visible, IsVisibleChangedCommand_Execute runs
    /// the main OK command.
    /// </summary>
    private bool _shouldbeExecuted;
    /// <summary>
    /// Chooses the routine Save runs and the text ClassificationTitle builds; Start* methods write
    /// the field directly and raise the title change themselves.
    /// </summary>
    private ClassificationType _classificationType;

    #region ClassificationProvider

    /// <summary>
    /// Target folder for document create, move and copy and for element move; element create uses
    /// _parentItemUri instead.
    /// </summary>
    private HierarchyElement _parentElement;
    /// <summary>
    /// Parent URI used by element create and by document move and copy; StartNewElement and the
    /// Start*Move/Copy methods set it.
    /// </summary>
    private string _parentItemUri;
    /// <summary>
    /// Local file path of the document being created, or null when the document comes from the
    /// hierarchy; Button_OpenDoc and ClassificationTitle prefer it when set.
    /// </summary>
    private string _currentFilePath;
    /// <summary>
    /// Position in _files for clipboard batches or in _documents for move/copy batches; NextFile
    /// and the skip loops advance it.
    /// </summary>
    private int _currentIndex;
    /// <summary>
    /// Files taken from the clipboard data object; null in every other mode, which also turns off
    /// the StartWorking notification.
    /// </summary>
    private List<SelectedItem> _files;
    /// <summary>
    /// Documents being moved or copied; the list items themselves become CurrentDocument in turn.
    /// </summary>
    private List<HierarchyDocument> _documents;
    private DataObjectEx _dataObject;
    /// <summary>
    /// Decides what happens when a new document's name already exists in the target folder; it
    /// returns a NameExistsResult that newDocument acts on.
    /// </summary>
    private readonly DuplicateDocumentDelegate _duplicateDocumentForCreate;

    #endregion ClassificationProvider

    /// <summary>
    /// Only saveClassificationHelper is required. A missing duplicate delegate falls back to
    /// DefaultOnDuplicateDocumentForDocumentCreate, which offers just Rename or Abort.
    /// </summary>
    public ClassificationViewModel(ClassificationWindow w, IClassificationWindowViewModel mainViewModel, ISaveClassificationHelper saveClassificationHelper,
                                   DuplicateDocumentDelegate duplicateDocumentForCreateDelegate = null)
    {
        _mainViewModel = mainViewModel;
        _saveClassificationHelper = saveClassificationHelper ?? throw new ArgumentNullException(nameof(saveClassificationHelper));
        _duplicateDocumentForCreate = duplicateDocumentForCreateDelegate ?? DefaultOnDuplicateDocumentForDocumentCreate;
        Window = w;
        SetOkCommandVisible();
        CloseWindowCommand = new DelegateCommand(CloseWindowCommand_Execute, CloseWindowCommand_CanExecute);
        IsVisibleChangedCommand = new DelegateCommand<object>(IsVisibleChangedCommand_Execute);
        // The backing fields are set directly, so no change notification is raised during
        // construction.
        _isDirty = false;
        _isValid = true;
        // A placeholder element view model with no field settings is created here, because the
        // IsClassificationElementEnabled setter forwards to it before any Start* method replaces
        // it.
        ClassificationElementViewModel = new ClassificationDefaultElementViewModel(null, Window);
        // The helper needs the hierarchy provider and window to load and initialize the plugins
        // that the Start* methods later ask for controls.
        ClassificationHelper = new ClassificationHelper(_hierarchyProvider, Window, _log);
    }

    private int _progressBarValue;

    /// <summary>
    /// Bound to the progress bar; Document_Create sets it on the UI thread from its progress
    /// callback.
    /// </summary>
    public int ProgressBarValue
    {
        get => _progressBarValue;
        set => this.SetProperty(ref _progressBarValue, value);
    }

    #region Change tracking

    private bool _isDirty;
    /// <summary>
    /// True when the user or a plugin changed something, and also set by
    /// EnableAndShowDocument/EnableAndShowElement in non-edit modes. The modify routines skip
    /// rights and name checks while it is false.
    /// </summary>
    public bool IsDirty
    {
        get => _isDirty;
        set => this.SetProperty(ref _isDirty, value);
    }

    private bool _isValid;
    /// <summary>
    /// Only set during construction in this class; bindings and the change-tracking interface read
    /// it.
    /// </summary>
    public bool IsValid
    {
        get => _isValid;
        set => this.SetProperty(ref _isValid, value);
    }

    #endregion Change tracking

    #region Create New Element

    /// <summary>
    /// The continuation reads res.Result, so a faulted add rethrows inside the continuation, the
    /// returned task faults, and StartBackgroundTask logs the error.
    /// </summary>
    private Task<HierarchyElement> Element_Add(HierarchyElement newHierarchyElement)
    {
        return _hierarchyProvider.Element_AddAsync(newHierarchyElement, _parentItemUri).ContinueWith(res => element_AddAsync_Completed(res.Result));
    }

    /// <summary>
    /// On failure this re-enables the element controls, restores OK, hides the busy indicator,
    /// shows the error and closes with Cancel, returning null. On success the first of NewItemUris
    /// is taken as the new element. The default button is raised for the first created element,
    /// plugin hooks get every created element, and the URI is recorded before closing with Ok. The
    /// Cancel flag on the default-button args is not read on this path.
    /// </summary>
    private HierarchyElement element_AddAsync_Completed(HierarchyProviderResult<AddElementResult> e)
    {
        if (e.IsSuccess == false)
        {
            IsClassificationElementEnabled = true;
            SetOkCommandVisible();
            IsProcessingVisible = false;
            ShowFailureUI(Localization.Classification_ErrorElement);
            CloseWindow(CloseAction.Cancel);
            return null;
        }

        var newItemUri = new ItemURI(e.Result.NewItemUris.First());
        // Notify savable plugins
        _eventAggregator.GetEvent<HierarchyItemCreatedEvent>().Publish(newItemUri);

        // Save default properties
        ExecuteDefaultButton?.Invoke(this, ExecuteDefaultButtonEventArgs.CreateSave(e.Result.CreatedElements.First()));

        // Create is neither an update nor a document move, so each plugin gets both
        // RunSaveClassification and RunAfterSaveClassification for the created elements.
        this.RunAfterSaveClassification(ItemOperation.Create, e.Result.CreatedElements.ToArray());

        Window.ItemUris.Add(e.Result.NewItemUris.First());
        CloseWindow(CloseAction.Ok);
        return e.Result.CreatedElements.First();
    }

    /// <summary>
    /// Runs on a pool thread started by StartBackgroundTask. StartWorking is raised only for the
    /// last file of a clipboard batch: with three files and _currentIndex 2, 2 + 1 &gt;= 3 holds;
    /// with a single path, _files is null and nothing is raised.
    /// </summary>
    private async Task<string> Document_Create(HierarchyDocument newHierarchyDoc)
    {

        // If last document - notify that work starts
        if (_files != null && _currentIndex + 1 >= _files.Count && StartWorking != null)
        {
            DispatcherHelper.InvokeUi(() => StartWorking(this, newHierarchyDoc));
        }

        // Progress<T> captures the SynchronizationContext current at construction, which is none
        // on a pool thread, so callbacks run on the pool. That is why the bar value is marshalled
        // with InvokeUi, and the outer _progress gets the same value.
        var progress = new Progress<int>(value =>
        {
            DispatcherHelper.InvokeUi(() => ProgressBarValue = value);
            _progress?.Report(value);
        });
        // StopArchiving.Token lets the close command abort the upload; the file comes from
        // _currentFilePath and the target from _parentElement.
        var result = await _hierarchyProvider.Document_CreateAsync(newHierarchyDoc, _currentFilePath, _parentElement, false, progress, StopArchiving.Token);
        return document_CreateAsync_Completed(result);
    }

    /// <summary>
    /// On success the server URI replaces the local path in CurrentDocument.ItemUri before the
    /// default button and plugin hooks see the document. After that the result either feeds the
    /// next file of a batch or closes the dialog. The returned string is the new item URI, or null
    /// on failure.
    /// </summary>
    private string document_CreateAsync_Completed(HierarchyProviderResult<CreateDocumentResult> result)
    {
        if (result.IsSuccess)
        {
            _eventAggregator.GetEvent<HierarchyItemCreatedEvent>().Publish(result.Result.ItemUri);
            CurrentDocument.ItemUri = result.Result.ItemUri.ToString();
            // HierarchyDocument.Id is the numeric document id, which the create result does not carry (the eid is in ItemUri above):
            // CurrentDocument.Id = result.Result.ItemUri.TextEid;
            ExecuteDefaultButton?.Invoke(this, ExecuteDefaultButtonEventArgs.CreateSave(CurrentDocument));

            this.RunAfterSaveClassification(ItemOperation.Create, new[] { CurrentDocument });

            // In apply-to-all mode this document's attribute values are captured so the owner can
            // reapply them to the following files.
            if (ApplyToAll)
            {
                List<KeyValuePair<string, object>> currentDocumentAttributeValues = new List<KeyValuePair<string, object>>();
                // Only fields visible in at least one place, not system fields and not the name
                // are taken, so each later file keeps its own name; null values are dropped. For
                // example, a visible Title of "Q3" becomes the pair ("Title", "Q3") when Title is
                // its common name.
                foreach (DocumentFieldViewSettings fvs in _elementFormat.DocumentFieldViewSettings.Where(x => Nornenia.Unify.Common.EnumExtensions.HasAnyFlag(x.Visibility) && !x.SystemField && x.Field != DocumentField.WebDavName))
                {
                    var value = CurrentDocument[fvs.Field];
                    if (value == null) continue;
                    currentDocumentAttributeValues.Add(new KeyValuePair<string, object>(fvs.CommonName, value));
                }

                Window.DocumentAttributeValues = currentDocumentAttributeValues;
            }

            var itemURI = new ItemURI(CurrentDocument.ItemUri);
            // When apply-to-all is shown, the dialog is handling a batch, so NextFile loads the
            // next entry, or closes when none is left, instead of closing here.
            if (IsApplyToAllVisible)
            {
                NextFile();
            }
            else
            {
                // The short form of the URI is what the owner receives for a created document.
                Window.ItemUris.Add(itemURI.ShortUrl);
                CloseWindow(CloseAction.Ok);
            }
            return (string)itemURI;
        }

        IsClassificationDocumentEnabled = true;
        SetOkCommandVisible();
        IsProcessingVisible = false;
        // A failure caused by the user's cancel shows no error and does not close, so the dialog
        // stays open with its controls enabled again.
        if (!StopArchiving.IsCancellationRequested)
        {
            ShowFailureUI(Localization.Classification_ErrorDocument, CurrentDocument.WebDavName);
            CloseWindow(CloseAction.Cancel);
        }
        return null;
    }

    #endregion Create New Element

    #region Modify Element

    /// <summary>
    /// An edit with no dirty flag that still equals the original skips the provider. The default
    /// button is raised and the window closes, and the existing URI is returned. Otherwise the view
    /// model is told the element was modified and the provider call's result goes to
    /// element_ModifyAsync_Completed.
    /// </summary>
    private async Task<string> Element_Modify(HierarchyElement newHierarchyEle)
    {
        if (IsDirty == false && newHierarchyEle.Equals(_initialElement))
        {
            // If it's not being edited, just continue
            ClickExecuteDefaultButtonSaveAndClose(newHierarchyEle);
            return newHierarchyEle.ItemUri;
        }

        ClassificationElementViewModel.SetHierarchyElementModified(newHierarchyEle);
        return await _hierarchyProvider.Element_ModifyAsync(newHierarchyEle).ContinueWith(res => element_ModifyAsync_Completed(res.Result));
    }

    /// <summary>
    /// Update runs only the after-save plugin hook. Success closes through
    /// ClickExecuteDefaultButtonSaveAndClose, so a handler that cancels keeps the dialog open.
    /// Failure re-enables the element controls, shows the error and closes with Cancel.
    /// </summary>
    private string element_ModifyAsync_Completed(HierarchyProviderResult<HierarchyElement> result)
    {
        if (result.IsSuccess)
        {
            this.RunAfterSaveClassification(ItemOperation.Update, new[] { result.Result });
            Window.ItemUris.Add(result.Result.ItemUri);
            ClickExecuteDefaultButtonSaveAndClose(result.Result);
            return result.Result.ItemUri;
        }

        IsClassificationElementEnabled = true;
        SetOkCommandVisible();
        IsProcessingVisible = false;
        ShowFailureUI(Localization.Classification_ErrorModifyElement);
        CloseWindow(CloseAction.Cancel);
        return null;
    }

    #endregion Modify Element

    #region Modify Document

    /// <summary>
    /// Same no-change shortcut as Element_Modify, but compared with _initialDocument; the returned
    /// document is the one passed in, or null when the provider call fails.
    /// </summary>
    private async Task<HierarchyDocument> Document_ModifyAttributes(HierarchyDocument newHierarchyDoc)
    {
        if (IsDirty == false && newHierarchyDoc.Equals(_initialDocument))
        {
            // If it's not being edited, just continue
            ClickExecuteDefaultButtonSaveAndClose(newHierarchyDoc);
            return newHierarchyDoc;
        }

        ClassificationDocumentViewModel.SetHierarchyDocumentModified(newHierarchyDoc);
        var result = await _hierarchyProvider.Document_ModifyAttributesAsync(newHierarchyDoc);
        return document_ModifyAttributesAsync_Completed(result, newHierarchyDoc);
    }

    // Detect that document is locked
    private HierarchyDocument document_ModifyAttributesAsync_Completed(HierarchyProviderResult<string> result, HierarchyDocument hierarchyDocument)
    {
        // The provider result carries the item URI that is recorded for the owner.
        if (result.IsSuccess)
        {
            this.RunAfterSaveClassification(ItemOperation.Update, new[] { hierarchyDocument });
            Window.ItemUris.Add(result.Result);
            ClickExecuteDefaultButtonSaveAndClose(hierarchyDocument);
            return hierarchyDocument;
        }

        IsClassificationDocumentEnabled = true;
        SetOkCommandVisible();
        IsProcessingVisible = false;
        // RunSync blocks this completion, which runs on a pool thread, until VerifyCheckOutError
        // picks the message. It is given the generic modify error and a formatter for the locked
        // case that shows the name, checkout user and local checkout time.
        string message = AsyncHelpers.RunSync(() => HierarchyProvider.VerifyCheckOutError(result, hierarchyDocument,
            Localization.Classification_ErrorModifyDocument,
            doc => string.Format(Localization.UpdateDocument_Locked, doc.WebDavName, doc.CheckoutName, doc.CheckoutDate.Value.ToLocalTime())));
        // StartEditDocument does not set CurrentDocument, so in edit mode the caption falls back
        // to the name of the document being saved.
        ShowFailureUI(message, CurrentDocument?.WebDavName ?? hierarchyDocument.WebDavName);
        CloseWindow(CloseAction.Cancel);
        return null;
    }

    /// <summary>
    /// Used only by the Replace choice in newDocument: the document's ItemUri points at the
    /// existing item and filePath is the local file whose content overwrites it.
    /// </summary>
    private async Task<HierarchyDocument> Document_ModifyAttributesAndContent(HierarchyDocument existingHierarchyDoc, string filePath)
    {
        ClassificationDocumentViewModel.SetHierarchyDocumentModified(existingHierarchyDoc);
        var result = await _hierarchyProvider.Document_ModifyContentAndAttributesAsync(existingHierarchyDoc, filePath);
        return document_ModifyAttributesAndContentAsync_Completed(result, existingHierarchyDoc);
    }

    // Detect that document is locked
    private HierarchyDocument document_ModifyAttributesAndContentAsync_Completed(HierarchyProviderResult result, HierarchyDocument hierarchyDocument)
    {
        if (result.IsSuccess)
        {
            this.RunAfterSaveClassification(ItemOperation.Update, new[] { hierarchyDocument });
            Window.ItemUris.Add(hierarchyDocument.ItemUri);
            ClickExecuteDefaultButtonSaveAndClose(hierarchyDocument);
            return hierarchyDocument;
        }

        IsClassificationDocumentEnabled = true;
        SetOkCommandVisible();
        IsProcessingVisible = false;
        string message = AsyncHelpers.RunSync(() => HierarchyProvider.VerifyCheckOutError(result, hierarchyDocument,
            Localization.Classification_ErrorModifyDocument,
            doc => string.Format(Localization.UpdateDocument_Locked, doc.WebDavName, doc.CheckoutName, doc.CheckoutDate.Value.ToLocalTime())));
        ShowFailureUI(message, CurrentDocument?.WebDavName ?? hierarchyDocument.WebDavName);
        CloseWindow(CloseAction.Cancel);
        return null;
    }

    #endregion Modify Document

    #region Move Element

    /// <summary>
    /// The element is moved under _parentElement, which StartMoveElement set to the target.
    /// </summary>
    private Task<string> Element_Move(HierarchyElement newHierarchyEle)
    {
        return _hierarchyProvider.Element_MoveAsync(newHierarchyEle, _parentElement).ContinueWith(res => element_MoveAsync_Completed(res.Result));
    }

    /// <summary>
    /// The provider returns the moved element's new URI.
    /// </summary>
    private string element_MoveAsync_Completed(HierarchyProviderResult<string> result)
    {
        if (result.IsSuccess)
        {
            // The moved element is fetched again for the plugins and the default-button save.
            var hierarchyElement = AsyncHelpers.RunSync(() => _hierarchyProvider.Element_GetAsync(result.Result)).Result;

            //save customizations
            this.RunAfterSaveClassification(ItemOperation.Move, hierarchyElement);

            // Unlike the document paths, the handler sees the refetched element rather than the
            // one edited in the dialog.
            if (ExecuteDefaultButton != null)
            {
                ExecuteDefaultButton(this, ExecuteDefaultButtonEventArgs.CreateSave(hierarchyElement));
            }
            // On success the refetched element goes through the Move plugin hooks; because its
            // static type is HierarchyElement, both the save and after-save hooks run. Failure
            // re-enables the element controls and closes with Cancel.
            Window.ItemUris.Add(result.Result);
            CloseWindow(CloseAction.Ok);
            return result.Result;
        }

        IsClassificationElementEnabled = true;
        SetOkCommandVisible();
        IsProcessingVisible = false;
        ShowFailureUI(Localization.Classification_ErrorMoveElement);
        CloseWindow(CloseAction.Cancel);
        return null;
    }

    #endregion Move Element

    #region Move Document

    /// <summary>
    /// The document goes to _parentItemUri; the awaited result is handled by
    /// document_MoveAsync_Completed on the same pool thread.
    /// </summary>
    private async Task<string> Document_Move(HierarchyDocument newHierarchyDoc)
    {
        var result = await _hierarchyProvider.Document_MoveAsync(newHierarchyDoc, _parentItemUri);
        return document_MoveAsync_Completed(result);
    }

    /// <summary>
    /// Mirrors document_CreateAsync_Completed. The returned target URI is published as a created
    /// item and stored in CurrentDocument, attributes are captured in apply-to-all mode, and the
    /// batch continues or the dialog closes. Failure always shows the error and closes with Cancel,
    /// with no cancellation check.
    /// </summary>
    private string document_MoveAsync_Completed(HierarchyProviderResult<string> result)
    {
        if (result.IsSuccess)
        {
            string targetUri = result.Result;
            var targetItemUri = new ItemURI(targetUri);
            _eventAggregator.GetEvent<HierarchyItemCreatedEvent>().Publish(targetItemUri);

            CurrentDocument.ItemUri = targetUri;
            ExecuteDefaultButton?.Invoke(this, ExecuteDefaultButtonEventArgs.CreateSave(CurrentDocument));

            // A document move runs only the after-save plugin hook.
            this.RunAfterSaveClassification(ItemOperation.Move, new[] { CurrentDocument });

            if (ApplyToAll)
            {
                List<KeyValuePair<string, object>> currentDocumentAttributeValues = new List<KeyValuePair<string, object>>();
                foreach (DocumentFieldViewSettings fvs in _elementFormat.DocumentFieldViewSettings.Where(x => Nornenia.Unify.Common.EnumExtensions.HasAnyFlag(x.Visibility) && !x.SystemField && x.Field != DocumentField.WebDavName))
                {
                    var value = CurrentDocument[fvs.Field];
                    if (value == null) continue;
                    currentDocumentAttributeValues.Add(new KeyValuePair<string, object>(fvs.CommonName, value));
                }

                Window.DocumentAttributeValues = currentDocumentAttributeValues;
            }

            // With apply-to-all shown, the next document of _documents is loaded instead of
            // closing.
            if (IsApplyToAllVisible)
            {
                NextFile();
            }
            else
            {
                Window.ItemUris.Add(targetUri);
                CloseWindow(CloseAction.Ok);
            }
            return targetUri;
        }
        else
        {
            IsClassificationDocumentEnabled = true;
            SetOkCommandVisible();
            IsProcessingVisible = false;
            ShowFailureUI(Localization.Classification_ErrorMoveDocument, CurrentDocument.WebDavName);
            CloseWindow(CloseAction.Cancel);
            return null;
        }
    }

    #endregion Move Document

    #region Copy Document

    /// <summary>
    /// Copies into _parentItemUri; the result holds the URI of the new copy.
    /// </summary>
    private async Task<string> Document_Copy(HierarchyDocument newHierarchyDoc)
    {
        var result = await _hierarchyProvider.Document_CopyAsync(newHierarchyDoc, _parentItemUri);
        return document_CopyAsync_Completed(result);
    }

    /// <summary>
    /// Same flow as document_MoveAsync_Completed, except that plugins run both save hooks because
    /// the operation is Copy.
    /// </summary>
    private string document_CopyAsync_Completed(HierarchyProviderResult<string> e)
    {
        if (e.IsSuccess)
        {
            string targetUri = e.Result;
            var targetItemUri = new ItemURI(targetUri);
            _eventAggregator.GetEvent<HierarchyItemCreatedEvent>().Publish(targetItemUri);

            CurrentDocument.ItemUri = targetUri;
            ExecuteDefaultButton?.Invoke(this, ExecuteDefaultButtonEventArgs.CreateSave(CurrentDocument));

            this.RunAfterSaveClassification(ItemOperation.Copy, new[] { CurrentDocument });

            if (ApplyToAll)
            {
                List<KeyValuePair<string, object>> currentDocumentAttributeValues = new List<KeyValuePair<string, object>>();
                foreach (DocumentFieldViewSettings fvs in _elementFormat.DocumentFieldViewSettings.Where(x => Nornenia.Unify.Common.EnumExtensions.HasAnyFlag(x.Visibility) && !x.SystemField && x.Field != DocumentField.WebDavName))
                {
                    var value = CurrentDocument[fvs.Field];
                    if (value == null) continue;
                    currentDocumentAttributeValues.Add(new KeyValuePair<string, object>(fvs.CommonName, value));
                }

                Window.DocumentAttributeValues = currentDocumentAttributeValues;
            }

            if (IsApplyToAllVisible)
            {
                NextFile();
            }
            else
            {
                Window.ItemUris.Add(targetUri);
                CloseWindow(CloseAction.Ok);
            }

            return targetUri;
        }
        else
        {
            IsClassificationDocumentEnabled = true;
            SetOkCommandVisible();
            IsProcessingVisible = false;
            ShowFailureUI(Localization.Classification_ErrorCopyDocument, CurrentDocument.WebDavName);
            CloseWindow(CloseAction.Cancel);
            return null;
        }
    }

    #endregion Copy Document

    /// <summary>
    /// Called once per successful operation with the saved items. For each plugin, Create, Copy and
    /// element Move run RunSaveClassification and then RunAfterSaveClassification. Update and a
    /// Move of HierarchyDocument run only the after-save hook. The test uses the static type T, so
    /// new[] { CurrentDocument } infers HierarchyDocument.
    /// </summary>
    private void RunAfterSaveClassification<T>(ItemOperation operation, params T[] items) where T : HierarchyItem
    {
        foreach (var plugin in pluginsUsed)
        {
            bool isModify = operation == ItemOperation.Update;
            bool isDocumentMove = operation == ItemOperation.Move && typeof(T) == typeof(HierarchyDocument);
            if (!isModify && !isDocumentMove)
            {
                _saveClassificationHelper.RunSaveClassification(Window, plugin, operation, items);
            }
            // The after-save hook is asynchronous and is waited on for each plugin in turn, so
            // plugins finish in list order before the window closes.
            AsyncHelpers.RunSync(() => _saveClassificationHelper.RunAfterSaveClassification(Window, plugin, operation, items));
        }
    }

    /// <summary>
    /// The save args let a handler veto closing. When Cancel is set, both the element and the
    /// document controls are re-enabled and the dialog stays open. With no handler, or no veto, it
    /// closes with Ok.
    /// </summary>
    private void ClickExecuteDefaultButtonSaveAndClose(HierarchyItem hierarchyDocument)
    {
        if (ExecuteDefaultButton != null)
        {
            var args = ExecuteDefaultButtonEventArgs.CreateSave(hierarchyDocument);
            ExecuteDefaultButton(this, args);
            if (args.Cancel)
            {
                EnableDocumentButtons();
                EnableElementButtons();
                return;
            }
        }
        CloseWindow(CloseAction.Ok);
    }

    /// <summary>
    /// Advances the batch after a successful create, move or copy. If an entry remains, it loads
    /// the document, asks the plugins for new controls, and either saves at once in apply-to-all
    /// mode or re-enables the form for review. Once the index passes the end, the last saved
    /// document's URI is recorded and the dialog closes. Example: with three files, saving the
    /// third makes the index 3, which is not below 3, so the dialog closes.
    /// </summary>
    private void NextFile()
    {
        _currentIndex++;
        // Either list counts, so the same method serves clipboard file batches and move/copy
        // document lists.
        if ((_files != null && _currentIndex < _files.Count) || (_documents != null && _currentIndex < _documents.Count))
        {
            SetCurrentDocument();
            ClassificationDocumentViewModel.SetHierarchyDocument(CurrentDocument, true);
            bool skipCurrentIndex = false;

            // Invoke is synchronous, so skipCurrentIndex is settled before it is tested below.
            // pluginsUsed is not rebuilt here; the plugins chosen at start are asked again for
            // each entry.
            Helper.CurrentDispatcher.Invoke(() =>
            {
                PluginControls.Clear();
                foreach (var plugin in pluginsUsed)
                {
                    try
                    {
                        var tempControl = plugin.GetCreateNewControl(_parentElement, _elementFormat, CurrentDocument);
                        // A plugin may return a bool instead of a control. false vetoes this entry
                        // and the return leaves the lambda, so later plugins are not asked; true
                        // yields no control and is ignored.
                        if (tempControl is bool)
                        {
                            if (tempControl as bool? == false)
                            {
                                // The plugin has stopped the classification/creation for this document, we need to skip and continue with the next one
                                skipCurrentIndex = true;
                                return;
                            }
                        }
                        var control = tempControl as Control;
                        ClassificationDocumentViewModel.SetHierarchyDocument(CurrentDocument, true);
                        if (control != null)
                        {
                            PluginControls.Add(control);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogAndShowPluginFailureUI(plugin, ex, "NextFile/GetCreateNewControl");
                    }
                }
            });

            if (skipCurrentIndex)
            {
                // The vetoed entry is skipped by recursing, which advances the index again and may
                // end the batch and close.
                NextFile();
                return;
            }

            if (ApplyToAll)
            {
                // A cancel requested during the previous upload stops the automatic chain here and
                // leaves the form enabled on the current entry.
                if (StopArchiving.IsCancellationRequested)
                {
                    IsClassificationDocumentEnabled = true;
                    SetOkCommandVisible();
                    IsProcessingVisible = false;
                    // A new source is needed because a cancelled token stays cancelled; without it
                    // the next Save would abort at once.
                    StopArchiving = new CancellationTokenSource(); //reset archiving
                    return;
                }
                // Save calls the same routine again, and its completion calls NextFile, so an
                // apply-to-all batch runs entry after entry without user input.
                Save();
                return;
            }

            IsClassificationDocumentEnabled = true;
            SetOkCommandVisible();
            IsProcessingVisible = false;
            return;
        }

        // CurrentDocument is still the entry saved last, since the index now points past the end.
        Window.ItemUris.Add(CurrentDocument.ItemUri);
        CloseWindow(CloseAction.Ok);
    }

    /// <summary>
    /// Fire-and-forget on the thread pool. Task.Run unwraps the returned task, so its faults
    /// surface here. A faulted or cancelled task is logged as an error and one that ran to
    /// completion is logged at debug level. Because nothing awaits it, Save returns once validation
    /// is done while the provider call continues.
    /// </summary>
    private void StartBackgroundTask(Func<Task> asyncAction,
                                    [CallerMemberName] string methodName = null)
    {
        var task = Task.Run(asyncAction);

        task.ContinueWith(t => _log.Error(t.Exception, "Background task in {MethodName:l}() failed", methodName),
                          TaskContinuationOptions.NotOnRanToCompletion);
        task.ContinueWith(t => _log.Debug("Background task in {MethodNam:l}() exited.", methodName),
                          TaskContinuationOptions.NotOnFaulted);
    }

    /// <summary>
    /// Same as the non-generic overload, but the debug entry also carries the task's result.
    /// </summary>
    private void StartBackgroundTask<T>(Func<Task<T>> asyncAction,
                                        [CallerMemberName] string methodName = null)
    {
        var task = Task.Run(asyncAction);

        task.ContinueWith(t => _log.Error(t.Exception, "Background task in {MethodName:l}() failed", methodName),
                          TaskContinuationOptions.NotOnRanToCompletion);
        task.ContinueWith(t => _log.Debug("Background task in {MethodName:l}() exited with: {{Result}}", methodName, t.Result),
                          TaskContinuationOptions.NotOnFaulted);
    }

    /// <summary>
    /// p must be a boxed Visibility. The flag is not cleared here, so each later change to Visible
    /// runs the OK command again.
    /// </summary>
    public void IsVisibleChangedCommand_Execute(object p)
    {
        if (((Visibility)p == Visibility.Visible) && _shouldbeExecuted)
        {
            _mainViewModel.OkCommand.Execute(null);
        }
    }

    /// <summary>
    /// Element controls and the main commands are disabled first for every type. Each routine only
    /// validates and launches a background task, so RunSync returns before the provider call
    /// finishes, and the completion handlers restore the UI.
    /// </summary>
    public void Save()
    {
        DisableElementButtons();

        switch (_classificationType)
        {
            case ClassificationType.NewElement:
                AsyncHelpers.RunSync(newElement);
                return;
            case ClassificationType.NewDocument:
                AsyncHelpers.RunSync(newDocument);
                return;
            case ClassificationType.ModifyElement:
                AsyncHelpers.RunSync(ModifyElement);
                return;
            case ClassificationType.ModifyDocument:
                AsyncHelpers.RunSync(ModifyDocument);
                return;
            case ClassificationType.MoveElement:
                AsyncHelpers.RunSync(moveElement);
                return;
            case ClassificationType.MoveDocument:
                AsyncHelpers.RunSync(moveDocument);
                return;
            case ClassificationType.CopyDocument:
                AsyncHelpers.RunSync(copyDocument);
                return;
        }
    }

    /// <summary>
    /// Order matters: the token is reset, the element is built with plugin changes applied, the
    /// Create right is checked on the parent URI, and the name is validated with the format id. A
    /// null validation result means the name is free. Otherwise the user may accept the recommended
    /// name or go back to the form. A failed validation call re-enables the form and reports a name
    /// error.
    /// </summary>
    private async Task newElement()
    {
        StopArchiving = new CancellationTokenSource(); //reset archiving

        HierarchyElement newHierarchyElement = ClassificationElementViewModel.GetModifiedHierarchyElement(pluginsUsed, ItemOperation.Create, Window);

        // A failed rights query counts as not allowed; the check itself re-enables the controls
        // and shows the no-right message.
        if (await checkSecurity_Folder_NotAllowed(_parentItemUri, FolderRights.Create, newHierarchyElement.ToCommonNameValueList()))
        {
            return;
        }

        var validationResult = await _hierarchyProvider.Element_ValidateNameForCreateAsync(newHierarchyElement.WebDavName, _parentItemUri, newHierarchyElement.FormatId);

        if (validationResult.IsSuccess)
        {
            if (validationResult.Result == null)
            {
                StartBackgroundTask(() => Element_Add(newHierarchyElement), nameof(newElement));
            }
            else
            {
                string message = validationResult.Result.NameAlreadyExistsMessage(newHierarchyElement.WebDavName);
                if (QueryYesNoUI(message))
                {
                    newHierarchyElement.WebDavName = validationResult.Result.RecommendedName;
                    StartBackgroundTask(() => Element_Add(newHierarchyElement), nameof(newElement));
                }
                else
                {
                    EnableElementButtons();
                }
            }
            return;
        }

        //enable
        EnableElementButtons();

        //message
        ShowFailureUI(Localization.Classification_ErrorNameUnique);
    }

    /// <summary>
    /// Same checks as newElement, but for a document in _parentElement. An existing name is
    /// resolved by _duplicateDocumentForCreate, and each NameExistsResult leads to a different
    /// path.
    /// </summary>
    private async Task newDocument()
    {
        DisableDocumentButtons();

        StopArchiving = new CancellationTokenSource(); //reset archiving

        HierarchyDocument newHierarchyDoc = ClassificationDocumentViewModel.GetModifiedHierarchyDocument(pluginsUsed, ItemOperation.Create, Window);

        // Creating a document needs the Create right on the parent folder.
        if (await checkSecurity_Document_NotAllowed(_parentElement.ItemUri, DocumentRights.Create, newHierarchyDoc.ToCommonNameValueList()))
        {
            return;
        }

        // Validation returns a NameUnique only when the name is taken; it carries the recommended
        // name and the URI of the item found.
        var validationResult = await _hierarchyProvider.Document_ValidateNameForCreateAsync(newHierarchyDoc.WebDavName, _parentElement.ItemUri);

        if (validationResult.IsSuccess)
        {
            NameUnique nameUnique = validationResult.Result;
            if (nameUnique == null)
            {
                StartBackgroundTask(() => Document_Create(newHierarchyDoc), nameof(newDocument));
                return;
            }

            // Replace and Skip can only come from a custom delegate; the default offers Rename or
            // Abort.
            NameExistsResult selected = _duplicateDocumentForCreate(newHierarchyDoc.WebDavName, nameUnique, _parentElement.ItemUri, Window);

            switch (selected)
            {
                case NameExistsResult.Abort:
                    EnableDocumentButtons();
                    break;

                case NameExistsResult.Rename:
                    newHierarchyDoc.WebDavName = nameUnique.RecommendedName;
                    StartBackgroundTask(() => Document_Create(newHierarchyDoc), nameof(newDocument));
                    break;

                case NameExistsResult.Replace:
                    // Until creation, ItemUri holds the local file path set by
                    // StartNewDocumentFromPath or SetCurrentDocument. It is kept as the content
                    // source before ItemUri is pointed at the existing item. The replace completes
                    // through ClickExecuteDefaultButtonSaveAndClose and does not call NextFile.
                    var filePath = newHierarchyDoc.ItemUri;
                    newHierarchyDoc.ItemUri = nameUnique.FoundItemUri;
                    StartBackgroundTask(() => Document_ModifyAttributesAndContent(newHierarchyDoc, filePath), nameof(newDocument));
                    break;

                case NameExistsResult.Skip:
                    // Skip closes with Ok without creating anything; Window.Skip tells the owner
                    // this file was passed over.
                    Window.Skip = true;
                    CloseWindow(CloseAction.Ok);
                    break;

                case NameExistsResult.NotSet:
                default:
                    EnableDocumentButtons();
                    break;
            }
            return;
        }

        //enable
        EnableDocumentButtons();

        //message
        ShowFailureUI(Localization.Classification_ErrorNameUnique);
    }

    /// <summary>
    /// Fallback for the duplicate delegate: yes renames to the recommended name and no aborts.
    /// Replace and Skip are never returned, and parentElementItemUri and parentWindow are not used.
    /// </summary>
    private NameExistsResult DefaultOnDuplicateDocumentForDocumentCreate(string newWebDavName, NameUnique nameUnique, string parentElementItemUri, Window parentWindow)
    {
        string message = nameUnique.NameAlreadyExistsMessage(newWebDavName);

        if (QueryYesNoUI(message))
        {
            return NameExistsResult.Rename;
        }

        return NameExistsResult.Abort;
    }

    /// <summary>
    /// Uses the element as edited in the view model. With nothing dirty, the rights and name checks
    /// are skipped and Element_Modify decides whether to call the provider. Otherwise the Modify
    /// right is checked on the element itself, and the name is validated for update so the
    /// element's own name does not count as a clash.
    /// </summary>
    private async Task ModifyElement()
    {
        HierarchyElement newHierarchyElement = ClassificationElementViewModel.GetUnmodifiedHierarchyElement(pluginsUsed, ItemOperation.Update, Window);

        if (!IsDirty)
        {
            StartBackgroundTask(() => Element_Modify(newHierarchyElement), nameof(ModifyElement));
            return;
        }

        if (await checkSecurity_Folder_NotAllowed(newHierarchyElement.ItemUri, FolderRights.Modify, newHierarchyElement.ToCommonNameValueList()))
        {
            return;
        }

        var validationResult = await _hierarchyProvider.Element_ValidateNameForUpdateAsync(newHierarchyElement.WebDavName, newHierarchyElement.ItemUri);

        if (validationResult.IsSuccess)
        {
            if (validationResult.Result == null)
            {
                StartBackgroundTask(() => Element_Modify(newHierarchyElement), nameof(ModifyElement));
            }
            else
            {
                string message = validationResult.Result.NameAlreadyExistsMessage(newHierarchyElement.WebDavName);
                if (QueryYesNoUI(message))
                {
                    newHierarchyElement.WebDavName = validationResult.Result.RecommendedName;
                    StartBackgroundTask(() => Element_Modify(newHierarchyElement), nameof(ModifyElement));
                }
                else
                {
                    EnableElementButtons();
                }
            }
            return;
        }

        //enable
        EnableElementButtons();

        //message
        ShowFailureUI(Localization.Classification_ErrorNameUnique);
    }

    /// <summary>
    /// Document counterpart of ModifyElement: the ModifyAllowed right is checked on the document's
    /// own URI. The view model is called without a window.
    /// </summary>
    private async Task ModifyDocument()
    {
        DisableDocumentButtons();
        StopArchiving = new CancellationTokenSource(); //reset archiving

        var newHierarchyDoc = ClassificationDocumentViewModel.GetUnmodifiedHierarchyDocument(pluginsUsed, ItemOperation.Update, null);

        if (!IsDirty)
        {
            StartBackgroundTask(() => Document_ModifyAttributes(newHierarchyDoc), nameof(ModifyDocument));
            return;
        }

        if (await checkSecurity_Document_NotAllowed(newHierarchyDoc.ItemUri, DocumentRights.ModifyAllowed, newHierarchyDoc.ToCommonNameValueList()))
        {
            return;
        }

        var validationResult = await _hierarchyProvider.Document_ValidateNameForUpdateAsync(newHierarchyDoc.WebDavName, newHierarchyDoc.ItemUri);

        if (validationResult.IsSuccess)
        {
            if (validationResult.Result == null)
            {
                StartBackgroundTask(() => Document_ModifyAttributes(newHierarchyDoc), nameof(ModifyDocument));
            }
            else
            {
                string message = validationResult.Result.NameAlreadyExistsMessage(newHierarchyDoc.WebDavName);
                if (QueryYesNoUI(message))
                {
                    newHierarchyDoc.WebDavName = validationResult.Result.RecommendedName;
                    StartBackgroundTask(() => Document_ModifyAttributes(newHierarchyDoc), nameof(ModifyDocument));
                }
                else
                {
                    EnableDocumentButtons();
                }
            }
            return;
        }

        //enable
        EnableDocumentButtons();

        //message
        ShowFailureUI(Localization.Classification_ErrorNameUnique);
    }

    /// <summary>
    /// A move is validated like a create in the target: the Create right on _parentElement and a
    /// name check that includes the element format.
    /// </summary>
    private async Task moveElement()
    {
        HierarchyElement newHierarchyElement = ClassificationElementViewModel.GetModifiedHierarchyElement(pluginsUsed, ItemOperation.Move, Window);

        if (await checkSecurity_Folder_NotAllowed(_parentElement.ItemUri, FolderRights.Create, newHierarchyElement.ToCommonNameValueList()))
        {
            return;
        }

        var validationResult = await _hierarchyProvider.Element_ValidateNameForCreateAsync(newHierarchyElement.WebDavName, _parentElement.ItemUri, newHierarchyElement.FormatId);

        if (validationResult.IsSuccess)
        {
            if (validationResult.Result == null)
            {
                StartBackgroundTask(() => Element_Move(newHierarchyElement), nameof(moveElement));
            }
            else
            {
                string message = validationResult.Result.NameAlreadyExistsMessage(newHierarchyElement.WebDavName);
                if (QueryYesNoUI(message))
                {
                    newHierarchyElement.WebDavName = validationResult.Result.RecommendedName;
                    StartBackgroundTask(() => Element_Move(newHierarchyElement), nameof(moveElement));
                }
                else
                {
                    EnableElementButtons();
                }
            }
            return;
        }

        //enable
        EnableElementButtons();

        //message
        ShowFailureUI(Localization.Classification_ErrorNameUnique);
    }

    /// <summary>
    /// A document move needs the Create right in the target, and its name is checked as a create
    /// there. A clash is first tested for being a link that already points at this target.
    /// </summary>
    private async Task moveDocument()
    {
        DisableDocumentButtons();
        StopArchiving = new CancellationTokenSource(); //reset archiving

        HierarchyDocument newHierarchyDoc = ClassificationDocumentViewModel.GetModifiedHierarchyDocument(pluginsUsed, ItemOperation.Move, Window);

        if (await checkSecurity_Document_NotAllowed(_parentElement.ItemUri, DocumentRights.Create, newHierarchyDoc.ToCommonNameValueList()))
        {
            return;
        }

        var validationResult = await _hierarchyProvider.Document_ValidateNameForCreateAsync(newHierarchyDoc.WebDavName, _parentElement.ItemUri);

        if (validationResult.IsSuccess)
        {
            if (validationResult.Result == null)
            {
                StartBackgroundTask(() => Document_Move(newHierarchyDoc), nameof(moveDocument));
            }
            else
            {
                var url = new ItemURI(validationResult.Result.FoundItemUri);
                // The found item is a link whose short URL is the target parent itself, so
                // renaming cannot help and the move is refused with a dedicated message.
                if (url.IsLinkItselve && url.ShortItemUrl == _parentElement.ItemUri)
                {
                    ShowFailureUI(string.Format(Common.Resources.Localization.ValidationError_DocumentLinkExists_Format, newHierarchyDoc.WebDavName));
                    return; //target already has link to parent
                }

                string message = validationResult.Result.NameAlreadyExistsMessage(newHierarchyDoc.WebDavName);
                if (QueryYesNoUI(message))
                {
                    newHierarchyDoc.WebDavName = validationResult.Result.RecommendedName;
                    StartBackgroundTask(() => Document_Move(newHierarchyDoc), nameof(moveDocument));
                }
                else
                {
                    EnableDocumentButtons();
                }
            }
            return;
        }

        //enable
        EnableDocumentButtons();

        //message
        ShowFailureUI(Localization.Classification_ErrorNameUnique);
    }

    /// <summary>
    /// Same checks as moveDocument without the link test; the copy keeps the edited attributes of
    /// CurrentDocument.
    /// </summary>
    private async Task copyDocument()
    {
        DisableDocumentButtons();
        StopArchiving = new CancellationTokenSource(); //reset archiving

        HierarchyDocument newHierarchyDoc = ClassificationDocumentViewModel.GetModifiedHierarchyDocument(pluginsUsed, ItemOperation.Copy, Window);

        if (await checkSecurity_Document_NotAllowed(_parentElement.ItemUri, DocumentRights.Create, newHierarchyDoc.ToCommonNameValueList()))
        {
            return;
        }

        var validationResult = await _hierarchyProvider.Document_ValidateNameForCreateAsync(newHierarchyDoc.WebDavName, _parentElement.ItemUri);

        if (validationResult.IsSuccess)
        {
            if (validationResult.Result == null)
            {
                StartBackgroundTask(() => Document_Copy(newHierarchyDoc), nameof(copyDocument));
            }
            else
            {
                string message = validationResult.Result.NameAlreadyExistsMessage(newHierarchyDoc.WebDavName);
                if (QueryYesNoUI(message))
                {
                    newHierarchyDoc.WebDavName = validationResult.Result.RecommendedName;
                    StartBackgroundTask(() => Document_Copy(newHierarchyDoc), nameof(copyDocument));
                }
                else
                {
                    EnableDocumentButtons();
                }
            }
            return;
        }

        //enable
        EnableDocumentButtons();

        //message
        ShowFailureUI(Localization.Classification_ErrorNameUnique);
    }

    /// <summary>
    /// The message is passed through String.Format only when args are given, so braces in it
    /// must be escaped only then.
    /// </summary>
    private bool QueryYesNoUI(string format, params object[] args)
    {
        // Every caller in this class passes only a message, so it is shown as it is and its braces
        // need no escaping.
        return CommonService.MessageBoxHelper.QueryYesNoUI(Window, args == null || args.Length == 0 ? format : String.Format(format, args));
    }

    /// <summary>
    /// Owner is the dialog window so the box stays on top of it; the caption, when given, is
    /// usually the document name.
    /// </summary>
    private void ShowFailureUI(string message, string caption = null)
    {
        CommonService.MessageBoxHelper.ShowFailureUI(message: message, caption: caption, owner: Window);
    }

    /// <summary>
    /// The plugin's ToString names it in the box, and scope records which Start or NextFile step
    /// asked for its control.
    /// </summary>
    private void LogAndShowPluginFailureUI(IClassification plugin, Exception error, string scope)
    {
        CommonService.MessageBoxHelper.ShowFailureUI($"{plugin}: {error?.Message ?? "<null>"}", owner: Window);
        _log.Error(error, "In {Scope:l} initializing plugin {Plugin}", scope, plugin);
    }

    #region Element & Document handling

    /// <summary>
    /// Each Disable/Enable pair toggles its own area's enabled flag together with the main commands
    /// and the busy indicator. Save always disables the element area, and the document routines
    /// also disable the document area.
    /// </summary>
    private void DisableElementButtons()
    {
        IsClassificationElementEnabled = false;
        DisableButtons();
    }

    private void DisableDocumentButtons()
    {
        IsClassificationDocumentEnabled = false;
        DisableButtons();
    }

    private void DisableButtons()
    {
        // The main view model greys out its commands, such as OK, while an operation runs.
        _mainViewModel.DisableCommands();
        IsProcessingVisible = true;
    }

    private void EnableElementButtons()
    {
        IsClassificationElementEnabled = true;
        EnableButtons();
    }

    private void EnableDocumentButtons()
    {
        IsClassificationDocumentEnabled = true;
        EnableButtons();
    }

    /// <summary>
    /// Every validation failure, veto or user "no" calls one of the Enable* methods, so the form
    /// becomes editable again.
    /// </summary>
    private void EnableButtons()
    {
        _mainViewModel.EnableCommands();
        IsProcessingVisible = false;
    }

    /// <summary>
    /// Called at construction and on every failure path so the OK command can be used again.
    /// </summary>
    private void SetOkCommandVisible()
    {
        _mainViewModel.IsOkCommandVisible = true;
    }


    /// <summary>
    /// Returns true when the action is NOT allowed, and also when the rights query itself fails; in
    /// that case it re-enables the element area and shows the no-right message for the requested
    /// right.
    /// </summary>
    private async Task<bool> checkSecurity_Folder_NotAllowed(string itemUri, FolderRights folderRights, List<NameValue> properties)
    {
        var result = await _hierarchyProvider.Security_IsAllowedAsync(itemUri, folderRights, properties);
        if (result.IsSuccess && result.Result)
        {
            return false;
        }

        // Error: No rights, enable buttons again
        EnableElementButtons();
        CommonService.MessageBoxHelper.ShowNoRightUI(Window, folderRights);
        return true;
    }

    /// <summary>
    /// Same contract as checkSecurity_Folder_NotAllowed, for document rights and the document area.
    /// </summary>
    private async Task<bool> checkSecurity_Document_NotAllowed(string itemUri, DocumentRights documentRights, List<NameValue> properties)
    {
        var result = await _hierarchyProvider.Security_IsAllowedAsync(itemUri, documentRights, properties);
        if (result.IsSuccess && result.Result)
        {
            return false;
        }

        // Error: No rights, enable buttons again
        EnableDocumentButtons();
        CommonService.MessageBoxHelper.ShowNoRightUI(Window, documentRights);
        return true;
    }
    #endregion Element & Document Checks

    #region Button Commands & Events

    /// <summary>
    /// A new command is built on each read. A local file, during creation from a path or the
    /// clipboard, is opened from disk; otherwise the stored document is opened through the
    /// provider, and a failure is reported.
    /// </summary>
    public ICommand Button_OpenDoc
    {
        get
        {
            return new DelegateCommand(()=> {
                // Open from disk
                if (_currentFilePath != null)
                {
                    // The file opens directly and nothing is uploaded.
                    ProcessHelper.Start(_currentFilePath, true);
                    return;
                }

                // Open from Client
                if (ClassificationDocumentViewModel != null)
                {
                    // The unmodified document is used, so unsaved edits in the form do not change
                    // which item is opened.
                    var clientDocument = ClassificationDocumentViewModel.GetUnmodifiedHierarchyDocument();
                    var result = AsyncHelpers.RunSync(() => _hierarchyProvider.Document_OpenAsync(clientDocument));

                    if (result.IsFailure)
                    {
                        ShowFailureUI(Localization.Classification_ErrorOpenDocument);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Raised on the UI thread before the last file of a clipboard batch is uploaded.
    /// </summary>
    public event EventHandler<HierarchyItem> StartWorking;
    /// <summary>
    /// Handlers receive save args after each successful operation, or custom ids via
    /// ClickExecuteDefaultButton, and may set Cancel to keep the dialog open.
    /// </summary>
    public event EventHandler<ExecuteDefaultButtonEventArgs> ExecuteDefaultButton;

    /// <summary>
    /// Returns the handler's Cancel flag, or false when nobody is subscribed.
    /// </summary>
    public bool ClickExecuteDefaultButton(string id, HierarchyItem hierarchyItem = null)
    {
        if (ExecuteDefaultButton != null)
        {
            ExecuteDefaultButtonEventArgs args = ExecuteDefaultButtonEventArgs.Create(id, hierarchyItem);
            ExecuteDefaultButton(this, args);
            return args.Cancel;
        }
        return false;
    }

    #endregion Buttons Commands & Events

    #region IProcessingViewmodel & IHierarchyProviderViewmodel

    /// <summary>
    /// Only a running operation is affected, by cancelling its token; when nothing is running, this
    /// method does nothing.
    /// </summary>
    public void CloseWindowCommand_Execute()
    {
        if (IsProcessingVisible)
        {
            StopArchiving.Cancel(); //cancel archiving
        }
    }

    /// <summary>
    /// Always enabled, so the close action can cancel an upload at any time.
    /// </summary>
    public bool CloseWindowCommand_CanExecute()
    {
        return true;
    }

    #endregion IProcessingViewmodel & IHierarchyProviderViewmodel

    // Multi(Document & Element visible) / Visibility Task: Visbility is depending on where window is opened
    public bool IsProcessingVisible
    {
        // The busy indicator; it notifies on every set, even when the value does not change.
        get => _isProcessionVisible;
        set
        {
            _isProcessionVisible = value;
            Notify("IsProcessingVisible");
        }
    }

    // Multi(Document & Element visible) / Enabled Task: enable/disable all controls when processing
    public bool IsClassificationElementEnabled
    {
        // Element area enable flag; only a real change is passed on to the element view model's
        // IsAllEnabled.
        get => _isClassificationElementEnabled;
        set
        {
            if (SetProperty(ref _isClassificationElementEnabled, value))
            {
                ClassificationElementViewModel.IsAllEnabled = value;
            }
        }
    }

    // Multi(Document & Element visible) / Enabled Task: enable/disable all controls when processing
    public bool IsClassificationDocumentEnabled
    {
        // Document area enable flag; unlike the element flag, it is not passed on to the document
        // view model.
        get => _isClassificationDocumentEnabled;
        set
        {
            _isClassificationDocumentEnabled = value;
            Notify("IsClassificationDocumentEnabled");
        }
    }

    // Multi(Document & Element visible) / Enabled Task: enable/disable all controls when processing
    public bool IsClassificationPluginEnabled
    {
        get => _isClassificationPluginEnabled;
        set
        {
            _isClassificationPluginEnabled = value;
            Notify("IsClassificationPluginEnabled");
        }
    }

    // Multi(Document & Element visible) / Enabled Task: to be able to edit attributes
    public bool IsEditMode
    {
        get => _isEditMode;
        set
        {
            _isEditMode = value;
            Notify("IsEditMode");
        }
    }

    /// <summary>
    /// Null until a document Start* method sets it. Each new instance is registered with the main
    /// view model for property changes, so its edits reach the dialog.
    /// </summary>
    public ClassificationDefaultDocumentViewModel ClassificationDocumentViewModel
    {
        get => _classificationDocumentViewModel;
        private set
        {
            if (SetProperty(ref _classificationDocumentViewModel, value))
            {
                _mainViewModel.RegisterForPropertyChanged(value);
            }
        }
    }

    /// <summary>
    /// Replaced by each element Start* method; the constructor's placeholder is registered in the
    /// same way.
    /// </summary>
    public ClassificationDefaultElementViewModel ClassificationElementViewModel
    {
        get => _classificationElementViewModel;
        private set
        {
            if (SetProperty(ref _classificationElementViewModel, value))
            {
                _mainViewModel.RegisterForPropertyChanged(value);
            }
        }
    }

    // Multi(Document & Element visible) / Visibility Task: what to see
    public bool ClassificationDocumentVisible
    {
        get => _classificationDocumentVisible;
        set
        {
            _classificationDocumentVisible = value;
            Notify("ClassificationDocumentVisible");
        }
    }

    // Multi(Document & Element visible) / Visibility Task: what to see
    public bool ClassificationElementVisible
    {
        get => _classificationElementVisible;
        set
        {
            _classificationElementVisible = value;
            Notify("ClassificationElementVisible");
        }
    }

    // Multi(Document & Element visible) / Visibility Task: what to see
    public bool ClassificationPluginVisible
    {
        get => _classificationPluginVisible;
        set
        {
            _classificationPluginVisible = value;
            Notify("ClassificationPluginVisible");
        }
    }

    /// <summary>
    /// Enum name of the current mode, for bindings.
    /// </summary>
    public string ClassificationTypeString => _classificationType.ToString();

    /// <summary>
    /// Both apply-to-all flags live on the main view model. The visible flag sends completion
    /// handlers to NextFile, and the checked flag makes NextFile save automatically and capture
    /// attributes.
    /// </summary>
    bool ApplyToAll { get => _mainViewModel.ApplyToAll; set => SetProperty(_mainViewModel, _ => _.ApplyToAll, value); }
    bool IsApplyToAllVisible { get => _mainViewModel.IsApplyToAllVisible; set => SetProperty(_mainViewModel, _ => _.IsApplyToAllVisible, value); }
    /// <summary>
    /// Shows and enables the apply-to-all option and sets its initial state.
    /// </summary>
    internal void ShowApplyToAll(bool setEnabled = false)
    {
        IsApplyToAllVisible = true;
        _mainViewModel.IsApplyToAllEnabled = true;
        ApplyToAll = setEnabled;
    }

    /// <summary>
    /// Delete-source settings are stored on the main view model and set only through
    /// ShowDeleteSource here.
    /// </summary>
    private bool IsDeleteSourceVisible { get => _mainViewModel.IsDeleteSourceVisible; set => _mainViewModel.IsDeleteSourceVisible = value; }
    private bool DeleteSource { get => _mainViewModel.DeleteSource; set => _mainViewModel.DeleteSource = value; }

    // Multi(Element & Document visible) / Visibility Task: move/copy/update
    public ClassificationType ClassificationType
    {
        get => _classificationType;
        set
        {
            SetProperty(ref _classificationType, value);
            RaisePropertyChanged("ClassificationTitle");
        }
    }

    private string _tabAttributeName;

    /// <summary>
    /// Header text of the attributes tab; ClassificationTitle sets it as a side effect of being
    /// read.
    /// </summary>
    public string TabAttributesName
    {
        get => _tabAttributeName;
        set => SetProperty(ref _tabAttributeName, value);
    }

    /// <summary>
    /// The breadcrumb row is collapsed while no parent path has been loaded.
    /// </summary>
    public Visibility ParentBreadCrumbVisible => string.IsNullOrEmpty(_parentBreadCrumb) ? Visibility.Collapsed : Visibility.Visible;

    private string _parentBreadCrumb;
    /// <summary>
    /// Filled asynchronously by CalculateParentBreadCrumbTask; a change also refreshes
    /// ParentBreadCrumbVisible.
    /// </summary>
    public string ParentBreadCrumb
    {
        get => _parentBreadCrumb;
        set
        {
            if (SetProperty(ref _parentBreadCrumb, value))
            {
                RaisePropertyChanged(nameof(ParentBreadCrumbVisible));
            }
        }
    }

    /// <summary>
    /// Reading the title also sets TabAttributesName for the mode. Document modes take the name
    /// from CurrentDocument, then from the local file path, then from the document view model, and
    /// drop the extension. For example, "report.pdf" gives "report". Any exception while stripping
    /// keeps the full name, and a mode not listed gives an empty name in the format.
    /// </summary>
    public string ClassificationTitle
    {
        get
        {
            string docOrElementTitle = string.Empty;
            switch (_classificationType)
            {
                case ClassificationType.NewElement:
                    TabAttributesName = Localization.FieldSelection_Radio_ElementFormat;
                    docOrElementTitle = Localization.Tree_ContextMenu_NewElement;
                    break;
                case ClassificationType.NewDocument:
                case ClassificationType.ModifyDocument:
                case ClassificationType.MoveDocument:
                case ClassificationType.CopyDocument:
                    TabAttributesName = Localization.FieldSelection_Radio_DocumentFormat;
                    if (CurrentDocument != null)
                    {
                        docOrElementTitle = CurrentDocument[DocumentField.WebDavName].ToString();
                    }
                    else if (_currentFilePath != null)
                    {
                        docOrElementTitle = Path.GetFileName(_currentFilePath);
                    }
                    else if (ClassificationDocumentViewModel != null)
                    {
                        docOrElementTitle = ClassificationDocumentViewModel.GetUnmodifiedHierarchyDocument().WebDavName;
                    }

                    if (!string.IsNullOrEmpty(docOrElementTitle))
                    {
                        try
                        {
                            docOrElementTitle = Path.GetFileNameWithoutExtension(docOrElementTitle);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    break;

                case ClassificationType.ModifyElement:
                    TabAttributesName = Localization.FieldSelection_Radio_ElementFormat;
                    if (ClassificationElementViewModel != null)
                    {
                        // Element modes read the name from the view model, which runs the element
                        // through the plugins for the given operation.
                        docOrElementTitle = ClassificationElementViewModel.GetUnmodifiedHierarchyElement(pluginsUsed, ItemOperation.Update, Window).WebDavName;
                    }

                    break;
                case ClassificationType.MoveElement:
                    TabAttributesName = Localization.FieldSelection_Radio_ElementFormat;
                    if (ClassificationElementViewModel != null)
                    {
                        docOrElementTitle = ClassificationElementViewModel.GetUnmodifiedHierarchyElement(pluginsUsed, ItemOperation.Move, Window).WebDavName;
                    }

                    break;
            }

            return string.Format(Localization.Classification_Title, docOrElementTitle);
        }
    }

    /// <summary>
    /// Controls returned by plugins; the Start methods and NextFile clear and refill it on the UI
    /// thread.
    /// </summary>
    private ObservableCollection<Control> _pluginControls = new ObservableCollection<Control>();

    public ObservableCollection<Control> PluginControls
    {
        get => _pluginControls;
        set
        {
            _pluginControls = value;
            Notify("PluginControls");
        }
    }

    #region CreateFrom Path

    /// <summary>
    /// Rebuilt by each Start method. A plugin is added before its control is requested, so a plugin
    /// that throws or returns no control still takes part in the save hooks.
    /// </summary>
    internal List<IClassification> pluginsUsed { get; } = new();

    /// <summary>
    /// The document being classified in new, move and copy modes; the edit path leaves it unset.
    /// </summary>
    public HierarchyDocument CurrentDocument { get; private set; }

    /// <summary>
    /// Prepares creation of a child element under selectedHierarchyElement. The new element gets
    /// the current user and time as creator and modifier, the parent's site and id, and a fresh
    /// child URI. Only plugins that return a control have their change and error events wired, and
    /// EnableAndShowElement marks the form dirty.
    /// </summary>
    internal void StartNewElement(HierarchyElement selectedHierarchyElement, ElementFormat elementFormat, string elementName, int formatId,
                                    ElementType elementType)
    {
        _elementFormat = elementFormat;
        _parentItemUri = selectedHierarchyElement.ItemUri;
        _classificationType = ClassificationType.NewElement;

        // Reads the current user synchronously; its id and display name fill the creator and
        // modifier fields.
        Nornenia.API.UserDetails userDetails = _hierarchyProvider.GetCurrentUserDetailsSync();

        HierarchyElement ele = new HierarchyElement
        {
            CreationDate = DateTime.Now,
            CreatorId = userDetails.Id,
            CreatorName = userDetails.DisplayName,
            ModifiedDate = DateTime.Now,
            ModifiedId = userDetails.Id,
            ModifiedName = userDetails.DisplayName,

            ElementType = elementType,
            WebDavName = elementName,
            FormatId = formatId,

            SiteId = selectedHierarchyElement.SiteId,
            ParentId = selectedHierarchyElement.Id,
            ItemUri = NewChildItemUriExtensionTest.CreateNewChildItemUri(selectedHierarchyElement.ItemUri)
        };

        ClassificationElementViewModel = new ClassificationDefaultElementViewModel(elementFormat.ElementFieldViewSettings, ele, _hierarchyProvider, true, this, true, true, _saveClassificationHelper, Window);

        // A snapshot of the global UI state, narrowed to the selected parent and this format, is
        // what plugins receive during initialization.
        var uiState = GetNewUIStateServiceBasic(selectedHierarchyElement, elementFormat);

        DispatcherHelper.InvokeUi(() =>
        {
            PluginControls.Clear();
            pluginsUsed.Clear();

            foreach (var plugin in GetInitializedPlugins(elementFormat, uiState))
            {
                try
                {
                    pluginsUsed.Add(plugin);
                    if (plugin.GetCreateNewControl(selectedHierarchyElement, elementFormat, ele) is Control control)
                    {
                        PluginControls.Add(control);
                        RegisterPropertyChangedForElement(plugin);
                        RegisterNotifyDataErrorInfoForElement(plugin);
                    }
                }
                catch (Exception ex)
                {
                    LogAndShowPluginFailureUI(plugin, ex, nameof(StartNewElement) + "/GetCreateNewControl");

                }
            }
            EnableAndShowPlugins();
        });

        // No parent URI is passed, so no breadcrumb is loaded for a new element.
        EnableAndShowElement();
    }

    /// <summary>
    /// Prepares creation of one document from a local file. It fills CurrentDocument with the user,
    /// time, extension, name, size and local path, then applies the default attributes. A new
    /// document view model and the plugin controls follow. Always returns true, even when a plugin
    /// vetoes, in which case only Window.Skip is set.
    /// </summary>
    internal bool StartNewDocumentFromPath(ElementFormat elementFormat, string path, HierarchyElement selectedElement,
                                            IReadOnlyCollection<KeyValuePair<string, object>> defaultAttributeValues = null,
                                            string overrideWithName = "",
                                            Progress<int> progress = null)
    {
        _elementFormat = elementFormat;
        _parentElement = selectedElement;
        _progress = progress;
        _classificationType = ClassificationType.NewDocument;
        _currentFilePath = path;

        // An existing CurrentDocument is reused, so values set before this call are kept unless
        // overwritten below.
        if (CurrentDocument == null)
        {
            CurrentDocument = new HierarchyDocument();
        }

        var userDetails = _hierarchyProvider.GetCurrentUserDetailsSync();

        CurrentDocument.CreationDate = DateTime.Now;
        CurrentDocument.CreatorId = userDetails.Id;
        CurrentDocument.CreatorName = userDetails.DisplayName;
        CurrentDocument.ModifiedDate = DateTime.Now;
        CurrentDocument.ModifiedId = userDetails.Id;
        CurrentDocument.ModifiedName = userDetails.DisplayName;

        string ext = string.Empty;
        try
        {
            // A path the framework cannot parse is logged, and the extension stays empty.
            ext = Path.GetExtension(_currentFilePath);
        }
        catch (Exception ex)
        {
            _log.Error(ex, "Error getting file extension for {FileName}", _currentFilePath);
        }

        CurrentDocument.Extension = ext;

        if (string.IsNullOrEmpty(overrideWithName))
        {
            try
            {
                string filename = Path.GetFileNameWithoutExtension(_currentFilePath);
                string temp = Path.GetFileName(_currentFilePath);
                // The file name is made valid with a limit of 250. If the result were still longer
                // than 254, the raw base name would be cut to 254 minus the extension length. For
                // example, with ".docx" it is cut to 249 characters, giving 254 in all.
                temp = PathHelper.CreateValidFileName(temp, 250);
                int len = temp.Length;
                if (len > 254)
                {
                    filename = filename.Substring(0, 254 - ext.Length);
                    temp = filename + ext;
                }
                CurrentDocument.WebDavName = temp;
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error getting file extension for {FileName}", _currentFilePath);
            }
        }
        else
        {
            // An explicit name replaces the file name as it stands, without validation or
            // truncation.
            CurrentDocument.WebDavName = overrideWithName;
        }

        try
        {
            var info = new FileInfo(_currentFilePath);
            // A missing or unreadable file is logged, and FileSize keeps its previous value.
            CurrentDocument.FileSize = info.Length;
        }
        catch (Exception ex)
        {
            _log.Error(ex, "Error getting file size for {FileName}", _currentFilePath);
        }

        // The local path stands in the ItemUri until document_CreateAsync_Completed stores the
        // server URI.
        CurrentDocument.ItemUri = _currentFilePath;

        if (defaultAttributeValues != null)
        {
            foreach (var kvp in defaultAttributeValues)
            {
                // Defaults are matched to fields by common name; an unknown name is logged and
                // skipped.
                DocumentFieldViewSettings settings = elementFormat.DocumentFieldViewSettings.GetFirstFieldViewSettings(kvp.Key);

                if (settings != null)
                {
                    CurrentDocument[settings.Field] = kvp.Value;
                }
                else
                {
                    _log.Error("Trying to set default value for Attribute named {Key} failed", kvp.Key);
                }
            }
        }

        // The document must be set on the model before it is assigned to
        // ClassificationDocumentViewModel, which registers it with the main view model.
        ClassificationDefaultDocumentViewModel newModel
                                             = new ClassificationDefaultDocumentViewModel(elementFormat.DocumentFieldViewSettings, this, true, _saveClassificationHelper);
        newModel.SetHierarchyDocument(CurrentDocument, true);
        ClassificationDocumentViewModel = newModel;

        var uiState = GetNewUIStateServiceBasic(selectedElement, elementFormat);

        DispatcherHelper.InvokeUi(() =>
        {
            PluginControls.Clear();
            pluginsUsed.Clear();

            foreach (var plugin in GetInitializedPlugins(elementFormat, uiState))
            {
                try
                {
                    pluginsUsed.Add(plugin);
                    var tempControl = plugin.GetCreateNewControl(_parentElement, elementFormat, CurrentDocument);
                    Control control;
                    if (tempControl is bool)
                    {
                        if (tempControl as bool? == false)
                        {
                            // The plugin has stopped the classification/creation for this document, we need to skip and continue with the next one
                            Window.Skip = true;
                            // A false from GetCreateNewControl marks this file as skipped for the
                            // owner and stops asking later plugins.
                            return;
                        }
                    }
                    control = tempControl as Control;

                    ClassificationDocumentViewModel.SetHierarchyDocument(CurrentDocument, true);

                    if (control != null)
                    {
                        PluginControls.Add(control);
                        // The true argument makes a plugin change of the name field refresh the
                        // window title.
                        RegisterPropertyChangedForDocument(plugin, elementFormat, true);
                        RegisterNotifyDataErrorInfoForDocument(plugin);
                    }
                }
                catch (Exception ex)
                {
                    LogAndShowPluginFailureUI(plugin, ex, "StartNewDocument/GetCreateNewControl");
                }
            }
            EnableAndShowPlugins();
        });

        // The parent URI starts the breadcrumb lookup, and the form is marked dirty because this
        // is not edit mode.
        DispatcherHelper.InvokeUi(() => EnableAndShowDocument(false, _parentElement?.ItemUri));
        RaisePropertyChanged("ClassificationTitle");
        return true;
    }

    /// <summary>
    /// Prepares a batch creation from the files in a clipboard data object. Each file is loaded in
    /// turn until one is not vetoed by a plugin, and that one is shown. Returns false without
    /// showing anything when every file is vetoed. Example: with two files both vetoed, the index
    /// goes 0, 1, 2, and 2 &gt;= 2 returns false.
    /// </summary>
    internal bool StartNewDocumentFromClipboard(ElementFormat elementFormat, DataObjectEx dataObject, HierarchyElement selectedElement,
                                                IReadOnlyCollection<KeyValuePair<string, object>> defaultAttributeValues = null)
    {
        _dataObject = dataObject;
        _elementFormat = elementFormat;
        _parentElement = selectedElement;
        _classificationType = ClassificationType.NewDocument;
        _files = dataObject.GetFiles();
        _currentIndex = 0;
        // SetCurrentDocument needs _files, _currentIndex and the type set first.
        SetCurrentDocument();

        // Prefill default attributes
        PrefillDefaultAttributes(elementFormat, defaultAttributeValues);

        {
            // One document view model serves the whole batch; each pass only sets the current
            // document on it.
            ClassificationDefaultDocumentViewModel newModel
                                                 = new ClassificationDefaultDocumentViewModel(elementFormat.DocumentFieldViewSettings, this, true, _saveClassificationHelper);
            ClassificationDocumentViewModel = newModel;

            // Each pass rebuilds the plugin list and controls for the current file and stops at
            // the first file that no plugin vetoes.
            while (true)
            {
                newModel.SetHierarchyDocument(CurrentDocument, true);
                bool skipCurrentIndex = false;

                var uiState = GetNewUIStateServiceBasic(selectedElement, elementFormat);

                DispatcherHelper.InvokeUi(() =>
                {
                    PluginControls.Clear();
                    pluginsUsed.Clear();

                    foreach (var plugin in GetInitializedPlugins(elementFormat, uiState))
                    {
                        try
                        {
                            pluginsUsed.Add(plugin);

                            var tempControl = plugin.GetCreateNewControl(_parentElement, elementFormat, CurrentDocument);

                            Control control;
                            if (tempControl is bool)
                            {
                                if (tempControl as bool? == false)
                                {
                                    // The plugin has stopped the classification/creation for this document, we need to skip and continue with the next one
                                    skipCurrentIndex = true;
                                    return;
                                }
                            }
                            control = tempControl as Control;

                            newModel.SetHierarchyDocument(CurrentDocument, true);

                            if (control != null)
                            {
                                PluginControls.Add(control);
                                // The stored format is used, and the title is not refreshed on
                                // plugin name changes in this mode.
                                RegisterPropertyChangedForDocument(plugin, _elementFormat, false);
                                RegisterNotifyDataErrorInfoForDocument(plugin);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogAndShowPluginFailureUI(plugin, ex, "StartNewDocument(from clipboard)/GetCreateNewControl");

                        }
                    }
                    EnableAndShowPlugins();
                });

                if (!skipCurrentIndex)
                {
                    break;
                }

                // A vetoed file is passed over. Because SetCurrentDocument reuses the same
                // document object, the prefilled defaults carry over to the next file.
                _currentIndex++;
                if (_currentIndex >= _files.Count)
                {
                    return false;
                }
                SetCurrentDocument();
            }
        }

        // Called outside the dispatcher here, unlike StartNewDocumentFromPath.
        EnableAndShowDocument(false, _parentElement?.ItemUri);

        return true;
    }

    /// <summary>
    /// Writes default values into CurrentDocument, so CurrentDocument must already be set. Names
    /// without matching field settings are logged and skipped. The title is refreshed only when
    /// defaults were supplied.
    /// </summary>
    private void PrefillDefaultAttributes(ElementFormat elementFormat, IReadOnlyCollection<KeyValuePair<string, object>> defaultAttributeValues)
    {
        if (defaultAttributeValues != null)
        {
            foreach (var kvp in defaultAttributeValues)
            {
                var settings = elementFormat.DocumentFieldViewSettings.GetFirstFieldViewSettings(kvp.Key);

                if (settings == null)
                {
                    _log.Error("Trying to set default value for Attribute named {Key} failed", kvp.Key);
                    continue;
                }

                CurrentDocument[settings.Field] = kvp.Value;
            }

            RaisePropertyChanged("ClassificationTitle");
        }
    }

    /// <summary>
    /// Loads the entry at _currentIndex into CurrentDocument. For a new document it reuses the
    /// existing document object and overwrites only the user, time, name, size, extension and path.
    /// For move and copy, the list item itself becomes CurrentDocument. Other modes change nothing
    /// but still raise the title change.
    /// </summary>
    private void SetCurrentDocument()
    {
        switch (_classificationType)
        {
            case ClassificationType.NewDocument:
                {
                    var file = _files[_currentIndex];
                    string rawFileName = file.FileName;
                    // The name is made valid with a limit of 250, while the extension is taken
                    // from the raw file name.
                    rawFileName = PathHelper.CreateValidFileName(rawFileName, 250);
                    string ext = string.Empty;
                    try
                    {
                        ext = Path.GetExtension(file.FileName);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex, "Error getting file extension for {FileName}", file.FileName);
                    }

                    _currentFilePath = file.Path;

                    if (CurrentDocument == null)
                    {
                        CurrentDocument = new HierarchyDocument();
                    }

                    var userDetails = _hierarchyProvider.GetCurrentUserDetailsSync();

                    CurrentDocument.CreationDate = DateTime.Now;
                    CurrentDocument.CreatorId = userDetails.Id;
                    CurrentDocument.CreatorName = userDetails.DisplayName;
                    CurrentDocument.ModifiedDate = DateTime.Now;
                    CurrentDocument.ModifiedId = userDetails.Id;
                    CurrentDocument.ModifiedName = userDetails.DisplayName;
                    CurrentDocument.WebDavName = rawFileName;
                    CurrentDocument.FileSize = file.FileSize;
                    CurrentDocument.Extension = ext;
                    // As in the path case, the local file path stands in the ItemUri until the
                    // upload succeeds.
                    CurrentDocument.ItemUri = file.Path;

                    break;
                }

            case ClassificationType.MoveDocument:
            case ClassificationType.CopyDocument:
                {
                    // The same object as in the caller's list, so later changes to CurrentDocument
                    // also appear there.
                    CurrentDocument = _documents[_currentIndex];
                    break;
                }
        }

        RaisePropertyChanged("ClassificationTitle");
    }

    #endregion CreateFrom Path

    #region Edit

    /// <summary>
    /// The original is kept for the no-change test, and the form edits a clone. Every initialized
    /// plugin gets change and error wiring, even without a control. Edit mode leaves IsDirty false,
    /// so an unchanged Save skips the checks.
    /// </summary>
    internal void StartEditElement(HierarchyElement originalElement, ElementFormat elementFormat)
    {
        _initialElement = originalElement;
        HierarchyElement element = originalElement.Clone();
        _elementFormat = elementFormat;
        _classificationType = ClassificationType.ModifyElement;

        ClassificationElementViewModel = new ClassificationDefaultElementViewModel(elementFormat.ElementFieldViewSettings, element, _hierarchyProvider, true, this, false, true, _saveClassificationHelper, Window);

        var uiState = GetNewUIStateServiceBasic(originalElement, elementFormat);

        //Plugins
        DispatcherHelper.InvokeUi(() =>
        {
            PluginControls.Clear();
            pluginsUsed.Clear();
            foreach (var plugin in GetInitializedPlugins(elementFormat, uiState))
            {
                try
                {
                    pluginsUsed.Add(plugin);
                    // In edit mode plugins are asked for an edit-attributes control instead of a
                    // create control.
                    if (plugin.GetEditAttributesControl(elementFormat, element) is Control control)
                    {
                        PluginControls.Add(control);
                    }
                    RegisterPropertyChangedForElement(plugin);
                    RegisterNotifyDataErrorInfoForElement(plugin);
                }
                catch (Exception ex)
                {
                    LogAndShowPluginFailureUI(plugin, ex, nameof(StartEditElement) + "/GetEditAttributesControl");
                }
            }
            EnableAndShowPlugins();
        });

        EnableAndShowElement(true);
        RaisePropertyChanged("ClassificationTitle");
    }

    /// <summary>
    /// Edit counterpart for a document: the clone is edited and the original is kept. The UI state
    /// also names the document, and the breadcrumb of the containing element is loaded.
    /// </summary>
    internal void StartEditDocument(HierarchyDocument originalDocument, HierarchyElement element, ElementFormat elementFormat)
    {
        _initialDocument = originalDocument;
        HierarchyDocument document = originalDocument.Clone();
        _elementFormat = elementFormat;
        _classificationType = ClassificationType.ModifyDocument;

        ClassificationDefaultDocumentViewModel newModel
                                             = new ClassificationDefaultDocumentViewModel(elementFormat.DocumentFieldViewSettings, this, false, _saveClassificationHelper);
        newModel.SetHierarchyDocument(document, true);
        ClassificationDocumentViewModel = newModel;

        var uiState = GetNewUIStateServiceBasic(element, elementFormat, originalDocument);

        //Plugins
        DispatcherHelper.InvokeUi(() =>
        {
            PluginControls.Clear();
            pluginsUsed.Clear();
            foreach (var plugin in GetInitializedPlugins(elementFormat, uiState))
            {
                try
                {
                    pluginsUsed.Add(plugin);
                    if (plugin.GetEditAttributesControl(elementFormat, document) is Control control)
                    {
                        PluginControls.Add(control);
                    }

                    // Uses the defaults: no title refresh, and plugin field changes mark the
                    // document view model dirty.
                    RegisterPropertyChangedForDocument(plugin, _elementFormat);
                    RegisterNotifyDataErrorInfoForDocument(plugin);
                }
                catch (Exception ex)
                {
                    LogAndShowPluginFailureUI(plugin, ex, nameof(StartEditDocument) + "/GetEditAttributesControl");
                }
            }
            EnableAndShowPlugins();
        });

        EnableAndShowDocument(true, element?.ItemUri);
        RaisePropertyChanged("ClassificationTitle");
    }

    #endregion Edit

    #region Move

    /// <summary>
    /// Prepares moving an element under targetHierarchyElement. The element is handed over without
    /// a clone, and plugins receive the global UI state instead of a narrowed snapshot.
    /// </summary>
    internal void StartMoveElement(HierarchyElement moveHierarchyElement, ElementFormat elementFormat, HierarchyElement targetHierarchyElement)
    {
        _elementFormat = elementFormat;
        _parentElement = targetHierarchyElement;
        _parentItemUri = _parentElement.ItemUri;
        _classificationType = ClassificationType.MoveElement;

        ClassificationElementViewModel = new ClassificationDefaultElementViewModel(elementFormat.ElementFieldViewSettings, moveHierarchyElement, _hierarchyProvider, true, this, false, true, _saveClassificationHelper, Window);

        DispatcherHelper.InvokeUi(() =>
        {
            PluginControls.Clear();
            pluginsUsed.Clear();

            foreach (var plugin in GetInitializedPlugins(elementFormat, cyroRel.Forms.Services.UIStateService.Instance))
            {
                try
                {
                    pluginsUsed.Add(plugin);
                    // Move reuses the create control with the target as parent, so plugins treat
                    // the move like placing a new element there.
                    if (plugin.GetCreateNewControl(targetHierarchyElement, elementFormat, moveHierarchyElement) is Control control)
                    {
                        PluginControls.Add(control);
                        RegisterPropertyChangedForElement(plugin);
                        RegisterNotifyDataErrorInfoForElement(plugin);
                    }
                }
                catch (Exception ex)
                {
                    LogAndShowPluginFailureUI(plugin, ex, nameof(StartMoveElement) + "/GetCreateNewControl");
                }
            }
            EnableAndShowPlugins();
        });

        EnableAndShowElement();

        RaisePropertyChanged("ClassificationTitle");
    }

    /// <summary>
    /// Prepares copying a list of documents into targetHierarchyElement, starting with the first
    /// entry. Defaults are prefilled into that entry before OpenCopyMoveDocument prepares it and
    /// builds the plugin controls.
    /// </summary>
    internal void StartCopyDocument(List<HierarchyDocument> moveHierarchyDocuments,
                                    ElementFormat elementFormat, HierarchyElement targetHierarchyElement,
                                    List<KeyValuePair<string, object>> defaultAttributeValues)
    {
        _elementFormat = elementFormat;
        _parentElement = targetHierarchyElement;
        _parentItemUri = _parentElement.ItemUri;
        _documents = moveHierarchyDocuments;
        _classificationType = ClassificationType.CopyDocument;
        _currentIndex = 0;
        // Must come before PrefillDefaultAttributes, which writes into CurrentDocument.
        CurrentDocument = _documents[_currentIndex];

        // Prefill default attributes
        PrefillDefaultAttributes(elementFormat, defaultAttributeValues);

        ClassificationDocumentViewModel = new ClassificationDefaultDocumentViewModel(elementFormat.DocumentFieldViewSettings, this, false, _saveClassificationHelper);
        OpenCopyMoveDocument();
    }

    /// <summary>
    /// Move counterpart of StartCopyDocument; only the classification type differs, and it changes
    /// the status flags and the plugin hooks used later.
    /// </summary>
    internal void StartMoveDocument(List<HierarchyDocument> moveHierarchyDocuments,
                                    ElementFormat elementFormat, HierarchyElement targetHierarchyElement,
                                    List<KeyValuePair<string, object>> defaultAttributeValues)
    {
        _elementFormat = elementFormat;
        _parentElement = targetHierarchyElement;
        _parentItemUri = _parentElement.ItemUri;
        _documents = moveHierarchyDocuments;
        _classificationType = ClassificationType.MoveDocument;
        _currentIndex = 0;
        CurrentDocument = _documents[_currentIndex];

        // Prefill default attributes
        PrefillDefaultAttributes(elementFormat, defaultAttributeValues);

        ClassificationDocumentViewModel = new ClassificationDefaultDocumentViewModel(elementFormat.DocumentFieldViewSettings, this, false, _saveClassificationHelper);
        OpenCopyMoveDocument();
    }

    /// <summary>
    /// Prepares CurrentDocument for placement in the target format. Text, Number and Date fields
    /// the form does not show are cleared, and so are the creator and modifier names unless shown.
    /// Lock-related status flags are dropped, and plugin controls are rebuilt; a plugin veto moves
    /// on to the next document recursively.
    /// </summary>
    private void OpenCopyMoveDocument()
    {
        ClassificationDocumentViewModel.SetHierarchyDocument(CurrentDocument, true);

        if (ClassificationDocumentViewModel._hierarchyDocument.ExtraFields != null)
        {

            // The names of the Text/Number/Date fields shown on the form are collected from the
            // DocumentField enum names, so the prefixes must match those names.
            var fieldsOnControl = ClassificationDocumentViewModel.ClassificationElements.
                                                                  Select(c => c.Field.ToString()).Where(d => d.StartsWith("Text") || d.StartsWith("Number") || d.StartsWith("Date")).
                                                                  ToList();
            var allFields = Enum.GetNames(typeof(DocumentField)).Where(d => d.StartsWith("Text") || d.StartsWith("Number") || d.StartsWith("Date")).ToList();
            // What remains are the fields the target form does not show. Example: if only the
            // first Text field is shown, every other Text, Number and Date field present in
            // ExtraFields is set to null.
            foreach (string fld in fieldsOnControl)
            {
                allFields.Remove(fld);
            }
            foreach (string fld in allFields)
            {
                var df = (DocumentField)Enum.Parse(typeof(DocumentField), fld);
                if (ClassificationDocumentViewModel._hierarchyDocument.ExtraFields.ContainsKey(df))
                {
                    ClassificationDocumentViewModel._hierarchyDocument[df] = null;
                }
            }
        }

        // Do not move Creation/Modify props
        if (!ClassificationDocumentViewModel.ClassificationElements.Any(c => c.Field == DocumentField.CreatorName))
        {
            // Names are cleared only when set, and only when the form has no field for them.
            if (ClassificationDocumentViewModel._hierarchyDocument[DocumentField.CreatorName] != null)
            {
                ClassificationDocumentViewModel._hierarchyDocument[DocumentField.CreatorName] = null;
            }
        }
        if (!ClassificationDocumentViewModel.ClassificationElements.Any(c => c.Field == DocumentField.ModifiedName))
        {
            if (ClassificationDocumentViewModel._hierarchyDocument[DocumentField.ModifiedName] != null)
            {
                ClassificationDocumentViewModel._hierarchyDocument[DocumentField.ModifiedName] = null;
            }
        }

        // Copy also clears DocumentFileChanged, while move keeps it.
        if (_classificationType == ClassificationType.MoveDocument)
        {
            // Can't validate item is locked for move because we need to validate the locked on the PARENT!
            ClassificationDocumentViewModel._hierarchyDocument.ItemStatus &= ~(ItemStatuses.ValidateIsLocked | ItemStatuses.ClientHelperIsLockedUpdated | ItemStatuses.CreateSubdocuments);
        }
        else if (_classificationType == ClassificationType.CopyDocument)
        {
            // Can't validate item is locked for move because we need to validate the locked on the PARENT!
            ClassificationDocumentViewModel._hierarchyDocument.ItemStatus &= ~(ItemStatuses.ValidateIsLocked | ItemStatuses.ClientHelperIsLockedUpdated | ItemStatuses.CreateSubdocuments | ItemStatuses.DocumentFileChanged);
        }

        bool skipCurrentIndex = false;

        DispatcherHelper.InvokeUi(() =>
        {
            PluginControls.Clear();
            pluginsUsed.Clear();

            foreach (var plugin in GetInitializedPlugins(_elementFormat, cyroRel.Forms.Services.UIStateService.Instance, nameof(OpenCopyMoveDocument)))
            {
                try
                {
                    pluginsUsed.Add(plugin);
                    var tempControl = plugin.GetCreateNewControl(_parentElement, _elementFormat, CurrentDocument);
                    Control control;
                    if (tempControl is bool)
                    {
                        if (tempControl as bool? == false)
                        {
                            // The plugin has stopped the classification/creation for this document, we need to skip and continue with the next one
                            skipCurrentIndex = true;
                            // Besides skipping here, Window.Skip tells the owner a document was
                            // passed over.
                            Window.Skip = true;
                            return;
                        }
                    }
                    control = tempControl as Control;

                    ClassificationDocumentViewModel.SetHierarchyDocument(CurrentDocument, true);

                    if (control != null)
                    {
                        PluginControls.Add(control);
                        // Plugin field changes in move and copy do not mark the document view
                        // model dirty, and the title is not refreshed for them.
                        RegisterPropertyChangedForDocument(plugin, _elementFormat, false, false);
                        RegisterNotifyDataErrorInfoForDocument(plugin);
                    }
                }
                catch (Exception ex)
                {
                    LogAndShowPluginFailureUI(plugin, ex, nameof(OpenCopyMoveDocument) + "/GetCreateNewControl");
                }
            }
            EnableAndShowPlugins();
        });

        // When the vetoed entry was the last one, the index is left past the end and the vetoed
        // document stays current.
        if (skipCurrentIndex)
        {
            _currentIndex++;
            if (_currentIndex < _documents.Count)
            {
                CurrentDocument = _documents[_currentIndex];
                RaisePropertyChanged("ClassificationTitle");
                OpenCopyMoveDocument();
            }
        }

        // Runs after any recursive call has returned, and loads the breadcrumb of the target
        // folder.
        EnableAndShowDocument(false, _parentElement?.ItemUri);
        RaisePropertyChanged("ClassificationTitle");
    }

    #endregion Move

    /// <summary>
    /// The caller's name is forwarded with the request, so plugin initialization can be traced to
    /// the Start method that asked.
    /// </summary>
    private IEnumerable<IClassification> GetInitializedPlugins(ElementFormat elementFormat, IUIStateService uiState, [CallerMemberName] string methodName = null)
    {
        return ClassificationHelper.GetInitializedPlugins(elementFormat, uiState, true, methodName);
    }

    private IClassificationHelper ClassificationHelper { get; }

    #region IChangesGetter & IDialog

    // Property changed events from the plugins are not transfered to the Viewmodel so do that at this point
    private void RegisterPropertyChangedForElement(IClassification plugin)
    {
        // Removing first means registering the same plugin twice leaves one handler; this works
        // because the handler is a method group, which compares equal.
        plugin.PropertyChanged -= PropertyChangedForElement;
        plugin.PropertyChanged += PropertyChangedForElement;
    }

    /// <summary>
    /// Any notification named IsDirty marks both this and the element view model dirty; the
    /// plugin's value is not read.
    /// </summary>
    private void PropertyChangedForElement(object s, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "IsDirty")
        {
            ClassificationElementViewModel.IsDirty = true;
            IsDirty = true;
            Notify("IsDirty");
        }
    }

    /// <summary>
    /// Forwards plugin changes for a document. IsDirty marks the dialog dirty, and "Doc.&lt;common
    /// name&gt;" refreshes that field in the document view model. The handler is a lambda, so each
    /// call adds a new subscription.
    /// </summary>
    private void RegisterPropertyChangedForDocument(IClassification plugin, ElementFormat elementFormat, bool raiseClassificationTitleChanged = false,
                                                    bool setClassificationDocumentViewModelDirty = true)
    {
        plugin.PropertyChanged += (s, e) =>
                                                       {
                                                           if (e.PropertyName == "IsDirty")
                                                           {
                                                               ClassificationDocumentViewModel.IsDirty = true;
                                                               IsDirty = true;
                                                               Notify("IsDirty");
                                                           }
                                                           else if (e.PropertyName.StartsWith("Doc.", StringComparison.InvariantCultureIgnoreCase))
                                                           {
                                                               // Cuts the "Doc." prefix: "Doc.Title" yields
                                                               // "Title", matched without regard to case against
                                                               // the fields' common names.
                                                               string fieldcaption = e.PropertyName.Substring(4);
                                                               var settings = elementFormat.DocumentFieldViewSettings.FirstOrDefault(fvs => fvs.CommonName.Equals(fieldcaption, StringComparison.InvariantCultureIgnoreCase));
                                                               if (settings != null)
                                                               {
                                                                   // The view model is pointed at CurrentDocument
                                                                   // before the refresh so that it shows the plugin's
                                                                   // value.
                                                                   ClassificationDocumentViewModel._hierarchyDocument = CurrentDocument;
                                                                   ClassificationDocumentViewModel.UpdateVisual(settings.Field);
                                                                   if (setClassificationDocumentViewModelDirty)
                                                                   {
                                                                       ClassificationDocumentViewModel.IsDirty = true;
                                                                   }

                                                                   if (raiseClassificationTitleChanged && settings.Field == DocumentField.WebDavName)
                                                                   {
                                                                       RaisePropertyChanged("ClassificationTitle");
                                                                   }
                                                               }
                                                           }
                                                       };
    }

    // Error handling events from the plugins are not transfered to the Viewmodel so do that at this point
    private void RegisterNotifyDataErrorInfoForElement(IClassification plugin)
    {
        if (plugin is INotifyDataErrorInfo errorInfo)
        {
            // Only plugins that implement INotifyDataErrorInfo report validation errors to the
            // element error tracker.
            errorInfo.ErrorsChanged += (s, e) =>
                                       {
                                           NotifyDataErrorInfoForElement(e, errorInfo);
                                       };
        }
    }

    /// <summary>
    /// All errors of the property are joined with "; ". A null list clears the entry with an empty
    /// string.
    /// </summary>
    private void NotifyDataErrorInfoForElement(DataErrorsChangedEventArgs e, INotifyDataErrorInfo errorInfo)
    {
        var error = errorInfo.GetErrors(e.PropertyName);
        ClassificationElementViewModel.ErrorTracker.Update(e.PropertyName, error != null ? string.Join("; ", error.Cast<object>()) : string.Empty);
    }

    // Error handling events from the plugins are not transfered to the Viewmodel so do that at this point
    private void RegisterNotifyDataErrorInfoForDocument(IClassification plugin)
    {
        // Same forwarding as for elements, into the document view model's tracker.
        if (plugin is INotifyDataErrorInfo errorInfo)
        {
            errorInfo.ErrorsChanged += (s, e) =>
                                       {
                                           NotifyDataErrorInfoForDocument(e, errorInfo);
                                       };
        }
    }

    private void NotifyDataErrorInfoForDocument(DataErrorsChangedEventArgs e, INotifyDataErrorInfo errorInfo)
    {
        var error = errorInfo.GetErrors(e.PropertyName);
        ClassificationDocumentViewModel.ErrorTracker.Update(e.PropertyName, error != null ? string.Join("; ", error.Cast<object>()) : string.Empty);
    }

    #region Visibility / Enabled

    /// <summary>
    /// The plugin area appears only when at least one plugin supplied a control; it is never hidden
    /// again here.
    /// </summary>
    private void EnableAndShowPlugins()
    {
        if (PluginControls != null && PluginControls.Count > 0)
        {
            IsClassificationPluginEnabled = true;
            ClassificationPluginVisible = true;
        }
    }

    /// <summary>
    /// Shows and enables the document area. Edit mode sets IsEditMode; every other mode marks the
    /// form dirty so the save routines treat it as changed. A parent URI starts the breadcrumb
    /// lookup.
    /// </summary>
    private void EnableAndShowDocument(bool isEditMode = false, string parentItemUri = null)
    {
        ClassificationDocumentVisible = true;
        IsClassificationDocumentEnabled = true;
        if (isEditMode)
        {
            IsEditMode = true;
        }
        else
        {
            IsDirty = true;
        }
        RunCalculateParentBreadCrumbTask(parentItemUri);
    }

    /// <summary>
    /// Element counterpart of EnableAndShowDocument; no breadcrumb is ever loaded for elements.
    /// </summary>
    private void EnableAndShowElement(bool isEditMode = false)
    {
        ClassificationElementVisible = true;
        IsClassificationElementEnabled = true;
        if (isEditMode)
        {
            IsEditMode = true;
        }
        else
        {
            IsDirty = true;
        }
        RunCalculateParentBreadCrumbTask(null);
    }

    private void RunCalculateParentBreadCrumbTask(string parentItemUri)
    {
        if (parentItemUri != null)
        {
            // The task is not awaited; its failures are logged inside
            // CalculateParentBreadCrumbTask.
            Task.Run(() => CalculateParentBreadCrumbTask(parentItemUri)); // get the breadcrumb of the parent asynchronously, no await
        }
        else
        {
            _log.Debug("Not getting breadcrumb for parent element: No parent itemUri set!");
        }
    }

    /// <summary>
    /// Errors and failed results are only logged and leave the breadcrumb empty. The await uses
    /// ConfigureAwait(false), so it resumes on the pool, and the value is set through InvokeUi.
    /// </summary>
    private async Task CalculateParentBreadCrumbTask(string parentItemUri)
    {
        string breadcrumb;
        try
        {
            _log.Debug("Getting breadcrumb for parent element: {ParentItemUri} ...", parentItemUri);
            var result = await _hierarchyProvider.BreadCrumb_GetAsync(parentItemUri).ConfigureAwait(false);
            if (result.IsFailure)
            {
                _log.Error(result.Exception, "Failed getting breadcrumb for parent element: {ParentItemUri}", parentItemUri);
                return;
            }

            breadcrumb = result.Result;

            _log.Debug("Got breadcrumb for parent element: {ParentItemUri}: {Breadcrumb}", parentItemUri, breadcrumb);

            DispatcherHelper.InvokeUi(() => ParentBreadCrumb = breadcrumb);
        }
        catch (Exception ex)
        {
            _log.Error(ex, "Calculating breadcrumb failed!");
        }
    }

    #endregion Visibility / Enabled

    /// <summary>
    /// Requests an automatic OK the next time the view becomes visible.
    /// </summary>
    internal void ExecuteButtonOK()
    {
        _shouldbeExecuted = true;
    }

    /// <summary>
    /// Shows and enables the delete-source option on the main view model and sets its initial
    /// state.
    /// </summary>
    internal void ShowDeleteSource(bool setEnabled = false)
    {
        _mainViewModel.IsDeleteSourceEnabled = true;
        IsDeleteSourceVisible = true;
        DeleteSource = setEnabled;
    }

    #endregion IChangesGetter & IDialog

    /// <summary>
    /// Copies the global UI state into a new UIStateServiceBasic, so narrowing it does not change
    /// the shared instance. An element replaces every selected-element value, including the site
    /// type. A format is used as both element and document format, and a document becomes the only
    /// selection.
    /// </summary>
    private UIStateServiceBasic GetNewUIStateServiceBasic(HierarchyElement element = null, ElementFormat format = null, HierarchyDocument document = null)
    {
        UIStateServiceBasic uiState = new UIStateServiceBasic(cyroRel.Forms.Services.UIStateService.Instance.PluginManagerInstance)
            {
                SelectedDocuments = cyroRel.Forms.Services.UIStateService.Instance.SelectedDocuments,
                SelectedHierarchySiteType = cyroRel.Forms.Services.UIStateService.Instance.SelectedHierarchySiteType,
                SelectedElementFormat = cyroRel.Forms.Services.UIStateService.Instance.SelectedElementFormat,
                SelectedDocumentFormat = cyroRel.Forms.Services.UIStateService.Instance.SelectedDocumentFormat,
                SelectedDocumentsItemUris = cyroRel.Forms.Services.UIStateService.Instance.SelectedDocumentsItemUris,
                SelectedHierarchyElement = cyroRel.Forms.Services.UIStateService.Instance.SelectedHierarchyElement,
                SelectedHierarchyElementStringItemUri = cyroRel.Forms.Services.UIStateService.Instance.SelectedHierarchyElementStringItemUri,
                SelectedHierarchyElementItemURI = cyroRel.Forms.Services.UIStateService.Instance.SelectedHierarchyElementItemURI,
                SelectedHierarchyElements = cyroRel.Forms.Services.UIStateService.Instance.SelectedHierarchyElements
            };

        if (element != null)
        {
            uiState.SelectedHierarchyElement = element;
            uiState.SelectedHierarchyElementStringItemUri = element.ItemUri;
            uiState.SelectedHierarchyElementItemURI = new ItemURI(element.ItemUri);
            uiState.SelectedHierarchyElements = new[] { new LazyHierarchyElement(_hierarchyProvider, element.ItemUri, element, format) };
            uiState.SelectedHierarchySiteType = _hierarchyProvider.GetArea(element.ItemUri);
        }
        if (format != null)
        {
            uiState.SelectedElementFormat = format;
            uiState.SelectedDocumentFormat = format;
        }
        if (document != null)
        {
            uiState.SelectedDocuments = new List<HierarchyDocument> { document };
            uiState.SelectedDocumentsItemUris = new List<string> { document.ItemUri };
        }
        return uiState;
    }
}
