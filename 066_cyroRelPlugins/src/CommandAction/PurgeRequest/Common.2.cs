/*
 * Builds a folder element format for purge requests whose only plugin is ExtraAttributes, showing
 * read-only request details and a grid of purge items. CreateElementFormat starts from the
 * complete default format and hides its Description field. It then resolves the tenant admin group
 * id and the two lookup repository ids concurrently before building the plugin config. Both
 * helpers read the current tenant id from the provider. They throw KeyNotFoundException when the
 * group or a lookup is missing, so a format is returned only once every id has been found.
 */
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.Common.Purge;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.DataProvider;
using cyroRel.Plugins.Classification.ExtraAttributes.DataProvider.RepositoryDataProvider;
using cyroRel.Plugins.Classification.ExtraAttributes.DataProvider.GridRepositoryDataProvider;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.NumberEditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LinkEditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.TextEditorControl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Plugins.CommandAction.PurgeRequest
{
    public class Common
    {
        /// <summary>
        /// The hierarchy and site of the new format both come from itemURI, and the provider is
        /// used only for the group and lookup queries.
        /// </summary>
        public static async Task<ElementFormat> CreateElementFormat(IHierarchyProvider _provider, ItemURI itemURI)
        {
            var format = ElementFormat.GetCompleteDefaultElementFormat();
            format.Caption = "PurgeRequestFormat";
            format.ElementType = ElementType.Folder;
            format.HierarchyId = itemURI.HierarchyID;

            format.SiteId = itemURI.GetSiteIdLink();

            // Settings are located by the common name of the built-in Description field; the null
            // check covers a format that has no settings entry for it.
            var elementSettings = format.GetElementSettings(
                    format.GetElementFieldCommonName(ElementField.Description)
                );

            if (elementSettings != null)
            {
                // Unused hides the built-in description, while the layout shows a separate
                // read-only Description attribute fed from the PurgeRequest repository.
                elementSettings.Visibility = ElementVisibility.Unused;
            }

            var taskAdmin = GetTenantAdminGroup(_provider);
            var taskLookup = GetLookups(_provider);
            // Both lookups run at once; if either throws, the await rethrows here, so the Result
            // reads below never block.
            await Task.WhenAll(taskAdmin, taskLookup);

            int tenantAdminGroupId = taskAdmin.Result;
            var (purgeRequestRepId, purgeItemsRepId) = taskLookup.Result;

            var extraAttributeConfig = CreateExtraAttributeConfig(tenantAdminGroupId, purgeRequestRepId, purgeItemsRepId);
            // The typed config is converted into the form that ElementFormatPluginInfo stores as
            // PluginConfig.
            var extraAttributeConfigDict = extraAttributeConfig.ConvertToPluginConfig();

            // set plugins
            format.Plugins = new List<ElementFormatPluginInfo>()
            {
                new ElementFormatPluginInfo()
                {
                    // Assigning a new list replaces any plugins that came with the default format,
                    // leaving ExtraAttributes as the only one.
                    IsEnabled = true,
                    PluginName = "ExtraAttributes",
                    PluginConfig = extraAttributeConfigDict,
                },
            };

            return format;
        }

        /// <summary>
        /// Produces the data sources, attribute definitions and layout of the ExtraAttributes
        /// plugin; DataSourceName values below must match a SourceName here, and layout entries
        /// must match attribute Names.
        /// </summary>
        private static cyroRel.Plugins.Classification.ExtraAttributes.Config CreateExtraAttributeConfig(int tenantAdminGroupId, int purgeRequestRepId, int purgeItemsRepId)
        {
            var dataSources = new List<ExtraAttributeDataProviderSource>()
            {
                new ExtraAttributeDataProviderSource
                {
                    // Attributes bound to "None" (Breadcrumb, ItemUri, SeqId) are not tied to a
                    // repository and act as the grid's columns.
                    SourceName = "None",
                    DataProviderName = "None",
                    IsReadonly = false,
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
                            new ColumnMapping { LookupColumnName = "ITEMURI", AttributeCommonName = "ItemUri" },
                            new ColumnMapping { LookupColumnName = "BREADCRUMB", AttributeCommonName = "Breadcrumb" }
                        }
                    }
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
                            new ColumnMapping { LookupColumnName = "DESCRIPTION", AttributeCommonName = "Description" },
                            new ColumnMapping { LookupColumnName = "STATUS", AttributeCommonName = "Status" }
                        }
                    },
                },
            };

            // Two shared constant expressions: "true" makes Description, Status and GRID
            // read-only, and "false" marks every attribute as not required and leaves the column
            // attributes editable.
            var expression = new ExtraAttributeDefinitionBooleanExpression { Value = "false" };
            var readonlyExpression = new ExtraAttributeDefinitionBooleanExpression { Value = "true" };


            var attributes = new List<ExtraAttributeDefinition>
            {
                new ExtraAttributeDefinition
                {
                    // Description and Status take their values from the PurgeRequest source, whose
                    // column mappings link the DESCRIPTION and STATUS lookup columns to these
                    // names.
                    Name = "Description",
                    DataSourceName = "PurgeRequest",
                    Config = new TextEditorControlConfig
                    {
                    },
                    IsReadonlyExpression = readonlyExpression,
                    IsRequiredExpression = expression
                },
                new ExtraAttributeDefinition
                {
                    Name = "Status",
                    DataSourceName = "PurgeRequest",
                    Config = new TextEditorControlConfig
                    {
                    },
                    IsReadonlyExpression = readonlyExpression,
                    IsRequiredExpression = expression
                },
                new ExtraAttributeDefinition
                {
                    Name = "GRID",
                    Format = "Grid",
                    DataSourceName = "PurgeItems",
                    Config = new GridEditorControlConfig
                    {
                        Height = -1,
                        SeqIdColumn="SeqId",
                        SortColumn="SeqId",
                        SortDirection = ListSortDirection.Ascending,
                        Columns = new GridColumnCollection
                        {
                            new GridColumn { CommonName="SeqId"},
                            new GridColumn { CommonName="ItemUri"},
                            new GridColumn { CommonName="Breadcrumb"},
                        }
                    },
                    IsReadonlyExpression = readonlyExpression,
                    IsRequired = false,
                    IsRequiredExpression = expression
                },
                new ExtraAttributeDefinition
                {
                    Name = "Breadcrumb",
                    DataSourceName = "None",
                    Config = new TextEditorControlConfig
                    {
                    },
                    IsReadonlyExpression = expression,
                    IsRequiredExpression = expression
                },
                new ExtraAttributeDefinition
                {
                    Name = "ItemUri",
                    DataSourceName = "None",
                    Format="Link",
                    Config = new LinkEditorControlConfig()
                    {
                        Uri=String.Empty
                    },
                    IsReadonlyExpression = expression,
                    IsRequiredExpression = expression
                },
                new ExtraAttributeDefinition
                {
                    Name = "SeqId",
                    DataSourceName = "None",
                    Config = new NumberEditorControlConfig
                    {
                    },
                    Format="Number",
                    IsReadonlyExpression = expression,
                    IsRequiredExpression = expression
                },
            };
            // Attributes appear by Name in two boxes, the request fields first and then the grid;
            // the column attributes are not listed and are therefore shown only inside the grid.
            var layout = @"<layout>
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
</layout>";
            // The data sources, attribute definitions and layout built above are combined into the
            // config that CreateElementFormat converts for the plugin.
            var config = new cyroRel.Plugins.Classification.ExtraAttributes.Config
            {
                DataProviderSources = dataSources,
                Attributes = attributes,
                Layout = layout,
            };

            return config;
        }

        /// <summary>
        /// Looks up the tenant admin group by a name built from the current tenant id; for tenant
        /// id 7 the search criteria becomes "IP_T7_ADMIN".
        /// </summary>
        private static async Task<int> GetTenantAdminGroup(IHierarchyProvider provider)
        {
            var tenantPart = (await provider.GetCurrentTenantId()).Value;
            var groupName = string.Format("IP_T{0}_ADMIN", tenantPart);
            // ResultOrThrow is given the method name, presumably to label the failure when the
            // provider call does not succeed.
            var searchResult = (await provider.UserGroup_ListAsync(new Nornenia.API.PrincipalSearchOptions() { IncludeGroups = true, IncludeUsers = false, SearchCriteria = groupName })).ResultOrThrow(nameof(GetTenantAdminGroup));
            // If the search matches several groups, the first one returned is used; a null result
            // or an empty group list both lead to the exception below.
            var tenantAdminGroup = searchResult?.Groups?.FirstOrDefault();
            if (tenantAdminGroup == null)
            {
                throw new KeyNotFoundException($"The tenant-admin group '{groupName}' was not found");
            }

            return tenantAdminGroup.Id;
        }

        /// <summary>
        /// Returns the repository ids of the purge-request and purge-items lookups, matched by
        /// tenant-specific lookup names.
        /// </summary>
        private static async Task<(int purgeRequestRepId, int purgeItemsRepId)> GetLookups(IHierarchyProvider provider)
        {
            // Only the concrete HierarchyProvider is asked to ensure that the lookups exist; other
            // providers skip this step, and the search below throws if the lookups are absent.
            if (provider is HierarchyProvider hierarchyProvider)
            {
                (await hierarchyProvider.PurgeRequest_EnsureLookupsAsync()).ResultOrThrow(nameof(GetLookups));
            }
            var lookupsRes = (await provider.ElementFormat_GetLookupRepositoriesAsync()).ResultOrThrow(nameof(GetLookups));

            // Matches the lookup name case-insensitively; FirstOrDefault yields 0 when nothing
            // matches, so 0 is treated as not found, and a repository whose real id is 0 would
            // also be rejected.
            static int Search(string lookupName, List<KeyValuePair<int, string>> lookups)
            {
                var id = lookups.Where(l => string.Equals(l.Value, lookupName, StringComparison.InvariantCultureIgnoreCase)).Select(l => l.Key).FirstOrDefault();
                if (id == 0)
                {
                    throw new KeyNotFoundException("The required lookup '" + lookupName + "' does not exist!");
                }
                return id;
            }

            // The tenant id is read again here, independently of GetTenantAdminGroup, to derive
            // both lookup names through the shared Purge.Common helpers.
            var tenantId = (await provider.GetCurrentTenantId()).Value;
            var purgeRequestRepId = Search(cyroRel.Common.Purge.Common.LookupRequest(tenantId), lookupsRes);
            var purgeItemsRepId = Search(cyroRel.Common.Purge.Common.LookupItems(tenantId), lookupsRes);
            return (purgeRequestRepId, purgeItemsRepId);
        }
    }
}
