namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// All operations of DiagnosticApi (missing from the first commit).
    /// </summary>
    public interface IDiagnosticApi : IDiagnosticApiSync, IDiagnosticApiAsync
    {
    }
}
