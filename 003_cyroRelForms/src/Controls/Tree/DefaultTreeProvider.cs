/*
 * Supplies tree items for a hierarchy view from the provider held by HierarchyProviderService,
 * with an optional Cache. GetTreeItems chooses its source from the URI. A null URI yields
 * synthetic nodes for the visible site areas. The enum names GlobalSites, MySites and SharedSites
 * yield that area's first-level children. Any other URI yields the item's children with links.
 * Successful non-null results are cached under the requested URI, while failures return a fresh
 * empty list and are not cached, so the next call retries. GetTreeItem fetches a single item the
 * same way. The Cache keeps null-key entries in separate fields, because Dictionary does not
 * accept null keys.
 */
using cyroRel.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Forms.Services;

namespace cyroRel.Forms.Controls.Tree
{
using Resources = cyroRel.Resources;
    /// <summary>
    /// Реализация ITreeProvider для инпоинта
    /// </summary>
    public class DefaultTreeProvider : ITreeProvider
    {
        /// <summary>
        /// Null stands for the root above all sites. GetTreeItems compares with static Equals, so a
        /// null argument matches this value.
        /// </summary>
        public static readonly string? AllSitesItemUri = null;
        /// <summary>
        /// Site-area URIs are simply the enum names, for example "GlobalSites". SiteItemUri
        /// produces the same strings.
        /// </summary>
        public static readonly string GlobalSitesItemUri = $"{HierarchySiteType.GlobalSites.ToString()}";
        public static readonly string MySitesItemUri = $"{HierarchySiteType.MySites.ToString()}";
        public static readonly string SharedSitesItemUri = $"{HierarchySiteType.SharedSites.ToString()}";

        /// <summary>
        /// Taken once from HierarchyProviderService when the provider is constructed.
        /// </summary>
        private readonly IHierarchyProvider _hierarchyProvider;
        private readonly string _rootItemUri;
        /// <summary>
        /// Null when no cache was passed, so every use is null-checked.
        /// </summary>
        private readonly Cache _cache;

        /// <summary>
        /// Получить URI сайта по типу
        /// </summary>
        /// <param name="siteType">Тип сайта</param>
        /// <returns>URI элемента</returns>
        public static string SiteItemUri(HierarchySiteType siteType)
        {
            // Works for any site type. However, GetTreeItems special-cases only GlobalSites,
            // MySites and SharedSites; a URI such as "RecycleBin" falls through to the
            // children-with-links request.
            return $"{siteType.ToString()}";
        }

        /// <summary>
        /// Провайдер дерева
        /// </summary>
        /// <param name="rootItemUri">URI корневого элемента</param>
        /// <param name="cache">Если указан, то кеширует полученные элементы</param>
        public DefaultTreeProvider(string rootItemUri, Cache? cache = null)
        {
            _hierarchyProvider = HierarchyProviderService.Instance.HierarchyProvider;
            _rootItemUri = rootItemUri;
            _cache = cache;
        }

        /// <summary>
        /// Получить первый уровень
        /// </summary>
        /// <param name="waitForResult">Если задано значение true - ожидать окончания инициализации всех узлов первого уровня</param>
        public async Task<List<TreeItem>> GetFirstLevel(bool waitForResult = false)
        {
            var result = new List<TreeItem>();
            // The list is filled on a thread-pool task.
            var taskInitial = Task.Run(() => initializeFirstLevel(result));
            // Without waitForResult, the same list is returned at once, possibly still empty, and
            // the background task adds the items to it later. Exceptions from the task surface
            // only when waiting.
            if (waitForResult)
            {
                await Task.WhenAll(taskInitial);
            }

            // Makes the method always complete asynchronously, even when it does not wait.
            await Task.Yield();
            return result;
        }

        private async Task initializeFirstLevel(List<TreeItem> result)
        {
            // All root children are added in one AddRange after the lookup finishes.
            result.AddRange(await GetTreeItems(_rootItemUri));
        }

