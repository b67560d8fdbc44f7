/*
 * Numbers two tree item modes 1 and 2; TreeItemsMode continues at 3 and 4.
 */
using ProtoBuf;

namespace cyroRel.Common.GRPC
{
    public enum TreeItemMode
    {
        GetFolderItemWithLinks = 1,
        GetTreeItemWithLinks = 2
    }
}
