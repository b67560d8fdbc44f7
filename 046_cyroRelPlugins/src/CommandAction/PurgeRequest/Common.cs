/*
 * Builds the element format used for purge requests. It starts from a default document format
 * bound to the item's hierarchy and site, hides the purge-request id field, and attaches a single
 * ExtraAttributes plugin. CreateElementFormat resolves the tenant-admin group and the two purge
 * lookup repositories at the same time, then passes the ids into CreateExtraAttributeConfig, which
 * wires data sources, attribute definitions and an XML layout together. A missing group or lookup
 * raises KeyNotFoundException, which surfaces from the awaited Task.WhenAll.
 */
using cyroRel.API;
using cyroRel.API.Service;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.DataProvider;
using cyroRel.Plugins.Classification.ExtraAttributes.DataProvider.GridRepositoryDataProvider;
using cyroRel.Plugins.Classification.ExtraAttributes.DataProvider.RepositoryDataProvider;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LinkEditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.NumberEditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.TextEditorControl;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Plugins.CommandAction.PurgeRequest
{
    public class Common
    {
        public static async Task<ElementFormat> CreateElementFormat(IHierarchyProvider _provider, ItemURI itemURI)
        {
            var format = ElementFormat.GetCompleteDefaultElementFormat();
            format.Caption = "PurgeRequestFormat";
            format.ElementType = ElementType.Document;
            format.HierarchyId = itemURI.HierarchyID;
            format.SiteId = itemURI.GetSiteIdLink();

            // The purge-request id setting may not exist in the format, so it is hidden only when
            // it was found.
            var setting = format.GetElementSettings(format.GetElementFieldCommonName(ElementField.PurgeRequestId));
            if (setting != null)
                setting.Visibility = ElementVisibility.Hidden;

            // Both lookups are started before anything is awaited, so the two provider round-trips
            // overlap instead of running one after the other.
            var taskAdmin = GetTenantAdminGroup(_provider);
            var taskLookup = GetLookups(_provider);
            // If either task faults, awaiting WhenAll rethrows its exception here and no format is
            // returned.
            await Task.WhenAll(taskAdmin, taskLookup);

            // Reading Result does not block, because WhenAll has already completed both tasks.
            int tenantAdminGroupId = taskAdmin.Result;
            // The tuple comes back in request-then-items order, and CreateExtraAttributeConfig
            // expects the same order.
            var (purgeRequestRepId, purgeItemsRepId) = taskLookup.Result;
            var config = CreateExtraAttributeConfig(tenantAdminGroupId, purgeRequestRepId, purgeItemsRepId).ConvertToPluginConfig();

            // This assignment replaces whatever plugin list the default format carried, so
            // ExtraAttributes is the only plugin on the result.
            format.Plugins = new List<ElementFormatPluginInfo>
            {
                new ElementFormatPluginInfo
                {
                    IsEnabled = true,
                    PluginName = "ExtraAttributes",
                    PluginConfig = config
                }
            };
            return format;
        }

        /// <summary>
        /// Each attribute's DataSourceName must equal the SourceName of one of the sources declared
        /// here. Each source ColumnMapping names an attribute defined further down in this method.
        /// </summary>
        private static cyroRel.Plugins.Classification.ExtraAttributes.Config CreateExtraAttributeConfig(int tenantAdminGroupId, int purgeRequestRepId, int purgeItemsRepId)
        {
            var dataProviderSources = new List<ExtraAttributeDataProviderSource>
            {
                new ExtraAttributeDataProviderSource
                {
                    // The "None" source has no repository and backs the attributes that exist only
                    // as grid columns.
                    SourceName = "None",
                    DataProviderName = "None",
                    IsReadonly = false
                },
                new ExtraAttributeDataProviderSource
                {
                    SourceName = "PurgeItems",
                    DataProviderName = "GridRepository",
                    IsReadonly = false,
                    Config = new ExtraAttributeDataProviderGridRepositoryConfig
                    {
                        RepositoryId = purgeItemsRepId,
                        SearchValue = "{ITEMURI}",
                        EditValue = "{ITEMURI}",
                        ShowFilter = true,
                        PageSize = 100,
                        ColumnMappings = new ColumnMappingsCollection
                        {
                            new ColumnMapping
                            {
                                // Each grid row maps the lookup column ITEMURI to the ItemUri
                                // attribute and BREADCRUMB to Breadcrumb. Rows are searched and
                                // edited by the item's URI through the {ITEMURI} placeholder.
                                LookupColumnName = "ITEMURI",
                                AttributeCommonName = "ItemUri",
                            },
                            new ColumnMapping
                            {
                                LookupColumnName = "BREADCRUMB",
                                AttributeCommonName = "Breadcrumb",
                            },
                        },
                    },
                },
                new ExtraAttributeDataProviderSource
                {
                    SourceName = "PurgeRequest",
                    DataProviderName = "Repository",
                    IsReadonly = true,
                    Config = new ExtraAttributeDataProviderRepositoryConfig
                    {
                        RepositoryId = purgeRequestRepId,
                        SearchValue = "{ITEMURI}",
                        EditValue = "{ITEMURI}",
                        ColumnMappings = new ColumnMappingsCollection
                        {
                            new ColumnMapping
                            {
                                // The purge-request repository fills Description and Status. This
                                // source is marked read-only, which matches the read-only
                                // attributes that use it.
                                LookupColumnName = "DESCRIPTION",
                                AttributeCommonName = "Description",
                            },
                            new ColumnMapping
                            {
                                LookupColumnName = "STATUS",
                                AttributeCommonName = "Status",
                            },
                        },
                    },
                },
            };

            // The flags are string expressions, and these two instances are shared by every
            // definition below.
            var isNotReadonly = new ExtraAttributeDefinitionBooleanExpression { Value = "false" };
            var isReadonly = new ExtraAttributeDefinitionBooleanExpression { Value = "true" };
            var extraAttributes = new List<ExtraAttributeDefinition>
            {
                //1st box
                new ExtraAttributeDefinition
                {
                    // Description and Status form the first layout box. Both are read-only and not
                    // required, because their values come from the purge-request repository.
                    Name = "Description",
                    DataSourceName = "PurgeRequest",
                    Config = new TextEditorControlConfig
                    {
                    },
                    IsReadonlyExpression = isReadonly,
                    IsRequiredExpression = isNotReadonly,
                },
                new ExtraAttributeDefinition
                {
                    Name = "Status",
                    DataSourceName = "PurgeRequest",
                    Config = new TextEditorControlConfig
                    {
                    },
                    IsReadonlyExpression = isReadonly,
                    IsRequiredExpression = isNotReadonly,
                },

                //2nd box
                new ExtraAttributeDefinition
                {
                    Name = "GRID",
                    Format = "Grid",
                    DataSourceName = "PurgeItems",
                    Config = new GridEditorControlConfig
                    {
                        Height = -1,

                        SeqIdColumn = "SeqId",
                        SortColumn = "SeqId",
                        SortDirection = System.ComponentModel.ListSortDirection.Ascending,
                        Columns = new GridColumnCollection
                        {
                            new GridColumn
                            {
                                // The grid's columns, SeqIdColumn and SortColumn all refer to the
                                // hidden attributes SeqId, ItemUri and Breadcrumb by name.
                                // Renaming any of these attributes means changing these references
                                // as well.
                                CommonName = "SeqId",
                            },
                            new GridColumn
                            {
                                CommonName = "ItemUri",
                            },
                            new GridColumn
                            {
                                CommonName = "Breadcrumb",
                            },
                        },
                    },
                    IsReadonlyExpression = isReadonly,
                    IsRequired = false,
                    IsRequiredExpression = isNotReadonly,
                },

                //hidden
                new ExtraAttributeDefinition
                {
                    Name = "Breadcrumb",
                    DataSourceName = "None",
                    Config = new TextEditorControlConfig
                    {
                    },
                    IsReadonlyExpression = isNotReadonly,
                    IsRequiredExpression = isNotReadonly,
                },
                new ExtraAttributeDefinition
                {
                    Name = "ItemUri",
                    DataSourceName = "None",
                    Format = "Link",
                    Config = new LinkEditorControlConfig
                    {
                        Uri = string.Empty,
                    },
                    IsReadonlyExpression = isNotReadonly,
                    IsRequiredExpression = isNotReadonly,
                },
                new ExtraAttributeDefinition
                {
                    Name = "SeqId",
                    DataSourceName = "None",
                    Config = new NumberEditorControlConfig
                    {
                    },
                    Format = "Number",
                    IsReadonlyExpression = isNotReadonly,
                    IsRequiredExpression = isNotReadonly,
                },
            };

            // The layout places only Description, Status and GRID. The hidden attributes are shown
            // solely as columns inside the grid.
            return new cyroRel.Plugins.Classification.ExtraAttributes.Config
            {
                DataProviderSources = dataProviderSources,
                Attributes = extraAttributes,
                Layout = @"<layout>
    <box>
        <csv>
            Description
            Status
        </csv>
    </box>
    <box>
        <csv>
			GRID
        </csv>
    </box>
</layout>",
            };
        }

        /// <summary>
        /// Builds the group name from the tenant id; for example, tenant 7 gives "IP_T7_ADMIN".
        /// That name is then used as the search criteria, with users excluded from the search.
        /// </summary>
        private static async Task<int> GetTenantAdminGroup(IHierarchyProvider provider)
        {
            var tenantAdminGroupName = $"IP_T{provider.CurrentUser.TenantId:0}_ADMIN";
            var groups = (await provider.UserGroup_ListAsync(new PrincipalSearchOptions
            {
                IncludeGroups = true,
                IncludeUsers = false,
                SearchCriteria = tenantAdminGroupName
            }))
            .ResultOrThrow(nameof(GetTenantAdminGroup))?.Groups;

            // Only the first returned group is used. A null or empty group list is treated as not
            // found.
            var group = groups?.FirstOrDefault();
            if (group == null)
            {
                throw new KeyNotFoundException($"The tenant-admin group '{tenantAdminGroupName}' was not found");
            }
            return group.Id;
        }

        private static async Task<(int PurgeRequestRepId, int PurgeItemsRepId)> GetLookups(IHierarchyProvider provider)
        {
            // Only the concrete HierarchyProvider is asked to create the purge lookups first.
            // Other provider implementations skip this step, so the lookups must already exist for
            // them.
            if (provider is HierarchyProvider repoProvider)
            {
                (await repoProvider.PurgeRequest_EnsureLookupsAsync()).ResultOrThrow(nameof(GetLookups));
            }
            
            // Returns the available lookup repositories as id/name pairs, which GetRepositoryId
            // then searches by name.
            var lookups = (await provider.ElementFormat_GetLookupRepositoriesAsync()).ResultOrThrow(nameof(GetLookups));

            var user = provider.CurrentUser;
            // Both lookup names are derived from the current user's tenant id, so each tenant
            // resolves its own pair of repositories.
            int purgeRequestRepId = GetRepositoryId(global::cyroRel.Common.Purge.Common.LookupRequest(user.TenantId), lookups);
            int purgeItemsRepId = GetRepositoryId(global::cyroRel.Common.Purge.Common.LookupItems(user.TenantId), lookups);
            return (purgeRequestRepId, purgeItemsRepId);
        } 

        /// <summary>
        /// Matches the lookup name ignoring case and takes the first match. For example, a list
        /// [(5, "purge_items")] searched for "PURGE_ITEMS" returns 5.
        /// </summary>
        internal static int GetRepositoryId(string lookupName, List<KeyValuePair<int, string>> lookups)
        {
            int repositoryId = lookups.Where(l => string.Equals(l.Value, lookupName, StringComparison.InvariantCultureIgnoreCase)).Select(l => l.Key).FirstOrDefault();
            // FirstOrDefault yields 0 when no name matches, so a repository id of 0 is treated as
            // absent and triggers the exception.
            if (repositoryId == default)
            {
                throw new KeyNotFoundException($"The required lookup '{lookupName}' does not exist!");
            }
            return repositoryId;
        }
    }
}
