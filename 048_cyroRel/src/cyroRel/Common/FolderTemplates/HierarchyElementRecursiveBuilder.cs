/*
 * Copies a folder hierarchy into a tree of HierarchyElementRecursive nodes and attaches each
 * node's ACL rights and security rules, fetched through IFolderFetcher. CreateTemplateElement
 * builds the root with CreateSingleElement and then hands it to CreateChildsRecursive. That method
 * walks the tree depth-first: it fetches a node's children, skips link items and deleted ones,
 * builds each child, and finishes the child's whole subtree before moving to the next sibling.
 * Every fetch is awaited in turn, so the repository is queried one call at a time in tree order.
 */
using cyroRel.Plugins.CommandAction.FolderTemplates;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Common.FolderTemplates
{
    public class HierarchyElementRecursiveBuilder : IHierarchyElementRecursiveBuilder
    {
        public IFolderFetcher FolderFetcher { get; }

        public HierarchyElementRecursiveBuilder(IFolderFetcher folderFetcher)
        {
            FolderFetcher = folderFetcher ?? throw new ArgumentNullException(nameof(folderFetcher));
        }

        /// <summary>
        /// The root and every descendant are built with includeAttributes true, and the depth
        /// counter starts at 0.
        /// </summary>
        public async Task<HierarchyElementRecursive> CreateTemplateElement(HierarchyElement folder, CancellationToken cancellationToken = default)
        {
            //rootElement
            HierarchyElementRecursive rootElement = await CreateSingleElement(folder, cancellationToken, true);

            //create tree
            await CreateChildsRecursive(rootElement, cancellationToken, true, 0);

            return rootElement;
        }

        private async Task<HierarchyElementRecursive> CreateSingleElement(
           HierarchyElement elem,
           CancellationToken cancellationToke,
           bool includeAttributes = true
         )
        {
            // aclInfo may be null; the checks below treat that case as a non-default ACL with no
            // rights.
            FolderFetcher_AclInfo aclInfo = await FolderFetcher.Security_RepositoryGetSecurityAsync(elem.ItemUri);

            // prava k položce
            const int DefAa = -1;
            // Examples: CurrentAclId -1 gives defaultAcl true and rights null. CurrentAclId 5 with
            // Rights null gives an empty list. A null aclInfo compares 0 with -1, so it also gives
            // an empty list.
            bool defaultAcl = DefAa == (aclInfo?.CurrentAclId ?? 0);
            List<AssignedRights> rights = 
                defaultAcl ? null :
                aclInfo?.Rights ?? new List<AssignedRights>();

            // pravidla prav k položce
            List<SecurityRuleDefinition> sRules = await GetSecurityRulesDefinitions(elem.ItemUri);
            if (sRules == null) { sRules = new List<SecurityRuleDefinition>(); }

            return new HierarchyElementRecursive(elem, defaultAcl, rights, sRules, includeAttributes);
        }
        private async Task<List<SecurityRuleDefinition>> GetSecurityRulesDefinitions(string itemUri)
        {
            List<SecurityRuleDefinition> rules = new List<SecurityRuleDefinition>();
            // Each returned rule costs one more fetch, for the rights of that rule's AclId. A null
            // rule list yields an empty result rather than null.
            List<SecurityRule> securityRuleList = await FolderFetcher.Security_RepositoryGetItemSecurityRuleAsync(itemUri);
            if (securityRuleList != null)
            {
                foreach (SecurityRule sr in securityRuleList)
                {
                    List<AssignedRights> rightsNl = await FolderFetcher.Security_RepositoryGetAssignedRightsAsync(sr.AclId);
                    rules.Add(new SecurityRuleDefinition() { Rule = sr, Rights = rightsNl });
                }
            }
            return rules;
        }
        private async Task CreateChildsRecursive(
            HierarchyElementRecursive folder,
            CancellationToken cancellationToken,
            bool includeAttributes = true,
            int level = 0
          )
        {
            // A null node or one reporting no children ends the recursion here, without fetching
            // anything.
            if (folder?.HasAnyChild ?? false)
            {
                List<HierarchyElement> folderChildElements = await FolderFetcher.Element_GetChildsWithLinksAsync(folder.ItemUri);
                if (folderChildElements != null)
                {
                    foreach (HierarchyElement elemChild in folderChildElements)
                    {
                        //ignorovat katalogy získané z linku (položka v hierarchii sama je link)
                        if (!new ItemURI(elemChild.ItemUri).IsLinkItselve && !elemChild.Deleted)
                        {
                            HierarchyElementRecursive childFolder = await CreateSingleElement(elemChild, cancellationToken, includeAttributes);
                            // The Children list is created only when the first kept child appears,
                            // so a node whose children are all skipped keeps Children null.
                            if (folder.Children == null)
                            {
                                folder.Children = new List<HierarchyElementRecursive>(1) { childFolder };
                            }
                            else
                            {
                                folder.Children.Add(childFolder);
                            }
                            // The child is added to its parent before its own subtree is built.
                            // The level value is only passed on and does not limit the depth.
                            await CreateChildsRecursive(childFolder, cancellationToken, includeAttributes, level + 1);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds the result of the security fetch. CreateSingleElement keeps Rights only when
    /// CurrentAclId differs from -1.
    /// </summary>
    public class FolderFetcher_AclInfo
    {
        /// <summary>
        /// ID nastaveného přístupového práva; hodnota -1 pokud nemá nastaveno vlastní
        /// </summary>
        public int CurrentAclId;
        /// <summary>
        /// Seznam přístupových práv
        /// </summary>
        public List<AssignedRights> Rights;
    }
}
