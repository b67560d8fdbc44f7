/*
 * Backs a WPF security editor that shows one item's or one element format's access-control rules
 * as an ordered list of match definitions and pushes the edited result back through the hierarchy
 * provider. LoadSecurityRules fetches the stored rules, puts a synthetic default rule at index 0
 * and builds one match per rule, loading each rule's ACL through the shared
 * SecuritySelectorViewModel. Changing SelectedItem first writes any pending selector edits into
 * the previously selected match and then loads the new one, so that selector is shared state that
 * every step relies on. New and edited rules go through a modal SecurityRuleWindow whose result is
 * turned back into a match, while new rules are kept in front of a trailing fallback rule.
 * SetSecurity assigns the non-default rules, re-evaluates security when the server asks for it,
 * writes the default rights when only the default rule exists, and then closes the window.
 */
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Nornenia.Security;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using workplace.AccessControlCommon;
using cyroRel.Forms;
using cyroRel.Common.WPF.CommonServices;

namespace cyroRel.Forms.Controls.Security
{
    /// <summary>
    /// Assumes this layout of SecurityRules: index 0 holds the default rule, and a fallback rule,
    /// when present, is kept last. Most index checks on the rule commands depend on this layout.
    /// </summary>
    public class SecurityControlViewModel : ViewModelBase
    {
        /// <summary>
        /// The raw item URI is kept for provider calls, and _itemURI holds the same value parsed so
        /// that its Eid, root and level data can be read.
        /// </summary>
        private readonly string _itemUri;
        private readonly Nornenia.Unify.CommonItemURI.ItemURI _itemURI;
        protected Nornenia.Unify.Common.ElementFormat _elementFormat;
        protected Nornenia.Unify.Common.HierarchyElement _element;
        private readonly WindowType _windowType;
        private ISecurityViewModel _securityViewModel;

        /// <summary>
        /// Starts true, but every change to SecurityRules recomputes it in
        /// SecurityRules_CollectionChanged.
        /// </summary>
        private bool _isReplaceChildACLsEnabled = true;

        public DelegateCommand Button_EditSecurityRule { get; set; }
        public DelegateCommand Button_DeleteRule { get; set; }
        public DelegateCommand Button_UpRule { get; set; }
        public DelegateCommand Button_DownRule { get; set; }

        /// <summary>
        /// Created once, the first time LoadSecurityRules runs, and reused on every later load, so
        /// comparisons by RuleId keep matching.
        /// </summary>
        private SecurityRule defaultRule;
        /// <summary>
        /// The smallest possible int. It is used as both the RuleId and the AclId of the synthetic
        /// default rule, and InitializeMatch and LoadAcl compare against it to recognize that rule.
        /// </summary>
        private const int defaultRuleId = -2147483648;
        private bool _isFormat;
        private int _elementFormatId;
        /// <summary>
        /// Index into SecurityRules. The command CanExecute methods read it, and delete, up and
        /// down use it as their target.
        /// </summary>
        private int _selectedSecurityRuleIndex;
        private bool _isAdvancedVisible;
        private bool _isReplaceAllVisible;
        /// <summary>
        /// Setting this field directly skips the parent notification, so use the IsDirty property
        /// instead.
        /// </summary>
        private bool _isDirty;
        private SecuritySuggestionMatchDefinition _selectedItem;
        /// <summary>
        /// Holds the selection from before the latest change, so its pending selector edits can be
        /// stored before another match replaces the selector contents.
        /// </summary>
        private SecuritySuggestionMatchDefinition _selectedBeforeItem;
        private bool replaceChildACLs;
        private SecuritySelectorViewModel _securitySelectorViewModel;
        /// <summary>
        /// The constructor subscribes to CollectionChanged on this instance. Replacing the
        /// collection through the SecurityRules setter leaves the new collection without that
        /// handler.
        /// </summary>
        private ObservableCollection<SecuritySuggestionMatchDefinition> _securityRules = new ObservableCollection<SecuritySuggestionMatchDefinition>();

        /// <summary>
        /// Only for the designer: it fills SecurityRules with sample matches and sets no parent
        /// view model, so any method that calls _securityViewModel would fail here.
        /// </summary>
        [Obsolete("Design time contructor", true)]
        public SecurityControlViewModel()
        {
            _securitySelectorViewModel = new SecuritySelectorViewModel(this);
            Button_DeleteRule = new DelegateCommand(Button_DeleteRule_Execute, Button_DeleteRule_Enabled);
            Button_EditSecurityRule = new DelegateCommand(EditSelectedRule, Button_EditSecurityRule_Enabled);
            Button_UpRule = new DelegateCommand(Button_UpRule_Execute, Button_UpRule_CanExecute);
            Button_DownRule = new DelegateCommand(Button_DownRule_Execute, Button_DownRule_CanExecute);
            IsAdvancedVisible = true;
            IsReplaceAllVisible = true;
            SecurityRules = new System.Collections.ObjectModel.ObservableCollection<SecuritySuggestionMatchDefinition>
            {
                new SecuritySuggestionMatchDefinition()
                {
                    Name = "rule46",
                    AppliedRule = "appliedRule47",
                },
                new SecuritySuggestionMatchDefinition()
                {
                    Name = "rule48",
                    AppliedRule = "appliedRule49",
                    Matches = new List<SecuritySuggestionPatternDefinition>()
                    {
                        new SecuritySuggestionPatternDefinition()
                        {
                            MatchPropertiesPropertyCaption = "cap49",
                            SearchOperator = "op49",
                            Values = "stringValue49",
                        },
                        new SecuritySuggestionPatternDefinition()
                        {
                            MatchPropertiesPropertyCaption = "cap50",
                            SearchOperator = "op50",
                            Values = 50.1
                        },
                        new SecuritySuggestionPatternDefinition()
                        {
                            MatchPropertiesPropertyCaption = "cap51",
                            SearchOperator = "op51",
                            Values = DateTime.Now
                        },
                    }
                },
                new SecuritySuggestionMatchDefinition()
                {
                    Name = "rule50",
                }
            };
        }

        /// <summary>
        /// isFormat selects format-level rules identified by elementFormatId instead of the item's
        /// own rules. elementFormatId is also written onto every rule passed through
        /// InitializeMatch.
        /// </summary>
        public SecurityControlViewModel(ISecurityViewModel securityViewModel, string itemUri, WindowType windowType, ElementFormat elementFormat, HierarchyElement element, bool isFormat = false, int elementFormatId = 0)
        {
            _securityViewModel = securityViewModel;
            _itemUri = itemUri;
            _windowType = windowType;
            _elementFormat = elementFormat;
            _element = element;
            _isFormat = isFormat;
            _elementFormatId = elementFormatId;
            // Must run before the selector is created, because IsFolder reads _itemURI.
            _itemURI = new Nornenia.Unify.CommonItemURI.ItemURI(_itemUri);
            _securitySelectorViewModel = new SecuritySelectorViewModel(this, _securityViewModel.GetWindow(), _windowType, _itemUri, IsFolder, _isFormat, _elementFormatId);
            Button_DeleteRule = new DelegateCommand(Button_DeleteRule_Execute, Button_DeleteRule_Enabled);
            Button_EditSecurityRule = new DelegateCommand(EditSelectedRule, Button_EditSecurityRule_Enabled);
            Button_UpRule = new DelegateCommand(Button_UpRule_Execute, Button_UpRule_CanExecute);
            Button_DownRule = new DelegateCommand(Button_DownRule_Execute, Button_DownRule_CanExecute);

            // Replace-all is hidden for document windows and in format mode.
            this.IsReplaceAllVisible = !(windowType == WindowType.Document || isFormat);

            // Subscribed only after construction, so the initial state of
            // IsReplaceChildACLsEnabled is the field default of true.
            SecurityRules.CollectionChanged += SecurityRules_CollectionChanged;
        }

