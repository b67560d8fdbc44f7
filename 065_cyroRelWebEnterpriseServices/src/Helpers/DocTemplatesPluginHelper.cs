/*
 * Supplies the document templates available for an item, narrowed by the plugin settings of the
 * item's format. The full template list is loaded through the hierarchy provider and kept in the
 * memory cache. GetTemplates reads that list, looks up the item's format and filters by the names
 * or IDs set on an enabled "DocTemplates" plugin. GetTemplateById queries the provider directly
 * and does not use the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.Common.DocTemplates;
using cyroRel.Web.EnterpriseServices.Extensions;
using Microsoft.Extensions.Caching.Memory;

namespace cyroRel.Web.EnterpriseServices.Helpers;

/// <summary>
/// Class for Helper Methods for Doc-Templates Plugin.
/// </summary>
public class DocTemplatesPluginHelper
{
	/// <summary>
	/// Absolute cache lifetime in minutes; once it lapses, the next call reloads the list from the
	/// provider.
	/// </summary>
	private const int CACHE_MIN = 10;
	
	private readonly IHierarchyProvider provider;
	
	private readonly IMemoryCache memoryCache;

	/// <summary>
	/// ctor for <see cref="DocTemplatesPluginHelper"/>.
	/// </summary>
	/// <param name="provider"></param>
	/// <param name="memoryCache"></param>
	/// <exception cref="ArgumentNullException"></exception>
	public DocTemplatesPluginHelper(IHierarchyProvider provider, IMemoryCache memoryCache)
	{
		this.provider = provider ?? throw new ArgumentNullException(nameof(provider));
		this.memoryCache = memoryCache ?? throw new ArgumentNullException(nameof(memoryCache));
	}

	private async Task<List<DocTemplate>> getAllTemplates()
	{
		// The key is the class name, so all instances sharing this IMemoryCache share one entry. A
		// failed or empty provider result is also cached, as an empty list, for the full lifetime.
		return await memoryCache.GetOrCreateAsync(nameof(DocTemplatesPluginHelper), async entry =>
		{
			entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(CACHE_MIN);
			var result = await provider.DocTemplate_FindAllAsync();
			if (result.OperationResult == HierarchyProviderOperationResult.Success
				&& result.Result?.Count > 0)
			{
				return result.Result;
			}
			return new List<DocTemplate>();
		});
	}
	
	/// <summary>
	/// Get Templates, if available for <paramref name="itemUri"/>.
	/// </summary>
	/// <param name="itemUri"></param>
	/// <returns></returns>
	public async Task<List<DocTemplate>> GetTemplates(string itemUri)
	{
		var allTemplates = await getAllTemplates();
		var controlFormat = await provider.GetFormat(itemUri, false);
		if (controlFormat != null)
		{
			// Plugin name matching is ordinal and case-sensitive.
			var controlFormatPlugin = controlFormat.Plugins.FirstOrDefault(p => p.IsEnabled && p.PluginName.Equals("DocTemplates", StringComparison.Ordinal));
			if (controlFormatPlugin != null)
			{
				var pluginConfig = new cyroRel.Plugins.CommandAction.DocTemplates.Config(controlFormatPlugin.PluginConfig, provider);
				if (pluginConfig.TemplateNames != null || pluginConfig.TemplateIDs != null)
				{
					// A template is kept if its name is in TemplateNames or its Id is in
					// TemplateIDs. For example, names {A} and IDs {7} keep template A and the
					// template with Id 7.
					return allTemplates.Where(t => pluginConfig.TemplateNames?.Contains(t.Name) == true || pluginConfig.TemplateIDs?.Contains(t.Id) == true).ToList();
				}
			}
		}
		return allTemplates;
	}

	/// <summary>
	/// Get a <see cref="DocTemplate"/> by its id.
	/// </summary>
	/// <param name="templateId"></param>
	/// <returns></returns>
	public async Task<DocTemplate> GetTemplateById(string templateId)
	{
		var response = await provider.DocTemplate_GetByTemplateIdAsync(templateId);
		// Returns null both when the lookup fails and when it succeeds with no result.
		if (response.OperationResult == HierarchyProviderOperationResult.Success && response.Result != null)
		{
			return response.Result;
		}
		return null;
	}
}
