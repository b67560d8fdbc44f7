/*
 * Describes one node of the shell's navigation tree, either a fixed root such as a site list or
 * recycle bin or an ordinary hierarchy element, and picks the icon file to show for it.
 * Constructors fill ItemUri, Level, Name and root type from a root kind, a SiteItem, a
 * HierarchyElement or a TreeItem. Each first runs the parameterless constructor, which copies the
 * environment name from the worker's provider configuration when there is one. Icon choice and the
 * numeric id read state set here and in the other part of the class.
 */
using System;
using System.IO;
using Nornenia.Unify.Common;
using cyroRel.API;

namespace cyroRel.Shell
{
    /// <summary>
    /// Kind of tree node: NonRoot marks an ordinary element, and the other values except NotSet
    /// mark fixed top-level entries with their own icons.
    /// </summary>
    public enum ElementRootType
    {
        NotSet,
        GlobalSite,
        MySite,
        SharedSite,
        RecycleBin,
        Favorites,
        SearchFavorites,
        NonRoot,
        MailBox,
    }
}

namespace cyroRel.Shell.Metadata
{
    [Serializable]
    public partial class ElementMetadata : BaseMetadata
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ElementMetadata));
        private static readonly object locker = new object();
        /// <summary>
        /// Defaults to NonRoot, so constructors that don't set it, such as the TreeItem one, yield
        /// ordinary elements whose Element can be loaded.
        /// </summary>
        private ElementRootType _elemRootType = ElementRootType.NonRoot;

        public ElementMetadata()
        {
            // Both checks guard against a missing provider or configuration; EnvironmentName is
            // then left unset.
            if (Worker.Instance.HierarchyProvider != null && Worker.Instance.HierarchyProvider.Configuration != null)
                EnvironmentName = Worker.Instance.HierarchyProvider.Configuration.EnvironmentName;
        }

        public ElementMetadata(ElementRootType elemRootType, int level = 1, string itemUri = null)
            : this()
        {
            this.Level = level;
            this.ItemUri = itemUri;
            this.ElemRootType = elemRootType;
            // Name becomes the enum member's text, e.g. MySite gives "MySite".
            this.Name = elemRootType.ToString();            
        }

        public ElementMetadata(SiteItem siteItem)
            : this()
        {
            this.Level = 1;
            this.ItemUri = siteItem.ItemUri;
            this.ElemRootType = Extensions.ToElementRootType(siteItem.SiteType);
            this.Name = siteItem.WebDavName;            
        }

        public ElementMetadata(HierarchyElement elem, Int32 level)
            : this()
        {
            this.ItemUri = elem.ItemUri;
            this.Level = level;
            this.Name = elem.WebDavName;
            // Assigning Element also stores its serialized bytes and passes it to addCache,
            // through the setter in the other part.
            this.Element = elem;
        }

        public ElementMetadata(TreeItem treeItem, Int32 level)
            : this()
        {
            // ElemRootType stays NonRoot and no Element is attached; it is loaded by ItemUri on
            // first use.
            this.ItemUri = treeItem.ItemURI;
            this.Level = level;
            this.Name = treeItem.WebDavName;            
        }

        public string GetElementIcon()
        {
            // Reading Element or ElemType below may fetch the element from the provider on first
            // access.
            if (ElemRootType == ElementRootType.NonRoot)
            {
                // Project sites get the folder icon whatever their level.
                if (this.Element != null && this.Element.SiteType == HierarchySiteType.Project)
                    return System.IO.Path.Combine(Worker.ICONS, @"SingleFolder_32.ico");

                // Element types outside Level1 to Level5 fall through to the global sites icon at
                // the end.
                switch (this.ElemType)
                {
                    case ElementType.Level1:
                        return System.IO.Path.Combine(Worker.ICONS, @"LEVEL01.ico");
                    case ElementType.Level2:
                        return System.IO.Path.Combine(Worker.ICONS, @"LEVEL02.ico");
                    case ElementType.Level3:
                        return System.IO.Path.Combine(Worker.ICONS, @"LEVEL03.ico");
                    case ElementType.Level4:
                        return System.IO.Path.Combine(Worker.ICONS, @"LEVEL04.ico");
                    case ElementType.Level5:
                        return System.IO.Path.Combine(Worker.ICONS, @"LEVEL05.ico");
                }
            }
            else
            {
                switch (this.ElemRootType)
                {
                    case ElementRootType.GlobalSite: return System.IO.Path.Combine(Worker.ICONS, @"root_globalsites_32.ico");
                    case ElementRootType.MySite: return System.IO.Path.Combine(Worker.ICONS, @"root_mysites_32.ico");
                    case ElementRootType.SharedSite: return System.IO.Path.Combine(Worker.ICONS, @"root_shares_32.ico");
                    case ElementRootType.RecycleBin: return System.IO.Path.Combine(Worker.ICONS, @"root_recyclebin_32.ico");
                    case ElementRootType.MailBox: return System.IO.Path.Combine(Worker.ICONS, @"mailbox_32.ico");
                    case ElementRootType.SearchFavorites:
                        // The top search favorites node (Level 1 or less) gets the favorite icon,
                        // and nodes below it get the plain search icon.
                        if (Level <= 1) return System.IO.Path.Combine(Worker.ICONS, @"search_favorite_32.ico");
                        else return System.IO.Path.Combine(Worker.ICONS, @"search.ico");
                    case ElementRootType.Favorites: return System.IO.Path.Combine(Worker.ICONS, @"favorite_32.ico");
                }
            }
            // Reached for NotSet and for NonRoot elements whose type matched no case.
            return System.IO.Path.Combine(Worker.ICONS, @"root_globalsites_32.ico"); 
        }

        /// <summary>
        /// Takes the id from the text after the last '$' in ItemUri, e.g. "a$b$42" gives 42; a
        /// null, empty or '$'-free ItemUri gives 0.
        /// </summary>
        public int GetElementIdFromItemUri()
        {
            if (string.IsNullOrEmpty(this.ItemUri))
                return 0;

            string[] elementNames = this.ItemUri.Split('$');
            if (elementNames.Length < 2)
            {
                return 0;
            }
            else
            {
                // int.Parse throws if that last segment is not an integer, e.g. for an ItemUri
                // ending in '$', where the segment is empty.
                return int.Parse(elementNames[elementNames.Length - 1]);
            }
        }
    }
}
