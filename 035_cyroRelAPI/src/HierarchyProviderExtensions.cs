using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using cyroRel.API.Service;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using log4net;

namespace cyroRel.API
{
   /// <summary>
   /// Extension helpers over IHierarchyProvider and site item lists. The lookups return null and
   /// the filters return an empty sequence when given null input, rather than throwing; only the
   /// error and area methods that take a provider throw for a null provider.
   /// </summary>
   public static class HierarchyProviderExtensions
   {
      private static readonly ILog _log = LogManager.GetLogger(typeof(HierarchyProviderExtensions));

      /// <summary>
      /// Verifies the error when saving a document.
      /// </summary>
      /// <param name="initialMessage">Message presented to the user when an error occured.</param>
      /// <param name="formatDocumentLockedError">A method that presents a nice message if the document is locked (checked out). The document given as a parameter is only refreshed for its CheckedOutDate and CheckedOutStatus property. If this parameter is null, there is no special handling for checked out documents.</param>
      /// <param name="formatDocumentNoAccessError">A method that presents a nice message if the document could be created here but because of the parent folder access not. If this parameter is null, a general error message is presented to the user..</param>
      /// <returns>Formatted message presented to the user.</returns>
      public static async Task<string> VerifyCheckOutError(this IHierarchyProvider hierarchyProvider, TaskResult failedResult, HierarchyDocument hierarchyDocument, string initialMessage, Func<HierarchyDocument, string> formatDocumentLockedError = null, Func<string> formatDocumentNoAccessError = null)
      {
         if (hierarchyProvider == null)
         {
            throw new ArgumentNullException(nameof(hierarchyProvider));
         }

         bool authorizationFailed = false;
         // Only two fault shapes are recognised: a generic ExceptionDetail fault, matched by its
         // exact type name string, and an cyroRelFault, matched by error code. Any other exception
         // leaves initialMessage unchanged up to the document checks.
         var exex = failedResult?.Exception;
         if (exex is FaultException<ExceptionDetail> ex2)
         {
            var vztah = ex2.Detail;
            var typex = vztah?.Type;
            var textex = vztah?.Message;
            switch (typex) // checked-in/out
            {
               case "Nornenia.Archive.DocumentNotCheckedOutException":
               {
                  if (!string.IsNullOrEmpty(textex))
                  {
                     // Two line breaks separate the caller's message from the server text. Empty
                     // server text adds nothing.
                     initialMessage += $"{Environment.NewLine}{Environment.NewLine}{textex}";
                  }
                  break;
               }

               case "System.UnauthorizedAccessException": // no rights
               {
                  if (!string.IsNullOrEmpty(textex))
                  {
                     initialMessage += $"{Environment.NewLine}{Environment.NewLine}{textex}";
                  }
                  // This flag lets the no-access formatter, if given, replace the message at the
                  // end.
                  authorizationFailed = true;
                  break;
               }
            }
         }
         // The same exception is tested again for the second fault type; an exception object can
         // only be one of the two generic fault types, so at most one block appends text.
         var exex3 = failedResult?.Exception;
         if (exex3 is FaultException<cyroRelFault> ex3)
         {
            var cyroRelFault = ex3.Detail;
            // If the fault detail has no ErrorMessage, the exception's own message is shown
            // instead.
            var messageToShow = cyroRelFault?.ErrorMessage ?? ex3.Message;
            switch (cyroRelFault?.ErrorCode)
            {
               case cyroRelStatus.NotAllowed:
                  {
                     if (!string.IsNullOrEmpty(messageToShow))
                     {
                        initialMessage += $"{Environment.NewLine}{Environment.NewLine}{messageToShow}";
                     }
                     authorizationFailed = true;
                     break;
                  }
               case cyroRelStatus.REQESTED_VERSION_NOT_FOUND:
                  {
                     // here we get REQESTED_VERSION_NOT_FOUND instead of DocumentCheckedOutException
                     if (!string.IsNullOrEmpty(messageToShow))
                     {
                        initialMessage += $"{Environment.NewLine}{Environment.NewLine}{messageToShow}";
                     }
                     break;
                  }
            }
         }

         if (hierarchyDocument != null)
         {
            // A new URI is built from the string with EidVersion reset to 0, so the caller's
            // document object is not modified by the lookup. This reload happens for every
            // non-null document, whatever fault was seen.
            var itemUri = new ItemURI(hierarchyDocument.ItemUri) { EidVersion = 0 };
            var documentByItemId = await hierarchyProvider.Document_GetByItemUriAsync(itemUri);
            // If the reload fails, the caller's document is used as it was passed in, so the
            // checks below may see stale checkout values.
            if (documentByItemId.IsSuccess)
            {
               hierarchyDocument = documentByItemId.Result;
            }
            // The locked-document message replaces the text only when the reloaded document has
            // the Deleted flag and is checked out, either normally or privately. Otherwise the
            // appended fault text is kept.
            if (hierarchyDocument?.ItemStatus.HasFlag(ItemStatuses.Deleted) == true)
            {
               if ((CheckOutStatus)hierarchyDocument.CheckoutStatus == CheckOutStatus.CheckedOut)
                   // (|| CheckedOutPrivately: the service's CheckOutStatus has no such value, the server never sends it)
               {
                  // the user may only change the document in the transaction manager without any DMS interaction, so he doesn't know that the document is checked out until he comes here
                  if (formatDocumentLockedError != null)
                     initialMessage = formatDocumentLockedError(hierarchyDocument);
               }
            }
         }
         // This runs last on purpose: when access was denied and a formatter is given, its text
         // replaces everything built above, including a locked-document message set just before.
         if (authorizationFailed && formatDocumentNoAccessError != null)
         {
            initialMessage = formatDocumentNoAccessError();
         }
         return initialMessage;
      }