        private void SecurityRules_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Replacing child ACLs is only offered while at most the default rule exists and the
            // ACL assignment type is Standard. For example, adding a second rule makes Count 2 and
            // disables it, and the setter then clears ReplaceChildACLs.
            IsReplaceChildACLsEnabled = SecurityRules.Count <= 1 && _securitySelectorViewModel.GetCurrentAclAssignmentType() == AclAssignmentType.Standard;
            _securityViewModel.RefreshIsAdvancedEnabled();
        }

        bool IsFolder
        {
            get
            {
                // Treats the item as a folder unless the parsed URI carries an Eid. A null
                // _itemURI therefore also counts as a folder.
                if (_itemURI != null && _itemURI.HasEid)
                {
                    return false;
                }
                return true;
            }
        }

        public bool IsAdvancedEnabled
        {
            get
            {
                // Only element windows with fewer than two rules, meaning the default rule alone
                // or an empty list, allow switching into advanced mode.
                return _windowType == WindowType.Element && SecurityRules.Count < 2;
            }
        }

        public int SelectedSecurityRuleIndex
        {
            get
            {
                return _selectedSecurityRuleIndex;
            }
            set
            {
                SetProperty(ref _selectedSecurityRuleIndex, value);
            }
        }

        public bool IsAdvancedVisible
        {
            get
            {
                return _isAdvancedVisible;
            }
            set
            {
                SetProperty(ref _isAdvancedVisible, value);
            }
        }

        public bool IsReplaceAllVisible
        {
            get
            {
                return _isReplaceAllVisible;
            }
            set
            {
                SetProperty(ref _isReplaceAllVisible, value);
            }
        }

