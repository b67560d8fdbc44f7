/*
 * Backs the admin screen where templates are viewed, edited, previewed and stored per culture.
 * Changing the selected template or culture starts ApplyTemplate on a background task.
 * ApplyTemplate asks whether pending edits should be saved, discarded or kept, and then
 * LoadTemplate pulls the text, description, placeholders and culture flags from the hierarchy
 * provider. Shared flags steer this flow: _loadedTemplate, _isNew, _isAddOpen, IsDirty and
 * IsLoading. The bound collections and the text document are only touched through
 * Helper.CurrentDispatcher. A preview path renders the current text with the local template engine
 * into HTML, which is shown in a browser or in a new Outlook mail.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using ICSharpCode.AvalonEdit.Document;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Common.Templates;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using cyroRel.Templates.Abstractions;
using cyroRel.Templates.Abstractions.Models;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.TempFileManagers;
using Prism.Commands;
using Prism.Mvvm;
using Serilog;
using Localization = cyroRel.Resources.Localization;
using TemplateContext = cyroRel.Templates.Abstractions.TemplateContext;

namespace cyroRel.Forms.Controls.Admin.Templates
{
    /// <summary>
    /// The five command CanExecute methods read IsLoading, the selection and _loadedTemplate.
    /// Whenever IsLoading changes, all five are re-evaluated. A change to IsDirty re-evaluates only
    /// Apply.
    /// </summary>
    public class TemplatesViewModel : ViewModelBase
    {
        private readonly AdminWindow _window;
        /// <summary>
        /// Holds the last template fetched from the provider, or the in-memory template built by
        /// Add. It is null after a failed load. Its Id is the key used when saving, deleting from
        /// the list and naming preview files.
        /// </summary>
        private Template _loadedTemplate;
        /// <summary>
        /// True from a confirmed Add until a successful save or a discard. While true, SaveTemplate
        /// calls Template_AddAsync instead of Template_UpdateAsync, and Reset and Delete stay
        /// disabled.
        /// </summary>
        private bool _isNew;
        /// <summary>
        /// While true, the SelectedTemplate and SelectedCulture setters only store the value and
        /// start no apply/load. It is used when the code sets the selection itself.
        /// </summary>
        private bool _isAddOpen;

        /// <summary>
        /// Holds the HTML files written for the browser preview, in a "TemplatesTemp" folder under
        /// the configured cache folder.
        /// </summary>
        private readonly TempFileManager _tempFileManager;

        public DelegateCommand Button_Reset { get; }
        public DelegateCommand Button_Delete { get; }
        public DelegateCommand Button_Add { get; }
        /// <summary>
        /// Expects a string parameter, either "Browser" or "Outlook". Any other value does nothing.
        /// </summary>
        public DelegateCommand<object> Button_View { get; }
        public DelegateCommand Button_Apply { get; }

        private TextDocument _templateDocument;
        private ObservableCollection<TemplateUiToken> _placeholders = new ObservableCollection<TemplateUiToken>();
        private string _templateDescription = string.Empty;
        private bool _isDirty;
        /// <summary>
        /// Also read directly in TemplateDocument_TextChanged, so text written during a load is not
        /// seen as a user edit.
        /// </summary>
        private bool _isLoading;
        private ObservableCollection<string> _availableTemplates = new ObservableCollection<string>();
        private string _selectedTemplate;
        /// <summary>
        /// Built once in the constructor, one entry per supported culture. LoadTemplate updates
        /// only the Exists flags, so the list instance stays the same.
        /// </summary>
        private List<CultureVisualTemplate> _availableCultures;
        private CultureVisualTemplate _selectedCulture;

        public TemplatesViewModel(AdminWindow window)
        {
            _window = window;

            _templateDocument = new TextDocument();
            // Every text change, whether typed or set by code, passes through this handler. The
            // handler decides whether the change counts as an edit.
            _templateDocument.TextChanged += TemplateDocument_TextChanged;

            Button_Reset = new DelegateCommand(Button_Reset_Execute, Button_Reset_CanExecute);
            Button_Delete = new DelegateCommand(Button_Delete_Execute, Button_Delete_CanExecute);
            Button_Add = new DelegateCommand(Button_Add_Execute, Button_Add_CanExecute);
            Button_View = new DelegateCommand<object>(Button_View_Execute, Button_View_CanExecute);
            Button_Apply = new DelegateCommand(Button_Apply_Execute, Button_Apply_CanExecute);

            _tempFileManager = new TempFileManager(_hierarchyProvider.Configuration.CacheFolder, "TemplatesTemp", false);

            _availableCultures = SupportedCultures.AllCultures.Select(a => new CultureVisualTemplate(a, false)).ToList();

            // throwIfNotFound makes construction fail when the default UI culture is not
            // supported. No template is selected yet, so the load this selection triggers only
            // clears the description.
            var defaultCulture = SupportedCultures.FindCulture(System.Globalization.CultureInfo.DefaultThreadCurrentUICulture.Name, throwIfNotFound: true);
            SelectCulture(defaultCulture.Name);
        }

        /// <summary>
        /// Call after construction. LoadTemplates fills the list and selects its first entry, which
        /// in turn triggers the first template load through the setter.
        /// </summary>
        public async Task InitializeAsync()
        {
            await LoadTemplates();
        }

        private void TemplateDocument_TextChanged(object sender, EventArgs e)
        {
            // Dirty is set only when the text differs from the stored Data and no load is running.
            // Without a loaded template, for example after a failed fetch, edits never enable
            // Apply.
            if (sender is TextDocument td && _loadedTemplate != null && _loadedTemplate.Data != td.Text && !_isLoading)
            {
                IsDirty = true;
            }
        }

        /// <summary>
        /// Maps a culture name onto an entry of AvailableCultures, for example "deu-default"
        /// becomes "deu". An unknown name falls back to the provider's default, and if that has no
        /// entry either, the first list entry is used. Assigning SelectedCulture may start
        /// ApplyTemplateCultureChanged, unless _isAddOpen is set or the entry is already selected.
        /// </summary>
        private void SelectCulture(string toSelectCulture)
        {
            // replace, culture provider knows only te base culture, not the -default.
            toSelectCulture = toSelectCulture?.Replace("-default", string.Empty);

            var found = SupportedCultures.FindCulture(toSelectCulture, throwIfNotFound: false, isDefault: false, returnDefaultOnFailure: true);

            var inList = _availableCultures.FirstOrDefault(a => found.Equals(a.CultureData));
            if (inList != null)
            {
                SelectedCulture = inList;
                return;
            }

            SelectedCulture = _availableCultures.First();
        }

        private async Task LoadTemplates()
        {
            IsLoading = true;
            try
            {
                // Runs on the dispatcher because this method is usually reached from Task.Run, and
                // the collection is bound to the UI.
                await Helper.CurrentDispatcher.InvokeAsync(() =>
                {
                    AvailableTemplates.Clear(); // ObservableCollection
                });

                HierarchyProviderResult<List<string>> templatesTask = await _hierarchyProvider.Template_ListAsync();
                // When the fetch fails or the list is empty, the list stays cleared and the
                // selection is left as it was.
                if (templatesTask.IsFailure ||
                    templatesTask.Result == null ||
                    templatesTask.Result.Count == 0)
                {
                    return;
                }

                await Helper.CurrentDispatcher.InvokeAsync(() =>
                {
                    foreach (var item in templatesTask.Result)
                    {
                        AvailableTemplates.Add(item);
                    }
                });

                // If the first name equals the current selection, SetProperty reports no change
                // and no reload is started from here.
                SelectedTemplate = _availableTemplates.First();
            }
            finally { IsLoading = false; }
        }

        /// <summary>
        /// Resets IsDirty, fetches the selected template in the selected culture, and refreshes the
        /// text, placeholders, description and per-culture Exists flags. keepTemplateTextIfEmpty
        /// comes from a culture switch away from a non-default template. It keeps the visible text
        /// when the fetched Data is empty.
        /// </summary>
        private async Task LoadTemplate(bool keepTemplateTextIfEmpty = false)
        {
            IsLoading = true;
            try
            {
                IsDirty = false;

                if (!string.IsNullOrEmpty(_selectedTemplate) && _selectedCulture != null)
                {
                    // TemplateGetOptions.OtherCultures is passed so that the result carries
                    // AvailableCultures, which drives the Exists flags below.
                    HierarchyProviderResult<Template> templateTask = await _hierarchyProvider.Template_GetAsync(_selectedTemplate, _selectedCulture.Name, TemplateGetOptions.OtherCultures);
                    if (templateTask.IsFailure || templateTask.Result == null)
                    {
                        // Failure path: clear everything tied to the old template before the list
                        // is reloaded.
                        await Helper.CurrentDispatcher.InvokeAsync(() => TemplateDocument.Text = string.Empty);
                        _loadedTemplate = null;
                        TemplateDescription = string.Empty;
                        await LoadPlaceholdersUI(null);

                        AvailableCultures.ForEach(t => t.Exists = false);

                        // in case someone has deleted a template via IPM online (while the admin window is open),
                        // just reload all templates. this way the admin knows there was a change and he can select another template.
                        await LoadTemplates();
                    }
                    else
                    {
                        _loadedTemplate = templateTask.Result;
                        if (string.IsNullOrEmpty(_loadedTemplate.Data) && keepTemplateTextIfEmpty)
                        {
                            // With a custom culture selected, TemplateProvider.GetAsync falls back to the default template
                            // and returns its text without Arguments description → Data is resolved but remains empty.
                            // Keep the currently visible (possibly edited) text and treat it as dirty; the culture ComboBox
                            // change already triggered a confirmation dialog in ApplyTemplateCultureChanged.
                            IsDirty = true;
                        }
                        else
                        {
                            // Written under IsLoading, so TemplateDocument_TextChanged does not
                            // mark this text as dirty.
                            await Helper.CurrentDispatcher.InvokeAsync(() => TemplateDocument.Text = _loadedTemplate.Data ?? string.Empty);
                        }

                        await LoadPlaceholdersUI(_loadedTemplate);

                        if (_loadedTemplate.AvailableCultures != null)
                        {
                            // database says "deu" or "deu-default", but supported cultures want "deu" only
                            var listToCheck = _loadedTemplate.AvailableCultures.Select(a => a?.Replace("-default", string.Empty)).ToArray();
                            // Example: AvailableCultures ["deu-default", "eng"] becomes ["deu",
                            // "eng"], so only the entries named deu and eng get Exists = true.
                            AvailableCultures.ForEach(t => t.Exists = listToCheck.Contains(t.Name));
                        }
                        else
                        {
                            AvailableCultures.ForEach(t => t.Exists = false);
                        }
                    }
                }

                // In the keep-text case with empty Data, the previous description stays visible
                // together with the kept text.
                if (!keepTemplateTextIfEmpty || !string.IsNullOrEmpty(_loadedTemplate?.Data))
                {
                    if (_loadedTemplate != null &&
                        _loadedTemplate.Arguments != null &&
                        _loadedTemplate.Arguments.TryGetValue("description", out var description))
                    {
                        TemplateDescription = description;
                    }
                    else
                    {
                        TemplateDescription = string.Empty;
                    }
                }

                // Compares the culture the template came back in with the selected one, ignoring
                // case. Example: "deu-default" against "deu" passes the outer test, but after
                // stripping it equals "deu", so it is not dirty. "eng" against "deu" marks it
                // dirty. The inner comparison is case-sensitive.
                if (_loadedTemplate != null &&
                    _selectedCulture != null &&
                    !string.Equals(_loadedTemplate.Culture, _selectedCulture.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Only a real mismatch (e.g. fallback to another culture) should mark the document
                    // as edited. The frequent case "deu" sent/stored but compared as "deu-default"
                    // would always fire and surface the Save dialog when switching templates.
                    if (_loadedTemplate != null &&
                        _loadedTemplate.Culture != null &&
                        !_loadedTemplate.Culture.Replace("-default", string.Empty).Equals(_selectedCulture.Name))
                    {
                        IsDirty = true;
                    }

                    // Re-resolves the selection. When this resolves to the entry already selected,
                    // SetProperty reports no change and no further load starts.
                    SelectCulture(_selectedCulture.Name);
                }
            }
            finally { IsLoading = false; }
        }

        /// <summary>
        /// Asks for confirmation, deletes the selected template for the selected culture only, then
        /// reloads. If the template no longer comes back, LoadTemplate's failure path reloads the
        /// whole list.
        /// </summary>
        private async Task DeleteTemplate()
        {
            IsLoading = true;
            try
            {
                var deleteText = string.Format(Localization.AdminTemplates_Question_DeleteTemplate, _selectedTemplate.ToStringEx(), _selectedCulture.DisplayName);
                if (CommonService.MessageBoxHelper.QueryYesNoUI(_window, deleteText))
                {
                    var deleteTask = await _hierarchyProvider.Template_DeleteAsync(_selectedTemplate, _selectedCulture.Name);
                    if (deleteTask.IsFailure)
                    {
                        CommonService.MessageBoxHelper.ShowFailureUI(Localization.AdminTemplates_DeleteFailed, owner: _window);
                        return;
                    }

                    await LoadTemplate();
                }
            }
            finally { IsLoading = false; }
        }

        /// <summary>
        /// Like DeleteTemplate, but calls Template_DeleteAsync without a culture argument, and the
        /// confirmation names only the template.
        /// </summary>
        private async Task ResetTemplate()
        {
            IsLoading = true;
            try
            {
                var resetText = string.Format(Localization.AdminTemplates_Question_ResetTemplate, _selectedTemplate.ToStringEx());
                if (CommonService.MessageBoxHelper.QueryYesNoUI(_window, resetText))
                {
                    var deleteTask = await _hierarchyProvider.Template_DeleteAsync(_selectedTemplate);
                    if (deleteTask.IsFailure)
                    {
                        CommonService.MessageBoxHelper.ShowFailureUI(Localization.AdminTemplates_ResetFailed, owner: _window);
                        return;
                    }

                    await LoadTemplate();
                }
            }
            finally { IsLoading = false; }
        }

        /// <summary>
        /// Runs after the selection already shows newCulture. Pending edits are saved under
        /// oldCulture's name, so text typed for one culture is not stored under the next. When
        /// ApplyTemplate returns false (cancel or failed save), the old culture is put back with
        /// _isAddOpen set, so the revert does not start another save question.
        /// </summary>
        private async Task ApplyTemplateCultureChanged(CultureVisualTemplate oldCulture, CultureVisualTemplate newCulture, bool keepTemplateTextIfEmpty = false)
        {
            // always use save, because some changes were done in the ui and no data was fetched from the database.
            var templateExists = await ApplyTemplate(yesNoCancel: MessageBoxResult.None, keepTemplateTextIfEmpty: keepTemplateTextIfEmpty, culture: oldCulture?.Name);
            if (!templateExists)
            {
                // revert selection
                _isAddOpen = true; // do not save again
                SelectedCulture = oldCulture;
                _isAddOpen = false;
            }
        }

        /// <summary>
        /// The save inside ApplyTemplate uses _loadedTemplate.Id, which still belongs to the
        /// template being left until LoadTemplate runs. The culture stays null, so SaveTemplate
        /// falls back to the selected culture.
        /// </summary>
        private async Task ApplyTemplateTemplateChanged(string oldTemplate, string newTemplate)
        {
            // always use save, because some changes were done in the ui and no data was fetched from the database.
            var templateExists = await ApplyTemplate(yesNoCancel: MessageBoxResult.None, keepTemplateTextIfEmpty: false, culture: null);
            if (!templateExists)
            {
                // revert selection
                _isAddOpen = true; // do not save again
                SelectedTemplate = oldTemplate;
                _isAddOpen = false;
            }
        }

        /// <summary>
        /// Tries to apply the current value of the template document into the database.<br/>
        /// </summary>
        /// <returns>
        /// False if saving failed or the question was cancelled. <br/>
        /// True if the template was saved or discarded (or nothing was changed) and was reloaded.<br/>
        /// </returns>
        private async Task<bool> ApplyTemplate(MessageBoxResult yesNoCancel = MessageBoxResult.None, bool keepTemplateTextIfEmpty = false, string culture = null)
        {
            // LoadTemplate's own finally clears IsLoading before this finally runs, so the flag
            // drops as soon as the nested load finishes.
            IsLoading = true;
            try
            {
                if (IsDirty)
                {
                    // None means the user is asked. The Apply button passes Yes so the save runs
                    // without a question.
                    if (yesNoCancel == MessageBoxResult.None)
                    {
                        yesNoCancel = CommonService.MessageBoxHelper.QueryYesNoCancelUI_MBR(_window, Localization.AdminTemplates_SaveYesNoCancel);
                    }

                    switch (yesNoCancel)
                    {
                        case MessageBoxResult.Yes:
                            {
                                var succeeded = await SaveTemplate(culture);
                                if (!succeeded)
                                {
                                    return false;
                                }
                            }
                            break;
                        case MessageBoxResult.No:
                            // Only a new, unsaved template is removed here. For an existing
                            // template, the LoadTemplate below replaces the edited text with the
                            // stored one.
                            await DiscardTemplate();
                            break;
                        // Covers Cancel and any other result. Nothing is reloaded, and the caller
                        // reverts the selection.
                        default:
                            // Cancel
                            return false;
                    }
                }

                // Reached also when nothing was dirty, so every selection change reloads from the
                // provider.
                await LoadTemplate(keepTemplateTextIfEmpty);
                return true;
            }
            finally { IsLoading = false; }
        }

        /// <summary>
        /// Renders first as a check. Empty text or a render error has already shown a message and
        /// yields null, which aborts the save. The text sent is the raw document text from GetText,
        /// not the rendered HTML.
        /// </summary>
        private async Task<bool> SaveTemplate(string culture)
        {
            // get the data of the current document
            string renderedTemplate = await RenderTemplate();
            if (renderedTemplate == null)
            {
                // no data!
                return false;
            }

            if (culture == null && _selectedCulture != null)
            {
                culture = _selectedCulture.Name;
            }

            // send
            if (!_isNew)
            {
                HierarchyProviderResult<bool> updateTask = await _hierarchyProvider.Template_UpdateAsync(_loadedTemplate.Id, culture, GetText());
                if (updateTask.IsFailure)
                {
                    CommonService.MessageBoxHelper.ShowFailureUI(Localization.AdminTemplates_SaveFailed, owner: _window);
                    return false;
                }
                else if (updateTask.Result == false)
                {
                    CommonService.MessageBoxHelper.ShowWarningUI(Localization.AdminTemplates_SaveNothingWasUpdated, owner: _window);
                }
            }
            else
            {
                var addTaskResult = await _hierarchyProvider.Template_AddAsync(_loadedTemplate.Id, culture, GetText());
                if (addTaskResult.IsFailure)
                {
                    CommonService.MessageBoxHelper.ShowFailureUI(Localization.AdminTemplates_SaveFailed, owner: _window);

                    // Chance: Already delete in GUI and start a new template with this name!
                    await LoadTemplates();
                    return false;
                }

                _isNew = false;
            }

            return true;
        }

        /// <summary>
        /// Removes the name that Button_Add_Execute added to AvailableTemplates. Existing templates
        /// are left untouched.
        /// </summary>
        private async Task DiscardTemplate()
        {
            // delete an empty/new (unsaved) template that does not yet exist in the database
            if (_isNew)
            {
                await Helper.CurrentDispatcher.InvokeAsync(() =>
                {
                    return AvailableTemplates.Remove(_loadedTemplate.Id);
                });
                _isNew = false;
                IsDirty = false;
            }
        }

        #region UI

        public TextDocument TemplateDocument
        {
            get { return _templateDocument; }
            set { SetProperty(ref _templateDocument, value); }
        }

        public ObservableCollection<TemplateUiToken> Placeholders
        {
            get { return _placeholders; }
            set { SetProperty(ref _placeholders, value); }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                // Only Apply depends on IsDirty, so only its CanExecute is refreshed.
                if (SetProperty(ref _isDirty, value))
                {
                    Button_Apply.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                if (SetProperty(ref _isLoading, value))
                {
                    // IsLoading is set from background tasks. RefreshButtonsCanExecute moves the
                    // refresh onto the dispatcher.
                    RefreshButtonsCanExecute();
                }
            }
        }

        public string TemplateDescription
        {
            get { return _templateDescription; }
            set { SetProperty(ref _templateDescription, value); }
        }

        public ObservableCollection<string> AvailableTemplates
        {
            get { return _availableTemplates; }
            set { SetProperty(ref _availableTemplates, value); }
        }

        public string SelectedTemplate
        {
            get { return _selectedTemplate; }
            set
            {
                // The previous value is captured before SetProperty overwrites it, so a cancelled
                // save can restore it.
                var previousSelectedTemplate = _selectedTemplate;
                if (SetProperty(ref _selectedTemplate, value) &&
                    !_isAddOpen)
                {
                    // Runs on the thread pool. A save question or message box there goes through
                    // the MessageBoxHelper UI calls.
                    _ = Task.Run(() => ApplyTemplateTemplateChanged(previousSelectedTemplate, value));
                }
            }
        }

        public List<CultureVisualTemplate> AvailableCultures
        {
            get { return _availableCultures; }
            set { SetProperty(ref _availableCultures, value); }
        }

        public CultureVisualTemplate SelectedCulture
        {
            get { return _selectedCulture; }
            set
            {
                var previousSelectedCulture = _selectedCulture;
                if (SetProperty(ref _selectedCulture, value) &&
                    !_isAddOpen)
                {
                    var keepTemplateTextIfEmpty = false;
                    // For a non-default template, an empty Data in the other culture means the
                    // edited text is kept rather than cleared.
                    if (_loadedTemplate != null && !_loadedTemplate.IsDefault)
                    {
                        keepTemplateTextIfEmpty = true;
                    }

                    _ = Task.Run(() => ApplyTemplateCultureChanged(previousSelectedCulture, value, keepTemplateTextIfEmpty));
                }
            }
        }

        #endregion // UI

        #region Render

        /// <summary>
        /// Returns preview HTML, or null after showing a message. Null comes back for
        /// whitespace-only text or any exception. The output is a header listing the selected
        /// template and culture, the rendered arguments with colour-coded keys, a rule, and then
        /// the rendered content.
        /// </summary>
        private async Task<string> RenderTemplate()
        {
            try
            {
                var text = GetText();
                if (string.IsNullOrWhiteSpace(text))
                {
                    CommonService.MessageBoxHelper.ShowFailureUI(Localization.AdminTemplates_EmptyTemplateText, owner: _window);
                    return null;
                }

                return await Task.Run(async () =>
                {
                    // Header and footer MJML fragments are wrapped first so the engine gets a
                    // complete document.
                    var renderResult = await _hierarchyProvider.LocalTemplateEngine.RenderTemplateAsync(new TemplateContext
                    {
                        Culture = SelectedCulture.Name,
                        TemplateData = WrapGlobalMailTemplateForPreview(_loadedTemplate.Id, text),
                        InlineResolver = (token, context) =>
                        {
                            // Tokens resolve to the ExampleValue from the same token list
                            // LoadPlaceholders shows. Example: "hs.cyrorel.mail.header" uses its
                            // own list, while any id without the "hs." prefix uses the list for
                            // "new". A token missing from the list is reported as not resolved.
                            var templateId = _loadedTemplate.Id;
                            if (!IsSystem(templateId))
                            {
                                templateId = "new";
                            }

                            var tokens = TemplateUiTokenHelper.GetTokens(templateId);
                            var field = tokens.FirstOrDefault(a => a.Name.Equals(token.Name, StringComparison.InvariantCultureIgnoreCase));
                            return Task.FromResult(field != null ? TokenResolverResult.Ok(field.ExampleValue) : TokenResolverResult.NotResolved());
                        }
                    });

                    var htmlStringBuilder = new StringBuilder().AppendLine("<tt><p>");
                    htmlStringBuilder.AppendLine($"\t<b>{Localization.AdminTemplates_Render_Selected}</b>");
                    htmlStringBuilder
                        .AppendLine(new[] {
                        "<b>" + Localization.AdminTemplates_Render_Template + "</b> " + SelectedTemplate,
                        "<b>" + Localization.AdminTemplates_Render_Culture + "</b> " + SelectedCulture.DisplayName,
                    }.ToHtmlList());

                    if (renderResult.Arguments != null)
                    {
                        htmlStringBuilder.AppendLine($"\t<b>{Localization.AdminTemplates_Render_Arguments}</b>");
                        htmlStringBuilder
                            .AppendLine(renderResult.Arguments.Select(a => RenderWellKonwnKey(a.Key, SelectedTemplate) + " " + a.Value.QuoteHtml()).ToHtmlList());
                    }

                    htmlStringBuilder.AppendLine("</tt></p>");

                    htmlStringBuilder.AppendLine("<hr>");
                    htmlStringBuilder.AppendLine(renderResult.Content);

                    return htmlStringBuilder.ToString();
                });
            }
            catch (Exception e)
            {
                _log.Error(e, "Error in RenderTemplate()");

                // The inner exception's message replaces the outer one when present, because it is
                // shown to the user.
                var errorText = e?.Message.ToStringEx();
                if (e?.InnerException != null)
                {
                    errorText = e.InnerException.Message.ToStringEx();
                }

                CommonService.MessageBoxHelper.ShowFailureUI(string.Format(Localization.AdminTemplates_RenderFailed, errorText), owner: _window);
                return null;
            }
        }

        /// <summary>
        /// Header and footer fragments of the mail template are not complete MJML documents. The
        /// missing closing or opening tags are added so each fragment renders alone. Content
        /// without "&lt;mjml&gt;" or "&lt;/mjml&gt;" is returned unchanged.
        /// </summary>
        internal static string WrapGlobalMailTemplateForPreview(string templateId, string content)
        {
            // Example: content "<mjml><mj-body><mj-wrapper>…" with id "hs.cyrorel.mail.header"
            // gets "</mj-wrapper></mj-body></mjml>" appended. A footer id gets the opening tags
            // prefixed. The mjml test ignores case, but the id tests are case-sensitive.
            if (!content.Contains("<mjml>", StringComparison.OrdinalIgnoreCase) && !content.Contains("</mjml>", StringComparison.OrdinalIgnoreCase))
            {
                return content;
            }

            // Checked before the footer, so an id containing both markers is treated as a header.
            if (templateId?.Contains("hs.cyrorel.mail.header") == true)
            {
                // close wrapper, body, mjml so the header can render on its own
                return content + "</mj-wrapper></mj-body></mjml>";
            }

            if (templateId?.Contains("hs.cyrorel.mail.footer") == true)
            {
                return "<mjml><mj-body><mj-wrapper>" + content;
            }

            return content;
        }

        /// <summary>
        /// Colours an argument key for the preview. Empty keys get an orange "&lt;no-token&gt;"
        /// marker, keys in the fixed list are green and lowercased, and anything else is orange and
        /// HTML-quoted. Matching uses ToUpperInvariant, so "Subject" and "SUBJECT" both count as
        /// known.
        /// </summary>
        private string RenderWellKonwnKey(string key, string templateName)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return "<b><i><font color=orange title='no token specified!'>&lt;no-token&gt;</font></i>:</b>";
            }

            // Only keys that matched a fixed, letters-only name reach this function, so it inserts
            // the lowercased key without quoting.
            Func<string, string> knownValue = k => "<b><font color=green title='well-known token detected'>" + k + "</font>:</b>";

            // description is no key, but a separate argument of the template
            if (key.ToUpperInvariant() == "DESCRIPTION")
            {
                return knownValue(key.ToLower());
            }

            switch (key.ToUpperInvariant())
            {
            case "SUMMARY":
            case "SUBJECT":
            case "LOCATION":
            case "TITLE":
            case "SENDERNAME":
            case "FEEDAUTHOR":
            case "SENDERADDRESS":
            case "FEEDGENERATOR":
            case "SHARESENDERNAME":
            case "FEEDDESCRIPTION":
            case "SHARESENDERADDRESS":
            case "REMINDERSENDERNAME":
            case "REMINDERSENDERADDRESS":
                return knownValue(key.ToLower());
            default:
                return "<b><font color=orange title='unknown token detected!'>" + key.QuoteHtml() + "</font>:</b>";
            }
        }

        /// <summary>
        /// The TextDocument belongs to the UI thread. This synchronous dispatcher call lets the
        /// save and render paths on background threads read it.
        /// </summary>
        private string GetText()
        {
            return Helper.CurrentDispatcher.Invoke(() =>
            {
                return _templateDocument.Text;
            });
        }

        #endregion // Render

        #region Placeholders

        /// <summary>
        /// Dispatcher wrapper for LoadPlaceholders. Button_Add_Execute calls LoadPlaceholders
        /// directly because it already runs on the dispatcher.
        /// </summary>
        private async Task LoadPlaceholdersUI(Template template)
        {
            await Helper.CurrentDispatcher.InvokeAsync(() =>
            {
                LoadPlaceholders(template);
            });
        }

        private void LoadPlaceholders(Template template)
        {
            // Cleared first, so a null template or an empty Id leaves the placeholder panel empty.
            Placeholders.Clear();

            if (template != null &&
                !string.IsNullOrEmpty(template.Id))
            {
                var templateId = template.Id;
                if (!IsSystem(templateId))
                {
                    templateId = "new";
                }

                var tokens = TemplateUiTokenHelper.GetTokens(templateId);
                // Sorted by name for display. RenderTemplate searches the same list without regard
                // to order.
                foreach (var token in tokens.OrderBy(t => t.Name))
                {
                    Placeholders.Add(token);
                }
            }
        }

        #endregion // Placeholders

        /// <summary>
        /// System templates are those whose id starts with "hs.", for example
        /// "hs.cyrorel.mail.footer". Only these get their own token list. All others share the
        /// "new" list.
        /// </summary>
        private bool IsSystem(string templateId)
        {
            return templateId.StartsWith("hs.");
        }

        void RefreshButtonsCanExecute()
        {
            // Dispatcher call because IsLoading changes on background threads and
            // CanExecuteChanged handlers update controls.
            Helper.CurrentDispatcher.Invoke(() =>
            {
                Button_Reset.RaiseCanExecuteChanged();
                Button_Delete.RaiseCanExecuteChanged();
                Button_Add.RaiseCanExecuteChanged();
                Button_View.RaiseCanExecuteChanged();
                Button_Apply.RaiseCanExecuteChanged();
            });
        }

        #region Command Routines

        public void Button_Reset_Execute()
        {
            _ = Task.Run(ResetTemplate);
        }

        public bool Button_Reset_CanExecute()
        {
            // Reset needs a stored default for the selected culture. Either the loaded template is
            // the default, or its AvailableCultures holds "<culture>-default". Example: selected
            // "deu" with ["deu-default"] enables Reset.
            return
                SelectedTemplate != null &&
                !IsLoading &&
                _loadedTemplate != null &&
                !_isNew &&
                (_loadedTemplate.IsDefault || _loadedTemplate.AvailableCultures?.Contains(_selectedCulture.Name + "-default") == true);
        }

        public void Button_Delete_Execute()
        {
            _ = Task.Run(DeleteTemplate);
        }

        public bool Button_Delete_CanExecute()
        {
            // Delete is offered only for non-default, already stored templates. Defaults can only
            // be reset.
            return
                SelectedTemplate != null &&
                !IsLoading &&
                _loadedTemplate != null &&
                !_isNew &&
                !_loadedTemplate.IsDefault;
        }

        /// <summary>
        /// Pending edits are resolved first through ApplyTemplate, with the usual question. The
        /// dialog opens only when that returns true. After the dialog is confirmed, an in-memory
        /// template is set up and marked new and dirty, so Apply later stores it through
        /// Template_AddAsync.
        /// </summary>
        public void Button_Add_Execute()
        {
            Task.Run(() => ApplyTemplate()).ContinueWith(async result =>
            {
                if (!result.Result)
                {
                    return;
                }

                await Helper.CurrentDispatcher.InvokeAsync(() =>
                {
                    // open the user input window
                    var window = new AddTemplateWindow(SelectedCulture.Name, AvailableTemplates.ToList())
                    {
                        Owner = _window
                    };
                    if (window.ShowDialog().GetValueOrDefault() &&
                        !string.IsNullOrEmpty(window.TemplateName) &&
                        window.Culture != null)
                    {
                        _isNew = true;
                        // Blocks the two setters below from starting a load that would replace the
                        // empty in-memory template with a fetch of a name that does not exist yet.
                        _isAddOpen = true; // no save question box
                        _loadedTemplate = new Template
                        {
                            IsDefault = false,
                            Culture = window.Culture.Name,
                            Data = string.Empty,
                            Id = window.TemplateName
                        };
                        TemplateDescription = string.Empty;
                        TemplateDocument.Text = string.Empty;

                        AvailableTemplates.Add(window.TemplateName);
                        SelectedTemplate = window.TemplateName;
                        SelectedCulture = AvailableCultures.FirstOrDefault(c => c.Culture.Name == window.Culture.Name);
                        // Nothing is stored for the new name, so no culture is flagged as
                        // existing.
                        AvailableCultures.ForEach(t => t.Exists = false);

                        LoadPlaceholders(_loadedTemplate);
                        _isAddOpen = false;
                        IsDirty = true;
                        RefreshButtonsCanExecute();
                    }
                });
            });
        }

        public bool Button_Add_CanExecute()
        {
            return !IsLoading;
        }

        /// <summary>
        /// For "Browser", the preview is written to a temp file named after the template id and
        /// opened via ProcessHelper.StartURL. A failure to start it is only logged. For "Outlook",
        /// the template id and the HTML go to OutlookFunctions.OpenNewMailWithMessage. A null
        /// render result shows nothing further, because RenderTemplate has already reported the
        /// problem.
        /// </summary>
        public async void Button_View_Execute(object param)
        {
            if (param is string viewMode)
            {
                var renderedTemplate = await RenderTemplate();
                if (!string.IsNullOrEmpty(renderedTemplate))
                {
                    if (string.Equals(viewMode, "Browser"))
                    {
                        var htmlPath = _tempFileManager.CreateFile($"{_loadedTemplate.Id}.html", _loadedTemplate.Id ?? "");
                        System.IO.File.WriteAllText(htmlPath, renderedTemplate);

                        try
                        {
                            ProcessHelper.StartURL(htmlPath);
                        }
                        catch (Exception e)
                        {
                            _log.Error(e, "Failed to start a process for path={Path}", htmlPath);
                        }
                    }
                    else if (string.Equals(viewMode, "Outlook"))
                    {
                        OutlookFunctions.OpenNewMailWithMessage(_loadedTemplate.Id, renderedTemplate);
                    }
                }
            }
        }

        public bool Button_View_CanExecute(object param)
        {
            return
                SelectedTemplate != null &&
                !IsLoading &&
                _loadedTemplate != null &&
                !string.IsNullOrEmpty(_loadedTemplate.Id);
        }

        public void Button_Apply_Execute()
        {
            // Yes skips the save question. After a successful save the template is reloaded, which
            // clears IsDirty and disables Apply again.
            _ = Task.Run(() => ApplyTemplate(yesNoCancel: MessageBoxResult.Yes));
        }

        public bool Button_Apply_CanExecute()
        {
            // Apply is enabled only with unsaved edits and no running load or save.
            return IsDirty && !IsLoading;
        }

        #endregion // Command Routines

        private static readonly ILogger _log = Log.ForContext<TemplatesViewModel>();
    }
}
