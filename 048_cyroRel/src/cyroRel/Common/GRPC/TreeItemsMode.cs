/*
 * Numbers two modes 3 and 4, after TreeItemMode's 1 and 2, so the two enums never share a value.
 */
using ProtoBuf;

namespace cyroRel.Common.GRPC
{
    public enum TreeItemsMode
    {
        GetFolderItemsWithLinks = 3,
        GetTreeItemChildsWithLinks = 4
    }
}