      /// <summary>
      /// Verifies the error when saving a document.
      /// </summary>
      /// <param name="initialMessage">Message presented to the user when an error occured.</param>
      /// <param name="formatDocumentLockedError">A method that presents a nice message if the document is locked (checked out).</param>
      /// <param name="formatDocumentNoAccessError">A method that presents a nice message if the access was denied.</param>
      /// <returns>Formatted message presented to the user.</returns>
      [Obsolete("This method might not work correctly - use the overload with TaskResult!", true)]
      public static async Task<string> VerifyCheckOutError(this IHierarchyProvider hierarchyProvider, Exception exception, HierarchyDocument hierarchyDocument, string initialMessage, Func<HierarchyDocument, string> formatDocumentLockedError = null, Func<string> formatDocumentNoAccessError = null)
      {
         // This overload is marked obsolete with error set to true, so any call to it fails to
         // compile; the TaskResult overload is the one in use.
         if (hierarchyProvider == null)
         {
            throw new ArgumentNullException(nameof(hierarchyProvider));
         }

         bool checkOutErrorFound = false;
         bool authorizationFailed = false;
         if (exception is FaultException<ExceptionDetail> detailFault)
         {
            var detail = detailFault.Detail;
            var detailType = detail?.Type;
            var detailMessage = detail?.Message;
            switch (detailType)
            {
               case "Nornenia.Archive.DocumentNotCheckedOutException":
               {
                  if (!string.IsNullOrEmpty(detailMessage))
                  {
                     initialMessage += $"{Environment.NewLine}{Environment.NewLine}{detailMessage}";
                  }
                  checkOutErrorFound = true;
                  break;
               }

               case "System.UnauthorizedAccessException": // no rights
               {
                  if (!string.IsNullOrEmpty(detailMessage))
                  {
                     initialMessage += $"{Environment.NewLine}{Environment.NewLine}{detailMessage}";
                  }
                  authorizationFailed = true;
                  break;
               }
            }
         }
         if (exception is FaultException<cyroRelFault> cyroRelFaultException)
         {
            var messageToShow = cyroRelFaultException.Detail?.ErrorMessage ?? cyroRelFaultException.Message;
            switch (cyroRelFaultException.Detail?.ErrorCode)
            {
               case cyroRelStatus.NotAllowed:
                  {
                     if (!string.IsNullOrEmpty(messageToShow))
                     {
                        initialMessage += $"{Environment.NewLine}{Environment.NewLine}{messageToShow}";
                     }
                     authorizationFailed = true;
                     break;
                  }
               case cyroRelStatus.REQESTED_VERSION_NOT_FOUND:
                  {
                     if (!string.IsNullOrEmpty(messageToShow))
                     {
                        initialMessage += $"{Environment.NewLine}{Environment.NewLine}{messageToShow}";
                     }
                     checkOutErrorFound = true;
                     break;
                  }
            }
         }

         // Here the document is reloaded only after a checkout-related fault, and only if its
         // CheckoutDate is not already set.
         if (checkOutErrorFound)
         {
            if (hierarchyDocument != null && !hierarchyDocument.CheckoutDate.HasValue)
            {
               var documentByItemUri = await hierarchyProvider.Document_GetByItemUriAsync(hierarchyDocument.ItemUri);
               if (documentByItemUri.IsSuccess)
               {
                  hierarchyDocument = documentByItemUri.Result;
               }
            }
            // Unlike the other overload, only CheckedOut counts here; CheckedOutPrivately does not
            // trigger the locked message.
            if (hierarchyDocument?.ItemStatus.HasFlag(ItemStatuses.Deleted) == true &&
                (CheckOutStatus)hierarchyDocument.CheckoutStatus == CheckOutStatus.CheckedOut &&
                formatDocumentLockedError != null)
            {
               initialMessage = formatDocumentLockedError(hierarchyDocument);
            }
         }
         if (authorizationFailed && formatDocumentNoAccessError != null)
         {
            initialMessage = formatDocumentNoAccessError();
         }
         return initialMessage;
      }

