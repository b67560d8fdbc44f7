/*
 * Item-level helpers over IProvider that choose the document or folder path from the URI text.
 * GetHierarchyItem calls IsDoc on provider.U and then loads through GetDoc or through GetFolder on
 * provider.U. GetStatus builds on that choice, while GetFilesize calls GetDoc directly.
 */
using System;
using System.Threading.Tasks;

using cyroRel.API;
using cyroRel.Web.Domain.DTO;
using Nornenia.Unify.Common;
using System.Security.Claims;

namespace cyroRel.Web.EnterpriseServices.Extensions
{
    public static class ProviderExtensions
    {
        public static async Task<HierarchyItem> GetHierarchyItem(this IProvider provider, ClaimsPrincipal user, string itemUri)
        {
            ArgumentNullException.ThrowIfNull(provider);
            ArgumentNullException.ThrowIfNull(itemUri);

            // IsDoc checks only for "@eid" in the text, so a URI without it is always loaded with
            // GetFolder, which throws ApiException when nothing is found.
            return await provider.U.IsDoc(itemUri)
                ? await provider.GetDoc(user, itemUri)
                : await provider.U.GetFolder(itemUri);
        }

        public static async Task<ItemStatusesDTO> GetStatus(this IProvider provider, ClaimsPrincipal user, string itemUri)
        {
            ArgumentNullException.ThrowIfNull(provider);
            ArgumentNullException.ThrowIfNull(itemUri);

            var item = await provider.GetHierarchyItem(user, itemUri);
            // The item's Deleted flag is passed into the status conversion along with ItemStatus.
            return item.ItemStatus.ToDto(item.Deleted);
        }

        public static async Task<long> GetFilesize(this IProvider provider, ClaimsPrincipal user, string itemUri)
        {
            ArgumentNullException.ThrowIfNull(provider);
            ArgumentNullException.ThrowIfNull(itemUri);

            // Goes straight to GetDoc without the IsDoc check, so itemUri must name a document.
            var doc = await provider.GetDoc(user, itemUri);
            return doc.FileSize;
        }
    }
}
