namespace cyroRel.WF.Abstractions.Services
{
  /// <summary>
  /// DTO for storing / updating a persisted workflow instance with specific extracted props
  /// </summary>
  public class PersistenceWorkflowInstance<T>
  {
    /// <summary>
    /// The workflow instance ID (stored prop)
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// The current workflow status (stored prop)
    /// </summary>
    public string Status { get; set; }

    /// <summary>
    /// The associated WF definition ID (stored prop)
    /// </summary>
    public string WorkflowDefinitionId { get; set; }

    /// <summary>
    /// The original creation time of this instance (stored prop)
    /// </summary>
    public DateTime CreateTime { get; set; }

    /// <summary>
    /// The whole WF instance data as blob, serialized data (additional data)
    /// </summary>
    public T Data { get; set; }
  }
}
