/*
 * Display wrapper around a tree item, with an editable Name that starts as the item's WebDavName
 * and is kept separate from the item.
 */
using cyroRel.API;
using Nornenia.Unify.Common;
using System.Windows;
using System.Windows.Controls;



namespace cyroRel.Forms
{
    public class TreeItemVisual
    {
        public TreeItemVisual(Nornenia.Unify.Common.TreeItem treeItem)
        {            
            _treeItem = treeItem;
            _name = treeItem.WebDavName;
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private Nornenia.Unify.Common.TreeItem _treeItem;
        public Nornenia.Unify.Common.TreeItem TreeItem
        {
            // The wrapped item is exposed read-only and can't be replaced after construction.
            get { return _treeItem; }
        }
    }
}
