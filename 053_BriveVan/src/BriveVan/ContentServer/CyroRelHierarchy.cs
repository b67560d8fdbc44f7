/*
 * Holds one cyroRel hierarchy as read from the database (id, name, folder, link and document
 * tables, and ordered level ids) and builds item URIs for folders within it. CreateUri pairs each
 * level id with the folder key at the same position.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Nornenia.Unify.CommonItemURI;

namespace BriveVan.ContentServer
{
    public class CyroRelHierarchy
    {
        public int Id { get; internal set; }
        public string Name { get; internal set; }
        public string FolderTable { get; internal set; }
        public string LinkTable { get; internal set; }
        public string DocTable { get; internal set; }
        public int[] LevelIds { get; internal set; }

        public CyroRelHierarchy(int id, string name, string folderTable, string linkTable, string docTable,
            params int[] levelIds)
        {
            Id = id;
            Name = name;
            FolderTable = folderTable;
            LinkTable = linkTable;
            DocTable = docTable;
            LevelIds = levelIds;
        }

        public ItemURI CreateUri(List<int> folderPrimaryKeys)
        {
            var uri = new ItemURI(Id);
            // Only as many levels as both lists cover are added. Example: LevelIds [10,20,30] with
            // keys [5,7] adds (10,"5") and (20,"7"). Keys are written in invariant decimal form.
            var max = System.Math.Min(LevelIds.Length, folderPrimaryKeys.Count);
            for (int i = 0; i < max; i++)
                uri.Hierarchy.AddChild(LevelIds[i], folderPrimaryKeys[i].ToString("D", NumberFormatInfo.InvariantInfo));
            return uri;
        }
    }
}
