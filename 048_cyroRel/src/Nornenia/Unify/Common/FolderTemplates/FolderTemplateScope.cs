namespace Nornenia.Unify.Common.FolderTemplates
{
    /// <summary>Where folder templates are stored: for the user, or for everybody.</summary>
    public enum FolderTemplateScope
    {
        User = 0,
        Global = 1,
    }
}
