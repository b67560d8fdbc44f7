namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// All operations of DiagnosticApi.
    /// </summary>
    public interface IDiagnosticApi : IDiagnosticApiSync, IDiagnosticApiAsync
    {
    }
}
