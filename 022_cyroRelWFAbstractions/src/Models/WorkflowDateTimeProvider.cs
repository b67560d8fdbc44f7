/*
 * Gives the current time shifted by Modifier; every getter adds it, so a one-day Modifier moves
 * all four clocks one day ahead.
 */
using System;

namespace cyroRel.WF.Abstractions.Models
{
  public class WorkflowDateTimeProvider
  {
    /// <summary>
    /// Every member is virtual, so subclasses can replace the offset or the clocks.
    /// </summary>
    public virtual TimeSpan Modifier { get; set; } = TimeSpan.Zero;

    public virtual DateTime Now => DateTime.Now + Modifier;
    public virtual DateTimeOffset NowOffset => DateTimeOffset.Now + Modifier;
    public virtual DateTime UtcNow => DateTime.UtcNow + Modifier;
    public virtual DateTimeOffset UtcNowOffset => DateTimeOffset.UtcNow + Modifier;
  }
}
