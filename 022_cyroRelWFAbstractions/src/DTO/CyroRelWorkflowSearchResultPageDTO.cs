/*
 * One page of CyroRelWorkflowSearchResult items, with the overall count kept separately in Total.
 */
using cyroRel.WF.Abstractions.Models;
using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.DTO
{
  public class CyroRelWorkflowSearchResultPageDTO
  {
    public ICollection<global::cyroRel.WF.Abstractions.Models.CyroRelWorkflowSearchResult> Data { get; set; }

    public long Total { get; set; }
  }
}
