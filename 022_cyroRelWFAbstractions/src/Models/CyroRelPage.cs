using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.Models
{
  /// <summary>
  /// Generic page holding a collection of T items plus a total count.
  /// </summary>
  public class CyroRelPage<T>
  {
    public CyroRelPage() { }

    public ICollection<T> Data { get; set; }

    public long Total { get; set; }
  }
}
