/*
 * Builds combo box items for the available search forms and converts a selected item to and from a
 * settings string. The items come from the hierarchy provider, or from two sample forms when
 * running in the designer. The converter stores the form ID as text and finds the matching item
 * again by parsing that text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Settings;
using Nornenia.Unify.Common;
using IComboControlItem = cyroRel.Forms.Controls.Settings.IComboControlItem;

#nullable enable

namespace cyroRel.Forms.Controls.Admin
{
	public static class ArchiveDialogSelectedSearchUtils
	{
		public static ComboControlItem[] LocateAvailableSearchForms(cyroRel.API.IHierarchyProvider hierarchyProvider)
		{
			var info = Helper.IsInDesignMode()
				? new List<SearchFormInfo>
				{
					new SearchFormInfo { FormID = 42, Header = "form #42" },
					new SearchFormInfo { FormID = 43, Header = "form #43" }
				}
				: hierarchyProvider?.SearchForms;
			
			// A null provider or a null form list gives an empty array instead of null.
			return info?.Select(CreateItem).ToArray() ?? Array.Empty<ComboControlItem>();
		}

		private static ComboControlItem? CreateItem(SearchFormInfo? info)
		{
			// Null entries in the form list are mapped here rather than passed to the item
			// constructor, which would throw.
			if (info is null)
				return null!;
			
			return new ComboControlItem(info);
		}
		
		[DebuggerDisplay("{Name}")]
		public class ComboControlItem : IComboControlItem
		{
			private const string IconPathRoot = "pack://application:,,,/cyroRel.Resources;Component/Icons/";

			public SearchFormInfo Info { get; }

			public string IconPath { get; } = $"{IconPathRoot}search.png";

			public ComboControlItem(SearchFormInfo info)
			{
				Info = info ?? throw new ArgumentNullException(nameof(info));
			}

			public string Name => Info.Header;
		}
	}

	public class ArchiveDialogSelectedSearchUtils_ComboControlConverter : ComboControlConverter<ArchiveDialogSelectedSearchUtils.ComboControlItem>
	{
		public override string GetSettingsValue(ArchiveDialogSelectedSearchUtils.ComboControlItem? item)
		{
			// With no item selected the stored value is "-1"; a form with ID 42 is stored as "42".
			int? formId = item is null ? null : item.Info?.FormID;
			return (formId ?? -1).ToString();
		}

		public override ArchiveDialogSelectedSearchUtils.ComboControlItem? ToDefaultItem(IEnumerable<ArchiveDialogSelectedSearchUtils.ComboControlItem>? items, bool hasValue)
		{
			// If hasValue is false the result is null. Otherwise the form whose header is
			// "DEFAULT_ARCHIVE_SEARCHFORM" is preferred, then the first item, and null when the
			// list is empty.
			return hasValue ? items?.FirstOrDefault(a => a.Info.Header == "DEFAULT_ARCHIVE_SEARCHFORM") 
			                  ?? items?.FirstOrDefault() : null;
		}

		public override ArchiveDialogSelectedSearchUtils.ComboControlItem? FindItem(IEnumerable<ArchiveDialogSelectedSearchUtils.ComboControlItem>? items, string? settingsValue)
		{
			// Null or non-numeric settings return null. "-1" parses, but it matches an item only
			// if some form really has ID -1.
			if (int.TryParse(settingsValue, out var formId))
			{
				return items?.FirstOrDefault(a => a.Info.FormID == formId);
			}

			return null;
		}
	}
}
