/*
 * Template source settings; Provider is Required but, as a plain enum, falls back to Local when
 * unset, and BasePath defaults to Templates.
 */
using System.ComponentModel.DataAnnotations;

namespace cyroRel.WF.Abstractions.Config
{
  public class TemplatesConfig
  {
    public enum ProviderEnum
    {
      Local,
      cyroRelCloud
    }
    [Required]
    public ProviderEnum Provider { get; set; }
    /// <summary>
    /// e.g. "data/templates"
    /// </summary>
    public string BasePath { get; set; } = "Templates";
  }
}
