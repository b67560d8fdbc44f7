/*
 * Defines element-tree command actions: a shared base for subscribe and unsubscribe commands, and
 * three exported commands that create a global site, modify a global site, or refresh the tree.
 * SubscribeBase works through items one at a time against HierarchyProvider. It reports each item
 * to a progress dialog and stops when cancellation is pending. A failure is reported for its item
 * and the loop goes on. The three tree commands end by publishing TreeReInitializeAndSelectEvent
 * with an ItemUri and a site type.
 */
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Configuration;
using cyroRel.Forms.Controls.AdminSite;
using cyroRel.Forms.Controls.ElementTree;
using cyroRel.Forms.Services;
using cyroRel.WPF;
using ProgressDialog = cyroRel.WPF.ProgressDialog;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using cyroRel.Utils;
namespace cyroRel.Forms.CommandAction;
using Resources = cyroRel.Resources;

/// <summary>
/// Base for commands that add or remove subscriptions; callers supply the progress context, the
/// total shown in the dialog and the items.
/// </summary>
public abstract class SubscribeBase : BaseCommandWithArgument
{
  protected async Task Subscribe(ProgressDialog.IProgressDialogContext p, int max, IEnumerable<(string WebDavName, string Itemuri)> items)
  {
    // One-based position for Report; it goes up after every item, failed or not, so progress keeps
    // moving.
    int i = 1;

    foreach (var item in items)
    {
      // Checked before each item, so a call already awaited finishes and only the remaining items
      // are skipped.
      if (p.CheckCancellationPending())
        break;

      // Reported before the await so the dialog shows the item in progress; a null Itemuri is
      // shown as an empty string.
      p.Report(i, max, item.Itemuri ?? "");

      var taskResult = await HierarchyProvider.ElementLink_AddUserSubscription(item.Itemuri!, item.WebDavName!);
      // The failure is reported at the same position with the message filled from Itemuri,
      // WebDavName and the exception message, then the next item runs.
      if (taskResult.IsFailure)
        p.Report(i, max, item.Itemuri ?? "", string.Format(Resources.Localization.Subscribe_Failed, item.Itemuri, item.WebDavName, taskResult?.Exception?.Message));

      i++;
    }
  }

  protected async Task Unsubscribe(ProgressDialog.IProgressDialogContext p, int max, IEnumerable<(string WebDavName, string Itemuri)> items)
  {
    int i = 1;
    // An empty result, which also covers a failed fetch, ends the method before any progress is
    // reported.
    var subscriptions = await getAllSubscriptionsOrDefault();
    if (subscriptions.Length == 0)
      return;

    // Distinct by LinkWebdavUrl, take first
    var sMap = subscriptions
      .GroupBy(a => a.Url, StringComparer.InvariantCultureIgnoreCase)
      .ToDictionary(k => k.Key, v => v.FirstOrDefault(), StringComparer.InvariantCultureIgnoreCase);

    // Merge distinct by WebDavName with subscription.
    var rkhm = items
      .GroupBy(a => a.WebDavName, StringComparer.InvariantCultureIgnoreCase)
      .ToDictionary(k => k.Key, v => v.FirstOrDefault(), StringComparer.InvariantCultureIgnoreCase)
      .Select(a => new { item = a.Value, subscription = sMap.GetOrDefault(a.Key) })
      .Where(a => a.subscription != null)
      .Select(a => new { a.item.WebDavName, a.item.Itemuri, LinkId = a.subscription.ID });

    // Only items whose WebDavName equals a subscription Url, ignoring case, get here, and
    // duplicate names are reduced to the first. For example, items "A/x" and "a/X" with one
    // subscription at "A/X" give one removal. Because i counts only matched items, it can stay
    // below max.
    foreach (var item in rkhm)
    {
      if (p.CheckCancellationPending())
        break;

      p.Report(i, max, item.WebDavName ?? "");

      // Removal goes by the matched subscription's ID, not by the name or URI.
      var taskResult = await HierarchyProvider.ElementLink_RemoveSubscription(item.LinkId);
      if (taskResult.IsFailure)
        p.Report(i, max, item.WebDavName ?? "", string.Format(Resources.Localization.Unsubscribe_Failed, item.WebDavName, item.Itemuri, taskResult?.Exception?.Message));

      i++;
    }
  }

  protected bool isValidSiteType(object argument)
  {
    var selectedSiteTypeType = SelectedHierarchySiteTypes(argument);
    // Only Site, GlobalSites and PublicationAdmin pass; every other site type is rejected.
    if (selectedSiteTypeType != HierarchySiteType.Site && selectedSiteTypeType != HierarchySiteType.GlobalSites && selectedSiteTypeType != HierarchySiteType.PublicationAdmin)
      return false;
    return true;
  }

  protected bool isValidFolder(API.LazyHierarchyElement element)
  {
    // Rejects null or empty input, a missing Item, documents, the three fixed URIs (exact,
    // case-sensitive match) and any URI starting with the given prefix.
    if (element == null || string.IsNullOrEmpty(element.ItemUri) || element.Item == null || element.Item.ElementType == ElementType.Document || string.Equals(element.ItemUri, "shareddocuments") || string.Equals(element.ItemUri, "favorites") || string.Equals(element.ItemUri, "favoritesearches") || element.ItemUri.StartsWith("nornenia-item://hierarchy=0@sf="))
      return false;
    return true;
  }

