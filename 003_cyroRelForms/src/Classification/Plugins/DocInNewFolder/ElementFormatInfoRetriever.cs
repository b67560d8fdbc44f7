/*
 * Builds the list of formats that may be chosen for children of a given format's element. For each
 * allowed child type it asks the hierarchy provider for the formats of that site and hierarchy. It
 * then adds one default entry per type, copied from the format fetched with id 0. Failed or null
 * lookups are skipped, so the result can be empty.
 */
using cyroRel.API;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Forms.Classification.Plugins.DocInNewFolder
{
	public class ElementFormatInfoRetriever
	{
		private readonly IHierarchyProvider _hierarchyProvider;

		public ElementFormatInfoRetriever(IHierarchyProvider hierarchyProvider)
		{
			_hierarchyProvider = hierarchyProvider ?? throw new System.ArgumentNullException(nameof(hierarchyProvider));
		}

		public async Task<ElementFormatInfo[]> Retrieve(ElementFormat elementFormat)
		{
			ElementType[] allowedChildTypes = AllowedChildTypes(elementFormat.ElementType);
			var formats = await getElementFormats(allowedChildTypes, elementFormat);
			var defaultFormats = await getDefaultElementFormats(allowedChildTypes);

			// Sorted by element type, then real formats before defaults (false orders before
			// true), then by caption; two Folder formats captioned B and A plus a Folder default
			// come out as A, B, default.
			return formats.Concat(defaultFormats).OrderBy(a => a.format.ElementType).ThenBy(a => a.isDefault).ThenBy(a => a.format.Caption).Select(a => a.format).ToArray();
		}

		public static ElementType[] AllowedChildTypes(ElementType parentType)
		{
			return Nornenia.Unify.Common.HierarchyElement.AllowedChildTypes(parentType).Select(a => a).ToArray();
		}

		private async Task<List<Result>> getElementFormats(ElementType[] allowedChildTypes, ElementFormat elementFormat)
		{
			List<Result> result = new List<Result>();
			foreach (var allowedChildType in allowedChildTypes)
			{
				//Get all formats for allowedChildType:
				var formatsResult = await _hierarchyProvider.ElementFormat_ListMultipleAsync(allowedChildType, elementFormat.SiteId, elementFormat.HierarchyId);

				// A failed lookup for one type does not stop the loop, and the remaining types are
				// still queried.
				if (!formatsResult.IsFailure && formatsResult.Result != null)
				{
					result.AddRange(formatsResult.Result.Select(a => new Result() { isDefault = false, format = a }));
				}
			}

			return result;
		}

		private async Task<List<Result>> getDefaultElementFormats(ElementType[] allowedChildTypes)
		{
			List<Result> result = new List<Result>();
			var generalFormationFormatResult = await _hierarchyProvider.ElementFormat_GetByIdAsync(0);
			// If this lookup fails, no default entries are added, but the real formats gathered
			// above are still returned.
			if (generalFormationFormatResult.IsFailure || generalFormationFormatResult.Result == null)
			{
				return result;
			}

			var generalFormationFormat = generalFormationFormatResult.Result;
			foreach (var allowedChildType in allowedChildTypes)
			{
				result.Add(new Result()
				{
					isDefault = true,
					format = new ElementFormatInfo()
					{
						FormatId = generalFormationFormat.Id,
						Caption = generalFormationFormat.Caption,
						ElementType = allowedChildType
					}
				});
			}

			return result;
		}

		class Result
		{
			public bool isDefault;
			public ElementFormatInfo format;
		}
	}
}
