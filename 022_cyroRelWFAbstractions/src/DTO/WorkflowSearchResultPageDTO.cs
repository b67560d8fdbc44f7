using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.DTO
{
  /// <summary>
  /// One page of search results; Total is tracked separately from Data.
  /// </summary>
  public class WorkflowSearchResultPageDTO
  {
    public ICollection<WorkflowSearchResultDTO> Data { get; set;}

    public long Total { get; set; }
  }
}