        public async Task<List<TreeItem>> GetTreeItems(string itemUri)
        {
            List<TreeItem>? cachedResult;
            // A cache hit returns the same list instance that was stored, so every caller shares
            // it.
            if (_cache != null && _cache.TryGetChilds(itemUri, out cachedResult))
            {
                return cachedResult;
            }

            HierarchyProviderResult<List<TreeItem>>? itemsResult = null;

            // static Equals also matches when both values are null, which is the all-sites root.
            if (Equals(itemUri, AllSitesItemUri))
            {
                itemsResult = await TreeItem_GetFirstLevelChildsAsync(null);
            }
            else if (Equals(itemUri, GlobalSitesItemUri))
            {
                itemsResult = await TreeItem_GetFirstLevelChildsAsync(HierarchySiteType.GlobalSites);
            }
            else if (Equals(itemUri, MySitesItemUri))
            {
                itemsResult = await TreeItem_GetFirstLevelChildsAsync(HierarchySiteType.MySites);
            }
            else if (Equals(itemUri, SharedSitesItemUri))
            {
                itemsResult = await TreeItem_GetFirstLevelChildsAsync(HierarchySiteType.SharedSites);
            }
            else
            {
                // Any URI that is not the root or a site-area name is passed to the hierarchy
                // provider unchanged.
                itemsResult = await _hierarchyProvider.TreeItem_GetChildsWithLinksAsync(itemUri);
            }


            // Only a successful, non-null result is cached and returned. Anything else produces a
            // new empty list.
            if (itemsResult.IsSuccess && itemsResult.Result != null)
            {
                _cache?.PutChilds(itemUri, itemsResult.Result);
                return itemsResult.Result;
            }

            return new List<TreeItem>();
        }

        /// <summary>
        /// For parent URIs with the item-URI scheme prefix, rewrites each child whose URI does not
        /// lie under the parent into the parent URI with the child added as link 0. Parse failures
        /// are swallowed and leave that child's URI unchanged.
        /// </summary>
        private void restoreLinkedItems(string parentItemUri, List<TreeItem> result)
        {
            if (parentItemUri == null || !parentItemUri.StartsWith("nornenia-item://"))
            {
                return;
            }

            foreach (var treeItem in result)
            {
                if (!Nornenia.Unify.Common.Extensions.StartsWithItemUri(treeItem.ItemURI, parentItemUri))
                {
                    try
                    {
                        var uri = new ItemURI(parentItemUri);
                        uri.AddLink(0, new ItemURI(treeItem.ItemURI));
                        treeItem.ItemURI = (string)uri;
                    }
                    catch
                    {
                    }
                }
            }
        }

        private Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetFirstLevelChildsAsync(HierarchySiteType? type)
        {
            // A null type stands for the root, which is built locally and not requested from the
            // provider.
            if (type == null)
            {
                return TreeItem_GetFirstLevelChildsAsync_forRoot();
            }

            return _hierarchyProvider.TreeItem_GetFirstLevelChildsWithLinksAsync(type.Value);
        }

        /// <summary>
        /// Adds up to three nodes, in the order Global, My, Shared, for the visible areas. For
        /// example, with only My and Shared visible, it yields two nodes. Recycle bin and mailbox
        /// never appear here, and the result counts as a success even when the list is empty.
        /// </summary>
        private async Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetFirstLevelChildsAsync_forRoot()
        {
            var result = new List<TreeItem>();

            if (MainViewModel.MainSettingsProvider.IsVisible(SettingsName.GlobalSiteAreaVisibility))
            {
                //глобальный
                result.Add(CreateGlobalSitesNode());
            }

            if (MainViewModel.MainSettingsProvider.IsVisible(SettingsName.MySiteAreaVisibility))
            {
                // мой
                result.Add(CreateMySitesNode());
            }

            if (MainViewModel.MainSettingsProvider.IsVisible(SettingsName.SharedSiteAreaVisibility))
            {
                //общий
                result.Add(CreateSharedSitesNode());
            }


            // No real asynchronous work happens here; the yield only keeps the method
            // asynchronous.
            await Task.Yield();

            return TaskResultTools.NewSuccessHierarchyProviderResult(result);
        }

        /// <summary>
        /// The node's ItemURI equals GlobalSitesItemUri, so expanding it routes back through the
        /// GlobalSites branch of GetTreeItems.
        /// </summary>
        private TreeItem CreateGlobalSitesNode()
        {
            return new TreeItem
            {
                ItemURI = GlobalSitesItemUri,
                HasAnyChild = true, //not a real value, it is not used
                WebDavName = Resources.Localization.GlobalSite,
                IconPath = IconPaths.IconPathFromHierarchySiteType(HierarchySiteType.GlobalSites)
            };
        }

        /// <summary>
        /// The URI matches MySitesItemUri, so its children come from the MySites branch.
        /// </summary>
        private TreeItem CreateMySitesNode()
        {
            return new TreeItem
            {
                ItemURI = MySitesItemUri,
                HasAnyChild = true,
                WebDavName = Resources.Localization.MySite,
                IconPath = IconPaths.IconPathFromHierarchySiteType(HierarchySiteType.MySites)
            };
        }

        /// <summary>
        /// The URI matches SharedSitesItemUri, so its children come from the SharedSites branch.
        /// </summary>
        private TreeItem CreateSharedSitesNode()
        {
            return new TreeItem
            {
                ItemURI = SharedSitesItemUri,
                HasAnyChild = true,
                WebDavName = Resources.Localization.SharedSite,
                IconPath = IconPaths.IconPathFromHierarchySiteType(HierarchySiteType.SharedSites)
            };
        }

