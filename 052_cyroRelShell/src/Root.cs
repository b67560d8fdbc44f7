/*
 * Implements the top-level folder of an Explorer namespace extension: it registers itself for COM,
 * reports where it appears, lists the root child folders and resolves typed paths to items deeper
 * in the tree. Both the static and the instance constructor call Worker.EnsureInstance, so the
 * shared Worker singleton exists before any shell callback reads its hierarchy provider, settings
 * provider, offline flag or mirror root. Listing children reads saved metadata files when offline,
 * or builds one Element per matching site item when online. Path resolution reuses that child
 * list, walks the middle path segments through Element.GetChild inside a progress background
 * worker and hands the last segment to the folder it reached.
 */
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Resources;
using cyroRel.Shell.Common;
using cyroRel.Shell.Common.Metadata;
using cyroRel.Shell.Common.Sync;
using cyroRel.Shell.PropertySheets;
using cyroRel.Utils;
using LogicNP.EZNamespaceExtensions;
using Serilog;
using System;
using System.Collections.Generic;
using System.Configuration.Assemblies;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace cyroRel.Shell
{
  using NorneniaStopWatch = Nornenia.Unify.Common.NorneniaStopWatch; // the global namespace NorneniaStopWatch (032) hides the type
  [Guid("B4486A35-F86F-4199-B431-2FA5AFFC095A"), ComVisible(true)]
  public partial class Root : NSEFolder, IcyroRelNSEItem
  {
    internal static readonly ILogger log = Log.ForContext<Root>();
    /// <summary>
    /// Shared timing log for the stopwatch that wraps the path-resolution work in
    /// GetChildFromDisplayNameEx.
    /// </summary>
    static NorneniaStopWatch.SwLog swLog = new NorneniaStopWatch.SwLog(typeof(Root).FullName);
    /// <summary>
    /// Each access reads Worker.Instance again, so these properties reflect whatever the singleton
    /// holds at call time rather than a value captured at construction.
    /// </summary>
    Worker CommonWorker => Worker.Instance;
    bool IsOffline => Worker.Instance.IsOffline;
    IHierarchyProvider HierarchyProvider => CommonWorker.HierarchyProvider;

    /// <summary>
    /// DeserializeChild returns this instance whenever a serialized header carries ItemType.Root.
    /// </summary>
    public ItemType TypeOfItem => ItemType.Root;
    public byte SerializeVersion => 1;

    /// <summary>
    /// register this shell extension
    /// </summary>
    /// <param name="type">type of this class</param>
    [ComRegisterFunction]
    static void Register(Type type)
    {
      Console.WriteLine($"Registering cyroRel Shell Extension: {type}");
      // When the worker singleton could not be created, registration is skipped and only the
      // console line is written.
      if (!Worker.EnsureInstanceFailed)
        RegisterExtension(typeof(Root));
    }

    /// <summary>
    /// unregister this shell extension
    /// </summary>
    /// <param name="type">type of this class</param>
    [ComUnregisterFunction]
    static void Unregister(Type type)
    {
      Console.WriteLine($"Unregister cyroRel Shell Extension: {type}");
      // Same guard as Register: the shell registration is removed only when the worker singleton
      // was created.
      if (!Worker.EnsureInstanceFailed)
        UnregisterExtension(typeof(Root));
    }

    /// <summary>
    /// constructor
    /// </summary>
    public Root()
    {
      // Repeated per instance so every object the shell creates makes sure the Worker singleton
      // exists before a callback uses it.
      Worker.EnsureInstance(false);
    }

    static Root()
    {
      try
      {
        // The helper is initialised first so its DebugMsg is usable in the catch block if creating
        // the worker fails.
        ExternalProcessHelper.Init("cyroRel.Shell", true);
        StaticEnsureInstance();
      }
      catch (Exception ex)
      {
        ExternalProcessHelper.DebugMsg(true, "Root.<cctor> failed: {0}", ex.ToString());
        // Rethrowing from a static constructor makes the type initializer fail, so the class
        // cannot be used afterwards in this process.
        throw;
      }
    }

    static void StaticEnsureInstance()
    {
      Worker.EnsureInstance(false);
    }

    #region NSEFolder
    /// <summary>
    /// Fixed attribute mask shared by both target infos; the public GetAttributes override returns
    /// a different fixed mask.
    /// </summary>
    NSEItemAttributes GetAttributes()
    {
      return (NSEItemAttributes)unchecked((int)0xf8004148);
    }

    public override NSETargetInfo[] GetNSETargetInfoEx()
    {
      try
      {
        // First registration: any location, backed by a file-system folder path; the second, under
        // My Computer, has no folder path. An exception is logged and null is returned.
        var ti2 = new NSETargetInfo("cyroRel", NSETarget.eAnyLocation, GetAttributes())
        {
          FileSystemFolder = "C:\\cyroRel",
          IconFile = Path.Combine(Worker.ICONS, "cyroRel_512.ico"),
          IconIndex = 0,
          InfoTip = "cyroRel"
        };
        var ti3 = new NSETargetInfo("cyroRel", NSETarget.eMyComputerFolder, GetAttributes())
        {
          IconFile = Path.Combine(Worker.ICONS, "cyroRel_512.ico"),
          IconIndex = 0,
          InfoTip = "cyroRel"
        };
        return [ti2, ti3];
      }
      catch (Exception ex)
      {
        log.Error(ex, "GetNSETargetInfoEx() failed");
      }
      return null;
    }

    public override NSEItemAttributes GetAttributes(NSEItemAttributes attributes)
    {
      // Ignores the incoming attributes and always returns the same mask.
      return (NSEItemAttributes)0x78044048;
    }

    public override void GetOverlayIcon(GetOverlayIconEventArgs e)
    {
      try
      {
        // Offline mode swaps in the offline overlay icon; otherwise the base class decides.
        if (IsOffline)
        {
          e.OverlayIconType = OverlayIconType.eFIcon;
          e.IconFile = Path.Combine(Worker.ICONS, "available_offline_32.ico");
          e.IconIndex = 0;
        }
        else
          base.GetOverlayIcon(e);
      }
      catch (Exception ex)
      {
        log.Error(ex, "GetOverlayIcon() failed");
      }
    }

    public override ShellColumn[] GetColumns()
    {
      try
      {
        // The only column; the three column-index methods below all return index 0, which refers
        // to this column.
        var sc1 = new ShellColumn("Name")
        {
          FormatIdentifier = new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"),
          PropertyIdentifier = 10
        };
        return [sc1];
      }
      catch (Exception ex)
      {
        log.Error(ex, "GetColumns() failed");
      }
      return null;
    }

    public override NSEItem DeserializeChild(BinaryReader reader)
    {
      try
      {
        // The header is read first because its type selects the branch and its version is passed
        // on to Element.DeserializeData.
        var sih = ItemSerializeHeader.ReadHeader(reader);
        // Outcomes: Document gives null, an Element whose root type is eElementSearch or NotSet
        // gives null, Root gives this instance, and any other type or an exception gives null.
        if (sih.TypeOfItem == ItemType.Document)     // got a document in the root?
        {
          log.Error($"DeserializeChild() found a document in the root folder!");
          return null;                                // ignore dropped items
        }
        if (sih.TypeOfItem == ItemType.Element)      // got an element?
        {
          var element = new Element();
          element.DeserializeData(reader, sih.Version);
          if (element.elementMetadata.ElemRootType == ElementRootType.eElementSearch)
          {
            log.Error($"DeserializeChild() found a NON-ROOT folder!");
            return null;
          }

          if (element.elementMetadata.ElemRootType == ElementRootType.NotSet)
          {
            log.Error($"DeserializeChild() found a NotSet folder!");
            return null;
          }
          return element;
        }
        if (sih.TypeOfItem == ItemType.Root)
          return this;
      }
      catch (Exception ex)
      {
        log.Error(ex, "DeserializeChild() failed");
      }
      return null;
    }

    public override System.Collections.IEnumerable GetChildren(GetChildrenEventArgs e)
    {
      return GetChildrenRoot(e);
    }
    /// <summary>
    /// Example: for GlobalSite the file read is LocalMirrorRoot\GlobalSite.remote; a missing file
    /// yields null, which the offline branch of GetChildrenRoot removes.
    /// </summary>
    Element ReadOfflineRootType(ElementRootType elementRootType)
    {
      string file = Path.Combine(CommonWorker.LocalMirrorRoot, elementRootType.ToString()) + ".remote";
      if (File.Exists(file))
      {
        var emd = BaseMetadata.DeSerializeObject<ElementMetadata>(file);   // read the metadata from the file to deserialize into the element
        return new Element(emd) { ParentFolder = this };
      }
      return null;
    }

    public List<NSEItem> GetChildrenRoot(GetChildrenEventArgs e)
    {
      try
      {
        // This throw and the InvalidOperationExceptions below all land in the catch, so callers
        // receive null instead of a partial list.
        if (e is null)
          throw new ArgumentNullException(nameof(e), "Cannot process without GetChildrenEventArgs");
        var children = new List<NSEItem>();

        // Favorite Searches
        if (e.ChildrenType.HasFlag(ChildrenType.eFolders))
        {
          // The favorites folder comes first and is added both online and offline, but only when
          // folders are requested.
          var fsi = new Element(ElementRootType.Favorites, null, "favorites") { ParentFolder = this };
          children.Add(fsi);

          // Offline?
          if (IsOffline)
          {
            children.Add(ReadOfflineRootType(ElementRootType.GlobalSite));
            children.Add(ReadOfflineRootType(ElementRootType.eCustomerSite));
            children.Add(ReadOfflineRootType(ElementRootType.eConfigSite));
            children.Add(ReadOfflineRootType(ElementRootType.eDefProcessSite));
            children.RemoveAll(x => x == null);
          }
          else
          {
            children.Add(new Element(ElementRootType.eOneElementSearch, null, "favoritesearches") { ParentFolder = this });

            // Sites
            if (HierarchyProvider?.IsInitialized != true)
              throw new InvalidOperationException($"The HierarchyProvider is not set or not Initialized ({HierarchyProvider == null}");
            var sp = CommonWorker.MainSettingsProvider;
            if (sp == null)
              throw new InvalidOperationException($"The MainSettingsProvider is not set!");
            var siteItems = HierarchyProvider.GetSiteItemsSync();
            if (siteItems == null)
              throw new InvalidOperationException($"HierarchyProvider.SiteItems is null!");

            if (sp.IsVisible(SettingsName.eAllGSRFileTypes))
            {
              // Only customer sites whose WebDavName equals GLOBALSITE, ignoring case, become
              // GlobalSite folders; null entries are skipped.
              var gsrFiles = siteItems.Where(s => s != null && s.SiteType == HierarchySiteType.eEvSiteType_Customer && string.Equals(s.WebDavName, "GLOBALSITE", StringComparison.InvariantCultureIgnoreCase));
              foreach (var s in gsrFiles)
                children.Add(new Element(ElementRootType.GlobalSite, s, null) { ParentFolder = this });
            }
            if (sp.IsVisible(SettingsName.eAllGSFolders))
            {
              var custom = siteItems.Where(s => s != null ? s.SiteType == HierarchySiteType.eEvSiteType_ServerSite : false);
              foreach (var s in custom)
                children.Add(new Element(ElementRootType.eCustomerSite, s, null) { ParentFolder = this });
            }
            if (sp.IsVisible(SettingsName.eAllProcessFolders))
            {
              var process = siteItems.Where(s => s != null ? s.SiteType == HierarchySiteType.eEvSiteType_DefProcess : false);
              foreach (var s in process)
                children.Add(new Element(ElementRootType.eDefProcessSite, s, null) { ParentFolder = this });
            }
            if (sp.IsVisible(SettingsName.eConfFolder))
            {
              // Exactly one config folder is added when visible; FirstOrDefault passes null to
              // Element when no configuration site exists.
              children.Add(new Element(ElementRootType.eConfigSite, siteItems.FirstOrDefault(s => s != null ? s.SiteType == HierarchySiteType.eEvSiteType_Configuration : false), null) { ParentFolder = this });
            }

            // Create the mirror items in the background to make sure visible element icons are shown (Icon overlay)
            foreach (var element in children)
              (element as Element)?.EnsureMirrorItemCreated();
          }
        }

        // When ChildrenType lacks eFolders this list is empty.
        return children;
      }
      catch (Exception ex)
      {
        log.Error(ex, "GetChildrenRoot() failed");
      }
      return null;
    }

    public override void Serialize(BinaryWriter writer)
    {
      // The root writes only its header here; SerializeData and DeserializeData handle the fixed
      // string payload.
      ItemSerializeHeader.WriteHeader(writer, this);
    }

    public void SerializeData(BinaryWriter writer)
    {
      ItemSerializeHeader.WriteString(writer, "cyroRel");
    }

    public void DeserializeData(BinaryReader reader, byte version)
    {
      // Reads and discards the string written by SerializeData, so both methods must stay in step
      // to keep the reader positioned.
      ItemSerializeHeader.ReadString(reader);
    }

    public override NSEItem GetChildFromDisplayName(GetChildFromDisplayNameEventArgs e)
    {
      return GetChildFromDisplayNameEx(e);
    }

    public override string GetDisplayName()
    {
      return GetDisplayNameEx(DisplayNameFlags.eNormal);
    }

    public override string GetDisplayNameEx(DisplayNameFlags flags)
    {
      try
      {
        // Example: eForParsing without eInFolder returns the file-system path; adding eInFolder
        // returns the plain name.
        if (!flags.HasFlag(DisplayNameFlags.eInFolder) && flags.HasFlag(DisplayNameFlags.eForParsing))
          return "C:\\cyroRel";
        return "cyroRel";
      }
      catch (Exception ex)
      {
        log.Error(ex, "GetDisplayNameEx({flags}) failed", flags);
      }
      return null;
    }

    public override NSEItem GetChildFromDisplayNameEx(GetChildFromDisplayNameEventArgs e)
    {
      try
      {
        log.Debug("GetChildFromDisplayNameEx: e.DisplayName={DisplayName}, e.AssumeChildExists={AssumeChildExists}", e.DisplayName, e.AssumeChildExists);
        // Empty segments are dropped, so "\GLOBALSITE\Site1.XML\Sub" becomes ["GLOBALSITE",
        // "Site1.XML", "Sub"].
        var pathParts = e.DisplayName.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
        if (pathParts.Length == 0)
          return null;

        var getChildrenFolder = new GetChildrenEventArgs(ChildrenType.eFolders | ChildrenType.eIncludeHidden);
        // The top-level folders are listed before the background work starts and only searched
        // inside it.
        var children = GetChildrenRoot(getChildrenFolder);
        var pbw = new ProgressBackgroundWorker();
        pbw.CanShowProgress = true;
        pbw.CanCancel = false;
        pbw.Caption = Localization.Shell_DownloadingCaption;
        pbw.Description = string.Format(Localization.Shell_DownloadingMessage, Path.GetFileName(e.DisplayName));
        NSEItem result = null;
        // The lambda stores the found item in result, which is returned only when the worker
        // reports Succeeded.
        var pbwResult = pbw.Run((sender) =>
        {
          sender.ReportProgress(20);
          using (new NorneniaStopWatch(swLog, nameof(GetChildFromDisplayNameEx)))
          {
            Element item = null;
            var searchName = pathParts[0];
            string foundGSRName = null;
            // Example: "Site1\Sub" where Site1 is a customer site WebDav name sets searchName to
            // GLOBALSITE and remembers "Site1" as foundGSRName.
            if (!string.IsNullOrEmpty(searchName) && !string.Equals(searchName, "GLOBALSITE", StringComparison.CurrentCultureIgnoreCase))
            {
              // allow GLOBALSITE.XML on first level, we search not for Name.xml but for GLOBALSITE!
              var gswd = CommonWorker.HierarchyProvider.GetSiteItemsSync().BySiteTypes(HierarchySiteType.eEvSiteType_Customer).ByWebDavName(searchName);
              if (gswd != null)
              {
                searchName = "GLOBALSITE";
                foundGSRName = pathParts[0];
              }
            }
            else if (pathParts.Length >= 2 && string.Equals(searchName, "GLOBALSITE", StringComparison.CurrentCultureIgnoreCase) && pathParts[1].Contains('.'))
            {
              // Text before the first dot is taken as the site name: "Site1.XML" gives "Site1".
              var maybeXMLfile = pathParts[1].Split(new char[] { '.' })[0];   // we got a GLOBALSITE\MyFile.XML
              var gswd = CommonWorker.HierarchyProvider.GetSiteItemsSync().BySiteTypes(HierarchySiteType.eEvSiteType_Customer).ByWebDavName(maybeXMLfile);
              if (gswd != null)
              {
                foundGSRName = maybeXMLfile;
                pathParts[0] = foundGSRName;
                // Example: ["GLOBALSITE", "Site1.XML", "Sub"] becomes ["Site1", "XML", "Sub"], is
                // joined into e.DisplayName "Site1\XML\Sub", then part 0 is set back to the
                // GLOBALSITE text as typed.
                pathParts[1] = pathParts[1].Substring(pathParts[1].IndexOf('.') + 1);
                e.DisplayName = string.Join(Path.DirectorySeparatorChar.ToString(), pathParts);
                pathParts[0] = searchName;
              }
            }
            log.Debug("foundGSRName={FoundGSRName}, searchName={SearchName}, e.DisplayName={DisplayName}", foundGSRName, searchName, e.DisplayName);
            foreach (var child in children)
            {
              var childF = child as Element;
              if (childF != null)
              {
                // A child matches on either name form, ignoring case; the first match wins.
                if (childF.GetName(true).Equals(searchName, StringComparison.CurrentCultureIgnoreCase) ||
                    childF.GetName(false).Equals(searchName, StringComparison.CurrentCultureIgnoreCase))
                {
                  item = child as Element;
                  break;
                }
              }
            }
            if (item is null)
              return null;                              // not found

            // A single-segment path resolves to the top-level folder itself.
            if (pathParts.Length == 1)
              return item;

            var folder = item;

            // for Customers, ServerSites and DefProcess (not for Configs) we need to (pre)fetch all TreeItems!
            List<TreeItem> siTreeItems = null;
            HierarchyDocument siDoc = null;
            var rType = folder.elementMetadata.ElemRootType;
            if (rType == ElementRootType.GlobalSite ||
                rType == ElementRootType.eCustomerSite ||
                rType == ElementRootType.eDefProcessSite)
            {
              // Blocks the background thread until the provider returns the tree items and
              // document for the possibly rewritten display name; configuration folders skip this
              // prefetch.
              var res = AsyncHelpers.RunSync(() => CommonWorker.HierarchyProvider.ShellExtension_GetTreeItemsAndDocumentAsync(e.DisplayName));
              if (res.IsSuccess && res.Result != null)
              {
                if (res.Result.Item1 != null)
                {
                  siTreeItems = res.Result.Item1;        // everything below the root node!
                  if (foundGSRName != null)
                  {
                    // prepend the root(!) item with the gsr filename
                    var rootItem = siTreeItems.First();
                    // The first tree item gets the remembered site name and a dot prefixed to its
                    // WebDavName, mirroring the Site1.XML form typed by the user.
                    rootItem.WebDavName = foundGSRName + "." + rootItem.WebDavName;
                  }
                }
                if (res.Result.Item2 != null)
                {
                  siDoc = res.Result.Item2;
                }
              }
            }
            // Walks only the middle segments, using tree item i-1 for segment i. Progress uses
            // integer division: with four parts it reports 40 then 50.
            for (var i = 1; i < pathParts.Length - 1; i++)     // without first and last part
            {
              sender.ReportProgress(20 + ((60 / (pathParts.Length - i))));   // 60 / 3(4) iterations
              log.Debug("Root.GetChildFromDisplayNameEx part={Part}", pathParts[i]);
              folder = folder.GetChild(getChildrenFolder, pathParts[i], false, siTreeItems?.ElementAt(i - 1)) as Element;   // we start(!) with the second folder!
              log.Debug("folder={Folder}", folder);
              if (folder is null)
                return null;
            }
            log.Debug($"folder={folder}", folder);
            if (folder is null)
              return null;
            var reduced = e;
            // Only the last segment is passed on, together with the prefetched document when one
            // was found.
            reduced.DisplayName = pathParts[pathParts.Length - 1];
            log.Debug("Root.GetChildFromDisplayNameEx Now last part={Part}", reduced.DisplayName);
            sender.ReportProgress(99);
            result = folder.GetChildFromDisplayNameExIntern(reduced, null, siDoc);
            log.Debug("result={Result}", result);
          }
          return result;
        });
        if (pbwResult == ProgressBackgroundWorkerStatus.Succeeded)
        {
          log.Debug("pbwResult={pbwResult}, result={result}", pbwResult, result);
          return result;
        }
        log.Debug($"return null");
        return null;
      }
      catch (Exception ex)
      {
        log.Error(ex, "GetChildFromDisplayNameEx() failed");
      }
      log.Debug($"return null");
      return null;
    }

    public override string GetInfoTip()
    {
      return "cyroRel";
    }
    #endregion NSEFolder

    #region NSEItem
    public override int[] GetXPTaskPaneColumnIndices()
    {
      return [0];
    }
    public override int[] GetTileViewColumnIndices()
    {
      return [0];       // Name
    }
    public override int[] GetPreviewDetailsColumnIndices()
    {
      return [0];       // Name
    }

    public override bool OnProperties(ExecuteMenuitemsEventArgs e)
    {
      try
      {
        // Shows a single Details page over the selected children; returns true once shown and
        // false if anything throws.
        var psh = new NSEPropertySheet();
        psh.Caption = "cyroRel";
        psh.HWndParent = e.HWnd;
        psh.Icon = new Icon(Path.Combine(Worker.ICONS, "cyroRel_512.ico"));
        var details = new Details
        {
          Items = e.Children,
        };
        psh.Pages = [details];
        psh.Show();
        return true;
      }
      catch (Exception ex)
      {
        log.Error(ex, "OnProperties() failed");
      }
      return false;
    }
    #endregion NSEItem

    public override string ToString()
    {
      return "ROOT";
    }

    #region Drag&Drop
    public override void GetDataObject(GetDataObjectEventArgs e)
    {
      // Marks the outgoing data object as carrying file data.
      e.DataObject.SetHasFileData();
    }

    public override void OnExternalDrop(NSEDragEventArgs e)
    {
      // External drops only trigger a view refresh here.
      RefreshView();
    }

    public override void DragOver(NSEDragEventArgs e)
    {
      // DragEnter applies the same rule; keep both in step so the effect shown matches the one
      // used on drop.
      if ((e.KeyState & 4) != 0)  // SHIFT
        e.Effect = DragDropEffects.Move;
      else
        e.Effect = DragDropEffects.Copy;
    }

    public override void DragEnter(NSEDragEventArgs e)
    {
      if ((e.KeyState & 4) != 0)  // SHIFT
        e.Effect = DragDropEffects.Move;
      else
        e.Effect = DragDropEffects.Copy;
    }

    public override void DragDrop(NSEDragEventArgs e)
    {
      try
      {
        if (e.Data.GetDataPresent(DataFormats.FileDrop))
        {
          // A file drop with at least one path is sent to the local session as an Archive command
          // with "sync"; a null or empty list shows the same warning as a non-file drop.
          if (e.Data.GetData(DataFormats.FileDrop) is string[] files && files.Length > 0)
          {
            if (CommonWorker.IPCHelper.SendCommandSessionLocal(Nornenia.Unify.Common.IPCMessageCommands.Archive, null, "sync", files))
            {
              e.Data.PerformedDropEffect = e.Effect;
              // The paste result is reported only for move-preferred drops; if sending fails, no
              // effects are set and the view is not refreshed.
              if (e.Data.PreferredDropEffect == DragDropEffects.Move)
                e.Data.PasteSucceded = e.Effect;
              RefreshView();
            }
          }
          else
            MessageBox.Show(Localization.Shell_FileDropNotSupported, "cyroRel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        else
          MessageBox.Show(Localization.Shell_FileDropNotSupported, "cyroRel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      catch (Exception ex)
      {
        log.Error(ex, "DragDrop() failed");
      }
    }
    #endregion Drag&Drop

    #region Context menu
    public override void GetMenuItems(GetMenuitemsEventArgs e)
    {
      // nothing needed here
    }
    #endregion Context menu

    #region Grouping
    public override int CompareTo(NSEItem otherItem, ShellColumn column)
    {
      // Sorting and grouping are left to the base class.
      return base.CompareTo(otherItem, column);
    }
    #endregion Grouping
  }
}
