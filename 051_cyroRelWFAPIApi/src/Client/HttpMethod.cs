namespace cyroRel.WF.API.Client
{
    /// <summary>
    /// The HTTP methods of the API.
    /// </summary>
    public enum HttpMethod
    {
        Get,
        Post,
        Put,
        Delete,
        Head,
        Options,
        Patch
    }
}
