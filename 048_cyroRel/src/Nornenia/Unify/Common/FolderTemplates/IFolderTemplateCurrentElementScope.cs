/*
 * Exposes the current element's type, item URI and user id, all read-only.
 */
namespace Nornenia.Unify.Common.FolderTemplates
{
    public interface IFolderTemplateCurrentElementScope
    {
        ElementType ElementType { get; }
        string ItemUri { get; }
        int CurrentUserId { get; }
    }
}