        /// <summary>
        /// Checks the cache first. On a successful, non-null fetch, stores the item under the
        /// requested URI; otherwise it returns null without caching.
        /// </summary>
        public async Task<TreeItem?> GetTreeItem(string itemUri)
        {
            TreeItem? cachedResult;
            if (_cache != null && _cache.TryGet(itemUri, out cachedResult))
            {
                return cachedResult;
            }

            var itemResult = await _hierarchyProvider.TreeItem_GetWithLinksAsync(itemUri);
            if (itemResult.IsSuccess)
            {
                if (itemResult?.Result != null)
                {
                    _cache?.Put(itemUri, itemResult.Result);
                    return itemResult.Result;
                }
            }

            return null;
        }

        /// <summary>
        /// Кеш элементов дерева
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("items:{_itemMap.Count} childs:{_itemChildsMap.Count}")]
        public class Cache
        {
            /// <summary>
            /// Items and child lists are guarded by separate locks, each taken on its own
            /// dictionary.
            /// </summary>
            private readonly Dictionary<string, TreeItem> _itemMap = new Dictionary<string, TreeItem>();
            private readonly Dictionary<string, List<TreeItem>> _itemChildsMap = new Dictionary<string, List<TreeItem>>();

            /// <summary>
            /// These flags tell a cached null-key entry apart from an absent one, because the
            /// null-key values live outside the dictionaries.
            /// </summary>
            private bool _haveNullItem;
            private bool _haveNullItemChilds;

            private TreeItem? _nullItem;
            private List<TreeItem>? _nullItemChilds;

            /// <summary>
            /// Пытается получить элемент TreeItem по uri
            /// </summary>
            /// <param name="itemUri">Uri элемента</param>
            /// <param name="treeItem">найденный элемент</param>
            /// <returns>Успешность поиска элемента</returns>
            public bool TryGet(string? itemUri, out TreeItem? treeItem)
            {
                lock (_itemMap)
                {
                    // A null URI reads the dedicated fields, and the flag alone decides success.
                    if (itemUri == null)
                    {
                        treeItem = _nullItem;
                        return _haveNullItem;
                    }

                    return _itemMap.TryGetValue(itemUri, out treeItem);
                }
            }

            /// <summary>
            /// Заполняет кеш элементом. Если элемент уже существует по данному Uri - он будет перезаписан
            /// </summary>
            /// <param name="itemUri">Поисковый uri (по этому Uri производится поиск и запись)</param>
            /// <param name="treeItem">Элемент для кеширования</param>
            public void Put(string? itemUri, TreeItem treeItem)
            {
                lock (_itemMap)
                {
                    if (itemUri == null)
                    {
                        _nullItem = treeItem;
                        _haveNullItem = true;
                        return;
                    }

                    // Overwrites any earlier item stored under the same URI.
                    _itemMap[itemUri] = treeItem;
                }
            }

            /// <summary>
            /// Пытается получить дочерние элементы по uri родителя
            /// </summary>
            /// <param name="itemUri">Поисковый Uri родителя</param>
            /// <param name="treeItemChilds">найденные дочерние элементы</param>
            /// <returns>Успешность поиска</returns>
            public bool TryGetChilds(string? itemUri, [System.Diagnostics.CodeAnalysis.MaybeNullWhen(false)] out List<TreeItem> treeItemChilds)
            {
                lock (_itemChildsMap)
                {
                    // As in TryGet, a null key is served from the dedicated fields.
                    if (itemUri == null)
                    {
                        treeItemChilds = _nullItemChilds;
                        return _haveNullItemChilds;
                    }

                    return _itemChildsMap.TryGetValue(itemUri, out treeItemChilds);
                }
            }

            /// <summary>
            /// Заполняет кеш дочерними элементами. Если они уже существуют по данному Uri - они будут перезаписаны
            /// </summary>
            /// <param name="itemUri">Поисковый uri (по этому Uri производится поиск и запись)</param>
            /// <param name="treeItemChilds">Дочерние элементы для кэширования</param>
            public void PutChilds(string? itemUri, List<TreeItem> treeItemChilds)
            {
                lock (_itemChildsMap)
                {
                    if (itemUri == null)
                    {
                        _nullItemChilds = treeItemChilds;
                        _haveNullItemChilds = true;
                        return;
                    }

                    // Replaces any earlier list stored under the same parent URI.
                    _itemChildsMap[itemUri] = treeItemChilds;
                }
            }
        }
    }
}
