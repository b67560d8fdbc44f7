/*
 * Builds a BreadcrumbResultDTO, a label and URI for each level of an item's path, either from a
 * list of breadcrumb items or from slash-separated breadcrumb text. Both overloads set site type,
 * parts and version, then apply recycle-bin and shared-site special cases. They then pick the
 * active sidebar item by case-insensitive URI match. As a last step, when requested, they replace
 * every part's ItemUri with secureParamsHandler.EncryptItemUri output. Encryption runs after the
 * sidebar lookup, so the lookup compares plain URIs. The text overload relies on the hierarchy
 * provider for site types and returns null for empty text with an unrecognised URI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using cyroRel.API;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.EnterpriseServices.Extensions;
using cyroRel.Web.Secure.DI;

namespace cyroRel.Web.EnterpriseServices.Helpers;

/// <summary>
/// Provides methods for parsing Breadcrumb and to <see cref="BreadcrumbResultDTO"/>
/// </summary>
public static class BreadcrumbParser
{
    /// <summary>
    /// Parse Breadcrumb items into <see cref="BreadcrumbResultDTO"/>
    /// </summary>
    public static BreadcrumbResultDTO ParseBreadcrumb(IList<BreadcrumbItem> items, string itemUri, int formatId, IList<SiteItem> sites, bool stripEid = false, bool encryptParts = false, ISecureParamsHandler secureParamsHandler = null, IEnumerable<SidebarItemDTO> sidebarItems = null)
    {
        ArgumentNullException.ThrowIfNull(items);

        // Parsed once; its HasEid, EidVersion and IsShare values drive all the special cases
        // below.
        var itemUriInfo = new ItemURI(itemUri);
        // Site type comes from the first item's URI, and Text joins the WebDav names in order,
        // e.g. "Site", "Docs", "a.pdf" gives "Site/Docs/a.pdf"; each item becomes one part at the
        // same index.
        var item = new BreadcrumbResultDTO
        {
            SiteType = sites.ToList().GetHierarchySiteType(items.FirstOrDefault().ItemUri),
            Text = string.Join("/", items.Select(i => i.WebDavName).ToArray()),
            FormatId = formatId,
            Parts = items.Select(i => new BreadcrumbPartDTO { ItemUri = i.ItemUri, Text = i.WebDavName, Deleted = i.Deleted, AnyParentDeleted = i.AnyParentDeleted }).ToList(),
        };

        if (itemUriInfo.HasEid)
        {
            // Version is only set for a positive EID version; otherwise it keeps its default.
            if (itemUriInfo.EidVersion > 0)
            {
                item.Version = itemUriInfo.EidVersion;
            }

            // Drops the last part so the breadcrumb ends one level above the final item; the Any
            // check keeps RemoveAt from getting index -1.
            if (stripEid && item.Parts.Any())
            {
                item.Parts.RemoveAt(item.Parts.Count - 1);
            }
        }

        //recyclebin specific parsing        
        if (items.Any(i => i.Deleted))
        {
            // Any deleted item overrides the site type computed from sites, and a synthetic
            // "recyclebin" root is put in front of all parts.
            item.SiteType = HierarchySiteTypeDTO.RecycleBin;
            item.Parts.Insert(0, new BreadcrumbPartDTO { ItemUri = "recyclebin", Text = "RECYCLEBIN" });
            // Uses items.Count, not Parts.Count, so a stripped EID does not change this test; the
            // recycled-documents folder goes right after the root.
            if (itemUriInfo.HasEid && items.Count == 1)
            {
                item.Parts.Insert(1, new BreadcrumbPartDTO { ItemUri = "recycleddocuments", Text = "$folder:recycleddocuments" });
            }
        }
        //shared site specific parsing
        if (item.SiteType == HierarchySiteTypeDTO.Share)
        {
            // The share root gets the fixed "sharedsite" key, which the text overload also uses
            // for the shared site root and its sidebar lookup.
            item.Parts[0].ItemUri = "sharedsite";
        }
        //fix for shares
        if (itemUriInfo.HasEid && items.Count == 2 && itemUriInfo.IsShare)
        {
            // Index 1 places the shared-documents folder directly after the shared site root.
            item.Parts.Insert(1, new BreadcrumbPartDTO { ItemUri = "shareddocuments", Text = "$folder:shareddocuments" });
        }

        if (sidebarItems != null)
        {
            var itemsList = sidebarItems.ToList();
            // Prefers a sidebar entry whose URI equals itemUri; failing that, takes the first
            // sidebar entry, in sidebar order, matching any part's URI; null when nothing matches.
            item.ActiveSidebarItemId = itemsList.FirstOrDefault(siteItem => siteItem.ItemUri.Equals(itemUri, StringComparison.OrdinalIgnoreCase))?.Id ?? itemsList.FirstOrDefault(siteItem => item.Parts.Any(part => siteItem.ItemUri.Equals(part.ItemUri, StringComparison.OrdinalIgnoreCase)))?.Id;
        }

        if (secureParamsHandler is not null && encryptParts)
        {
            // Each part is changed in place and the list is rebuilt, so every part ends up with an
            // encrypted URI.
            item.Parts = item.Parts.Select(part =>
            {
                part.ItemUri = secureParamsHandler.EncryptItemUri(part.ItemUri);
                return part;
            }).ToList();
        }

        return item;
    }

    /// <summary>
    /// Parse Breadcrumb text into <see cref="BreadcrumbResultDTO"/>
    /// </summary>
    public static BreadcrumbResultDTO ParseBreadcrumb(string breadcrumbText, string itemUri, int formatId, IHierarchyProvider provider, bool stripEid = false, bool encryptParts = false, ISecureParamsHandler secureParamsHandler = null, IEnumerable<SidebarItemDTO> sidebarItems = null)
    {
        // breadcrumbText may be null or empty; that case is handled below by URI suffix instead of
        // by parsing.
        ArgumentNullException.ThrowIfNull(itemUri);
        ArgumentNullException.ThrowIfNull(provider);

        var item = new BreadcrumbResultDTO
        {
            Text = breadcrumbText,
            Parts = new List<BreadcrumbPartDTO>(),
            FormatId = formatId
        };

        // With no text, only three URI suffixes give a result: shared documents, recycled
        // documents, or a site root ending in "@path=".
        if (string.IsNullOrEmpty(breadcrumbText))
        {
            if (itemUri.EndsWith("shareddocuments", StringComparison.OrdinalIgnoreCase))
            {
                item.SiteType = HierarchySiteTypeDTO.Share;
                // The root label is the WebDav name of the provider's SharedSites entry, or null
                // if the provider has none.
                var siteItem = provider.GetSiteItemsSync().FirstOrDefault(s => s.SiteType == HierarchySiteType.SharedSites);
                item.Parts.Add(new BreadcrumbPartDTO
                {
                    ItemUri = "sharedsite",
                    Text = siteItem?.WebDavName
                });
                item.Parts.Add(new BreadcrumbPartDTO
                {
                    ItemUri = itemUri,
                    Text = "$folder:shareddocuments"
                });
                // Matched on the "sharedsite" key rather than itemUri, so the shared site entry is
                // highlighted.
                item.ActiveSidebarItemId = sidebarItems?.FirstOrDefault(site => site.ItemUri.Equals("sharedsite", StringComparison.OrdinalIgnoreCase))?.Id;
                return item;
            }
            else if (itemUri.EndsWith("recycleddocuments", StringComparison.OrdinalIgnoreCase))
            {
                item.SiteType = HierarchySiteTypeDTO.RecycleBin;
                item.Parts.Add(new BreadcrumbPartDTO
                {
                    ItemUri = "recyclebin",
                    Text = "RECYCLEBIN"
                });
                item.Parts.Add(new BreadcrumbPartDTO
                {
                    ItemUri = itemUri,
                    Text = "$folder:recycleddocuments"
                });
                item.ActiveSidebarItemId = sidebarItems?.FirstOrDefault(site => site.ItemUri.Equals("recyclebin", StringComparison.OrdinalIgnoreCase))?.Id;
                return item;
            }
            else if (itemUri.EndsWith("@path=", StringComparison.OrdinalIgnoreCase))
            {
                var siteType = provider.GetHierarchySiteType(itemUri);
                if (siteType != HierarchySiteTypeDTO.NotSet)
                {
                    item.SiteType = siteType;
                    item.Parts.Add(new BreadcrumbPartDTO { ItemUri = itemUri });
                    item.ActiveSidebarItemId = sidebarItems?.FirstOrDefault(site => site.ItemUri.Equals(itemUri, StringComparison.OrdinalIgnoreCase))?.Id;
                    return item;
                }
            }
            // Any other empty-text case returns null, so callers must check for it.
            return null;
        }

        var itemUriInfo = new ItemURI(itemUri);

        if (breadcrumbText.Contains('/', StringComparison.OrdinalIgnoreCase))
        {
            // e.g. "Site / Docs / a.pdf" gives texts "Site", "Docs" and "a.pdf"; URIs are filled
            // in later by walking up from itemUri.
            var breadcrumbItems = breadcrumbText.Split('/').Select(p => p.Trim()).ToArray();
            // Share URIs are marked Share without asking the provider.
            item.SiteType = itemUriInfo.IsShare ? HierarchySiteTypeDTO.Share : provider.GetHierarchySiteType(itemUri);
            for (var i = 0; i < breadcrumbItems.Length; i++)
            {
                item.Parts.Add(new BreadcrumbPartDTO { Text = breadcrumbItems[i] });
            }

            // A separate instance, because the walk below changes it by clearing its EID and
            // replacing it with its parents.
            var currentItemUriInfo = new ItemURI(itemUri);
            if (currentItemUriInfo.HasEid)
            {
                if (currentItemUriInfo.EidVersion > 0)
                {
                    item.Version = currentItemUriInfo.EidVersion;
                }

                // Clearing the EID means the part left last gets the URI without the EID.
                if (stripEid && currentItemUriInfo.HasEid)
                {
                    currentItemUriInfo.Eid = null;
                    item.Parts.RemoveAt(item.Parts.Count - 1);
                }
            }

            // Walks from the last part to the first, giving each the current URI and then moving
            // to its parent. With three parts and no EID, part 2 gets itemUri, part 1 its parent
            // and part 0 its grandparent.
            for (var i = item.Parts.Count - 1; i >= 0; i--)
            {
                // For shares, the root gets "sharedsite" and the walk stops without resolving a
                // further parent.
                if (i == 0 && item.SiteType == HierarchySiteTypeDTO.Share)
                {
                    item.Parts[i].ItemUri = "sharedsite";
                    break;
                }

                item.Parts[i].ItemUri = currentItemUriInfo;

                if (currentItemUriInfo.HasEid)
                {
                    // The last part keeps the full EID URI, and continue skips the parent step, so
                    // the next part starts from the same URI.
                    if (i == item.Parts.Count - 1)
                    {
                        continue;
                    }

                    if (i == item.Parts.Count - 2)
                    {
                        // The second-last part gets the same path without the EID, i.e. the folder
                        // holding the versioned item, before the walk moves up.
                        currentItemUriInfo.Eid = default;
                        item.Parts[i].ItemUri = currentItemUriInfo;
                    }
                }

                currentItemUriInfo = new ItemURI(currentItemUriInfo.Parent.Url);
            }
        }
        else
        {
            // Text without "/" is a single level, and the provider's site type decides what that
            // one part holds.
            item.SiteType = provider.GetHierarchySiteType(itemUri);
            switch (item.SiteType)
            {
                case HierarchySiteTypeDTO.Share:
                    // Points to the provider's shared site URI and has no Text.
                    item.Parts.Add(new BreadcrumbPartDTO { ItemUri = provider.GetSiteItemsSync().FirstOrDefault(s => s.SiteType == HierarchySiteType.SharedSites)?.ItemUri });
                    break;

                case HierarchySiteTypeDTO.System:
                    // Only System sites keep the breadcrumb text as the part's label.
                    item.Parts.Add(new BreadcrumbPartDTO { Text = breadcrumbText, ItemUri = itemUri});
                    break;

                default:
                    item.Parts.Add(new BreadcrumbPartDTO { ItemUri = itemUri });
                    break;

            }
        }

        // Matched on the first part's URI; for shares this is "sharedsite", and in both cases it
        // runs before encryption.
        item.ActiveSidebarItemId = sidebarItems?.FirstOrDefault(site => site.ItemUri.Equals(item.Parts[0].ItemUri, StringComparison.OrdinalIgnoreCase))?.Id;

        if (encryptParts && secureParamsHandler is not null)
        {
            foreach(var part in item.Parts)
            {
                part.ItemUri = secureParamsHandler.EncryptItemUri(part.ItemUri);
            }
        }

        return item;
    }
}