  protected bool isValidDocument(HierarchyDocument document)
  {
    // Only checks for a non-null document with a non-empty ItemUri.
    if (document == null || string.IsNullOrEmpty(document.ItemUri))
      return false;
    return true;
  }

  protected async Task<ElementLink[]> getAllSubscriptionsOrDefault()
  {
    var taskResult = await HierarchyProvider.ElementLink_GetSubscriptions();
    if (taskResult.IsSuccess)
      return taskResult.Result.ToArray();

    // The error is logged and an empty array returned, so callers see a failed fetch the same way
    // as having no subscriptions.
    _log.Error(taskResult.Exception, "Error fetching the list of subscribed items.");
    return Array.Empty<ElementLink>();
  }
}


[System.ComponentModel.Composition.Export(typeof(ICommandAction))]
[System.ComponentModel.Composition.ExportMetadata("Name", "TreeCreateGlobalSiteCommandAction")]
[System.ComponentModel.Composition.ExportMetadata("Description", "Create a new GlobalSite.")]
public class TreeCreateGlobalSite : BaseCommand
{
  public override void Execute()
  {
    if (!CanExecute())
      return;

    // No ItemUri is passed because the site does not exist yet.
    var w = new GlobalSiteOwnersWindow(GlobalSiteOwnersActionType.NewSite, null);
    Helper.SetWindowOwner(w);
    // The tree is reloaded only when the dialog is confirmed; it then selects the window's ItemUri
    // as a Site.
    if (w.ShowDialog() == true)
      EventAggregator
        .GetEvent<API.Events.TreeReInitializeAndSelectEvent>()
        .Publish(API.Events.TreeReInitializeAndSelectArguments.Create(w.ItemUri, HierarchySiteType.Site));
  }

  public override bool CanExecute()
    => HierarchyProvider.IsTenantAdmin;

  public override bool ShouldBeVisible()
    => HierarchyProvider.IsTenantAdmin;
}

[System.ComponentModel.Composition.Export(typeof(ICommandAction))]
[System.ComponentModel.Composition.ExportMetadata("Name", "TreeModifyGlobalSiteCommandAction")]
[System.ComponentModel.Composition.ExportMetadata("Description", "Modify a GlobalSite.")]
public class TreeModifyGlobalSite : BaseCommand
{
  public override void Execute()
  {
    if (!CanExecute())
      return;

    var w = new GlobalSiteOwnersWindow(GlobalSiteOwnersActionType.ModifySite, UIStateInstance.SelectedHierarchyElementStringItemUri);
    Helper.SetWindowOwner(w);
    if (w.ShowDialog() == true)
      EventAggregator
        .GetEvent<API.Events.TreeReInitializeAndSelectEvent>()
        .Publish(API.Events.TreeReInitializeAndSelectArguments.Create(w.ItemUri, HierarchySiteType.Site));
  }

  public override bool CanExecute()
  {
    // Executable only when the selected URI is in AdministrableSites; visibility is decided
    // separately below.
    if (HierarchyProvider.AdministrableSites != null && HierarchyProvider.AdministrableSites.Contains(UIStateInstance.SelectedHierarchyElementStringItemUri))
      return true;

    return false;
  }

  public override bool ShouldBeVisible()
  {
    // Visible to tenant admins only on a selected Folder in a Site whose ItemURI has
    // GetLevelCount() equal to 1.
    if (HierarchyProvider.IsTenantAdmin && UIStateInstance.SelectedHierarchyElement != null && UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Site && UIStateInstance.SelectedHierarchyElement.ElementType == ElementType.Folder && UIStateInstance.SelectedHierarchyElementItemURI != null && UIStateInstance.SelectedHierarchyElementItemURI.GetLevelCount() == 1)
      return true;

    return false;
  }
}

[System.ComponentModel.Composition.Export(typeof(ICommandAction))]
[System.ComponentModel.Composition.ExportMetadata("Name", "TreeRefreshCommandAction")]
[System.ComponentModel.Composition.ExportMetadata("Description", "Refreshes the current Tree.")]
public class TreeRefresh : BaseCommand
{
  public override void Execute()
  {
    if (!CanExecute())
      return;

    string? itemUri = null;

    // Prefers the selected element's ItemUri and falls back to ShortUrl; if both are null, a null
    // URI is published with the current site type.
    if (UIStateInstance.SelectedHierarchyElement != null)
      itemUri = UIStateInstance.SelectedHierarchyElement.ItemUri;
    else if (UIStateInstance.SelectedHierarchyElementItemURI != null)
      itemUri = UIStateInstance.SelectedHierarchyElementItemURI.ShortUrl;

    EventAggregator
      .GetEvent<API.Events.TreeReInitializeAndSelectEvent>()
      .Publish(API.Events.TreeReInitializeAndSelectArguments.Create(itemUri, UIStateInstance.SelectedHierarchySiteType));
  }

  public override bool CanExecute()
  {
    return true;
  }
}
