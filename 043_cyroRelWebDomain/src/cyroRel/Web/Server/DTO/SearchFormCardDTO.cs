/*
 * Data holder for an id, a name and a description, serialized with Newtonsoft.Json.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
namespace cyroRel.Web.Server.DTO;

[ExcludeFromCodeCoverage]
public class SearchFormCardDTO {
  public string Id { get; set; }
  public string Name { get; set; }
  /// <summary>
  /// Left out of the JSON entirely when null.
  /// </summary>
  [JsonProperty(NullValueHandling = NullValueHandling.Ignore)] public string Description { get; set; }
}