      /// <summary>
      /// Gets the main site item for an item (special folder, document).
      /// </summary>
      /// <param name="hierarchyProvider"></param>
      /// <param name="itemUri">item uri</param>
      /// <returns></returns>
      public static HierarchySiteType GetArea(this IHierarchyProvider hierarchyProvider, string itemUri)
      {
         // Special areas resolved from the URI string take precedence and skip loading the site
         // items.
         var special = Extensions.GetSpecialAreas(itemUri);
         if (special != HierarchySiteType.NotSet)
            return special;

         return GetArea(hierarchyProvider, new ItemURI(itemUri));
      }
      /// <summary>
      /// Gets the main site item for an item (special folder, document).
      /// </summary>
      /// <param name="hierarchyProvider"></param>
      /// <param name="itemURI">item uri</param>
      /// <returns></returns>
      public static HierarchySiteType GetArea(this IHierarchyProvider hierarchyProvider, ItemURI itemURI)
      {
         if (hierarchyProvider == null)
            throw new ArgumentNullException(nameof(hierarchyProvider));
         if (itemURI == null)
            throw new ArgumentNullException(nameof(itemURI));

         // This reads the site items synchronously, so the call blocks until they are available.
         var siteItems = hierarchyProvider.GetSiteItemsSync();

         // The shared area is matched by the URI's ShareHierarchyId, before the plain HierarchyID
         // lookup below.
         if (itemURI.ShareHierarchyId == siteItems.GetSharedSiteItem()?.HierarchyId)
            return HierarchySiteType.SharedSites;

         var result = siteItems.ByHierarchyId(itemURI.HierarchyID);
         if (result != null) // for folders that are not archived returns false
            return result.SiteType == HierarchySiteType.RoleShare ? HierarchySiteType.FolderShareUser : result.SiteType;

         // A HierarchyID with no configured site item falls through to None.
         return HierarchySiteType.NotSet;
      }

      public static bool HasSiteItemSync(this IHierarchyProvider hierarchyProvider, HierarchySiteType siteType, string itemUri)
      {
         // A null provider, a type filter with no match or an unknown URI all give false.
         var siteItem = hierarchyProvider?.GetSiteItemsSync()
            .BySiteTypes(siteType)
            .ByItemUri(itemUri);
         return siteItem != null; // for folders that are not archived returns false
      }

      public static bool HasSiteItemSync(this IHierarchyProvider hierarchyProvider, HierarchySiteType siteType, int hierarchyId)
      {
         var siteItem = hierarchyProvider?
            .GetSiteItemsSync()
            .BySiteTypes(siteType)
            .ByHierarchyId(hierarchyId);
         return siteItem != null; // for folders that are not archived returns false
      }

      /// <summary>
      /// Gets an item (Hierarchy site) for different type
      /// </summary>
      /// <param name="siteItems">Site items defined for a Department.</param>
      /// <returns></returns>
      public static SiteItem GetSharedSiteItem(this IEnumerable<SiteItem> siteItems)
      {
         // If several shared items exist, the first one in list order wins.
         return siteItems?.FirstOrDefault(x => x.SiteType == HierarchySiteType.SharedSites);
      }
      /// <summary>
      /// Gets an item (Hierarchy site) for different type
      /// </summary>
      /// <param name="siteItems">Site items defined for a Department.</param>
      /// <returns></returns>
      public static SiteItem GetSharedSiteItem(this List<SiteItem> siteItems)
      {
         return siteItems?.Find(x => x.SiteType == HierarchySiteType.SharedSites);
      }

