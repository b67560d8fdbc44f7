namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>How an Inspector is closed (Outlook OlInspectorClose).</summary>
    public enum OlInspectorClose
    {
        olSave = 0,
        olDiscard = 1,
        olPromptForSave = 2,
    }
}
