/*
 * Purge settings: enabled by default, a seven-day interval, a 365-day maximum age, and a status
 * list preset to Complete and Terminated.
 */
namespace cyroRel.WF.Abstractions.Config
{
  public class PurgerConfig
  {
    public bool Enabled { get; set; } = true;
    public TimeSpan Interval { get; set; } = TimeSpan.FromDays(7);
    public TimeSpan MaxAge { get; set; } = TimeSpan.FromDays(365);
    public List<string> Status { get; set; } = new List<string>() { "Complete", "Terminated" };
  }
}
