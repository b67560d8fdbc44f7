namespace DmsResources
{
    /// <summary>Texts of the web streaming helpers (Nornenia.Archive.Extensions).</summary>
    public static class GenericWebApplication
    {
        public const string ErrorStreamingDor = "Error while streaming the document.";
    }
}
