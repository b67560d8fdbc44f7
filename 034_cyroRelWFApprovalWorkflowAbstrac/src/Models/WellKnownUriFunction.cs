namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Models
{
    /// <summary>
    /// Define functions for uri
    /// </summary>
    public enum WellKnownUriFunction
    {
        /// <summary>
        /// None is zero, the default value for any unset function.
        /// </summary>
        None,
        /// <summary>
        /// Uri for delegation hook
        /// </summary>
        Delegation
    }
}
