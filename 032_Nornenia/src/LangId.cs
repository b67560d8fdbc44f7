namespace Nornenia
{
    /// <summary>Resource keys of archive messages.</summary>
    public static class LangId
    {
        public const string ExtByIdNotFound = "ExtByIdNotFound";
    }
}
