/*
 * Holds a concurrent-workflow limit, set to 500 unless configured otherwise.
 */
namespace cyroRel.WF.Abstractions.Config
{
  public class LimitConfig
  {
    public int ConcurrentWorkflows { get; set; } = 500;
  }
}
