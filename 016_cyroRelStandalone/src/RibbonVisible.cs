using System;
using System.Collections.Generic;
using cyroRel.SharedRibbon;

namespace cyroRel.Standalone
{
  /// <summary>
  /// Which buttons a group shows and which groups a tab shows (MainWindowViewModel.CheckGroupVisibility
  /// / CheckTabVisibility): a group is hidden when none of its buttons is visible, a tab when none of
  /// its groups is, as the host code sets these groups (003 MainViewModel) and as the controls of
  /// MainWindow.xaml are laid out.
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
