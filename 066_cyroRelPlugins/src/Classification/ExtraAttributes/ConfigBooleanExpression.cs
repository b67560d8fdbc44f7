/*
 * A WPF control for editing a boolean expression attribute shown in an Infragistics property grid.
 * The expression can be edited in four modes: constant true, constant false, a "secured"
 * expression built from chosen users and groups, or free text. When its DataContext becomes a
 * property-grid item, the control takes the item's definition and picks the mode: a bool literal
 * first, then the secure-expression pattern, otherwise Custom. Later edits go through the
 * Expression setter, which writes the definition back to the grid item. The constructor fills the
 * selectable users and groups from a two-minute cache, or from the provider when the cache is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Caching;
using System.Windows;
using System.Windows.Controls;
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes;

[Obsolete("This class uses ExtraAttributesStatics.Provider")]
public partial class ConfigBooleanExpression : UserControl, INotifyPropertyChanged
{
    #region Nested type: BooleanExpressionChoice

    /// <summary>
    /// The editing mode, derived from the stored text on load and switched by the radio-style
    /// Is...Checked properties.
    /// </summary>
    public enum BooleanExpressionChoice
    {
        Yes,
        No,
        Secured,
        Custom,
    }

    #endregion

    /// <summary>
    /// WPF shares one default list instance among every control that does not set this property.
    /// </summary>
    public static readonly DependencyProperty AvailableTokensProperty = DependencyProperty.Register("AvailableTokens", typeof(IList<string>), typeof(ConfigBooleanExpression),
        new PropertyMetadata(new List<string>()));

    public static readonly DependencyProperty AvailableAttributesProperty = DependencyProperty.Register("AvailableAttributes", typeof(IList<ExtraAttributeDefinition>),
        typeof(ConfigBooleanExpression),
        new PropertyMetadata(new List<ExtraAttributeDefinition>()));

    public static readonly DependencyProperty CurrentElementFormatProperty = DependencyProperty.Register("CurrentElementFormat", typeof(ElementFormat), typeof(ConfigBooleanExpression),
        new PropertyMetadata(ElementFormat.GetCompleteDefaultElementFormat()));

    /// <summary>
    /// Matches the text produced by buildSecureExpression, ignoring case: group 1 is the optional
    /// "NOT (" prefix, group 2 holds the comma-separated group ids and group 3 the user ids.
    /// </summary>
    private const string regex = @"^(NOT \()?convert\({user.ingroup\.([\d,-]+)},'System.Boolean'\) or {user\.id} in \(([\d,-]+)\)(\))?$";

    /// <summary>
    /// The process-wide default cache, so every instance of this control reuses one user/group
    /// lookup.
    /// </summary>
    private ObjectCache memcache = MemoryCache.Default;

    /// <summary>
    /// The property-grid item being edited; set only when the DataContext is such an item.
    /// </summary>
    private Infragistics.Controls.Editors.PropertyGridPropertyItem prop;

    /// <summary>
    /// The definition being edited; when loaded from the grid item it is the same object as that
    /// item's value, so in-place changes to Value reach the item too.
    /// </summary>
    private ExtraAttributeDefinitionBooleanExpression booleanExpression = new ExtraAttributeDefinitionBooleanExpression();
    private BooleanExpressionChoice booleanExpressionChoice;

    private ObservableCollection<UserOrGroupVisual> _availableTargets = new ObservableCollection<UserOrGroupVisual>();

    private string _groupName;
    private bool _isSecureNot;
    private ObservableCollection<UserOrGroupVisual> _targets = new ObservableCollection<UserOrGroupVisual>();

    public ConfigBooleanExpression()
    {
        InitializeComponent();

        // On a cache miss, the provider is called synchronously on the constructing thread and
        // only a successful, non-null result is cached.
        string userGroupKey = "Users.Any";
        var principalSearchResult = memcache.Get(userGroupKey, null) as PrincipalSearchResult;
        if (principalSearchResult == null)
        {
            PrincipalSearchOptions searchOptions = new PrincipalSearchOptions { IncludeGroups = true, IncludeUsers = true };
            var usersTask = AsyncHelpers.RunSync(() => ExtraAttributesStatics.Provider.UserGroup_ListAsync(searchOptions));
            if (usersTask.IsSuccess && usersTask.Result != null)
            {
                memcache.Add(userGroupKey, usersTask.Result, new CacheItemPolicy { SlidingExpiration = TimeSpan.FromMinutes(2) });
                principalSearchResult = usersTask.Result;
            }
        }

        // If the lookup failed, AvailableTargets stays empty, so secure expressions cannot resolve
        // any ids.
        if (principalSearchResult == null) return;
        foreach (var user in principalSearchResult.Users)
        {
            _availableTargets.Add(new UserOrGroupVisual(user, false));
        }

        foreach (var group in principalSearchResult.Groups)
        {
            _availableTargets.Add(new UserOrGroupVisual(group, false));
        }
    }

    [Bindable(true)]
    public IList<string> AvailableTokens
    {
        get => (IList<string>)GetValue(AvailableTokensProperty);
        set => SetValue(AvailableTokensProperty, value);
    }

    [Bindable(true)]
    public IList<ExtraAttributeDefinition> AvailableAttributes
    {
        get => (IList<ExtraAttributeDefinition>)GetValue(AvailableAttributesProperty);
        set => SetValue(AvailableAttributesProperty, value);
    }

    [Bindable(true)]
    public ElementFormat CurrentElementFormat
    {
        get => (ElementFormat)GetValue(CurrentElementFormatProperty);
        set => SetValue(CurrentElementFormatProperty, value);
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

    /// <summary>
    /// Setting false is ignored; only setting true changes the mode, so the radio buttons
    /// unchecking each other has no effect.
    /// </summary>
    public bool IsYesChecked
    {
        get => booleanExpressionChoice == BooleanExpressionChoice.Yes;
        set
        {
            if (!value)
            {
                return;
            }

            booleanExpressionChoice = BooleanExpressionChoice.Yes;
            // Changes Value in place without going through Expression, so no "Expression"
            // notification is raised here.
            booleanExpression.Value = "true";

            OnPropertyChanged("IsYesChecked");
            OnPropertyChanged("IsNoChecked");
            OnPropertyChanged("IsSecuredChecked");
            OnPropertyChanged("IsCustomChecked");
        }
    }

    public bool IsNoChecked
    {
        get => booleanExpressionChoice == BooleanExpressionChoice.No;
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
    /// The setter is the single path that pushes the edited definition back into the property-grid
    /// item.
    /// </summary>
    public string Expression
    {
        get => booleanExpression.Value;
        set
        {
            booleanExpression.Value = value;

            OnPropertyChanged("Expression");
            prop.Value = booleanExpression;
        }
    }

    public bool IsSecuredChecked
    {
        get => booleanExpressionChoice == BooleanExpressionChoice.Secured;
        set
        {
            // Entering Secured from another mode rebuilds the text from the current Targets;
            // selecting it while already Secured re-reads the text into Targets instead.
            if (value)
            {
                if (booleanExpressionChoice != BooleanExpressionChoice.Secured)
                {
                    Expression = buildSecureExpression();
                }
                else
                {
                    parseSecureExpression(booleanExpression?.Value);
                }

                // Set after the expression is rebuilt.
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
        get => booleanExpressionChoice == BooleanExpressionChoice.Custom;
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
    /// A new command object is created on every read; the dialog starts from the current text and,
    /// on OK, its trimmed text becomes the expression without changing the mode.
    /// </summary>
    public DelegateCommand ButtonExpressionBuilder => new DelegateCommand(() =>
    {
        ExpressionBuilderDialog window = new ExpressionBuilderDialog(booleanExpression.Value, CurrentElementFormat, AvailableAttributes);
        var result = window.ShowDialog();
        if (result != null && result.Value)
        {
            Expression = window.ExpressionText.Trim();
        }
    });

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

    public bool IsSecureNotChecked
    {
        get => _isSecureNot;
        set
        {
            _isSecureNot = value;

            // Rebuilds from Targets whatever the current mode is, so checking this replaces a
            // true, false or custom value with a secured expression.
            Expression = buildSecureExpression();

            OnPropertyChanged("IsSecureNotChecked");
        }
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        // Only DataContext changes matter; a null context resets the definition but leaves prop
        // and the mode as they were.
        if (e.Property.Name == "DataContext") //DataContextProperty
        {
            if (DataContext == null)
            {
                booleanExpression = new ExtraAttributeDefinitionBooleanExpression();
                return;
            }

            Infragistics.Controls.Editors.PropertyGridPropertyItem propInfo = DataContext as Infragistics.Controls.Editors.PropertyGridPropertyItem;
            if (propInfo != null)
            {
                prop = propInfo;
                // A value of any other type is replaced by an empty definition and ends up as
                // Custom below.
                booleanExpression = prop.Value as ExtraAttributeDefinitionBooleanExpression ?? new ExtraAttributeDefinitionBooleanExpression();

                // "true" or "false" in any case gives Yes or No; a null value fails TryParse and
                // falls through to the pattern check, which returns false for null.
                if (bool.TryParse(booleanExpression?.Value, out bool value))
                {
                    booleanExpressionChoice = value ? BooleanExpressionChoice.Yes : BooleanExpressionChoice.No;
                }
                else if (parseSecureExpression(booleanExpression?.Value))
                {
                    booleanExpressionChoice = BooleanExpressionChoice.Secured;
                }
                else
                {
                    booleanExpressionChoice = BooleanExpressionChoice.Custom;
                }

                GroupName = prop.PropertyName;

                OnPropertyChanged("IsYesChecked");
                OnPropertyChanged("IsNoChecked");
                OnPropertyChanged("IsSecuredChecked");
                OnPropertyChanged("IsSecureNotChecked");
                OnPropertyChanged("IsCustomChecked");
                OnPropertyChanged("Expression");

                // From here on, adding or removing targets rewrites the expression, but only while
                // the mode is Secured.
                Targets.CollectionChanged += (s, e2) =>
                {
                    if (booleanExpressionChoice == BooleanExpressionChoice.Secured)
                    {
                        Expression = buildSecureExpression();
                    }
                };
            }
        }
    }

    private bool parseSecureExpression(string expr)
    {
        if (expr == null)
        {
            return false;
        }

        // For example, "NOT (Convert({User.inGroup.5},'System.Boolean') OR {User.ID} IN (3,7))"
        // gives group 1 "NOT (", group ids "5" and user ids "3,7".
        var m = System.Text.RegularExpressions.Regex.Match(expr, regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
        if (m.Success)
        {
            // If the mode is already Secured and the change handler is attached, Clear and each
            // Add below rebuild the expression; the ids come from the match taken before this, so
            // parsing is unaffected.
            Targets.Clear();

            _isSecureNot = m.Groups[1]?.Value?.StartsWith("NOT", StringComparison.OrdinalIgnoreCase) == true;
            OnPropertyChanged("IsSecureNotChecked");

            string[] userGroupIds = m.Groups[2].Value.Split(',');
            foreach (string usersGroupString in userGroupIds)
            {
                // -1 is the placeholder that buildSecureExpression writes for an empty list, so it
                // is skipped rather than looked up.
                int groupId = -1;
                if (int.TryParse(usersGroupString, out groupId) && groupId != -1)
                {
                    // Ids with no matching entry among the loaded users and groups are dropped
                    // silently; matches are added as clones, not as the shared entries.
                    UserOrGroupVisual availableGroupFound = AvailableTargets.FirstOrDefault(t => groupId == t.GroupId);
                    if (availableGroupFound != null)
                    {
                        Targets.Add(UserOrGroupVisual.Clone(availableGroupFound));
                    }
                }
            }

            // A user id is looked up by UserId, a group id by GroupId, so one entry carrying both
            // ids could be found by either list.
            string[] userIds = m.Groups[3].Value.Split(',');
            foreach (string usersIdString in userIds)
            {
                int userId = -1;
                if (int.TryParse(usersIdString, out userId) && userId != -1)
                {
                    UserOrGroupVisual availableUserFound = AvailableTargets.FirstOrDefault(t => userId == t.UserId);
                    if (availableUserFound != null)
                    {
                        Targets.Add(UserOrGroupVisual.Clone(availableUserFound));
                    }
                }
            }

            return true;
        }

        return false;
    }

    private string buildSecureExpression()
    {
        List<int> Users = new List<int>();
        List<int> Groups = new List<int>();
        // A target that has both ids contributes to both lists.
        foreach (UserOrGroupVisual c in Targets)
        {
            if (c.UserId != null)
            {
                Users.Add(c.UserId.Value);
            }

            if (c.GroupId != null)
            {
                Groups.Add(c.GroupId.Value);
            }
        }

        // Doubled braces emit literal braces. With groups 5 and 6 and user 3 this gives
        // "Convert({User.inGroup.5,6},'System.Boolean') OR {User.ID} IN (3)"; an empty list is
        // written as -1.
        string expression = string.Format("Convert({{User.inGroup.{0}}},'System.Boolean') OR {{User.ID}} IN ({1})",
            Groups.Count == 0 ? "-1" : string.Join(",", Groups),
            Users.Count == 0 ? "-1" : string.Join(",", Users));

        // Wraps the whole OR expression so the negation covers both the group and the user test.
        if (IsSecureNotChecked)
        {
            expression = "NOT (" + expression + ")";
        }

        return expression;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises the INotifyPropertyChanged event; it is separate from the dependency-property
    /// override above, which only takes event args.
    /// </summary>
    public void OnPropertyChanged(string name)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
