/*
 * Builds a context-menu entry whose submenu offers one-click creation of a child folder, one entry
 * per element format available under the selected hierarchy element, followed by the general
 * new-element command. GetItemsAsync picks the child element type, loads that type's formats,
 * merges usage counts and sorts them; each entry's action calls CreateFolder. CreateFolder loads
 * the format and a suggested name, opens a classification window and listens for the item-created
 * event to learn the new URI. When the window closes with success, it requests a tree refresh for
 * the parent, and it always drops its subscription on close.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Forms.CommandAction.Condition;
using cyroRel.Forms.Controls;
using cyroRel.Forms.Controls.Classification;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace cyroRel.Forms.CommandAction
{
	[Export(typeof(ICommandAction))]
	[ExportMetadata("Name", "FolderNewQuickCommandAction")]
	[ExportMetadata("Description", "Creates a new Folder quickly with a submenu of choices.")]
	public class FolderNewQuick : BaseCommandWithArgument, ICommandActionWithArgumentGetItemsAsync
	{
		public override void Execute(object argument)
		{
			// Direct execution does not create anything itself; it forwards to the general
			// FolderNew command and does nothing when that command is not available.
			CommandActionRetriever.FolderNew?.Execute(argument);
		}

		public override bool CanExecute(object argument)
		{
			string selectedHierarchyElementStringItemUri = SelectedHierarchyElementStringItemUri(argument);
			LazyHierarchyElement selectedElement = SelectedHierarchyElement(argument);
			if (selectedHierarchyElementStringItemUri == null)
			{
				return false;
			}
			// The item URI "shareddocuments" and any element under the Themes site never get this
			// command.
			if (selectedElement == null || string.Equals(selectedElement.ItemUri, "shareddocuments") || HierarchyProvider.HasSiteItemSync(HierarchySiteType.Themes, selectedHierarchyElementStringItemUri))
			{
				return false;
			}
			try
			{
				if (!IsValidFolderItemUri(argument) || selectedElement?.Item == null || selectedElement.Item.ElementType == ElementType.Undefined)
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				// An exception here is only logged; evaluation continues with the depth check
				// below instead of returning false.
				_log.Error(ex, "Error in CanExecute()");
			}
			try
			{
				ItemURI itemURI = new ItemURI(selectedElement.ItemUri);
				// Depth limit: a child may be added only while the URI has fewer than 10 levels,
				// measured on the link target for linked items; 9 levels gives true, 10 gives
				// false, and any exception ends in false.
				if ((itemURI.HasLink ? itemURI.GetLinkedItemUri() : itemURI).GetLevelCount() < 10)
				{
					return true;
				}
			}
			catch (Exception ex2)
			{
				_log.Error(ex2, "Error in CanExecute()");
			}
			return false;
		}

		public override bool ShouldBeVisible(object argument)
		{
			return IsValidFolderItemUri(argument);
		}

		public override List<CommandActionItem> GetItems(object argument)
		{
			// The synchronous list is only an enabled marker (empty list) or null; the real
			// submenu entries come from GetItemsAsync.
			if (CanExecute(argument))
			{
				return new List<CommandActionItem>();
			}
			return null;
		}

		public async Task<List<CommandActionItemWithArguments>> GetItemsAsync(object argument)
		{
			HierarchyElement element = SelectedHierarchyElement(argument)?.Item;
			int hierarchyId = new ItemURI(element?.ItemUri).HierarchyID;
			// Without the SubFolders right no submenu is offered at all.
			if (!HierarchyProvider.Security_IsAllowed(element?.ItemUri, FolderRights.SubFolders))
			{
				return null;
			}
			List<CommandActionItemWithArguments> list = new List<CommandActionItemWithArguments>();
			// With no selected element, the child types allowed under Root are used.
			HashSet<ElementType> hashSet = ((element == null) ? HierarchyElement.AllowedChildTypes(ElementType.Root) : HierarchyElement.AllowedChildTypes(element.ElementType));
			try
			{
				// Formats already used under this element, with their counts; the first entry
				// decides the preferred child type.
				HierarchyProviderResult<List<ElementFormatInfoWithCount>> listWithCountsResult = await HierarchyProvider.ElementFormat_ListMultipleForElementAsync(element, element.ElementType, true);
				List<ElementFormatInfoWithCount> listWithCounts = listWithCountsResult.Result;
				ElementFormatInfoWithCount lastWithCount = listWithCounts.FirstOrDefault();
				ElementType? elementType = (from x in hashSet
					where x == (lastWithCount?.ElementType ?? ElementType.Root) && x != ElementType.Root
					select (ElementType?)x).FirstOrDefault();
				// If the first used format's type is allowed and not Root it is chosen; otherwise
				// the first allowed child type is taken, e.g. when nothing has been used yet.
				ElementType selectedElementType = ((elementType == ElementType.Undefined || elementType == ElementType.Root) ? hashSet.FirstOrDefault() : (elementType ?? hashSet.FirstOrDefault()));
				HierarchyProviderResult<List<ElementFormatInfo>> hierarchyProviderResult = await HierarchyProvider.ElementFormat_ListMultipleAsync(selectedElementType, element.SiteId, hierarchyId);
				if (hierarchyProviderResult.IsSuccess)
				{
					// A missing result gives an empty list, so no format entries are added.
					List<ElementFormatInfoWithCount> source = hierarchyProviderResult.Result?.Select((ElementFormatInfo a) => new ElementFormatInfoWithCount(a)).ToList() ?? new List<ElementFormatInfoWithCount>();
					if (listWithCounts.Count > 0)
					{
						foreach (ElementFormatInfoWithCount withCount in listWithCounts)
						{
							// Counts are copied by FormatId; used formats not among the available
							// ones are ignored.
							ElementFormatInfoWithCount match = source.FirstOrDefault((ElementFormatInfoWithCount x) => x.FormatId == withCount.FormatId);
							if (match != null)
							{
								match.Count = withCount.Count;
							}
						}
					}
					// With counts, most-used formats come first, ties by caption: counts A=3, B=0,
					// C=3 give A, C, B; without counts the order is alphabetical.
					List<ElementFormatInfoWithCount> list3 = (listWithCounts.Count > 0 ? source.OrderByDescending((ElementFormatInfoWithCount x) => x.Count).ThenBy((ElementFormatInfoWithCount x) => x.Caption).ToList() : source.OrderBy((ElementFormatInfoWithCount x) => x.Caption).ToList());
					foreach (ElementFormatInfoWithCount item in list3)
					{
						// Each menu entry's closure keeps its own format for the later
						// CreateFolder call.
						ElementFormatInfoWithCount format = item;
						list.Add(new CommandActionItemWithArguments
						{
							IsEnabled = true,
							Header = format.Caption,
							ImageSource = IconPaths.IconPathFromElementType(selectedElementType),
							CanExecute = (object a) => true,
							Execute = delegate(object a)
							{
								CreateFolder(a, element.ItemUri, format.FormatId, selectedElementType);
							}
						});
					}
				}
				// The separator and the general command are appended only when at least one format
				// entry exists.
				if (list.Count > 0)
				{
					FolderNew folderNew = CommandActionRetriever.FolderNew;
					if (folderNew != null)
					{
						// An entry whose header is "-" sits between the format entries and the
						// general command.
						list.Add(new CommandActionItemWithArguments
						{
							Header = "-"
						});
						list.Add(new CommandActionItemWithArguments
						{
							IsEnabled = true,
							Header = "$Tree_ContextMenu_NewElement",
							ImageSource = "pack://application:,,,/cyroRel.Resources;Component/Icons/Btn_neues-element_turkis_16.png",
							CanExecute = folderNew.CanExecute,
							Execute = folderNew.Execute
						});
					}
				}
			}
			catch (Exception ex)
			{
				// On any error the entries built so far are still returned.
				_log.Error(ex, "FolderNewQuick getItems()");
			}
			return list;
		}

		private void CreateFolder(object argument, string parentFolderItemUri, int formatId, ElementType elemType)
		{
			// RunSync blocks the calling thread until the format has been loaded.
			ElementFormat index = AsyncHelpers.RunSync(() => HierarchyProvider.ElementFormat_GetByIdAsync(formatId)).Result;
			string name = AsyncHelpers.RunSync(() => GetUniqueFolderName(parentFolderItemUri, formatId));
			ItemURI newItemUri = null;
			// Subscribing before the window opens lets the callback record the URI published when
			// the new item is created.
			SubscriptionToken subtoken = EventAggregator.GetEvent<HierarchyItemCreatedEvent>().Subscribe(delegate(ItemURI itemUri)
			{
				newItemUri = itemUri;
			});
			ClassificationWindow classificationWindow = new ClassificationWindow(null);
			Helper.SetWindowOwner(classificationWindow);
			// The parent element is read again from the argument; parentFolderItemUri is used only
			// for the name and the refresh.
			classificationWindow.StartNewElement(SelectedHierarchyElement(argument)?.Item, index, name, formatId, elemType, null);
			MainViewModel.ShowClassificationWindow(classificationWindow, delegate(bool? resultClassification)
			{
				if (resultClassification.HasValue && resultClassification.Value)
				{
					// If no creation event arrived, newItemUri is null and a null child URI is
					// passed.
					EventAggregator.GetEvent<TreeItemUriRefresh>().PublishUpdateItem(parentFolderItemUri, newItemUri?.ToString());
				}
				// Unsubscribing happens on every close outcome, so each CreateFolder call leaves
				// no subscription behind.
				EventAggregator.GetEvent<HierarchyItemCreatedEvent>().Unsubscribe(subtoken);
			});
		}

		/// <summary>
		/// Starts from the localized default folder name and asks the provider to validate it for
		/// this parent and format; on success with a result the recommended name is used, otherwise
		/// the default is kept.
		/// </summary>
		private async Task<string> GetUniqueFolderName(string parentFolderItemUri, int formatId)
		{
			string nameUnique = Localization.NewElement_NewFolderName;
			HierarchyProviderResult<cyroRel.Common.NameUnique> nameUniqueResult = await HierarchyProvider.Element_ValidateNameForCreateAsync(nameUnique, parentFolderItemUri, formatId);
			if (nameUniqueResult.IsSuccess && nameUniqueResult.Result != null)
			{
				nameUnique = nameUniqueResult.Result.RecommendedName;
			}
			return nameUnique;
		}
	}
}