        /// <summary>
        /// The setter raises no PropertyChanged. Setting it to true notifies the parent and
        /// refreshes its buttons, while setting it to false only changes the field.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return _isDirty;
            }
            set
            {
                _isDirty = value;
                if(_isDirty)
                {
                    _securityViewModel.IsDirty();
                    _securityViewModel.RefreshButtons();
                }
            }
        }

        /// <summary>
        /// The setter returns the result of SetProperty, so ReplaceChildACLs is reset only when the
        /// enabled state actually changes.
        /// </summary>
        public bool IsReplaceChildACLsEnabled
        {
            get
            {
                return _isReplaceChildACLsEnabled;
            }
            set
            {
                if (SetProperty(ref _isReplaceChildACLsEnabled, value))
                {
                    ReplaceChildACLs = false;
                }
            }
        }

        /// <summary>
        /// The order in the setter matters: StoreSelectedChanges runs on the old selection before
        /// LoadAcl refills the shared selector with the new one. Swapping these steps would write
        /// the new item's rights into the old item.
        /// </summary>
        public SecuritySuggestionMatchDefinition SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set                       
            {
                _selectedItem = value;
                Notify("SelectedItem");
                Button_EditSecurityRule.RaiseCanExecuteChanged();
                Button_DeleteRule.RaiseCanExecuteChanged();
                Button_UpRule.RaiseCanExecuteChanged();
                Button_DownRule.RaiseCanExecuteChanged();
                _securityViewModel.RefreshButtons();

                // save changes made to selected item
                StoreSelectedChanges(_selectedBeforeItem);

                // load new selected item
                if (_selectedItem != null)
                {
                    // Setting the selection to null stores pending changes but leaves the selector
                    // showing the last rights.
                    LoadAcl(_selectedItem);
                }
                // Remembered so the next selection change, delete or rule edit knows which match
                // the selector's current contents belong to.
                _selectedBeforeItem = _selectedItem;
            }
        }

        /// <summary>
        /// Writes the selector's current rights into the matching entry of _securityRules. It does
        /// nothing when the item is null, when no selector exists, or when the selector has no
        /// changes.
        /// </summary>
        void StoreSelectedChanges(SecuritySuggestionMatchDefinition item)
        {
            // item.IsChanged is set on the passed object, while the rights go to the first list
            // entry with the same RuleId and Name, which may be a different object with the same
            // identity.
            if (item != null && _securitySelectorViewModel != null && _securitySelectorViewModel.IsChanged)
            {
                item.IsChanged = true;
                foreach (var rule in _securityRules)
                {
                    // Reads item.Rule and rule.Rule without null checks, so every match that
                    // reaches this loop needs a Rule.
                    if (rule.Rule.RuleId == item.Rule.RuleId && rule.Name == item.Name)
                    {
                        rule.AssignedRights = _securitySelectorViewModel.GetAssignedRights();
                        break;
                    }
                }
            }
        }

        public ObservableCollection<SecuritySuggestionMatchDefinition> SecurityRules
        {
            get
            {
                return _securityRules;
            }
            set
            {
                SetProperty(ref _securityRules, value);
            }
        }

        /// <summary>
        /// Changing the value refreshes the parent buttons, because Button_Apply_CanExecute returns
        /// true whenever it is set.
        /// </summary>
        public bool ReplaceChildACLs
        {
            get
            {
                return replaceChildACLs;
            }
            set
            {
                if (SetProperty(ref replaceChildACLs, value))
                {
                    _securityViewModel.RefreshButtons();
                }
            }
        }

        public void Button_Apply_Execute()
        {
            // When replacing child ACLs, the user has to confirm first. Answering no leaves the
            // window open and saves nothing.
            if (this.ReplaceChildACLs && !CommonService.MessageBoxHelper.QueryYesNo(_securityViewModel.GetWindow(), Localization.Security_ReplaceChildACLsQ, null))
                return;
            this.SetSecurity();
        }

        public bool Button_Apply_CanExecute()
        {
            // Apply is always allowed when ReplaceChildACLs is set, or when the selector has
            // Standard-mode changes. Otherwise it needs advanced mode, at least one rule, and a
            // window that is not a Document window.
            if (!ReplaceChildACLs && (!(_securitySelectorViewModel.IsChanged && _securitySelectorViewModel.GetCurrentAclAssignmentType() == AclAssignmentType.Standard)))
                return IsAdvancedVisible && _securityRules.Count > 0 && !(_windowType == WindowType.Document);
            return true;
        }

        public void Button_Cancel_Execute()
        {
            _securityViewModel.CloseWindow();
        }

        public bool Button_Cancel_CanExecute()
        {
            return true;
        }

        public bool Button_Reset_CanExecute()
        {
            // Reset is unavailable on the root item and whenever the ACL assignment type is not
            // Standard.
            return (!_itemURI.IsRoot)&&(_securitySelectorViewModel.GetCurrentAclAssignmentType() == AclAssignmentType.Standard);
        }

        public void Button_Reset_Execute()
        {
            try
            {
                MessageBoxResult res = MessageBoxResult.None;

                // Items at level one or above (level count at most 1) get the site-root wording of
                // the reset question.
                if (_itemURI.GetLevelCount() <= 1)
                {
                    res = MessageBox.Show(Localization.Security_ResetQ_SiteRoot,
                   Localization.Window_Title, MessageBoxButton.YesNo,
                    MessageBoxImage.Question);
                }
                else
                {
                    res = MessageBox.Show(Localization.Security_ResetQ,
                    Localization.Window_Title, MessageBoxButton.YesNo,
                     MessageBoxImage.Question);
                }
                if (res == MessageBoxResult.Yes)
                {
                    // Blocks the UI thread until the provider returns. On failure it shows an
                    // error and closes the window; on success it closes it with an OK result.
                    if (AsyncHelpers.RunSync(() => _hierarchyProvider.Security_RepositoryResetSecurityAsync(_itemUri)).IsFailure)
                    {
                        CommonService.MessageBoxHelper.ShowFailure(_securityViewModel.GetWindow(), Localization.Security_Error_Reset);
                        _securityViewModel.CloseWindow();
                    }
                    else
                    {
                        _securityViewModel.CloseWindowOK();
                    }
                }
            }
            catch
            {
                // NOP
            }
        }

        /// <summary>
        /// Advanced mode is only offered in element windows.
        /// </summary>
        public bool Button_Advanced_CanExecute()
        {
            return _windowType == WindowType.Element;
        }

        public bool Button_EditSecurityRule_Enabled()
        {
            // Editing is limited to rules strictly between the default rule and the last rule. For
            // example, with Count 4 only indices 1 and 2 qualify.
            return SelectedSecurityRuleIndex > 0 && SelectedSecurityRuleIndex < SecurityRules.Count-1;
        }

        public bool Button_DeleteRule_Enabled()
        {
            // Unlike edit, this also allows deleting the last rule when it is the only one after
            // the default, meaning Count is 2 and the index is 1.
            return SelectedSecurityRuleIndex > 0 && (SelectedSecurityRuleIndex < SecurityRules.Count-1 || SecurityRules.Count == 2);
        }

        /// <summary>
        /// Stores pending selector edits before removing anything, so the rights of the rule about
        /// to be deleted, or of an earlier selection, are not lost.
        /// </summary>
        public void Button_DeleteRule_Execute()
        {
            // save changes made to the selected rule
            StoreSelectedChanges(_selectedBeforeItem);

            // delete new rule
            if (SelectedSecurityRuleIndex >= 1)
            {
                // Index and RuleId are read before RemoveAt shifts the collection. ruleId is not
                // used afterwards.
                var index = SelectedSecurityRuleIndex;
                var ruleId = SecurityRules[SelectedSecurityRuleIndex].Rule.RuleId;
                SecurityRules.RemoveAt(SelectedSecurityRuleIndex);
                IsDirty = true;
                
                // When only one rule is left after the default, that last rule is removed too. For
                // example, deleting index 1 from [default, r1, fallback] leaves [default,
                // fallback], which becomes [default].
                if (SecurityRules.Count == 2)
                {
                    SecurityRules.RemoveAt(SecurityRules.Count - 1);
                }

                // select rule located before the deleted one
                var newSelectedIndex = index - 1;
                // Selects the rule before the deleted one, which is index 0 in the example above.
                // The else branch clamps to the last index.
                if (newSelectedIndex >= 0 && newSelectedIndex < SecurityRules.Count)
                {
                    SelectedSecurityRuleIndex = newSelectedIndex;
                }
                else
                {
                    SelectedSecurityRuleIndex = SecurityRules.Count - 1;
                }
            }
        }

        /// <summary>
        /// Creates new match for rule
        /// </summary>
        private SecuritySuggestionMatchDefinition InitializeMatch(SecurityRule sr, List<AssignedRights> overwriteRights, out int defaultAclId)
        {
            // This changes the passed rule in place, stamping it with the current format id.
            sr.FormatId = _elementFormatId;
            SecuritySuggestionMatchDefinition match = new SecuritySuggestionMatchDefinition()
            {
                ID = Guid.Empty,
                AssignedRights = new List<AssignedRights>(),
                Name = sr.Name,
                Rule = sr,
                Matches = new List<SecuritySuggestionPatternDefinition>()
            };
            // The default rule is recognized by its sentinel RuleId, not by its position.
            if (sr.RuleId == SecurityControlViewModel.defaultRuleId)
            {
                match.IsDefault = true;
            }
            match.MatchOperand = SecuritySuggestionMatchOperand.AND;
            match.Matches = new List<SecuritySuggestionPatternDefinition>();
            int defAclId;
            // LoadAcl refills the shared selector with this rule's ACL. That is why
            // GetAssignedRights below returns this rule's rights when no overwrite is given. On a
            // load failure the selector keeps its previous contents and defaultAclId stays 0.
            LoadAcl(sr, out defAclId);
            defaultAclId = defAclId;
            // When callers pass overwriteRights, the match keeps rights already in the list
            // instead of the freshly loaded ACL.
            if (overwriteRights == null)
            {
                match.AssignedRights = _securitySelectorViewModel.GetAssignedRights();
            }
            else
            {
                match.AssignedRights = overwriteRights;
            }
            PropertyList propertiesList = new PropertyList();
            PropertyList nonShowProperties = new PropertyList();

            // Each field in the format's element settings becomes a pattern when a Folder-type
            // parameter of a Folder-type rule has the same column name, compared without regard to
            // case. The document loop below does the same for document rules.
            foreach (ElementFieldViewSettings field in _elementFormat.ElementFieldViewSettings)
            {
                if (sr.RuleType == SecurityRuleType.Folder)
                {
                    string propertyName = HierarchyElement.ColumnName(field.Field);
                    foreach (SecurityRuleParam param in sr.SecurityRuleParams)
                    {
                        // Every matching parameter adds its own entry, so two parameters with the
                        // same name give two patterns.
                        if (String.Equals(param.Name, propertyName, StringComparison.InvariantCultureIgnoreCase)
                            && param.RuleParamType == SecurityRuleType.Folder)
                        {
                            propertiesList.Add(propertyName, "Folder." + field.Caption, param.Values, true, field.Format, param.SearchOp.Name);
                        }
                    }
                    if (nonShowProperties.ContainsProperty(propertyName, true))
                    {
                        nonShowProperties.Add(propertyName, "Folder." + field.Caption, String.Empty, true, field.Format, String.Empty);
                    }
                }
            }
            foreach (DocumentFieldViewSettings field in _elementFormat.DocumentFieldViewSettings)
            {
                if (sr.RuleType == SecurityRuleType.Document)
                {
                    string propertyName = HierarchyDocument.ColumnName(field.Field);
                    foreach (SecurityRuleParam param in sr.SecurityRuleParams)
                    {
                        if (String.Equals(param.Name, propertyName, StringComparison.InvariantCultureIgnoreCase)
                            && param.RuleParamType == SecurityRuleType.Document)
                        {
                            propertiesList.Add(propertyName, "Document." + field.Caption, param.Values, false, field.Format, param.SearchOp.Name);
                        }
                    }
                    if (nonShowProperties.ContainsProperty(propertyName, false))
                    {
                        nonShowProperties.Add(propertyName, "Document." + field.Caption, String.Empty, false, field.Format, String.Empty);
                    }
                }
            }

            // Each collected property becomes a pattern with a new Guid, keeping the parameter's
            // values and search operator.
            foreach (var prop in propertiesList)
            {
                match.Matches.Add(new SecuritySuggestionPatternDefinition()
                {
                    ID = Guid.NewGuid(),
                    MatchPropertiesPropertyCaption = prop.PropertyCaption,
                    MatchPropertiesPropertyName = prop.PropertyName,
                    Values = prop.PropertyValue,
                    Format = prop.Format,
                    IsFolder = prop.IsFolder,
                    SearchOperator = prop.SearchOperator
                });
            }
            // The match carries Guid.Empty as its ID and AND as its operand.
            return match;
        }


        /// <summary>
        /// Initializes SecurityRules
        /// </summary>
        private void InitializeRules(List<SecurityRule> rules)
        {
            // Clears and refills the existing collection rather than replacing it, so the
            // CollectionChanged handler keeps firing.
            SecurityRules.Clear();
            foreach (SecurityRule sr in rules)
            {
                int defaultAclId;
                SecuritySuggestionMatchDefinition match = InitializeMatch(sr, null, out defaultAclId);
                // The default match is labeled with the rule whose AclId equals the item's current
                // ACL, and only when other rules exist. For example, if the current ACL id is 17
                // and rule "R" has AclId 17, AppliedRule becomes "[R]".
                if ((match.IsDefault == true) && rules.Count > 1 && defaultAclId > 0)
                {
                    // If no rule carries that ACL id, the default match gets no label.
                    var r = rules.FirstOrDefault<SecurityRule>(r1 => r1.AclId == defaultAclId);
                    if (r != null)
                        match.AppliedRule = "[" + r.Name + "]";
                }
                SecurityRules.Add(match);
            }
        }

        /// <summary>
        /// Loads security rules
        /// </summary>
        public async Task<int> LoadSecurityRules()
        {
           List<SecurityRule> secRules = null;
            // Server rules are only fetched for URIs with no Eid that are not shares. Other items
            // show only the default rule.
            Nornenia.Unify.CommonItemURI.ItemURI itemURI = new Nornenia.Unify.CommonItemURI.ItemURI(_itemUri);
            if (!itemURI.HasEid && ! itemURI.IsShare)
            {
                HierarchyProviderResult<List<SecurityRule>> result;
                // Format mode reads the rules attached to the element format id; otherwise the
                // rules stored on the item are read.
                if (_isFormat)
                {
                    result = await _hierarchyProvider.Security_RepositoryGetElementFormatSecurityRuleAsync(_elementFormatId);
                }
                else
                {
                    result = await _hierarchyProvider.Security_RepositoryGetItemSecurityRuleAsync(_itemUri);
                }

                if (result.IsFailure)
                {
                    // On failure it shows the error and closes the window on the UI thread, then
                    // returns 0 without touching SecurityRules.
                    return DispatcherHelper.InvokeUi(() => {
                        CommonService.MessageBoxHelper.ShowFailure(_securityViewModel.GetWindow(), Localization.Security_Error_LoadSecurityRules);
                        _securityViewModel.CloseWindow();
                        return 0;
                    });
                }
                secRules = result.Result;
            }
            // Items skipped above end up with an empty list here, so the rest of the method still
            // runs.
            if (secRules == null)
                secRules = new List<SecurityRule>();
            if (defaultRule == null)
            {
                defaultRule = new SecurityRule();
                defaultRule.AclId = SecurityControlViewModel.defaultRuleId;
                defaultRule.RuleId = SecurityControlViewModel.defaultRuleId;
                defaultRule.Name = Localization.SecurityShowDefault;
            }
            // Advanced mode is switched on exactly when the server returned at least one rule, and
            // this is decided before the default rule is inserted.
            if (secRules != null && secRules.Count > 0)
            {
                SetMode(advanced: true);
            }
            else
            {
                SetMode(advanced: false);
            }
            // Putting the default rule at index 0 is what the index checks of the edit, delete, up
            // and down commands assume.
            secRules.Insert(0, defaultRule);
            // Both steps run on the UI thread and in this order, so index 0 exists before it is
            // selected. Selecting it loads the default ACL into the selector.
            DispatcherHelper.InvokeUi(() => InitializeRules(secRules));
            DispatcherHelper.InvokeUi(() => SelectedItem = _securityRules[0]);
            // The count includes the default rule. For example, three server rules return 4.
            return secRules == null ? 0 : secRules.Count;
        }

        /// <summary>
        /// After the visibility change, the selector's enabled state is recomputed, because the
        /// default rule locks the selector only in advanced mode.
        /// </summary>
        public void SetMode(bool advanced)
        {
            this.IsAdvancedVisible = advanced;
            _securityViewModel.SetMode(advanced);
            CheckIsSecuritySelectorEnabled(SelectedItem);
        }

        public SecuritySelectorViewModel SecuritySelectorViewModel
        {
            get
            {
                return _securitySelectorViewModel;
            }
            set
            {
                _securitySelectorViewModel = value;
            }
        }

        /// <summary>
        /// Transforms a Rule into a hash
        /// </summary>
        /// <param name="rule"></param>
        /// <returns></returns>
        private string GetRuleHash(SecurityRule rule)
        {
            // Joins each parameter's name and value text with no separator. For example,
            // parameters (A, 1) and (B, x) give "A1Bx". Parameter order changes the result.
            string hash = string.Empty;
            foreach (SecurityRuleParam p in rule.SecurityRuleParams)
            {
                hash = hash + p.Name + p.Values.ToString();
            }
            return hash;
        }

        /// <summary>
        /// Shows a SecurityRuleWindow and initializes it with the selected SecurityRule
        /// </summary>
        /// <param name="format"></param>
        private void ShowEditRuleWindow(ElementFormat format)
        {
            // A negative index means no selection, and nothing is opened.
            if (SelectedSecurityRuleIndex < 0)
            {
                return;
            }

            // Runs synchronously on the UI dispatcher, because callers reach this method from task
            // continuations.
            Helper.CurrentDispatcher.Invoke(new Action(() =>
            {
                // The second argument is true here and false in ShowNewRuleWindow.
                SecurityRuleWindow ruleWindow = new SecurityRuleWindow(_itemUri, true, IsFolder);
                ruleWindow.SetWindowOwner();
                List<ElementFieldViewSettings> listFields = format.ElementFieldViewSettings;
                // The slot index is read when the dialog opens and is written back to after it
                // closes.
                SecurityRule sRule = SecurityRules[SelectedSecurityRuleIndex].Rule;
                // Hashed before the dialog so the saved rule can be compared with it and IsDirty
                // set only when parameters changed.
                string originalRuleHash = GetRuleHash(sRule);
                ruleWindow.vm.LoadedRule = sRule;
                SecuritySuggestionMatchDefinition match = new SecuritySuggestionMatchDefinition()
                {
                    ID = Guid.Empty,
                    AssignedRights = new List<AssignedRights>(),
                    Name = sRule.Name,
                    Matches = new List<SecuritySuggestionPatternDefinition>()
                };
                PropertyList propertiesList = new PropertyList();
                match.MatchOperand = SecuritySuggestionMatchOperand.AND;
                match.Matches = new List<SecuritySuggestionPatternDefinition>();
                match.AssignedRights = _securitySelectorViewModel.GetAssignedRights();
                // The window's property list is rebuilt from the format, while propertiesList
                // collects only the rule's own current parameter values.
                ruleWindow.vm.propertiesList.Clear();
                foreach (ElementFieldViewSettings field in format.ElementFieldViewSettings)
                {
                    if (ShouldRemoveElementField(field))
                    {
                        continue;
                    }
                    // Creation and modify time fields are skipped, and element fields are only
                    // considered for Folder rules, so a Document rule offers no folder properties.
                    if (sRule.RuleType != SecurityRuleType.Folder)
                    {
                        continue;
                    }
                    string propertyName = HierarchyElement.ColumnName(field.Field);
                    foreach (SecurityRuleParam param in sRule.SecurityRuleParams)
                    {
                        if (String.Equals(param.Name, propertyName, StringComparison.InvariantCultureIgnoreCase)
                            && param.RuleParamType == SecurityRuleType.Folder)
                        {
                            propertiesList.Add(propertyName, "Folder." + field.Caption, param.Values, true, field.Format, param.SearchOp.Name);
                        }
                    }
                    // Adds each field only once to the window's selectable properties, with empty
                    // value and operator.
                    if (!ruleWindow.vm.propertiesList.ContainsProperty(propertyName, true))
                    {
                        ruleWindow.vm.propertiesList.Add(propertyName, "Folder." + field.Caption, String.Empty, true, field.Format, String.Empty);
                    }
                }
                foreach (DocumentFieldViewSettings field in format.DocumentFieldViewSettings)
                {
                    if (ShouldRemoveDocumentField(field))
                    {
                        continue;
                    }
                    string propertyName = HierarchyDocument.ColumnName(field.Field);
                    // Same filtering for documents: only Document rules contribute document
                    // fields.
                    if (sRule.RuleType != SecurityRuleType.Document)
                    {
                        continue;
                    }
                    foreach (SecurityRuleParam param in sRule.SecurityRuleParams)
                    {
                        if (String.Equals(param.Name, propertyName, StringComparison.InvariantCultureIgnoreCase)
                            && param.RuleParamType == SecurityRuleType.Document)
                        {
                            propertiesList.Add(propertyName, "Document." + field.Caption, param.Values, false, field.Format, param.SearchOp.Name);
                        }
                    }
                    if (!ruleWindow.vm.propertiesList.ContainsProperty(propertyName, false))
                    {
                        ruleWindow.vm.propertiesList.Add(propertyName, "Document." + field.Caption, String.Empty, false, field.Format, String.Empty);
                    }
                }
                // Patterns are built the same way as in InitializeMatch.
                foreach (var prop in propertiesList)
                {
                    match.Matches.Add(new SecuritySuggestionPatternDefinition()
                    {
                        ID = Guid.NewGuid(),
                        MatchPropertiesPropertyCaption = prop.PropertyCaption,
                        MatchPropertiesPropertyName = prop.PropertyName,
                        Values = prop.PropertyValue,
                        Format = prop.Format,
                        IsFolder = prop.IsFolder,
                        SearchOperator = prop.SearchOperator
                    });
                }

                // Each pattern gets the window's full property list so it can offer all selectable
                // properties.
                ruleWindow.vm.MatchDefinition = new VisualSecuritySuggestionMatchDefinition(match);
                foreach (var vm in ruleWindow.vm.MatchDefinition.Matches)
                    vm.CreateMatchProperties(ruleWindow.vm.propertiesList);

                // Only an OK result changes the list. Cancelling leaves SecurityRules untouched.
                if(ruleWindow.ShowDialog() == true)
                {
                    int originalSelectedSecurityRuleIndex = this.SelectedSecurityRuleIndex;
                    string savedRuleHash = GetRuleHash(ruleWindow.vm.SavedRule);
                    // IsDirty is never cleared here, only set when the parameter hash changed. A
                    // rename that keeps the same parameters does not mark the view dirty.
                    IsDirty = IsDirty || originalRuleHash != savedRuleHash;
                    // save changes made to the selected rule
                    StoreSelectedChanges(_selectedBeforeItem);
                    int defaultAclId;
                    // The edited rule keeps the rights already stored for its slot. Since
                    // InitializeMatch reloads the selector from the saved rule, the earlier
                    // StoreSelectedChanges call keeps edits from being lost.
                    SecuritySuggestionMatchDefinition r = InitializeMatch(ruleWindow.vm.SavedRule, SecurityRules[SelectedSecurityRuleIndex].AssignedRights, out defaultAclId);
                    SecurityRules[SelectedSecurityRuleIndex] = r;
                    // Restores the index captured before the slot was replaced, so the edited rule
                    // stays selected.
                    SelectItemWithIndex(originalSelectedSecurityRuleIndex);
                }
                return;
            }));
        }

        /// <summary>
        /// Only sets the index; loading the matching ACL depends on the bound selection updating
        /// SelectedItem.
        /// </summary>
        private void SelectItemWithIndex(int index)
        {
            SelectedSecurityRuleIndex = index;
        }

        /// <summary>
        /// After a new rule is inserted before the fallback, this selects the new rule.
        /// </summary>
        private void SelectSecondLast()
        {
            SelectItemWithIndex(SecurityRules.Count - 2);
        }

        private void SelectLast()
        {
            SelectItemWithIndex(SecurityRules.Count - 1);
        }

        /// <summary>
        /// The continuation target for the edit path; it opens the editor with the fetched format.
        /// </summary>
        public void HierarchyProvider_GetElementFormatCompletedEdit(HierarchyProviderResult<ElementFormat> e)
        {
            ShowEditRuleWindow(e.Result);
        }

        /// <summary>
        /// Creation and modify time are never offered as rule properties. The document check below
        /// applies the same rule.
        /// </summary>
        private bool ShouldRemoveElementField(ElementFieldViewSettings field)
        {
            if (field.Field == ElementField.CreationTime || field.Field == ElementField.ModifyTime)
                return true;
            return false;
        }

        private bool ShouldRemoveDocumentField(DocumentFieldViewSettings field)
        {
            if (field.Field == DocumentField.CreationTime || field.Field == DocumentField.ModifyTime)
                return true;
            return false;
        }

        /// <summary>
        /// Shows a SecurityRuleWindow and initializes it with a new SecurityRule
        /// </summary>
        /// <param name="format"></param>
        private void ShowNewRuleWindow(ElementFormat format)
        {
            // Runs on the UI dispatcher for the same reason as ShowEditRuleWindow.
            Helper.CurrentDispatcher.Invoke(new Action(() =>
            {
                // if there is no fallback rule
                if (SecurityRules.FirstOrDefault(sr => sr.Rule.RuleType == SecurityRuleType.Fallback) == null)
                {
                    // Creating a rule needs a fallback rule at the end of the list, so one is
                    // added first and the user is told.
                    CommonService.MessageBoxHelper.ShowInfo(_securityViewModel.GetWindow(), Localization.Security_FallbackRule);

                    // The fallback rule has RuleId 0 and AclId 0 and takes the item id from the
                    // URI's first primary key. Convert.ToInt32 throws if that text is not a
                    // number.
                    SecurityRule rl = new SecurityRule()
                    {
                        RuleType = SecurityRuleType.Fallback,
                        ItemId = Convert.ToInt32(_itemURI.FirstPrimaryKeyAsString),
                        AclId = 0,
                        Description = "",
                        Name = "Fallback",
                        RuleId = 0,
                        FormatId = _elementFormatId,
                        SecurityRuleParams = new List<SecurityRuleParam>()
                    };
                    int defaultAclId;
                    // The fallback starts with the default rule's rights, taken from index 0.
                    SecuritySuggestionMatchDefinition match = InitializeMatch(rl, SecurityRules[0].AssignedRights, out defaultAclId);
                    // insert new rule
                    SecurityRules.Add(match);
                    // Selecting it loads its rights into the selector.
                    SelectLast();
                }
                // continue
                List<ElementFieldViewSettings> listFields = format.ElementFieldViewSettings;

                // The name counts rules without the default. For example, [default, fallback]
                // gives "Rule_1".
                SecuritySuggestionMatchDefinition match2 = new SecuritySuggestionMatchDefinition()
                {
                    ID = Guid.Empty,
                    AssignedRights = new List<AssignedRights>(),
                    Name = "Rule_" + (SecurityRules.Count - 1).ToString()
                };
                PropertyList propertiesList = new PropertyList();
                match2.MatchOperand = SecuritySuggestionMatchOperand.AND;
                match2.Matches = new List<SecuritySuggestionPatternDefinition>();
                // Prefills the new match with the rights the selector currently shows.
                match2.AssignedRights = _securitySelectorViewModel.GetAssignedRights();

                // load search properties
                SecurityRuleWindow ruleWindow = new SecurityRuleWindow(_itemUri, false, IsFolder);
                ruleWindow.SetWindowOwner();
                ruleWindow.vm.propertiesList.Clear();
                foreach (ElementFieldViewSettings field in format.ElementFieldViewSettings)
                {
                    if (ShouldRemoveElementField(field))
                    {
                        continue;
                    }

                    string propertyName = HierarchyElement.ColumnName(field.Field);
                    // Unlike the edit path, every element and document field except the time
                    // fields is offered, whatever the rule type.
                    if (!ruleWindow.vm.propertiesList.ContainsProperty(propertyName, true))
                    {
                        ruleWindow.vm.propertiesList.Add(propertyName, "Folder." + field.Caption, String.Empty, true, field.Format, String.Empty);
                    }
                    // The new rule is prefilled with the element's WebDav name and description as
                    // starting patterns.
                    if (field.Field == ElementField.WebDavName)
                    {
                        propertiesList.Add(propertyName, field.Caption, _element.WebDavName, true, field.Format, String.Empty);
                    }
                    if (field.Field == ElementField.Description)
                    {
                        propertiesList.Add(propertyName, field.Caption, _element.Description, true, field.Format, String.Empty);
                    }
                }
                foreach (DocumentFieldViewSettings field in format.DocumentFieldViewSettings)
                {
                    if (ShouldRemoveDocumentField(field))
                    {
                        continue;
                    }

                    string propertyName = HierarchyDocument.ColumnName(field.Field);
                    if (!ruleWindow.vm.propertiesList.ContainsProperty(propertyName, false))
                    {
                        ruleWindow.vm.propertiesList.Add(propertyName, "Document." + field.Caption, String.Empty, false, field.Format, String.Empty);
                    }
                }
                foreach (var prop in propertiesList)
                {
                    match2.Matches.Add(new SecuritySuggestionPatternDefinition()
                    {
                        ID = Guid.NewGuid(),
                        MatchPropertiesPropertyCaption = prop.PropertyCaption,
                        MatchPropertiesPropertyName = prop.PropertyName,
                        Values = prop.PropertyValue,
                        Format = prop.Format,
                        IsFolder = prop.IsFolder,
                        SearchOperator = prop.SearchOperator
                    });
                }

                ruleWindow.vm.MatchDefinition = new VisualSecuritySuggestionMatchDefinition(match2);
                // Each pattern receives the window's full property list.
                for (int i = 0; i < ruleWindow.vm.MatchDefinition.Matches.Count; i++)
                    ruleWindow.vm.MatchDefinition.Matches[i].CreateMatchProperties(ruleWindow.vm.propertiesList);

                // show rule window
                if (ruleWindow.ShowDialog() == true)
                {
                    // Any confirmed new rule marks the view dirty.
                    IsDirty = true;
                    // save changes made to the selected rule
                    StoreSelectedChanges(_selectedBeforeItem);

                    int defaultAclId;
                    // The new rule gets the default rule's rights, not the rights shown when the
                    // dialog opened.
                    SecuritySuggestionMatchDefinition r = InitializeMatch(ruleWindow.vm.SavedRule, SecurityRules[0].AssignedRights, out defaultAclId);

                    // insert new rule before fallback rule
                    if (SecurityRules.FirstOrDefault((sr) => { return sr.Rule?.RuleType == SecurityRuleType.Fallback; }) == null)
                        SecurityRules.Add(r);
                    else
                        SecurityRules.Insert(SecurityRules.Count - 1, r);

                    // With [default, fallback], the rule is inserted at index 1 and index 1 is
                    // selected.
                    SelectSecondLast();
                }
                return;
            }));
        }

        /// <summary>
        /// Continuation target for creating a rule with the fetched format.
        /// </summary>
        private void HierarchyProvider_GetElementFormatCompleted(HierarchyProviderResult<ElementFormat> e)
        {
			ShowNewRuleWindow(e.Result);
        }

        /// <summary>
        /// Runs on the dispatcher. A failed lookup does nothing and opens no window.
        /// </summary>
        private void HierarchyProvider_ListElementFormatsCompletedEdit(HierarchyProviderResult<List<ElementFormatInfo>> result)
        {
            Helper.CurrentDispatcher.Invoke(new Action(() =>
            {
				if (result.IsSuccess==true)
				{
					// The edit path always takes the first returned format and falls back to the
					// current format when the list is empty.
					if (result.Result != null && result.Result.Count > 0)
					{
						// ContinueWith uses the default scheduler, so the callback runs off the UI
						// thread. ShowEditRuleWindow handles that through the dispatcher.
						_hierarchyProvider.ElementFormat_GetByIdAsync(result.Result[0].FormatId).ContinueWith(res => { HierarchyProvider_GetElementFormatCompletedEdit(res.Result); });
					}
					else
					{
						ShowEditRuleWindow(_elementFormat);
					}
				}
            }));
        }

        /// <summary>
        /// A failed lookup opens no window here either.
        /// </summary>
        private void HierarchyProvider_ListElementFormatsCompleted(HierarchyProviderResult<List<ElementFormatInfo>> result)
        {
            Helper.CurrentDispatcher.Invoke(new Action(() =>
            {
				if (result.IsSuccess==true)
				{
					if (result.Result != null && result.Result.Count > 0)
					{
						// Picks the format whose id equals the element's FormatId and falls back
						// to index 0 when none match. For example, ids [5, 8, 9] with FormatId 8
						// give index 1.
						int IdFormat = _element.FormatId;
						int index = 0;
						for (int i = 0; i < result.Result.Count; i++)
						{
							if (result.Result[i].FormatId == IdFormat)
							{
								index = i;
								break;
							}
						}

						// The continuation ends in ShowNewRuleWindow on the dispatcher.
						_hierarchyProvider.ElementFormat_GetByIdAsync(result.Result[index].FormatId).ContinueWith(res => { HierarchyProvider_GetElementFormatCompleted(res.Result); });
					}
					else
					{
						// With no formats returned, the current format is used.
						ShowNewRuleWindow(_elementFormat);
					}
				}
            }));
        }

        /// <summary>
        /// Index 0 is the default rule, which cannot be edited, and a negative index means no
        /// selection.
        /// </summary>
        public void EditSelectedRule()
        {
            if (SelectedSecurityRuleIndex < 1)
            {
                return;
            }

			// The formats are looked up for the element's type, site and hierarchy id; editing
			// then continues in HierarchyProvider_ListElementFormatsCompletedEdit.
			var parts = new Nornenia.Unify.CommonItemURI.ItemURI(_element.ItemUri).HierarchyID;
			_hierarchyProvider.ElementFormat_ListMultipleAsync(_element.ElementType, _element.SiteId, parts).ContinueWith(res => { HierarchyProvider_ListElementFormatsCompletedEdit(res.Result); });

        }

        /// <summary>
        /// Every read of this property builds a new command with no CanExecute, so this button is
        /// always enabled.
        /// </summary>
        public ICommand Button_NewRule => new DelegateCommand(() =>
        {
			var parts = new Nornenia.Unify.CommonItemURI.ItemURI(_element.ItemUri).HierarchyID;
			_hierarchyProvider.ElementFormat_ListMultipleAsync(_element.ElementType, _element.SiteId, parts).ContinueWith(res => { HierarchyProvider_ListElementFormatsCompleted(res.Result); });
        });

        /// <summary>
        /// SelectedSecurityRuleIndex is not changed here. Button_UpRule_CanExecute keeps the
        /// default rule at index 0 from being moved or displaced.
        /// </summary>
        public void Button_UpRule_Execute()
        {
            SecurityRules.Move(SelectedSecurityRuleIndex, SelectedSecurityRuleIndex - 1);
            Button_UpRule.RaiseCanExecuteChanged();
            Button_DownRule.RaiseCanExecuteChanged();
            IsDirty = true;
        }

        /// <summary>
        /// Index 1 cannot move up past the default rule, and the last rule cannot move. For
        /// example, with Count 4 only index 2 qualifies.
        /// </summary>
        public bool Button_UpRule_CanExecute()
        {
            if (SelectedSecurityRuleIndex > 1
                && SelectedSecurityRuleIndex != SecurityRules.Count - 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The guard below keeps the rule from moving into the last position.
        /// </summary>
        public void Button_DownRule_Execute()
        {
            SecurityRules.Move(SelectedSecurityRuleIndex, SelectedSecurityRuleIndex + 1);
            Button_UpRule.RaiseCanExecuteChanged();
            Button_DownRule.RaiseCanExecuteChanged();
            IsDirty = true;
        }

        /// <summary>
        /// With Count 4, only index 1 may move down, to index 2.
        /// </summary>
        public bool Button_DownRule_CanExecute()
        {
            if (SelectedSecurityRuleIndex < SecurityRules.Count - 2
                && SelectedSecurityRuleIndex > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Loads the access control list for a match definition
        /// </summary>
        /// <param name="match"></param>
        private void LoadAcl(SecuritySuggestionMatchDefinition match)
        {
            // Loads the match's stored rights, not the server ACL. That keeps unsaved edits
            // visible when switching between rules.
            CheckIsSecuritySelectorEnabled(match);
            _securitySelectorViewModel.LoadAcl(match.AssignedRights, IsFolder);
            _securitySelectorViewModel.SetGroupOrUserNamesText(match.Rule.Name, IsAdvancedVisible);
        }

        /// <summary>
        /// The selector is locked for the default rule in advanced mode, and whenever only one rule
        /// exists and the assignment type has a numeric value above zero. Otherwise it is unlocked.
        /// </summary>
        private void CheckIsSecuritySelectorEnabled(SecuritySuggestionMatchDefinition match)
        {
            if( (match != null && match.IsDefault && IsAdvancedVisible == true ) ||
                ( (int)_securitySelectorViewModel.GetCurrentAclAssignmentType()>0 && _securityRules.Count==1 ))
            {
                _securitySelectorViewModel.IsSecuritySelectorEnabled = false;
            } else
            {
                _securitySelectorViewModel.IsSecuritySelectorEnabled = true;
            }
        }

        /// <summary>
        /// Loads the acces control list for a rule
        /// </summary>
        /// <param name="rule"></param>
        private void LoadAcl(SecurityRule rule, out int defaultAclId)
        {
            // Stays 0 for non-default rules and on any failure. InitializeRules treats 0 as "no
            // applied rule label".
            defaultAclId = 0;
            // When defaultRule is null, every rule takes the item-security branch below.
            if (defaultRule != null && rule.RuleId != defaultRule.RuleId)
            {
                // Blocks until the provider returns the rights for the rule's ACL.
                var result = AsyncHelpers.RunSync(() => _hierarchyProvider.Security_RepositoryGetAssignedRightsAsync(rule.AclId));
                if (result.IsFailure)
                {
                    CommonService.MessageBoxHelper.ShowFailure(_securityViewModel.GetWindow(), Localization.Security_Error_GetAssignedRights);
                    _securityViewModel.CloseWindow();
                    return;
                }
                _securitySelectorViewModel.LoadAcl(result.Result, IsFolder);
                _securitySelectorViewModel.SetGroupOrUserNamesText(rule.Name, IsAdvancedVisible);
            }
            else
            {
                // The default rule shows the item's effective security instead of a stored rule
                // ACL.
                var result = AsyncHelpers.RunSync(() => _hierarchyProvider.Security_RepositoryGetSecurityAsync(_itemUri));
                if (result.IsFailure || result.Result == null)
                {
                    CommonService.MessageBoxHelper.ShowFailure(_securityViewModel.GetWindow(), Localization.Security_Error_GetSecurity);
                    _securityViewModel.CloseWindow();
                    return;
                }

                _securitySelectorViewModel.LoadAcl(result.Result.Rights, IsFolder);
                // Reports the ACL currently assigned to the item, which InitializeRules uses to
                // find the applied rule.
                defaultAclId = result.Result.CurrentAclId;
                _securitySelectorViewModel.SetGroupOrUserNamesText(rule.Name, IsAdvancedVisible);
            }
        }

        /// <summary>
        /// Blocks the caller until work finishes, because the modal dialog closes only when the
        /// background worker completes.
        /// </summary>
        public static void DoWorkWithModal(Action<IProgress<string>> work)
        {
            Helper.CurrentDispatcher.Invoke(new Action(() =>
            {

                SecurityEvaluateDialog waitWindow = new SecurityEvaluateDialog();
                // Work starts only after the dialog is loaded, so it cannot finish and close the
                // dialog before it is shown.
                waitWindow.Loaded += (_, args) =>
                {
                    // Do work here

                    var worker = new BackgroundWorker();

                    // Used to update the message on your splash screen.
                    var progress = new Progress<string>(data =>
                    {
                        // Progress<T> is created inside the Loaded handler on the UI thread, so
                        // reports from the worker come back to the UI thread before the dialog
                        // text changes.
                        waitWindow.Text = data;
                    });

                    worker.DoWork += (s, workerArgs) =>
                    {
                        // Do work. Use progress.Report
                        work(progress);
                    };

                    // Closing the dialog ends ShowDialog below and returns control to the caller.
                    worker.RunWorkerCompleted += (s, workerArgs) =>
                    {
                        waitWindow.Close();
                    };

                    worker.RunWorkerAsync();
                };

                waitWindow.ShowDialog();
            }));
        }

        public bool ReevaluateSecurityWithProgress()
        {
            // Set true only when the worker finishes without failure. The lambda writes this local
            // and result, and they are read after the modal call returns.
            bool noError = false;
            HierarchyProviderResult result = null;
            DoWorkWithModal((progress) =>
            {
                if (_isFormat)
                {
                    result = AsyncHelpers.RunSync(() => _hierarchyProvider.Security_RepositoryReevaluateFormatRuleSecurityAsync(_itemUri, _elementFormatId));
                } else
                {
                    result = AsyncHelpers.RunSync(() => _hierarchyProvider.Security_RepositoryReevaluateSecurityAsync(_itemUri));
                }
                if(result.IsFailure)
                {
                    progress.Report("Error");
                    return;
                }
                progress.Report("Finished");
                noError = true;
            });
            // A timeout is reported to the user but still counts as success. For example, a failed
            // re-evaluation with a TimeoutException returns true, so SetSecurity goes on and
            // closes with OK.
            if (result != null && result.IsFailure && result.Exception != null && result.Exception is TimeoutException)
            {
                CommonService.MessageBoxHelper.ShowFailure(_securityViewModel.GetWindow(), Localization.Security_Error_SetSecurityTimeOut);
                noError = true;
            }
            return noError;
        }

        /// <summary>
        /// Saves the whole rule set in one pass. Every failure shows an error and closes the window
        /// without an OK result.
        /// </summary>
        public void SetSecurity()
        {
            // save changes made to the selected rule
            if (_securitySelectorViewModel.IsChanged) 
            {
                // Writes the selector's pending edits into the selected match. This uses
                // SelectedItem directly rather than StoreSelectedChanges.
                SelectedItem.IsChanged = true;
                SelectedItem.AssignedRights = _securitySelectorViewModel.GetAssignedRights();
            }

            // Keyed by rule object. Dictionary.Add throws if the same SecurityRule instance
            // appears in two matches.
            Dictionary<SecurityRule, List<AssignedRights>> rulesRights = new Dictionary<SecurityRule, List<AssignedRights>>();
            List<AssignedRights> defaultRights = null;
            // Every non-default match is sent as a rule, while the default match only supplies the
            // rights for the item itself.
            foreach (SecuritySuggestionMatchDefinition match in _securityRules)
            {
                if (!match.IsDefault)
                    rulesRights.Add(match.Rule, match.AssignedRights);
                else
                    defaultRights = match.AssignedRights;
            }
            bool isChanged = false;
            // Document windows never assign rules.
            if (_windowType != WindowType.Document)
            {
                // An empty rule set is sent as null rather than as an empty dictionary.
                if (rulesRights.Count == 0)
                    rulesRights = null;
                var result = AsyncHelpers.RunSync(
                    () => _hierarchyProvider.Security_RepositoryAssignRulesAsync(_itemUri, _elementFormatId, rulesRights));
                if (result.IsFailure)
                {
                    CommonService.MessageBoxHelper.ShowFailure(_securityViewModel.GetWindow(), Localization.Security_Error_SetSecurity);
                    _securityViewModel.CloseWindow();
                    return;
                }
                // A true result leads to a re-evaluation of security, and a failed re-evaluation
                // aborts the save.
                if (result.Result)
                {
                    if (ReevaluateSecurityWithProgress() != true)
                    {
                        CommonService.MessageBoxHelper.ShowFailure(_securityViewModel.GetWindow(), Localization.Security_Error_SetSecurity);
                        _securityViewModel.CloseWindow();
                        return;
                    }
                }
                isChanged = true;
            }
            // The item's own ACL is written only when the default rule is the only entry and not
            // in format mode.
            if (SecurityRules.Count == 1 && !_isFormat)
            {
                bool res = true;
                // After rules were sent, the ACL is read back, and the default rights are written
                // only if its assignment type is still Standard.
                if (isChanged)
                {
                    var acl = AsyncHelpers.RunSync(() => _hierarchyProvider.Security_RepositoryGetSecurityAsync(_itemUri));
                    if( acl.IsFailure)
                    {
                        CommonService.MessageBoxHelper.ShowFailure(_securityViewModel.GetWindow(), Localization.Security_Error_SetSecurity);
                        _securityViewModel.CloseWindow();
                        return;
                    }
                    res = acl.Result.AclAssignmentType == AclAssignmentType.Standard;
                }
                if (res)
                {
                    // Writes the default rights and, when ReplaceChildACLs is set, applies them to
                    // child items too.
                    var setSecurityResult = AsyncHelpers.RunSync(() => _hierarchyProvider.Security_RepositorySetSecurityAsync(_itemUri, defaultRights, ReplaceChildACLs));
                    if (setSecurityResult.IsFailure)
                    {
                        CommonService.MessageBoxHelper.ShowFailure(Localization.Security_Error_SetSecurity);
                        _securityViewModel.CloseWindow();
                        return;
                    }
                }
                else
                {
                    // When rules now control the ACL, the default rights are not written and the
                    // user gets an info message instead.
                    CommonService.MessageBoxHelper.ShowInfo(_securityViewModel.GetWindow(), Localization.Security_Info_SetSecurity);
                }
            }
            // Reached after every path that did not fail, including the info-message path.
            _securityViewModel.CloseWindowOK();
        }
    }
}
