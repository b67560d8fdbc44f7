using System;
using System.Collections.Generic;
using cyroRel.SharedRibbon;

namespace cyroRel.Standalone
{
  /// <summary>
  /// State of one ribbon element as MainWindowViewModel keeps it (missing from the first commit;
  /// written from its callers). Two layers: the user/host value (Visible, Enabled) and a system
  /// override (VisibleSystem, EnabledSystem) that, when not null, wins over it.
  /// </summary>
  public abstract class RibbonElementState
  {
    protected RibbonElementState(bool visible, bool? visibleSystem)
    {
      Visible = visible;
      VisibleSystem = visibleSystem;
    }

    public bool Visible { get; private set; }
    public bool? VisibleSystem { get; private set; }

    public bool GetVisible() => VisibleSystem ?? Visible;

    /// <summary>Sets the value; true when it changed.</summary>
    public bool UpdateVisible(bool visible)
    {
      if (Visible == visible)
        return false;
      Visible = visible;
      return true;
    }

    /// <summary>Sets the override (null = none); true when it changed.</summary>
    public bool UpdateVisibleSystem(bool? visible)
    {
      if (VisibleSystem == visible)
        return false;
      VisibleSystem = visible;
      return true;
    }
  }

  public class RibbonButton : RibbonElementState
  {
    public RibbonButton(bool visible, bool? visibleSystem) : base(visible, visibleSystem) { }
    public RibbonButtonType Type { get; set; }
    public bool Enabled { get; set; }
    public bool? EnabledSystem { get; set; }
    public bool GetEnabled() => EnabledSystem ?? Enabled;
  }

  public class RibbonGroup : RibbonElementState
  {
    public RibbonGroup(bool visible, bool? visibleSystem) : base(visible, visibleSystem) { }
    public RibbonGroupType Type { get; set; }
  }

  public class RibbonTab : RibbonElementState
  {
    public RibbonTab(bool visible, bool? visibleSystem) : base(visible, visibleSystem) { }
    public RibbonTabType Type { get; set; }
  }

  /// <summary>
  /// Which buttons a group shows and which groups a tab shows (MainWindowViewModel.CheckGroupVisibility
  /// / CheckTabVisibility): a group is hidden when none of its buttons is visible, a tab when none of
  /// its groups is. Written from the host code that sets these groups (003 MainViewModel) and the
  /// controls of MainWindow.xaml.
  /// </summary>
  public static class RibbonVisible
  {
    public static readonly IReadOnlyList<Tuple<RibbonGroupType, RibbonButtonType>> GroupButton = new[]
    {
      Tuple.Create(RibbonGroupType.Home_Create_Group, RibbonButtonType.New),
      Tuple.Create(RibbonGroupType.Home_Create_Group, RibbonButtonType.NewElement),
      Tuple.Create(RibbonGroupType.Home_Create_Group, RibbonButtonType.NewDocument),
      Tuple.Create(RibbonGroupType.Home_Create_Group, RibbonButtonType.Share),
      Tuple.Create(RibbonGroupType.Home_Create_Group, RibbonButtonType.FollowUpDocument),
      Tuple.Create(RibbonGroupType.Home_Create_Group, RibbonButtonType.Archive),
      Tuple.Create(RibbonGroupType.Home_Create_Group, RibbonButtonType.Custom1),
      Tuple.Create(RibbonGroupType.Home_Create_Group, RibbonButtonType.Custom2),
      Tuple.Create(RibbonGroupType.Home_Create_Group, RibbonButtonType.Custom3),
      Tuple.Create(RibbonGroupType.Home_Organize_Group, RibbonButtonType.DocBasket),
      Tuple.Create(RibbonGroupType.Home_Organize_Group, RibbonButtonType.ShareList),
      Tuple.Create(RibbonGroupType.Home_Organize_Group, RibbonButtonType.LockList),
      Tuple.Create(RibbonGroupType.Home_Organize_Group, RibbonButtonType.FollowUpList),
      Tuple.Create(RibbonGroupType.Home_Organize_Group, RibbonButtonType.FieldSelection),
      Tuple.Create(RibbonGroupType.Home_Organize_Group, RibbonButtonType.Settings),
      Tuple.Create(RibbonGroupType.Home_Organize_Group, RibbonButtonType.Admin),
      Tuple.Create(RibbonGroupType.Home_Report, RibbonButtonType.Report),
      Tuple.Create(RibbonGroupType.Home_Workflow_Group, RibbonButtonType.WFNew),
      Tuple.Create(RibbonGroupType.Home_Workflow_Group, RibbonButtonType.ReportWFPortal),
      Tuple.Create(RibbonGroupType.ApplyView, RibbonButtonType.Recent),
      Tuple.Create(RibbonGroupType.ApplyView, RibbonButtonType.FavoriteSearches),
      Tuple.Create(RibbonGroupType.ApplyView, RibbonButtonType.SearchForms),
      Tuple.Create(RibbonGroupType.ApplyView, RibbonButtonType.FullTextSearch),
    };

    public static readonly IReadOnlyList<Tuple<RibbonTabType, RibbonGroupType>> TabGroup = new[]
    {
      Tuple.Create(RibbonTabType.Tab_Search, RibbonGroupType.ApplyView),
    };
  }
}
