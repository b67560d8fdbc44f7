/*
 * Workflow status values with Runnable as the zero default; PurgerConfig presets two of these
 * names.
 */
namespace cyroRel.WF.Abstractions
{
  public enum WfStatus
  {
    Runnable,
    Suspended,
    Complete,
    Terminated
  }
}
