/*
 * Edits a boolean extra-attribute definition held by an Infragistics property-grid item through
 * four exclusive choices: Yes, No, Secured and Custom. Yes and No store the literal text "true" or
 * "false". Secured generates an expression that tests the current user's group membership or user
 * id against the selected Targets, optionally negated. Custom keeps free text, which can be edited
 * through a builder dialog. When DataContext becomes a grid item, its stored value is classified
 * in that order and Targets is rebuilt from it. Users and groups offered as targets are loaded
 * once per instance from the server through a shared in-memory cache.
 */
#region Using Directives

using cyroRel.API;
using cyroRel.API.Service;
using cyroRel.Common.WPF;
using cyroRel.Plugins.CommandAction.DocRevisioning;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Caching;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using static cyroRel.Plugins.Classification.ExtraAttributes.ConfigBooleanExpression;

#endregion

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    /// <summary>
    /// Interaction logic for ConfigBooleanExpression.xaml
    /// </summary>
    public partial class ConfigBooleanExpression : UserControl, INotifyPropertyChanged
    {
        // Cache
        private ObjectCache memcache = MemoryCache.Default;

        /// <summary>
        /// The definition being edited; it is replaced on each DataContext change and is the same
        /// instance as prop.Value whenever the grid item already held one.
        /// </summary>
        ExtraAttributeDefinitionBooleanExpression booleanExpression = new ExtraAttributeDefinitionBooleanExpression();
        /// <summary>
        /// Grid item taken from DataContext; the Expression setter assigns the definition back to
        /// its Value.
        /// </summary>
        Infragistics.Controls.Editors.PropertyGridPropertyItem prop = null;
        /// <summary>
        /// Single source for the four Is...Checked getters, so exactly one of them reads true at
        /// any time.
        /// </summary>
        private BooleanExpressionChoice booleanExpressionChoice = BooleanExpressionChoice.Yes;

        public enum BooleanExpressionChoice
        {
            Yes,
            No,
            Secured,
            Custom,
        }

        #region Dependency properties

        /// <summary>
        /// The reference-type default in PropertyMetadata is one list object shared by every
        /// instance that never sets this property.
        /// </summary>
        public static readonly DependencyProperty AvailableTokensProperty =
                DependencyProperty.Register("AvailableTokens", typeof(IList<string>), typeof(ConfigBooleanExpression), new PropertyMetadata(new List<string>(), null));

        [Bindable(true)]
        public IList<string> AvailableTokens
        {
            get
            {
                return (IList<string>)GetValue(AvailableTokensProperty);
            }
            set
            {
                SetValue(AvailableTokensProperty, value);
            }
        }

        /// <summary>
        /// Passed to the expression builder dialog as the attributes it can offer.
        /// </summary>
        public static readonly DependencyProperty AvailableAttributesProperty =
                DependencyProperty.Register("AvailableAttributes", typeof(IList<ExtraAttributeDefinition>), typeof(ConfigBooleanExpression), new PropertyMetadata(new List<ExtraAttributeDefinition>(), null));

        [Bindable(true)]
        public IList<ExtraAttributeDefinition> AvailableAttributes
        {
            get
            {
                return (IList<ExtraAttributeDefinition>)GetValue(AvailableAttributesProperty);
            }
            set
            {
                SetValue(AvailableAttributesProperty, value);
            }
        }

        /// <summary>
        /// Passed to the expression builder dialog; it defaults to
        /// ElementFormat.GetCompleteDefaultElementFormat().
        /// </summary>
        public static readonly DependencyProperty CurrentElementFormatProperty =
                DependencyProperty.Register("CurrentElementFormat", typeof(ElementFormat), typeof(ConfigBooleanExpression), new PropertyMetadata(ElementFormat.GetCompleteDefaultElementFormat(), null));

        [Bindable(true)]
        public ElementFormat CurrentElementFormat
        {
            get
            {
                return (ElementFormat)GetValue(CurrentElementFormatProperty);
            }
            set
            {
                SetValue(CurrentElementFormatProperty, value);
            }
        }

        #endregion

        private string _groupName;
        /// <summary>
        /// Set from the grid item's property name when DataContext arrives.
        /// </summary>
        public string GroupName
        {
            get
            {
                return _groupName;
            }
            set
            {
                _groupName = value;
                OnPropertyChanged("GroupName");
            }
        }

        public bool IsYesChecked
        {
            get
            {
                return booleanExpressionChoice == BooleanExpressionChoice.Yes;
            }
            set
            {
                // A false value, as from an unchecked radio button, is ignored; true selects Yes.
                // All four flags are raised so the other radio buttons update.
                if (!value)
                {
                    return;
                }
                booleanExpressionChoice = BooleanExpressionChoice.Yes;
                booleanExpression.Value = "true";
                OnPropertyChanged("IsYesChecked");
                OnPropertyChanged("IsNoChecked");
                OnPropertyChanged("IsSecuredChecked");
                OnPropertyChanged("IsCustomChecked");
            }
        }
        /// <summary>
        /// Same pattern as IsYesChecked, but it stores the literal "false".
        /// </summary>
        public bool IsNoChecked
        {
            get
            {
                return booleanExpressionChoice == BooleanExpressionChoice.No;
            }
            set
            {
                if (!value)
                {
                    return;
                }
                booleanExpressionChoice = BooleanExpressionChoice.No;
                booleanExpression.Value = "false";
                OnPropertyChanged("IsYesChecked");
                OnPropertyChanged("IsNoChecked");
                OnPropertyChanged("IsSecuredChecked");
                OnPropertyChanged("IsCustomChecked");
            }
        }
        /// <summary>
        /// Every generated or typed expression goes through this setter, so the grid item's Value
        /// is reassigned and sees the change; the Yes and No setters change Value directly instead.
        /// </summary>
        public string Expression
        {
            get
            {
                return booleanExpression.Value;
            }
            set
            {
                booleanExpression.Value = value;
                OnPropertyChanged("Expression");
                prop.Value = booleanExpression;
            }
        }

        /// <summary>
        /// On true, switching in from another choice generates a fresh expression from the current
        /// Targets, with -1 placeholders if none are selected. Re-selecting Secured re-parses the
        /// stored text to rebuild Targets and the NOT flag. False is ignored.
        /// </summary>
        public bool IsSecuredChecked
        {
            get
            {
                return booleanExpressionChoice == BooleanExpressionChoice.Secured;
            }
            set
            {
                if (value)
                {
                    // The comparison must run before the assignment further down, which is why the
                    // choice is set only after the expression work.
                    if (booleanExpressionChoice != BooleanExpressionChoice.Secured)
                    {
                        Expression = this.buildSecureExpression();
                    }
                    else
                    {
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

        /// <summary>
        /// Only the choice changes; Value keeps whatever the previous choice left, for example
        /// "true", as the starting text to edit.
        /// </summary>
        public bool IsCustomChecked
        {
            get
            {
                return booleanExpressionChoice == BooleanExpressionChoice.Custom;
            }
            set
            {
                if (!value)
                {
                    return;
                }
                booleanExpressionChoice = BooleanExpressionChoice.Custom;
                OnPropertyChanged("IsYesChecked");
                OnPropertyChanged("IsNoChecked");
                OnPropertyChanged("IsSecuredChecked");
                OnPropertyChanged("IsCustomChecked");
                OnPropertyChanged("Expression");
            }
        }

        /// <summary>
        /// A new command is built on each read. The dialog is seeded with the current text; only an
        /// accepted dialog (ShowDialog returning true) replaces Expression with its trimmed text.
        /// </summary>
        public DelegateCommand ButtonExpressionBuilder => new DelegateCommand(() =>
        {
            ExpressionBuilderDialog ExpressionBuilder = new ExpressionBuilderDialog(booleanExpression.Value, this.CurrentElementFormat, this.AvailableAttributes);
            if (ExpressionBuilder.ShowDialog() == true)
            {
                this.Expression = ExpressionBuilder.ExpressionText.Trim();
            }
        });

        /// <summary>
        /// Filled once in the constructor from the server list; Targets holds entries matched by id
        /// during parsing, plus whatever the bound UI adds.
        /// </summary>
        private ObservableCollection<UserOrGroupVisual> _availableTargets = new ObservableCollection<UserOrGroupVisual>();
        private ObservableCollection<UserOrGroupVisual> _targets = new ObservableCollection<UserOrGroupVisual>();

        public ObservableCollection<UserOrGroupVisual> AvailableTargets
        {
            get { return _availableTargets; }
            set
            {
                _availableTargets = value;
                this.OnPropertyChanged("AvailableTargets");
            }
        }

        /// <summary>
        /// The CollectionChanged handler is attached to whichever instance Targets holds when
        /// DataContext is set, so a later replacement is not watched.
        /// </summary>
        public ObservableCollection<UserOrGroupVisual> Targets
        {
            get { return _targets; }
            set
            {
                _targets = value;
                this.OnPropertyChanged("Targets");
            }
        }

        /// <summary>
        /// parseSecureExpression writes this field directly rather than through the setter, so
        /// parsing does not regenerate the expression.
        /// </summary>
        bool _isSecureNot = false;
        public bool IsSecureNotChecked
        {
            get => _isSecureNot;
            set
            {
                _isSecureNot = value;
                // The expression is rebuilt from Targets whatever the current choice is.
                Expression = this.buildSecureExpression();
                this.OnPropertyChanged("IsSecureNotChecked");
            }
        }

        public ConfigBooleanExpression()
        {
            this.InitializeComponent();

            // Load all users and groups from the server
            string cachekey = "Users.Any";
            // MemoryCache.Default is process-wide, so every instance of this control shares the
            // one list under this key.
            PrincipalSearchResult psp = memcache.Get(cachekey) as PrincipalSearchResult;
            if (psp == null)
            {
                PrincipalSearchOptions searchOptions = new PrincipalSearchOptions()
                {
                    IncludeGroups = true,
                    IncludeUsers = true,
                };

                // RunSync blocks the calling UI thread until the server call returns.
                HierarchyProviderResult<PrincipalSearchResult> apiResult =
                    AsyncHelpers.RunSync(() => ViewModel._provider.UserGroup_ListAsync(searchOptions));

                // Only a successful, non-null result is cached. On failure psp stays null, the
                // method returns, and AvailableTargets stays empty.
                if (apiResult.OperationResult == HierarchyProviderOperationResult.Operation_Successful
                    && apiResult.Result != null)
                {
                    // A sliding expiration resets on each read, so the list lives until two
                    // minutes pass without a lookup.
                    memcache.Add(cachekey, apiResult.Result, new CacheItemPolicy { SlidingExpiration = TimeSpan.FromMinutes(2) });
                    psp = apiResult.Result;
                }
            }

            if (psp == null) return;
            // Users are added before groups; parsing looks entries up by UserId or GroupId, so
            // this order only affects display.
            foreach (UserDetails u in psp.Users)
            {
                _availableTargets.Add(new UserOrGroupVisual(u, isTemplate: false));
            }

            foreach (GroupDetails g in psp.Groups)
            {
                _availableTargets.Add(new UserOrGroupVisual(g, isTemplate: false));
            }

        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Only DataContext changes are handled; every other dependency property goes to the
            // base behaviour alone.
            if (e.Property.Name == "DataContext")
            {
                if (this.DataContext == null)
                {
                    // A null DataContext resets only the definition; prop, the choice and Targets
                    // keep their previous values.
                    booleanExpression = new ExtraAttributeDefinitionBooleanExpression();
                }
                else if (this.DataContext is Infragistics.Controls.Editors.PropertyGridPropertyItem)
                {
                    prop = (Infragistics.Controls.Editors.PropertyGridPropertyItem)this.DataContext;
                    booleanExpression = prop.Value as ExtraAttributeDefinitionBooleanExpression ?? new ExtraAttributeDefinitionBooleanExpression();

                    // Boolean.TryParse ignores case, so "True" selects Yes. A text such as "NOT
                    // (Convert({User.inGroup.58},'System.Boolean') OR {User.ID} IN (-1))" fails
                    // here, then matches the secure pattern, which also refills Targets and sets
                    // the NOT flag. Anything else becomes Custom.
                    if (Boolean.TryParse(booleanExpression?.Value, out bool isBool))
                    {
                        booleanExpressionChoice = (isBool ? BooleanExpressionChoice.Yes : BooleanExpressionChoice.No);
                    }
                    // Get result target from a secure expression
                    else if (parseSecureExpression(booleanExpression?.Value))
                    {
                        booleanExpressionChoice = BooleanExpressionChoice.Secured;
                    }
                    else
                    {
                        booleanExpressionChoice = BooleanExpressionChoice.Custom;
                    }

                    GroupName = prop.PropertyName;
                    this.OnPropertyChanged("IsYesChecked");
                    this.OnPropertyChanged("IsNoChecked");
                    this.OnPropertyChanged("IsSecuredChecked");
                    this.OnPropertyChanged("IsSecureNotChecked");
                    this.OnPropertyChanged("IsCustomChecked");
                    this.OnPropertyChanged("Expression");
                    // Build a secured expression upon all source checkboxes are selected/deselected
                    Targets.CollectionChanged += (s, e2) =>
                    {                        
                        if (booleanExpressionChoice == BooleanExpressionChoice.Secured)
                        {
                            Expression = this.buildSecureExpression();
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Null is treated as empty and fails to match. A non-match returns false and leaves
        /// Targets and the NOT flag untouched. A match clears Targets, then adds the entries whose
        /// GroupId or UserId equals a listed id; ids absent from AvailableTargets are dropped.
        /// </summary>
        private bool parseSecureExpression(string expr)
        {
            // Match group target id from the expression using regex
            // E.g. convert({user.ingroup.58},'System.Boolean') or {user.id} in (52)
            Match match = Regex.Match(expr ?? string.Empty, regex, RegexOptions.Compiled | RegexOptions.IgnoreCase);
            if (match.Success)
            {
                Targets.Clear();
                // If matches NOT -> Secure not checkbox is checked
                _isSecureNot = match.Groups[1]?.Value?.StartsWith("NOT", StringComparison.OrdinalIgnoreCase) == true;
                this.OnPropertyChanged("IsSecureNotChecked");

                // E.g. convert({user.ingroup.58},'System.Boolean')
                foreach (string groupIdSplit in match.Groups[2].Value.Split(','))
                {
                    // -1 is the placeholder buildSecureExpression writes for an empty list, so it
                    // parses but is skipped. Empty pieces from "58,,3" fail TryParse and are
                    // skipped too.
                    if (Int32.TryParse(groupIdSplit, out int groupId) && groupId != -1)
                    {
                        // Search for a reference to the group to reselect in the target checkboxes.
                        UserOrGroupVisual matchGroup = AvailableTargets.FirstOrDefault(t => groupId == t.GroupId);
                        if (matchGroup != null)
                        {
                            // The entry added is the result of UserOrGroupVisual.Clone, not the
                            // AvailableTargets item itself.
                            Targets.Add(UserOrGroupVisual.Clone(matchGroup));
                        }
                    }
                }
                // {user.id} in (52)
                foreach (string userIdSplit in match.Groups[3].Value.Split(','))
                {
                    if (Int32.TryParse(userIdSplit, out int userId) && userId != -1)
                    {
                        // Search for a reference to the user to reselect in the target checkboxes.
                        UserOrGroupVisual matchUser = AvailableTargets.FirstOrDefault(t => userId == t.UserId);
                        if (matchUser != null)
                        {
                            Targets.Add(UserOrGroupVisual.Clone(matchUser));
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The match is case-insensitive, so the "Convert…OR…IN" text built below matches these
        /// lowercase words. Group 2 holds the group ids, group 3 the user ids, and groups 1 and 4
        /// are the optional NOT wrapper. Each id list needs at least one digit, comma or minus,
        /// which is why empty lists are written as -1.
        /// </summary>
        private const string regex = @"^(NOT \()?convert\({user.ingroup\.([\d,-]+)},'System.Boolean'\) or {user\.id} in \(([\d,-]+)\)(\))?$";

        /// <summary>
        /// A target contributes its UserId and/or GroupId when set. For example, group 58 plus
        /// users 52 and 7 gives "Convert({User.inGroup.58},'System.Boolean') OR {User.ID} IN
        /// (52,7)"; doubled braces in the interpolated string emit literal braces.
        /// </summary>
        private string buildSecureExpression()
        {
            List<int> uids = new List<int>();
            List<int> gids = new List<int>();
            foreach (UserOrGroupVisual t in this.Targets)
            {
                if (t.UserId.HasValue)
                    uids.Add(t.UserId.Value);
                if (t.GroupId.HasValue)
                    gids.Add(t.GroupId.Value);
            }

            string exp = $"Convert({{User.inGroup.{(gids.Count == 0 ? "-1" : String.Join(",", gids))}}},'System.Boolean') OR {{User.ID}} IN ({(uids.Count==0 ? "-1" : String.Join(",", uids))})";

            // The negated form "NOT (...)" is the one the parse pattern's groups 1 and 4
            // recognise.
            if(this.IsSecureNotChecked)
            {
                exp = $"NOT ({exp})";
            }

            return exp;  
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This string overload serves INotifyPropertyChanged, alongside the dependency-property
        /// override above. The handler is copied to a local before the null check so the test and
        /// the call use the same delegate.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
