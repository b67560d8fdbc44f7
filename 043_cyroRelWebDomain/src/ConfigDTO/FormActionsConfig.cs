/*
 * Describes the form tab toolbar. FormActionsConfig holds a Replace flag, a list of
 * FormActionConfig entries and an optional VisibleActions count, and each level offers Clone so a
 * copy can be changed without touching the source.
 */
using System.Collections.Generic;

using cyroRel.Web.Domain.Extensions;

namespace cyroRel.Web.Domain.ConfigDTO
{
  public class FormActionsConfig : ICloneable<FormActionsConfig>
  {
    public bool Replace { get; set; } = false;

    public FormActionsConfig Clone()
    {
      // Actions stays null when the source list is null; Replace and VisibleActions are value
      // types and are assigned directly.
      return new FormActionsConfig
      {
        Replace = Replace,
        Actions = Actions?.Clone(),
        VisibleActions = VisibleActions
      };
    }

    public IList<FormActionConfig> Actions { get; set; } = new List<FormActionConfig>();

    public int? VisibleActions { get; set; }
  }

  /// <summary>
  /// Represents a configuration setting for a form action in the form tab toolbar
  /// </summary>
  public class FormActionConfig : ConfigBase, ICommandAction, ICloneable<FormActionConfig>
  {
    public CommandActionPropsDTO CommandAction { get; set; }

    /// <summary>
    /// Copies every ConfigBase property plus CommandAction. Lists go through the Clone extension,
    /// and Title and Description are rebuilt with the LocalizedConfig copy constructor, so a null
    /// value stays null.
    /// </summary>
    public FormActionConfig Clone()
    {
      return new FormActionConfig
      {
        CommandAction = CommandAction?.Clone(),
        Desc = Desc,
        FormatIds = FormatIds?.Clone(),
        Groups = Groups?.Clone(),
        Name = Name,
        Icon = Icon,
        Id = Id,
        Order = Order,
        Visible = Visible,
        ItemUriRegex = ItemUriRegex,
        ShouldBeVisible = ShouldBeVisible?.Clone(),
        Views = Views?.Clone(),
        Title = Title != null ? new LocalizedConfig(Title) : null,
        Description = Description != null ? new LocalizedConfig(Description) : null
      };
    }

    #region Members from Object

    public override string ToString()
    {
      return $"[{nameof(FormActionConfig)}] id='{Id}'";
    }

    #endregion
  }
}
