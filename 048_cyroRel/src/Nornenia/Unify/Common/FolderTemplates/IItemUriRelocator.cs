using Nornenia.Unify.CommonItemURI;

namespace Nornenia.Unify.Common.FolderTemplates
{
    /// <summary>
    /// The result keeps the child's trailing folders and puts the parent's site, hierarchy and
    /// folders in front of them.
    /// </summary>
    public interface IItemUriRelocator
    {
        /// <summary>
        /// Relocates the child ItemUri by replacing the childFolder element with the parentFolder
        /// </summary>
        /// <param name="parentFolder">ItemUri containing at least site, hierarchy, folders...</param>
        /// <param name="childFolder">ItemUri containing at least site, hierarchy, ...folders</param>
        /// <returns></returns>
        ItemURI RelocateChild(ItemURI parentFolder, ItemURI childFolder);
    }
}
