/*
 * Search result with a total count; Items defaults to an empty sequence rather than null.
 */
namespace cyroRel.WF.Abstractions.DTO
{
  public class FindWorkflowsResultDTO
  {
    public long TotalCount { get; set; }

    public IEnumerable<PendingUserWorkflowResultDTO> Items { get; set; } = Array.Empty<PendingUserWorkflowResultDTO>();
  }
}
