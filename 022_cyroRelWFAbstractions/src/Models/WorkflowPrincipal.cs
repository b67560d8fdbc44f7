/*
 * Principal references and richer forms: WorkflowPrincipalRef identifies by Type and UID,
 * WorkflowPrincipal adds display name, email and login name, and WorkflowGroup and WorkflowUser
 * derive from it, the user adding a language.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.Models
{
  public class WorkflowPrincipalRef : IWorkflowPrincipalRef
  {
    /// <summary>
    /// One shared instance; because equality uses only Type and UID, any Everyone ref with UID -1
    /// equals it.
    /// </summary>
    public static readonly WorkflowPrincipalRef Everyone = new WorkflowPrincipalRef() { UID = "-1", Type = WorkflowPrincipalType.Everyone };

    /// <summary>
    /// Newtonsoft.Json writes and reads this as the enum name, not its number.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public WorkflowPrincipalType Type { get; set; }
    
    public string UID { get; set; }
    
    public IDictionary<string, object> AdditionalData { get; set; }

    /// <summary>
    /// Identity is Type plus UID, ignoring AdditionalData and subclass fields, so a WorkflowUser
    /// equals a plain ref with the same pair.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj is WorkflowPrincipalRef r)
      {
        return r.Type == Type && r.UID == UID;
      }
      return false;
    }

    public override string ToString()
    {
      // Gives, for example, Everyone:-1 for the Everyone instance.
      return $"{Type}:{UID}";
    }

    public override int GetHashCode()
    {
      // Uses the same two fields as Equals, so equal refs hash alike; a null UID throws here.
      return Type.GetHashCode() ^ UID.GetHashCode();
    }
  }

  public class WorkflowPrincipal : WorkflowPrincipalRef, IWorkflowPrincipal
  {
    /// <summary>
    /// Display name of the user
    /// </summary>
    public string DisplayName { get; set; }
    
    /// <summary>
    /// Email of the user
    /// </summary>
    public string Email { get; set; }
    
    /// <summary>
    /// Login name of the user
    /// </summary>
    public string Name { get; set; }
  }

  public class WorkflowGroup : WorkflowPrincipal, IWorkflowGroup
  {
  }

  public class WorkflowUser : WorkflowPrincipal, IWorkflowUser
  {
    /// <summary>
    /// Language of the user
    /// </summary>
    public string Lang { get; set; }
  }
}