      /// <summary>
      /// Gets an item (Hierarchy site) for different type
      /// </summary>
      /// <param name="siteItems">Site items defined for a Department.</param>
      /// <param name="hierarchyId">Hierarchy ID in a Department hierarchy.</param>
      /// <returns></returns>
      public static SiteItem ByHierarchyId(this IEnumerable<SiteItem> siteItems, int hierarchyId)
      {
         return siteItems?.FirstOrDefault(x => x.HierarchyId == hierarchyId);
      }
      /// <summary>
      /// Gets an item (Hierarchy site) for different type
      /// </summary>
      /// <param name="siteItems">Site items defined for a Department.</param>
      /// <param name="hierarchyId">Hierarchy ID in a Department hierarchy.</param>
      /// <returns></returns>
      public static SiteItem ByHierarchyId(this List<SiteItem> siteItems, int hierarchyId)
      {
         return siteItems?.Find(x => x.HierarchyId == hierarchyId);
      }

      /// <summary>
      /// Gets items (Hierarchy sites) for different types
      /// </summary>
      /// <param name="siteItems">Site items defined for a Department.</param>
      /// <param name="hierarchyIds">Hierarchy IDs in a Department hierarchy.</param>
      /// <returns></returns>
      public static IEnumerable<SiteItem> ByHierarchyIds(this IEnumerable<SiteItem> siteItems, params int[] hierarchyIds)
      {
         // A null or empty id filter returns every item unfiltered. A null item list always gives
         // an empty sequence, never null.
         return ((hierarchyIds?.Any() ?? false) ?
            siteItems?.Where(x => hierarchyIds.Contains(x.HierarchyId)) : siteItems) ??
            Array.Empty<SiteItem>();
      }
      /// <summary>
      /// Gets items (Hierarchy sites) for different types
      /// </summary>
      /// <param name="siteItems">Site items defined for a Department.</param>
      /// <param name="hierarchyIds">Hierarchy IDs in a Department hierarchy.</param>
      /// <returns></returns>
      public static IEnumerable<SiteItem> ByHierarchyIds(this List<SiteItem> siteItems, params int[] hierarchyIds)
      {
         // The cast gives both sides of ?? the same type, IEnumerable<SiteItem>. FindAll returns a
         // new list, whereas the unfiltered case returns the caller's list itself.
         return ((hierarchyIds?.Any() ?? false) ?
            siteItems?.FindAll(x => hierarchyIds.Contains(x.HierarchyId)) : siteItems) ??
            (IEnumerable<SiteItem>)Array.Empty<SiteItem>();
      }

      /// <summary>
      /// Gets items (Hierarchy sites) for different types
      /// </summary>
      /// <param name="siteItems">Site items defined for a Department.</param>
      /// <param name="siteTypes">Hierarchy Ids a site to be find.</param>
      /// <returns></returns>
      public static IEnumerable<SiteItem> BySiteTypes(this IEnumerable<SiteItem> siteItems, params HierarchySiteType[] siteTypes)
      {
         // With no site types given, all items pass, so BySiteTypes() with no arguments acts as no
         // filter.
         return ((siteTypes?.Any() ?? false) ?
            siteItems?.Where(x => siteTypes.Contains(x.SiteType)) :  siteItems) ??
            Array.Empty<SiteItem>();
      }
      /// <summary>
      /// Gets items (Hierarchy sites) for different types
      /// </summary>
      /// <param name="siteItems">Site items defined for a Department.</param>
      /// <param name="siteTypes">Hierarchy Ids a site to be find.</param>
      /// <returns></returns>
      public static IEnumerable<SiteItem> BySiteTypes(this List<SiteItem> siteItems, params HierarchySiteType[] siteTypes)
      {
         // As in the List overload above, FindAll copies the matches while the unfiltered case
         // returns the same list.
         return ((siteTypes?.Any() ?? false) ?
            siteItems?.FindAll(x => siteTypes.Contains(x.SiteType)) : siteItems) ??
            (IEnumerable<SiteItem>)Array.Empty<SiteItem>();
      }

