/*
 * Edits a boolean formula held by a property grid item, letting the user pick a fixed true, a
 * fixed false, a membership rule over chosen users and groups (Secured), or free text (Custom).
 * When DataContext becomes a PropertyGridPropertyItem, its value is sorted into one of the four
 * choices, and a Secured formula is parsed back into Targets. The choice properties switch the
 * mode and rewrite the formula. Edits to Targets or to the negation flag rebuild the Secured
 * formula, and assigning Expression writes the definition back to the item's Value. The users and
 * groups offered as targets are loaded at construction through a two-minute cache.
 */
namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.Caching;
    using System.Windows;
    using System.Windows.Controls;
    using System.Text.RegularExpressions;

    using Nornenia.API;
    using cyroRel.API;
    using cyroRel.Common;
    using cyroRel.Common.WPF;
    using cyroRel.Common.WPF.Visuals;
    using cyroRel.Utils;

    using Nornenia.Unify.Common;

    using Infragistics.Controls.Editors;
    using System.Collections.Specialized;

    /// <summary>
    /// Interaction logic for ConfigBooleanExpression.xaml
    /// </summary>
    public partial class ConfigBooleanExpression : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// MemoryCache.Default is the process-wide cache, so the target list cached in the
        /// constructor is shared by every instance of this control and by any other code using the
        /// same key.
        /// </summary>
        ObjectCache memcache = MemoryCache.Default;
        /// <summary>
        /// The definition being edited. It is replaced on each DataContext change, and its Value is
        /// the formula text that is shown and written back.
        /// </summary>
        private ExtraAttributeDefinitionBooleanExpression booleanExpression = new();
        /// <summary>
        /// The grid item hosting the definition. It is set only when DataContext is a
        /// PropertyGridPropertyItem, and assignments to Expression store the definition into its
        /// Value.
        /// </summary>
        PropertyGridPropertyItem prop;
        
        public static readonly DependencyProperty AvailableTokensProperty = DependencyProperty.Register("AvailableTokens", typeof(IList<string>), typeof(ConfigBooleanExpression), new PropertyMetadata(new List<string>(), null));

        public static readonly DependencyProperty AvailableAttributesProperty = DependencyProperty.Register("AvailableAttributes", typeof(IList<ExtraAttributeDefinition>), typeof(ConfigBooleanExpression), new PropertyMetadata(new List<ExtraAttributeDefinition>(), null));

        public static readonly DependencyProperty CurrentElementFormatProperty = DependencyProperty.Register("CurrentElementFormat", typeof(ElementFormat), typeof(ConfigBooleanExpression), new PropertyMetadata(ElementFormat.GetCompleteDefaultElementFormat(), null));
        
        /// <summary>
        /// All users and groups that may be picked, filled by the constructor.
        /// parseSecureExpression resolves stored ids against this list.
        /// </summary>
        private ObservableCollection<UserOrGroupVisual> _availableTargets = [];

        /// <summary>
        /// Users and groups chosen for the Secured formula. While the choice is Secured, changes to
        /// this collection rebuild the formula.
        /// </summary>
        private ObservableCollection<UserOrGroupVisual> _targets = [];

        private string _groupName;
        
        /// <summary>
        /// When true, the Secured formula is wrapped as NOT (...), which negates the membership
        /// test.
        /// </summary>
        private bool _isSecureNot;
        
        /// <summary>
        /// The four mutually exclusive ways the formula can be set. Each one is exposed as an
        /// IsXChecked property for radio-button binding.
        /// </summary>
        public enum BooleanExpressionChoice
        {
            Yes,
            No,
            Secured,
            Custom
        }

        private BooleanExpressionChoice booleanExpressionChoice;

        #endregion
        #region Properties

        [System.ComponentModel.Bindable(true)]
        public IList<string> AvailableTokens
        {
            get { return (IList<string>)GetValue(AvailableTokensProperty); }
            set { SetValue(AvailableTokensProperty, value); }
        }

        [System.ComponentModel.Bindable(true)]
        public IList<ExtraAttributeDefinition> AvailableAttributes
        {
            get { return (IList<ExtraAttributeDefinition>)GetValue(AvailableAttributesProperty); }
            set { SetValue(AvailableAttributesProperty, value); }
        }

        [System.ComponentModel.Bindable(true)]
        public ElementFormat CurrentElementFormat
        {
            get { return (ElementFormat)GetValue(CurrentElementFormatProperty); }
            set { SetValue(CurrentElementFormatProperty, value); }
        }

        public string GroupName
        {
            get => _groupName;
            set
            {
                _groupName = value;
                OnPropertyChanged("GroupName");
            }
        }

        public bool IsYesChecked
        {
            get { return booleanExpressionChoice == BooleanExpressionChoice.Yes; }
            set 
            {
                // A false assignment, as from an unchecked radio button, is ignored. True selects
                // Yes and stores the literal "true", which OnPropertyChanged reads back as Yes.
                if (!value)
                    return;
                booleanExpressionChoice = BooleanExpressionChoice.Yes;
                booleanExpression.Value = "true";
                OnPropertyChanged("IsYesChecked");
                OnPropertyChanged("IsNoChecked");
                OnPropertyChanged("IsSecuredChecked");
                OnPropertyChanged("IsCustomChecked");
            }
        }

        public bool IsNoChecked
        {
            get { return booleanExpressionChoice == BooleanExpressionChoice.No; }
            set 
            {
                // A false assignment is ignored. True selects No and stores the literal "false".
                if (!value)
                    return;
                booleanExpressionChoice = BooleanExpressionChoice.No;
                booleanExpression.Value = "false";
                OnPropertyChanged("IsYesChecked");
                OnPropertyChanged("IsNoChecked");
                OnPropertyChanged("IsSecuredChecked");
                OnPropertyChanged("IsCustomChecked");
            }
        }

        /// <summary>
        /// The setter stores the text in the definition and then hands the definition to the grid
        /// item, so the edit reaches the hosted property.
        /// </summary>
        public string Expression
        {
            get { return booleanExpression.Value; }
            set
            {
                booleanExpression.Value = value;
                OnPropertyChanged("Expression");
                prop.Value = booleanExpression;
            }
        }

        public bool IsSecuredChecked
        {
            get { return booleanExpressionChoice == BooleanExpressionChoice.Secured; }
            set 
            {
                // A false assignment is ignored, as in the other choice setters.
                if (value)
                {
                    if (booleanExpressionChoice != BooleanExpressionChoice.Secured)
                    {
                        // When coming from another choice, the formula is rebuilt from the current
                        // Targets and negation flag. With no targets, both id lists become -1.
                        Expression = buildSecureExpression();
                    }
                    else
                    {
                        // Selecting Secured while already Secured re-reads the stored formula,
                        // which refreshes Targets and the negation flag from it.
                        parseSecureExpression(booleanExpression?.Value);
                    }
                    booleanExpressionChoice = BooleanExpressionChoice.Secured;
                    OnPropertyChanged("IsYesChecked");
                    OnPropertyChanged("IsNoChecked");
                    OnPropertyChanged("IsSecuredChecked");
                    OnPropertyChanged("IsCustomChecked");
                    OnPropertyChanged("Expression");
                }
            }
        }

        public bool IsCustomChecked
        {
            get { return booleanExpressionChoice == BooleanExpressionChoice.Custom; }
            set 
            {
                // A false assignment is ignored. The formula is kept as it was, so the last Yes,
                // No or Secured formula becomes the starting text for editing.
                if (!value)
                    return;
                booleanExpressionChoice = BooleanExpressionChoice.Custom;
                OnPropertyChanged("IsYesChecked");
                OnPropertyChanged("IsNoChecked");
                OnPropertyChanged("IsSecuredChecked");
                OnPropertyChanged("IsCustomChecked");
                OnPropertyChanged("Expression");
            }
        }

        /// <summary>
        /// Each read builds a new command. The dialog opens on the current formula, and only a true
        /// result replaces it. The new text is trimmed and goes through Expression, so the grid
        /// item is updated; the choice itself does not change.
        /// </summary>
        public DelegateCommand ButtonExpressionBuilder
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    ExpressionBuilderDialog dialog = new ExpressionBuilderDialog(booleanExpression.Value, CurrentElementFormat, AvailableAttributes);
                    bool? result = dialog.ShowDialog();

                    if (result == true)
                    {
                        Expression = dialog.ExpressionText.Trim();
                    }
                });
            }
        }

        public ObservableCollection<UserOrGroupVisual> AvailableTargets
        {
            get => _availableTargets;
            set 
            {
                _availableTargets = value;
                OnPropertyChanged("AvailableTargets");
            }
        }

        public ObservableCollection<UserOrGroupVisual> Targets
        {
            get => _targets;
            set 
            {
                _targets = value;
                OnPropertyChanged("Targets");
            }
        }

        /// <summary>
        /// Setting this always rebuilds the Secured formula and writes it back, whatever the
        /// current choice is.
        /// </summary>
        public bool IsSecureNotChecked
        {
            set 
            {
                _isSecureNot = value;
                Expression = buildSecureExpression();
                OnPropertyChanged("IsSecureNotChecked");
            }
            get => _isSecureNot;
        }

        #endregion
        #region Constructors

        public ConfigBooleanExpression()
        {
            InitializeComponent();

            // Key under which the combined user and group search result is cached.
            string cacheKey = "Users.Any";
            PrincipalSearchResult searchResult = memcache.Get(cacheKey) as PrincipalSearchResult;

            if (searchResult == null)
            {
                PrincipalSearchOptions searchOptions = new PrincipalSearchOptions() { IncludeGroups = true, IncludeUsers = true };
                // The asynchronous listing is run to completion synchronously, so construction
                // waits for it. The cast throws if ViewModel._provider does not implement
                // IUserGroupProvider.
                HierarchyProviderResult<PrincipalSearchResult> listResult = AsyncHelpers.RunSync(() => ((IUserGroupProvider)ViewModel._provider).UserGroup_ListAsync(searchOptions));

                if (listResult.OperationResult == HierarchyProviderOperationResult.Success && listResult.Result != null)
                {
                    // Only a successful, non-null result is cached. The sliding expiration keeps
                    // it until two minutes pass without a read.
                    memcache.Add(cacheKey, listResult.Result, new CacheItemPolicy() { SlidingExpiration = TimeSpan.FromMinutes(2) });
                    searchResult = listResult.Result;
                }
            }

            // If the listing fails, AvailableTargets stays empty, so no stored ids can later be
            // resolved into Targets.
            if (searchResult == null) return;
            // Users are added before groups.
            foreach (var target in searchResult.Users)
            {
                _availableTargets.Add(new UserOrGroupVisual(target, false));
            }

            foreach (var target in searchResult.Groups)
            {
                _availableTargets.Add(new UserOrGroupVisual(target, false));
            }
        }


        #endregion
        #region Methods

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();


        }

        /// <summary>
        /// Only DataContext changes are handled. A null context resets the definition but leaves
        /// prop and the choice unchanged, and a context that is not a grid item changes nothing.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property.Name == "DataContext")
            {
                if (DataContext == null)
                {
                    booleanExpression = new ExtraAttributeDefinitionBooleanExpression();
                }
                
                else if (DataContext is PropertyGridPropertyItem)
                {
                    prop = (PropertyGridPropertyItem)DataContext;
                    // A value of any other type is replaced by an empty definition here and ends up
                    // as Custom below.
                    booleanExpression = prop.Value as ExtraAttributeDefinitionBooleanExpression ?? new ExtraAttributeDefinitionBooleanExpression();

                    // The order of the tests matters: bool.TryParse ("true" or "false", any case)
                    // comes first, then the Secured pattern, and anything else is Custom. For
                    // example, "NOT (Convert({User.inGroup.-1},'System.Boolean') OR {User.ID} IN
                    // (5))" fails TryParse, matches the pattern, and becomes Secured with negation
                    // on. Parsing also fills Targets as a side effect.
                    if (bool.TryParse(booleanExpression?.Value, out bool boolResult))
                        booleanExpressionChoice = boolResult ? BooleanExpressionChoice.Yes : BooleanExpressionChoice.No;
                    else if(parseSecureExpression(booleanExpression?.Value))
                        booleanExpressionChoice = BooleanExpressionChoice.Secured;
                    else
                        booleanExpressionChoice = BooleanExpressionChoice.Custom;

                    GroupName = prop.PropertyName;

                    // Every choice property is raised so that bound controls show the newly
                    // classified choice.
                    OnPropertyChanged("IsYesChecked");
                    OnPropertyChanged("IsNoChecked");
                    OnPropertyChanged("IsSecuredChecked");
                    OnPropertyChanged("IsSecureNotChecked");
                    OnPropertyChanged("IsCustomChecked");

                    OnPropertyChanged("Expression");

                    // The handler is attached only after classification. For the first grid item,
                    // filling Targets while parsing therefore does not rewrite the formula.
                    Targets.CollectionChanged += Targets_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Recognises a Secured formula, ignoring case. On a match it clears and refills Targets,
        /// sets the negation flag and returns true. On null or no match it changes nothing and
        /// returns false.
        /// </summary>
        private bool parseSecureExpression(string expr)
        {
            if (expr == null)
                return false;

            // Group 1 is the optional "NOT (" prefix, group 2 the comma-separated group ids, group
            // 3 the user ids, and group 4 the optional closing parenthesis. The prefix and the
            // closing parenthesis are matched independently of each other.
            string regex = @"^(NOT \()?convert\({user.ingroup\.([\d,-]+)},'System.Boolean'\) or {user\.id} in \(([\d,-]+)\)(\))?$";// может не будет типа начинаться с NOT ( или заканчиваться на )
            Match m = Regex.Match(expr, regex, RegexOptions.IgnoreCase | RegexOptions.Compiled);

            if (m.Success)
            {
                Targets.Clear();

                // Negation depends only on group 1; group 4 is not consulted.
                _isSecureNot = m.Groups[1]?.Value.StartsWith("NOT", StringComparison.OrdinalIgnoreCase) == true;
                OnPropertyChanged("IsSecureNotChecked");

                // For example, group 2 "3,-1" splits into "3" and "-1". 3 is looked up by GroupId,
                // while -1, which buildSecureExpression writes for an empty list, is skipped. Ids
                // with no match in AvailableTargets are dropped.
                foreach (string targetId in m.Groups[2].Value.Split(','))
                {
                    int groupId = -1;
                    if (int.TryParse(targetId, out groupId) && groupId != -1)
                    {
                        var target = AvailableTargets.FirstOrDefault(t => groupId == t.GroupId);

                        if (target != null)
                        {
                            Targets.Add(UserOrGroupVisual.Clone(target));
                        }
                    }
                }

                // User ids are handled the same way, matched by UserId, so groups land in Targets
                // before users.
                foreach (string targetId in m.Groups[3].Value.Split(','))
                {
                    int userId = -1;
                    if (int.TryParse(targetId, out userId) && userId != -1)
                    {
                        var target = AvailableTargets.FirstOrDefault(t => userId == t.UserId);

                        if (target != null)
                        {
                            Targets.Add(UserOrGroupVisual.Clone(target));
                        }
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the Secured formula from Targets, where each entry contributes whichever of its
        /// UserId and GroupId are non-null. For example, a group 7 and a user 12 give
        /// "Convert({User.inGroup.7},'System.Boolean') OR {User.ID} IN (12)". An empty list in
        /// either position becomes -1.
        /// </summary>
        private string buildSecureExpression()
        {
            List<int> userIds = new List<int>();
            List<int> userGroupIds = new List<int>();

            foreach (UserOrGroupVisual userOrGroup in Targets)
            {
                if (userOrGroup.UserId != null)
                    userIds.Add((int)userOrGroup.UserId);

                if (userOrGroup.GroupId != null)
                    userGroupIds.Add((int)userOrGroup.GroupId);
            }


            string expr = $"Convert({{User.inGroup.{(userGroupIds.Count == 0 ? "-1" : string.Join(",", userGroupIds))}}},'System.Boolean') OR {{User.ID}} IN ({(userIds.Count == 0 ? "-1" : string.Join(",", userIds))})";

            // The negation wraps the whole disjunction, matching the prefix and closing
            // parenthesis that parseSecureExpression accepts.
            if (IsSecureNotChecked)
                expr = $"NOT ({expr})";

            return expr;
        }

        /// <summary>
        /// Keeps the formula in step with Targets only while the choice is Secured. Under any other
        /// choice, editing Targets leaves the formula alone.
        /// </summary>
        private void Targets_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (booleanExpressionChoice == BooleanExpressionChoice.Secured)
            {
                Expression = buildSecureExpression();
            }
        }

        #endregion
        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name. This string overload is separate from the
        /// dependency-property override above.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
}
