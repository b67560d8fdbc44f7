using Nornenia.Unify.CommonItemURI;

namespace Nornenia.Unify.Common.FolderTemplates
{
    /// <summary>
    /// The child's first folder is replaced by the parent folder: the result has the parent's hierarchy and folders,
    /// followed by the child's folders below its first one.
    /// </summary>
    public class ItemUriRelocator : IItemUriRelocator
    {
        public ItemURI RelocateChild(ItemURI parentFolder, ItemURI childFolder)
        {
            if (parentFolder == null) throw new ArgumentNullException(nameof(parentFolder));
            if (childFolder == null) throw new ArgumentNullException(nameof(childFolder));

            var result = parentFolder.Clone();
            foreach (var level in childFolder.Hierarchy.Levels.Skip(1))
                result.Hierarchy.Levels.Add(level);
            return result;
        }
    }
}
