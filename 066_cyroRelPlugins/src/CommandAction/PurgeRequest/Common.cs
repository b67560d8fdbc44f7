/*
 * Builds the element format for a purge-request folder. CreateElementFormat starts from the
 * complete default format and hides the WebDavName field. It then attaches an ExtraAttributes
 * plugin whose data sources read two tenant-specific lookup repositories, one for purge requests
 * and one for purge items. The admin-group and lookup queries run concurrently, and each asks the
 * provider for the current tenant id. Their ids feed CreateExtraAttributeConfig. A missing tenant
 * id, admin group or lookup throws, so no format is returned in that case.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.Purge;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using cyroRel.Plugins.Classification.ExtraAttributes;
using DataProvider = cyroRel.Plugins.Classification.ExtraAttributes.DataProvider;
using EditorControl = cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

namespace cyroRel.Plugins.CommandAction.PurgeRequest
{
	public class Common
	{
		/// <summary>
		/// Returns a Folder format bound to the hierarchy and site of itemURI, with ExtraAttributes
		/// as its only plugin.
		/// </summary>
		public static async Task<ElementFormat> CreateElementFormat(IHierarchyProvider _provider, ItemURI itemURI, IPluginManager pluginManager)
		{
			var format = Nornenia.Unify.Common.ElementFormat.GetCompleteDefaultElementFormat();
			format.Caption = "PurgeRequestFormat";
			format.ElementType = ElementType.Folder;
			format.HierarchyId = itemURI.HierarchyID;
			format.SiteId = itemURI.GetSiteIdLink();

			// Hiding is skipped when the default format has no settings for the WebDavName field.
			var settings = format.GetElementSettings(format.GetElementFieldCommonName(ElementField.WebDavName));
			if (settings != null)
			{
				settings.Visibility = ElementVisibility.None;
			}

			// retrieve information we need
			Task<int> taskAdmin = GetTenantAdminGroup(_provider);
			Task<(int purgeRequestRepId, int purgeItemRepId)> taskLookup = GetLookups(_provider);
			// Both queries must finish before their results are read. If either faults, the await
			// rethrows and the method ends without a format. Reading Result afterwards cannot
			// block.
			await Task.WhenAll(taskAdmin, taskLookup);

			int taMnId = taskAdmin.Result;
			(int purgeRequestRepId, int purgeItemsRepId) = taskLookup.Result;

			// create new extra-attribute config
			var extraAttributeConfig = Common.CreateExtraAttributeConfig(taMnId, purgeRequestRepId, purgeItemsRepId);
			var parameters = extraAttributeConfig.ConvertToPluginConfig();
			// Assigning a new list discards any plugins carried over from the default format.
			format.Plugins = new List<ElementFormatPluginInfo>()
			{
				new ElementFormatPluginInfo() { IsEnabled = true, PluginName = "ExtraAttributes", PluginConfig = parameters }
			};

			return format;
		}

		/// <summary>
		/// Source names declared here are what each attribute's DataSourceName refers to. A
		/// mismatch between the two leaves that attribute unbound to its repository.
		/// </summary>
		private static Config CreateExtraAttributeConfig(int tenantAdminGroupId, int purgeRequestRepId, int purgeItemsRepId)
		{
			var sources = new List<ExtraAttributeDataProviderSource>()
			{
				new ExtraAttributeDataProviderSource()
				{
					// Attributes on this source (Breadcrumb, ItemUri, SeqId) are not read from a
					// repository. They serve as the GRID's columns, which PurgeItems fills through
					// its ITEMURI and BREADCRUMB mappings.
					SourceName = "None",
					DataProviderName = "None",
					IsReadonly = false
				},

				new ExtraAttributeDataProviderSource()
				{
					SourceName = "PurgeItems",
					DataProviderName = "GridRepository",
					IsReadonly = false,
					Config = new DataProvider.GridRepositoryDataProvider.ExtraAttributeDataProviderGridRepositoryConfig()
					{
						RepositoryId = purgeItemsRepId,
						SearchValue = "{ITEMURI}",
						EditValue = "{ITEMURI}",
						ShowFilter = true,
						PageSize = 100,
						ColumnMappings = new DataProvider.ColumnMappingsCollection
						{
							new DataProvider.ColumnMapping { LookupColumnName = "ITEMURI", AttributeCommonName = "ItemUri" },
							new DataProvider.ColumnMapping { LookupColumnName = "BREADCRUMB", AttributeCommonName = "Breadcrumb" }
						}
					}
				},

				new ExtraAttributeDataProviderSource() {
					SourceName = "PurgeRequest",
					DataProviderName = "Repository",
					IsReadonly = true,
					Config = new DataProvider.RepositoryDataProvider.ExtraAttributeDataProviderRepositoryConfig()
					{
						RepositoryId = purgeRequestRepId,
						SearchValue = "{ITEMURI}",
						EditValue = "{ITEMURI}",
						ColumnMappings = new DataProvider.ColumnMappingsCollection
						{
							new DataProvider.ColumnMapping { LookupColumnName = "DESCRIPTION", AttributeCommonName = "Description" },
							new DataProvider.ColumnMapping { LookupColumnName = "STATUS", AttributeCommonName = "Status" }
						}
					}
				}
			};

			// Both expression instances are shared by every attribute below rather than created
			// per attribute.
			var expFalse = new ExtraAttributeDefinitionBooleanExpression() { Value = "false" };
			var expTrue = new ExtraAttributeDefinitionBooleanExpression() { Value = "true" };

			// The GRID columns name SeqId, ItemUri and Breadcrumb by CommonName. These must match
			// the Name of the plain attributes defined after GRID and the AttributeCommonName
			// values in the PurgeItems mappings.
			var attributes = new List<ExtraAttributeDefinition>()
			{
				new ExtraAttributeDefinition()
				{
					Name = "Description",
					DataSourceName = "PurgeRequest",
					Config = new EditorControl.TextEditorControl.TextEditorControlConfig(),
					IsReadonlyExpression = expTrue,
					IsRequiredExpression = expFalse
				},
				new ExtraAttributeDefinition()
				{
					Name = "Status",
					DataSourceName = "PurgeRequest",
					Config = new EditorControl.TextEditorControl.TextEditorControlConfig(),
					IsReadonlyExpression = expTrue,
					IsRequiredExpression = expFalse
				},
				new ExtraAttributeDefinition()
				{
					Name = "GRID",
					Format = "Grid",
					DataSourceName = "PurgeItems",
					Config = new EditorControl.GridEditorControl.GridEditorControlConfig()
					{
						Height = -1,
						SeqIdColumn = "SeqId",
						SortColumn = "SeqId",
						SortDirection = System.ComponentModel.ListSortDirection.Ascending,
						Columns = new EditorControl.GridEditorControl.GridColumnCollection
						{
							new EditorControl.GridEditorControl.GridColumn() { CommonName = "SeqId" },
							new EditorControl.GridEditorControl.GridColumn() { CommonName = "ItemUri" },
							new EditorControl.GridEditorControl.GridColumn() { CommonName = "Breadcrumb" }
						},
					},
					IsReadonlyExpression = expTrue,
					IsRequired = false,
					IsRequiredExpression = expFalse
				},
				new ExtraAttributeDefinition()
				{
					Name = "Breadcrumb",
					DataSourceName = "None",
					Config = new EditorControl.TextEditorControl.TextEditorControlConfig(),
					IsReadonlyExpression = expFalse,
					IsRequiredExpression = expFalse
				},
				new ExtraAttributeDefinition()
				{
					Name = "ItemUri",
					DataSourceName = "None",
					Format = "Link",
					Config = new EditorControl.LinkEditorControl.LinkEditorControlConfig()
					{
						Uri = string.Empty, // force placeholder text in front-end
					},
					IsReadonlyExpression = expFalse,
					IsRequiredExpression = expFalse
				},
				new ExtraAttributeDefinition()
				{
					Name = "SeqId",
					DataSourceName = "None",
					Config = new EditorControl.NumberEditorControl.NumberEditorControlConfig(),
					Format = "Number",
					IsReadonlyExpression = expFalse,
					IsRequiredExpression = expFalse
				}
			};

			// Renders two boxes: Description and Status in the first, GRID in the second. Each
			// entry must equal an attribute Name above.
			const string layout = "<layout>\r\n    <box>\r\n        <csv>\r\n            Description\r\n            Status\r\n        </csv>\r\n    </box>\r\n    <box>\r\n        <csv>\r\n\t\t\tGRID\r\n        </csv>\r\n    </box>\r\n</layout>";

			return new Config()
			{
				DataProviderSources = sources,
				Attributes = attributes,
				Layout = layout
			};
		}

		/// <summary>
		/// Derives the admin group name from the tenant id, so tenant 42 searches for
		/// "IP_T42_ADMIN". The search covers groups only and returns the Id of the first group in
		/// the result.
		/// </summary>
		private static async Task<int> GetTenantAdminGroup(IHierarchyProvider provider)
		{
			int? tenantId = await provider.GetCurrentTenantId();
			if (!tenantId.HasValue)
			{
				throw new InvalidOperationException("Current tenant ID is null.");
			}

			string tenantAdminGroup = $"IP_T{tenantId.Value}_ADMIN";
			var results = (await provider.UserGroup_ListAsync(new PrincipalSearchOptions
			{
				IncludeGroups = true,
				IncludeUsers = false,
				SearchCriteria = tenantAdminGroup
			})).ResultOrThrow("GetTenantAdminGroup");

			// A null result, null Groups or an empty list all end in the KeyNotFoundException
			// below.
			var adminGroup = results?.Groups?.FirstOrDefault();
			if (adminGroup == null)
			{
				throw new KeyNotFoundException($"The tenant-admin group '{tenantAdminGroup}' was not found");
			}

			return adminGroup.Id;
		}

		// lookup (repository) id required for purge functionality
		private static async Task<(int repLookupPurgeRequest, int repLookupPurgeItems)> GetLookups(IHierarchyProvider provider)
		{
			// ensure lookups are there
			if (provider is HierarchyProvider hp)
			{
				(await hp.PurgeRequest_EnsureLookupsAsync()).ResultOrThrow("GetLookups");
			}

			// A null result becomes an empty list, so a missing lookup surfaces from GetLookupId
			// as KeyNotFoundException.
			var allLookups = (await provider.ElementFormat_GetLookupRepositoriesAsync()).ResultOrThrow("GetLookups") ?? new List<KeyValuePair<int, string>>();

			// The tenant id is fetched again here because this method runs alongside
			// GetTenantAdminGroup and shares no state with it.
			int? tenantId = await provider.GetCurrentTenantId();
			if (!tenantId.HasValue)
			{
				throw new InvalidOperationException("Current tenant ID is null.");
			}

			// Lookup names come from the tenant id via the purge Common helpers; both must exist
			// or the method throws.
			int repLookupPurgeRequest = GetLookupId(global::cyroRel.Common.Purge.Common.LookupRequest(tenantId.Value), allLookups);
			int repLookupPurgeItems = GetLookupId(global::cyroRel.Common.Purge.Common.LookupItems(tenantId.Value), allLookups);

			return (repLookupPurgeRequest, repLookupPurgeItems);
		}

		internal static int GetLookupId(string lookupName, List<KeyValuePair<int, string>> lookups)
		{
			// Matches names ignoring case and takes the key of the first match. With lookups [(7,
			// "Abc")] and lookupName "ABC", the result is 7. FirstOrDefault yields 0 when nothing
			// matches, so 0 stands for not found.
			int lookupItemId = lookups.Where(l => string.Equals(l.Value, lookupName, StringComparison.InvariantCultureIgnoreCase)).Select(l => l.Key).FirstOrDefault();
			if (lookupItemId == 0)
			{
				throw new KeyNotFoundException($"The required lookup '{lookupName}' does not exist!");
			}

			return lookupItemId;
		}
	}
}
