/*
 * Declares the Prism event types the application publishes and subscribes to, and the payload
 * classes some of them carry. Each event derives from MonitorPubSubEvent, so every publish and
 * subscribe goes through its monitoring hooks; the event classes themselves hold no logic. An
 * event is fetched from the event aggregator by its type, so the class name serves as the channel
 * and the generic argument fixes the payload type. The payload classes only hold values, apart
 * from the factory methods on TreeReInitializeAndSelectArguments and the derived flag on
 * ProviderConnectionState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Events;
using Nornenia.Unify.Common;
using System.Dynamic;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API.Events
{
  #region Event Definitions

  /// <summary>
  /// Carries a bare string payload; subscribers receive it unchanged, narrowed only by any filter
  /// predicate they pass to Subscribe.
  /// </summary>
  public class FileWatcherChanged : MonitorPubSubEvent<string> { }

  #region CRUD for HierarchyElements
  // Event Propaghation for TreeView
  /// <summary>
  /// This event is published after the underlying document for an element is changed
  /// </summary>
  public class ElementDocumentContentChangedEvent : MonitorPubSubEvent<HierarchyElement> { }
  #endregion CRUD for HierarchyElements

  #region CRUD for HierarchyItems
  // Event Propaghation
  // Payload ItemURI
  public class HierarchyItemCreatedEvent : MonitorPubSubEvent<ItemURI> { }

  // Event Propaghation
  // Payload ItemURI
  public class HierarchyItemChangedEvent : MonitorPubSubEvent<string> { }
  #endregion CRUD for HierarchyItems

  // Event Propaghation 
  // Payload = ElementFormat 
  public class ElementFormatChangedEvent : MonitorPubSubEvent<ElementFormat> { }

  // Event Propaghation 
  // Payload = ElementFormatID 
  public class ElementFormatDeletedEvent : MonitorPubSubEvent<int> { }

  // Event Propaghation 
  // Payload = AssignedElementFormatArguments 
  public class ElementFormatAssignedEvent : MonitorPubSubEvent<AssignedElementFormatArguments> { }

  /// <summary>
  /// Payload of ElementFormatAssignedEvent that groups the element, the scope and the format info;
  /// all three are settable and nothing here checks them for null.
  /// </summary>
  public class AssignedElementFormatArguments
  {
    public HierarchyElement Element
    { get; set; }

    /// <summary>
    /// Nullable, so a publisher may leave the scope unset and subscribers have to handle null.
    /// </summary>
    public ElementFormatScope? Scope
    { get; set; }

    public ElementFormatInfo Info
    { get; set; }
  }

  /// <summary>
  /// The toggle events carry an untyped object payload that nothing here constrains, so a publisher
  /// may pass null.
  /// </summary>
  public class DocumenToggleGroupingRequestedEvent : MonitorPubSubEvent<object> { }
  public class ElementToggleGroupingRequestedEvent : MonitorPubSubEvent<object> { }

  public class DocumenToggleFilteringRequestedEvent : MonitorPubSubEvent<object> { }
  public class ElementToggleFilteringRequestedEvent : MonitorPubSubEvent<object> { }

  /// <summary>
  /// Arguments: void
  /// </summary>
  [Obsolete("Replaced by event TreeReInitializeAndSelectEvent. NOT IN USE ANYMORE! This event will be removed 2015!", true)]
  public class ReInitializeCurrentTree : MonitorPubSubEvent<object> { }

  /// <summary>
  /// Payload of TreeReInitializeAndSelectEvent: the site types to rebuild and, optionally, the item
  /// to select afterwards.
  /// </summary>
  public class TreeReInitializeAndSelectArguments
  {
    public List<HierarchySiteType> SiteTypes
    { get; set; }

    /// <summary>
    /// After tree is reinit, select the item with target uri, it will be nice to show the given click target
    /// </summary>
    public string ItemUri
    { get; set; }

    /// <summary>
    /// The params array becomes SiteTypes through ToList, so Create("uri", a, b) gives two site
    /// types and a call with no site types gives an empty list; an explicit null array makes ToList
    /// throw.
    /// </summary>
    public static TreeReInitializeAndSelectArguments Create(string itemUri, params HierarchySiteType[] siteTypes)
    {
      return new TreeReInitializeAndSelectArguments { SiteTypes = siteTypes.ToList(), ItemUri = itemUri };
    }

    /// <summary>
    /// Delegates to the other overload with ItemUri left null.
    /// </summary>
    public static TreeReInitializeAndSelectArguments Create(params HierarchySiteType[] siteTypes)
    {
      return Create(null, siteTypes);
    }

    // cyroRel.Utils.FormatExtensions
    public override string ToString()
    {
      // Passes an anonymous object with both properties, so the string shows their values at the
      // time of the call.
      return Utils.FormatExtensions.FormatToString(this, new { this.SiteTypes, this.ItemUri });
    }
  }

  // Payload: TreeReInitializeAndSelectArguments
  public class TreeReInitializeAndSelectEvent : MonitorPubSubEvent<TreeReInitializeAndSelectArguments> { }


  /// <summary>
  /// Arguments: void
  /// </summary>
  [Obsolete("Replaced by TreeItemUriRefresh(UpdateItemWithChilds). This event will be removed in the future!", false)]
  public class RefreshCurrentSelectedNodeItemAndChilds : MonitorPubSubEvent<object> { }

  public class RefreshDocumentBasket : MonitorPubSubEvent<object> { }

  /// <summary>
  /// Connection status of a provider; the two flags are set independently and IsUseable is derived
  /// from them.
  /// </summary>
  public class ProviderConnectionState
  {
    public bool IsConnected
    { get; set; }

    public bool IsCompatible
    { get; set; }

    /// <summary>
    /// True only when both flags are true; connected but incompatible gives false.
    /// </summary>
    public bool IsUseable
    { get { return IsConnected && IsCompatible; } }

    public override string ToString()
    {
      return $"{nameof(ProviderConnectionState)}: {nameof(IsConnected)}='{IsConnected}', {nameof(IsCompatible)}='{IsCompatible}'";
    }
  }

  /// <summary>
  /// A DocumentClassification Attribut has changed
  /// </summary>
  public class DocumentClassificationFieldChanged: MonitorPubSubEvent<Nornenia.Unify.Common.DocumentClassificationFieldChangedEventArgs>
  {
  }

  public class ArchiveDocumentRequestedEvent : MonitorPubSubEvent<ArchiveDocumentRequestedEventEventArgs>
  { }

  /// <summary>
  /// Setters are private, so the constructor fixes every value; the two optional arguments default
  /// to null.
  /// </summary>
  public class ArchiveDocumentRequestedEventEventArgs : EventArgs
  {
    public string ItemUri { get; private set; }

    public string FilePath { get; private set; }

    public List<KeyValuePair<string, object>> DefaultAttributeValues { get; private set; }

    /// <summary>
    /// Callback passed along with the request; it is null when the publisher supplies none, so a
    /// caller has to check before invoking it.
    /// </summary>
    public EventHandler OnClosed { get; private set; }

    public ArchiveDocumentRequestedEventEventArgs(string itemUri, string filepath, List<KeyValuePair<string, object>> defaultAttributeValues = null, EventHandler onClosed = null)
    {
      this.ItemUri = itemUri;
      this.FilePath = filepath;
      this.DefaultAttributeValues = defaultAttributeValues;
      this.OnClosed = onClosed;
    }
  }

  public class DeleteReminderTaskCalendarRequestedEvent: MonitorPubSubEvent<Reminder>
  { }

  /// <summary>
  /// A settings has change notification
  /// </summary>
  public class SettingsChangedEvent : MonitorPubSubEvent<SettingsLevel> {
  }

  /// <summary>
  ///  Event to remove all item uris from the tree
  /// </summary>
  public class TreeItemUriRemoveAll : MonitorPubSubEvent<string> { }

  public class ShowLoginWindow : MonitorPubSubEvent<bool> { }
  #endregion Event Definitions

}