      /// <summary>
      /// Gets an item (Hierarchy site) for an item uri
      /// </summary>
      /// <param name="siteItems">Site items defined for a Department.</param>
      /// <param name="itemUri">Item URI a site to be find.</param>
      /// <returns></returns>
      public static SiteItem ByItemUri(this IEnumerable<SiteItem> siteItems, string itemUri)
      {
         // URIs are compared with EqualsItemUri rather than string equality, and the first match
         // is returned.
         return siteItems?.FirstOrDefault(x => Nornenia.Unify.Common.Extensions.EqualsItemUri(x.ItemUri, itemUri));
      }
      /// <summary>
      /// Gets an item (Hierarchy site) for an item uri
      /// </summary>
      /// <param name="siteItems">Site items defined for a Department.</param>
      /// <param name="itemUri">Item URI a site to be find.</param>
      /// <returns></returns>
      public static SiteItem ByItemUri(this List<SiteItem> siteItems, string itemUri)
      {
         return siteItems?.Find(x => Nornenia.Unify.Common.Extensions.EqualsItemUri(x.ItemUri, itemUri));
      }

      /// <summary>
      /// Gets an item (Hierarchy site) for an item uri
      /// </summary>
      /// <param name="siteItems">Site items defined for a Department.</param>
      /// <param name="webDavName">Private folder WebDav Name a site to be find.</param>
      /// <returns></returns>
      public static SiteItem ByWebDavName(this IEnumerable<SiteItem> siteItems, string webDavName)
      {
          // Names are compared with EqualsWebDavName, and the first match is returned.
          return siteItems?.FirstOrDefault(x => Nornenia.Unify.Common.Extensions.EqualsWebDavName(x.WebDavName, webDavName));
      }

      /// <summary>
      /// Gets an item (Hierarchy site) for an item uri
      /// </summary>
      /// <param name="siteItems">Site items defined for a Department.</param>
      /// <param name="webDavName">Private folder WebDav Name a site to be find.</param>
      /// <returns></returns>
      public static SiteItem ByWebDavName(this List<SiteItem> siteItems, string webDavName)
      {
          return siteItems?.Find(x => Nornenia.Unify.Common.Extensions.EqualsWebDavName(x.WebDavName, webDavName));
      }

      /// <summary>
      /// Returns null both for a null provider and when no current user is returned.
      /// </summary>
      public static async Task<int?> GetCurrentUserId(this IHierarchyProvider hp)
      {
         if (hp == null)
            return null;
         return (await hp.GetCurrentUser())?.ID;
      }

      /// <summary>
      /// A missing provider or user maps to 0, which stands for anonymous here.
      /// </summary>
      public static async Task<int> GetCurrentUserIdOrAnonymous(this IHierarchyProvider hp)
      {
         if (hp == null)
            return 0;
         return (await hp.GetCurrentUser())?.ID ?? 0;
      }

      public static int? GetCurrentUserIdSync(this IHierarchyProvider hp)
      {
         return hp?.GetCurrentUserSync()?.ID;
      }

      public static int GetCurrentUserIdOrAnonymousSync(this IHierarchyProvider hp)
      {
         return hp?.GetCurrentUserSync()?.ID ?? 0;
      }

      public static async Task<int?> GetCurrentTenantId(this IHierarchyProvider hp)
      {
         if (hp == null)
            return null;
         return (await hp.GetCurrentUser())?.TenantId;
      }

      /// <summary>
      /// The return type is nullable, but the result is never null: a missing provider or user
      /// gives 0, the system tenant.
      /// </summary>
      public static async Task<int?> GetCurrentTenantIdOrSystem(this IHierarchyProvider hp)
      {
         if (hp == null)
            return 0;
         return (await hp.GetCurrentUser())?.TenantId ?? 0;
      }

      public static int? GetCurrentTenantIdSync(this IHierarchyProvider hp)
      {
         return hp?.GetCurrentUserSync()?.TenantId;
      }

      public static int GetCurrentTenantIdOrSystemSync(this IHierarchyProvider hp)
      {
         // 0 stands for the system tenant when there is no provider or user.
         return hp?.GetCurrentUserSync()?.TenantId ?? 0;
      }
   }
}
