/*
 * Describes a paged search over persisted workflows: definition, variant, language, user, whether
 * to include actions, Skip/Take paging, and lists of field filters and sort keys built from the
 * operator and direction enums defined below.
 */
using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.DTO
{
  public class PersistenceSearchRequestDTO
  {
    public string DefinitionId { get; set; }

    public string Variant { get; set; }
    
    public string Language { get; set; }

    public string UserId { get; set; }

    public bool WithActions { get; set; }

    public int Skip { get; set; }

    /// <summary>
    /// Defaults to 20 items per request, while Skip starts at 0.
    /// </summary>
    public int Take { get; set; } = 20;

    /// <summary>
    /// Filters and sorts default to empty arrays, so an unset request carries empty collections
    /// rather than null.
    /// </summary>
    public IEnumerable<PersistenceSearchValueDTO> Filter { get; set; } = Array.Empty<PersistenceSearchValueDTO>();

    public IEnumerable<PersistenceSortValueDTO> Sort { get; set; } = Array.Empty<PersistenceSortValueDTO>();
  }

  public enum PersistenceSearchOperator
  {
    /// <summary>
    /// None is the zero value, so an unset Operator reads as None.
    /// </summary>
    None,
    Equal,
    NotEqual,
    GreaterThan,
    GreaterThanEqual,
    LessThan,
    LessThanEqual,
    In,
    Between,
    Contains,
    NotContains,
    StartsWith,
    NotStartsWith,
    EndsWith,
    NotEndsWith,
    DateRelative,
    OrJoin
  }

  public class PersistenceSearchValueDTO
  {
    public string Field { get; set; }
    public PersistenceSearchOperator Operator { get; set; }
    public object Value { get; set; }
  }

  public enum PersistenceSortDirection
  {
    /// <summary>
    /// Asc is the zero value, so a sort entry whose Direction is not set is ascending.
    /// </summary>
    Asc,
    Desc
  }

  public class PersistenceSortValueDTO
  {
    public string Field { get; set; }
    public PersistenceSortDirection Direction { get; set; }
  }
}
