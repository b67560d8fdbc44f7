using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;

namespace cyroRel.API.FolderTemplates
{
    /// <summary>The current element as the old folder-template UI reads it.</summary>
    public interface IUriInfos : IFolderTemplateAccess
    {
        ElementType ElementType { get; }
        string ItemUri { get; }
        int CurrentUserId { get; }
    }
}
