/*
 * Carries two string lists for diagnostics: part names and controller names.
 */
using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.DTO
{
  public class DiagnosticPartsInfoDTO
  {
    public IEnumerable<string> Parts { get; set; }
    public IEnumerable<string> Controllers { get; set; }
  }
}
