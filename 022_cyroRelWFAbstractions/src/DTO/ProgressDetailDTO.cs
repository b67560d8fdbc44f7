/*
 * One progress entry: a min..max range, the current value now, a numeric label, a title, a style
 * name and an active flag.
 */
namespace cyroRel.WF.Abstractions.DTO
{
  public class ProgressDetailDTO
  {
    public string bsStyle { get; set; }
    public int label { get; set; }
    public int min { get; set; }
    public int max { get; set; }
    public int now { get; set; }
    public string title { get; set; }
    public bool active { get; set; }
  }
}
