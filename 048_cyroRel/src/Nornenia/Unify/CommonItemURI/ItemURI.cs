using Nornenia.API;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Serialization;

namespace Nornenia.Unify.CommonItemURI
{
  /// <summary>
  /// Holds one parsed item address; hierarchy id, path tree and document id are the core, while
  /// share, workflow, search form and desk are optional modes that change how BuildItemUrl starts
  /// the text.
  /// </summary>
  [Serializable]
  [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
  [KnownType(typeof(DBNull))]
  public class ItemURI : IUri
  {
    /// <summary>
    /// Same character as HierarchyLevel.separator, the one between a level id and its keys.
    /// </summary>
    public static char _levelPkJoinChar = '$';

    /// <summary>
    /// Parameters after the scheme are split on this character with no escaping, so a parameter
    /// value cannot contain an @ without breaking parsing.
    /// </summary>
    public static char PARAM_SEPARATOR = '@';
    /// <summary>
    /// Separates the numbers inside the share value (share hierarchy id, share level id, share id)
    /// and inside the workflow value (workflow id, task id).
    /// </summary>
    public static char _pipeSeparatorChar = '|';
    public const string Prefix = "nornenia-item://";

    [Obsolete("Use DriveStorageIdTools.RootItemUri", true)]
    public const string Root = Prefix + PARAM_HIERARCHY + "=0";
    /// <summary>
    /// The three share ids are all zero when there is no share; IsShare needs share hierarchy and
    /// level ids nonzero and throws for any other mix.
    /// </summary>
    private int shareHierarchyId;
    private int shareLevelId;
    private int shareId;
    /// <summary>
    /// A nonzero workflow id makes IsWorkflow true, which makes BuildItemUrl write only the wf
    /// parameter (plus any document part) and skip hierarchy and path.
    /// </summary>
    private int workflowId;
    private int taskId;
    /// <summary>
    /// A nonzero search form id adds the sf parameter after the hierarchy and share parameters;
    /// zero means no search form.
    /// </summary>
    private int searchFormId;
    /// <summary>
    /// When set, BuildItemUrl writes only desc=1 plus any document part, and IsRoot reports true
    /// whatever the path holds.
    /// </summary>
    private bool isDesk;

    public const string PARAM_PATH = "path";
    private const string PARAM_HIERARCHY = "hierarchy";
    private const string PARAM_LEVELPAGES = "levelpages";
    public const string PARAM_EID = "eid";

    /// <summary>
    /// The uri link for docs, has the pattern: @eidLink=LinkId_HierarchyId_HierarchyPath_Eid.
    /// To reference a specific Version, the Version parameter has to be set too.
    /// </summary>
    public const string PARAM_EIDLINK = "eidLink";

    private const string PARAM_VERSION = "version";
    private const string PARAM_SHARE = "share";
    private const string PARAM_WF = "wf";
    private const string PARAM_KIDPAGE = "kidpage";
    private const string PARAM_SEARCHFORM = "sf";
    /// <summary>
    /// The desk key is spelled desc; parsing turns the flag on for any non-empty value and
    /// BuildItemUrl writes 1.
    /// </summary>
    private const string PARAM_DESK = "desc";

    /// <summary>
    /// Module part of the uri
    /// </summary>
    protected string module;

    /// <summary>
    /// hierarchy part of the uri
    /// </summary>
    protected int hierarchyID;

    /// <summary>
    /// All other information contained within the uri.
    /// </summary>
    protected HierarchyTree hierarchy;

    /// <summary>
    /// Kept in step by the Eid and EidLink setters: setting a link also sets eid to the link's EID,
    /// and setting Eid clears the link.
    /// </summary>
    private LinkDocEntry eidLink;
    private EID eid;
    /// <summary>
    /// Written as the version parameter only when above zero and a document id is present.
    /// </summary>
    private int eidVersion = 0;

    /// <summary>
    /// The string constructor accepts RecycledDocumentsUri, SharedDocumentsUri, FavoritesRootUri
    /// and FavoritesSearchRootUri as bare words and returns an empty root URI for them;
    /// RecycleBinRootUri and SharedSiteRootUri are not in that list.
    /// </summary>
    public const string RecycleBinRootUri = "recyclebin";
    public const string RecycledDocumentsUri = "recycleddocuments";
    public const string SharedSiteRootUri = "sharedsite";
    public const string SharedDocumentsUri = "shareddocuments";
    public const string FavoritesRootUri = "favorites";
    public const string FavoritesSearchRootUri = "favoritesearches";
    /// <summary>
    /// Search-form URI in hierarchy 0 without its id; an id must be appended, since parsing rejects
    /// an empty or zero sf value.
    /// </summary>
    public const string FavoritesSearchUri = "nornenia-item://hierarchy=0@sf=";

    /// <summary>
    /// The factory methods skip validation: the hierarchy id stays 0 and the path empty, which the
    /// ItemURI(int) constructors would reject.
    /// </summary>
    public static ItemURI FromEid(string eid)
    {
      return new ItemURI() { TextEid = eid };
    }
    public static ItemURI FromSearchForm(int sfId)
    {
      return new ItemURI() { searchFormId = sfId };
    }
    public static ItemURI FromWorkflowId(int wfId)
    {
      return new ItemURI() { workflowId = wfId };
    }
    /// <summary>
    /// The task id only reaches the text when the workflow id is nonzero, because BuildItemUrl
    /// checks IsWorkflow.
    /// </summary>
    public static ItemURI FromWorkflowId(int wfId, int taskId)
    {
      return new ItemURI() { workflowId = wfId, taskId = taskId };
    }
    public static ItemURI FromDesk()
    {
      return new ItemURI() { isDesk = true };
    }
    public static ItemURI FromDesk(string eid)
    {
      return new ItemURI() { isDesk = true, TextEid = eid };
    }

    /// <summary>
    /// Simplifies the uri.
    /// </summary>
    /// <param name="itemUri">Original uri.</param>
    /// <returns>Simplified new uri.</returns>
    public static ItemURI CreateSimple(string itemUri)
    {
      // Parsing throws ArgumentException on malformed text; Simplify then sets every level id to 0
      // so the short form writes keys without the levelId$ prefix.
      var newUri = new ItemURI(itemUri);
      newUri.Simplify();
      return newUri;
    }

    /// <summary>
    /// Default c'tor.
    /// </summary>
    public ItemURI()
    {
      // Must be set before parsing, because the string constructor checks that the text starts
      // with the module and skips its length.
      module = "nornenia-item";
      // An empty tree is a root path: LevelCount 0, no level pages and KidPage 1.
      hierarchy = new HierarchyTree();
    }

    /// <summary>
    /// Rejects a zero hierarchy id; the parameterless constructor and the factories leave it at 0
    /// instead.
    /// </summary>
    public ItemURI(int hierarchyId) : this()
    {
      if (hierarchyId == 0)
      {
        throw new ArgumentException("Invalid ItemURI. The hierarchyId argument has to be set.");
      }

      hierarchyID = hierarchyId;
    }

    /// <summary>
    /// Requires share hierarchy and level ids but allows share id 0, matching IsShare, which tests
    /// only the first two for nonzero.
    /// </summary>
    public ItemURI(int hierarchyId, int shareHierarchyId, int shareLevelId, int shareId) : this(hierarchyId)
    {
      if (hierarchyId == 0 || shareHierarchyId == 0 || shareLevelId == 0)
      {
        throw new ArgumentException("Invalid ItemURI. The hierarchyId, shareHierarchyId and shareLevelId arguments has to be set.");
      }

      this.shareHierarchyId = shareHierarchyId;
      this.shareLevelId = shareLevelId;
      this.shareId = shareId;
    }

    /// <summary>
    /// Strict parse: with no allowed keys, any unknown parameter name throws.
    /// </summary>
    public ItemURI(string url) : this(url, allowedKeys: null) { }

    /// <param name="allowedKeys">Key words to allow as further information within the uri.</param>
    public ItemURI(string url, string[] allowedKeys) : this()
    {
      // Any failure inside, including format errors from Convert.ToInt32 and index errors from
      // short share or workflow values, is rethrown as ArgumentException with the original as
      // inner exception.
      try
      {
        // Null, empty and the four special words leave a root URI with hierarchy 0, no path and no
        // document id.
        if (url == null || String.IsNullOrEmpty(url) || url.Equals(SharedDocumentsUri) || url.Equals(RecycledDocumentsUri) || url.Equals(FavoritesRootUri) || url.Equals(FavoritesSearchRootUri))
          return;

        if (url.IndexOf(module, StringComparison.InvariantCultureIgnoreCase) != 0)
        {
          throw new ArgumentException("Wrong item URI:'" + url + "'!");
        }

        // Collapses a doubled backslash before a comma into the single backslash-comma that
        // HierarchyTree uses between levels.
        url = url.Replace("\\\\,", "\\,");

        string[] paramArray = url.Substring(module.Length + "://".Length).Split(PARAM_SEPARATOR);
        // Paging values are collected as they appear and applied only when path is read, so
        // levelpages and kidpage must come before path; BuildItemUrl writes them in that order.
        string levelPages = null;
        int kidPage = 0;
        bool knowkey = true;
        for (int i = 0; i < paramArray.Length; i++)
        {
          knowkey = true;
          // Each parameter needs exactly one '=': a value holding '=' or an empty segment such as
          // one from '@@' or a trailing '@' throws.
          string[] paramPair = paramArray[i].Split('=');
          if (paramPair.Length != 2)
          {
            throw new ArgumentException("Wrong item URI:'" + url + "'!");
          }
          string key = paramPair[0];
          string value = paramPair[1];

          // Keys match without regard to case, and a repeated key overwrites the earlier value.
          if (string.Equals(key, PARAM_HIERARCHY, StringComparison.InvariantCultureIgnoreCase))
          {
            HierarchyID = Convert.ToInt32(value);
          }
          else if (string.Equals(key, PARAM_LEVELPAGES, StringComparison.InvariantCultureIgnoreCase))
          {
            levelPages = value;
          }
          else if (string.Equals(key, PARAM_PATH, StringComparison.InvariantCultureIgnoreCase))
          {
            // Builds the whole tree here from the paging seen so far; a kidpage or levelpages
            // after path does not reach this tree.
            hierarchy = new HierarchyTree(value, levelPages, kidPage);
          }
          else if (string.Equals(key, PARAM_EID, StringComparison.InvariantCultureIgnoreCase))
          {
            // Setting Eid clears any eidLink read earlier; an eidLink read later replaces eid with
            // the link's EID.
            Eid = new EID(value);
          }
          else if (string.Equals(key, PARAM_EIDLINK, StringComparison.InvariantCultureIgnoreCase))
          {
            // Parse throws on bad link content; through the EidLink setter the link's EID also
            // becomes this URI's eid.
            EidLink = LinkDocEntry.Parse(value, false);
          }
          else if (string.Equals(key, PARAM_VERSION, StringComparison.InvariantCultureIgnoreCase))
          {
            EidVersion = Convert.ToInt32(value);
          }
          else if (string.Equals(key, PARAM_SHARE, StringComparison.InvariantCultureIgnoreCase))
          {
            // Share value is shareHierarchy|shareLevel|share, e.g. share=7|12|3; every part must
            // parse as an integer.
            string[] shareParams = value.Split(_pipeSeparatorChar);
            knowkey = int.TryParse(shareParams[0], out shareHierarchyId);
            if (knowkey)
            {
              knowkey = int.TryParse(shareParams[1], out shareLevelId);
              if (knowkey) knowkey = int.TryParse(shareParams[2], out shareId);
            }
            if (!knowkey)
            {
              throw new ArgumentException(String.Format("Share uri: '{0}' is invalid. The share hierarchy Id or share level Id or share Id is not set.", url));
            }
          }
          else if (string.Equals(key, PARAM_WF, StringComparison.InvariantCultureIgnoreCase))
          {
            // Workflow value is workflowId|taskId; a zero or non-numeric workflow id is rejected
            // and the task id must parse as an integer, so wf=42|0 is valid with task 0.
            string[] wfParams = value.Split(_pipeSeparatorChar);
            knowkey = int.TryParse(wfParams[0], out workflowId);
            knowkey = (workflowId != 0);
            if (knowkey)
            {
              knowkey = int.TryParse(wfParams[1], out taskId);
            }
            if (!knowkey)
            {
              throw new ArgumentException(String.Format("Workflow uri: '{0}' is invalid. The Workflow Id is not set.", url));
            }
          }
          else if (string.Equals(key, PARAM_SEARCHFORM, StringComparison.InvariantCultureIgnoreCase))
          {
            // An empty or zero sf value throws here; a non-number throws from Convert and is
            // rewrapped by the catch below.
            searchFormId = string.IsNullOrEmpty(value) ? 0 : Convert.ToInt32(value);
            if (searchFormId == 0)
            {
              throw new ArgumentException(String.Format("SearchForm uri: '{0}' is invalid. The SearchForm Id is not set.", url));
            }
          }
          else if (string.Equals(key, PARAM_DESK, StringComparison.InvariantCultureIgnoreCase))
          {
            // Any non-empty value, even 0, turns the desk flag on.
            isDesk = !string.IsNullOrEmpty(value);
          }
          else if (string.Equals(key, PARAM_KIDPAGE, StringComparison.InvariantCultureIgnoreCase))
          {
            // An empty kidpage value means page 1.
            kidPage = string.IsNullOrEmpty(value) ? 1 : Convert.ToInt32(value);
          }
          else
          {
            // With an allowed-keys list, listed keys are accepted (matched with case) and their
            // values dropped; keys not in the list fail through knowkey below.
            if (allowedKeys != null)
            {
              knowkey = allowedKeys.Contains(key);
            }
            else
            {
              throw new ArgumentException(String.Format("The item uri is invalid, the parameter '{0}' is unknown!", key));
            }
          }
          if (!knowkey)
          {
            throw new ArgumentException("Wrong item URI '" + url + "' !");
          }
        }
      }
      catch (Exception ex)
      {
        throw new ArgumentException("Wrong item URI '" + url + "' !", ex);
      }
    }

    /// <summary>
    /// Assigns the eid field directly, so an eidLink read from the text stays in place.
    /// </summary>
    public ItemURI(string itemTextUri, EID eid) : this(itemTextUri)
    {
      if (eid == null)
      {
        throw new ArgumentException("Invalid ItemURI. The EID argument has to be set.");
      }
      this.eid = eid;
    }

    /// <summary>
    /// Overrides the workflow id read from the text; the task id read from the text is kept.
    /// </summary>
    public ItemURI(string itemTextUri, EID eid, int workflowId) : this(itemTextUri, eid)
    {
      if (workflowId == 0)
      {
        throw new ArgumentException("Invalid ItemURI. The WorkflowId argument has to be set.");
      }
      this.workflowId = workflowId;
    }

    /// <summary>
    /// Requires both ids nonzero, while the parser accepts task 0.
    /// </summary>
    public ItemURI(string itemTextUri, EID eid, int workflowId, int taskId) : this(itemTextUri, eid)
    {
      if (workflowId == 0 || taskId == 0)
      {
        throw new ArgumentException("Invalid ItemURI. WorkflowId and taskId arguments has to be set.");
      }
      this.workflowId = workflowId;
      this.taskId = taskId;
    }

    /// <summary>
    /// Stores the given tree reference and, unlike ItemURI(int), accepts a zero hierarchy id.
    /// </summary>
    public ItemURI(int hierarchyId, HierarchyTree hierarchyTree) : this()
    {
      this.HierarchyID = hierarchyId;
      this.hierarchy = hierarchyTree;
    }

    /// <summary>
    /// Both lists null gives an empty path; otherwise they must have equal length and pair by
    /// index, so levels [3,4] and folders [10,20] give path 3$10\,4$20.
    /// </summary>
    public ItemURI(int hierarchyId, List<int> levelIds, List<int> folderIds) : this(hierarchyId)
    {
      string exceptionMessage = "Item count doesn't match between levelIds and folderIds.";

      if (levelIds == null && folderIds == null)
      {
        return;
      }

      if (levelIds == null)
      {
        throw new ArgumentException(exceptionMessage);
      }
      if (folderIds == null)
      {
        throw new ArgumentException(exceptionMessage);
      }
      if (levelIds.Count != folderIds.Count)
      {
        throw new ArgumentException(exceptionMessage);
      }

      for (int i = 0; i < levelIds.Count; i++)
      {
        HierarchyLevel level = new HierarchyLevel(levelIds[i], folderIds[i].ToString());
        Hierarchy.Levels.Add(level);
      }
    }

    /// <summary>
    /// Returns the amount of hierarchy levels.
    /// </summary>
    public int RealHierarchyLevelCount
    {
      get
      {
        // A single level whose first key is empty or null counts as zero levels; path=3$ is such a
        // case, since it yields level 3 with one empty key.
        if (Hierarchy?.Levels?.Count == 1 && String.IsNullOrEmpty(FirstPrimaryKeyAsString)) return 0;
        // Returns int.MaxValue when the tree or its level list is null.
        return Hierarchy?.Levels?.Count ?? int.MaxValue;
      }
    }

    /// <summary>
    /// Determines whether specified ItemURI is a child URI.
    /// </summary>
    /// <returns>True if ItemURI is a child URI, otherwise False.</returns>
    /// <exception cref="ArgumentException">Level ids don't match!</exception>.
    public bool IsChild(ItemURI childUri)
    {
      if (IsDesk || IsSearchForm || IsWorkflow)
        return false;//level this uri is a sfUri, wfUri or a desk so there is no child hierarchee
      if (HierarchyID != childUri.HierarchyID)
      {
        //Hierarchy id doesn't match
        return false;
      }
      // The candidate must be strictly deeper; a parent with 2 levels matches only candidates with
      // 3 or more.
      if (RealHierarchyLevelCount >= childUri.RealHierarchyLevelCount)
      {
        //Levels not lower than this uri
        return false;
      }

      // Only this URI's levels are checked as a prefix: equal level ids are required, otherwise
      // the pair is treated as inconsistent and it throws, and keys are compared in simple form so
      // level-id prefixes play no part.
      for (int level = 0; level < RealHierarchyLevelCount; level++)
      {
        if (Hierarchy.Levels[level].LevelId != childUri.Hierarchy.Levels[level].LevelId)
        {
          throw new ArgumentException($"Level ids don't match! One of the following uris are invalid: '{ToString()}', '{childUri.ToString()}'.");
        }

        if (Hierarchy.Levels[level].ToStringSimple() != childUri.Hierarchy.Levels[level].ToStringSimple())
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Compares hierarchy id and path level by level. Without a limit both trees need the same
    /// length; with compareUpToLevel n only the first n levels count, and a tree shorter than n
    /// matches only if the other ends at the same point. Example: limit 3 with two 2-level paths
    /// compares both levels and can return true, while 2 against 3 levels returns false.
    /// </summary>
    public bool IsPathEqual(ItemURI uri, int? compareUpToLevel = null)
    {
      if (uri == null)
      {
        return false;
      }

      if (IsDesk || IsSearchForm || IsWorkflow)
        return false;//level this uri is a sfUri, wfUri or a desk so there is no child hierarchee
      if (HierarchyID != uri.HierarchyID)
        return false;

      if (Hierarchy == null)
        throw new ArgumentException("this.Hierarchy cannot be null");

      if (uri.Hierarchy == null)
        throw new ArgumentException("uri.Hierarchy cannot be null", nameof(uri));

      if (!compareUpToLevel.HasValue)
      {
        if (Hierarchy.LevelCount != uri.Hierarchy.LevelCount)
          return false;
      }

      // With a limit this count may exceed both lengths; the two checks at the top of the loop end
      // it in time.
      int maxLevelCount = compareUpToLevel ?? Hierarchy.LevelCount;

      for (int i = 0; i < maxLevelCount; i++)
      {
        // This stops only when both trees are shorter than the limit. If just one is shorter, the
        // paths are not equal.
        if (compareUpToLevel.HasValue && i >= this.Hierarchy.LevelCount && i >= uri.Hierarchy.LevelCount)
          break;
        if (i >= this.Hierarchy.LevelCount || i >= uri.Hierarchy.LevelCount)
          return false;

        HierarchyLevel thisLevel = Hierarchy.Levels[i];

        if (thisLevel == null)
          throw new ArgumentException($"this.Hierarchy.Levels[{i}] cannot be null");

        HierarchyLevel otherLevel = uri.Hierarchy.Levels[i];

        if (otherLevel == null)
          throw new ArgumentException($"{nameof(uri)}.Hierarchy.Levels[{i}] cannot be null", nameof(uri));

        // Equal positions with different level ids throw instead of returning false.
        if (thisLevel.LevelId != otherLevel.LevelId)
        {
          throw new ArgumentException($"Level ids don't match! One of the following uris are invalid: '{this}', '{uri}'.");
        }

        // Keys are compared in simple form, so level ids and link level ids do not affect the
        // result.
        var thisHierarchyString = GetHierarchyString(thisLevel);
        var otherHierarchyString = GetHierarchyString(otherLevel);
        if (thisHierarchyString != otherHierarchyString)
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Returns null for a null level and rewraps any failure from ToStringSimple, such as a
    /// malformed link key, as ArgumentException.
    /// </summary>
    private static string GetHierarchyString(HierarchyLevel hierarchyLevel)
    {
      try
      {
        return hierarchyLevel?.ToStringSimple();
      }
      catch (Exception e)
      {
        throw new ArgumentException($"Cannot get hierarchyLevel string for: {hierarchyLevel} ", nameof(hierarchyLevel), e);
      }
    }

    /// <summary>
    /// Sets every level id to 0 and rewrites link keys in simple form, both in the path and in the
    /// eidLink's tree; afterwards IsSimple is true whenever the path has a level.
    /// </summary>
    public void Simplify()
    {
      Hierarchy.Simplify();
      EidLink?.Simplify();
    }

    /// <summary>
    /// Indicates whether this instance of a ItemURI is a simple ItemURI.
    /// </summary>
    public bool IsSimple
    {
      get
      {
        // True as soon as one level has id 0, or the eid has a zero archive or archive unit, or
        // the share hierarchy id is negative; an empty path with none of these is not simple.
        foreach (HierarchyLevel level in Hierarchy.Levels)
        {
          if (level.IsSimple)
          {
            return true;
          }
        }

        if (eid != null)
        {
          if (eid.Archive == 0 || eid.ArchiveUnit == 0)
          {
            return true;
          }
        }

        if (ShareHierarchyId < 0)
        {
          return true;
        }

        return false;
      }
    }

    /// <summary>
    /// Gives back count of all levels in this item uri.
    /// </summary>
    /// <returns>Count of all levels in this item uri.</returns>
    public int GetLevelCount() { return hierarchy.LevelCount; }

    /// <summary>
    /// Gives back uri for the specified 0-based index.
    /// </summary>
    public string GetUri(int level)
    {
      // Builds the full form with paging, cut to the first level levels and without the document
      // part; e.g. 2 keeps levels 0 and 1, and a value above LevelCount makes GetHierarchy throw.
      return BuildItemUrl(false, false, false, level, true);
    }

    /// <summary>
    /// Gives back new uri object pointing to the document this uri is linked to.
    /// If this uri is not a link/does not contain a link, then the actual uri is returned.
    /// </summary>
    public ItemURI GetLinkedItemUri()
    {
      // An eid link takes priority: the target URI is rebuilt from the link and this URI's version
      // is carried over.
      if (EidLink != null)
      {
        ItemURI newuri = EidLink.GetLinkItemUri();
        newuri.eidVersion = this.eidVersion;
        return newuri;
      }
      else
      {
        // Otherwise the last link level is expanded: the link's own path comes first, each level
        // after the link is appended, and eid and version are copied. Example: path
        // a\,link:5_9_x\,b becomes hierarchy 9 with path x\,b.
        int linkedLevelIndex = this.Hierarchy.Levels.FindLastIndex((lvl) => lvl.IsLink);
        if (linkedLevelIndex < 0)
          return this;

        var levels = this.Hierarchy.Levels;
        // Reads the first key only; IsLink holds only for levels with exactly one key.
        LinkLevel linkEntry = LinkLevel.TryParseLinkLevel(levels[linkedLevelIndex].PrimaryKeys[0].Value);
        if (linkEntry == null)
          throw new System.ArgumentException("Invalid ItemURI. The link is invalid!");

        ItemURI newuri = linkEntry.GetLinkItemUri();
        for (int level = linkedLevelIndex + 1; level < levels.Count; level++)
        {
          HierarchyLevel currlvl = levels[level];
          newuri.Hierarchy.AddChild(currlvl.LevelId, currlvl.PrimaryKeys);
        }

        newuri.eid = this.Eid;
        newuri.eidVersion = this.eidVersion;
        return newuri;
      }
    }

    /// <summary>
    /// Returns the LinkLevel when the level at the specified index is a link, otherwise null.
    /// If level is smaller than 0 it is relative to the end of the hierarchy.
    /// </summary>
    /// <returns>LinkLevel when the level at the specified index is a link, otherwise null.</returns>
    public LinkLevel TryGetLinkEntry(int level)
    {
      // A negative index counts from the end, so -1 on a 3-level path reads level 2; indexes
      // outside the list throw.
      if (level < 0)
      {
        level = this.Hierarchy.LevelCount + level;
      }
      return this.Hierarchy.Levels[level].TryGetLinkEntry();
    }

    /// <summary>
    /// True with an eid link or with a link level anywhere in the path.
    /// </summary>
    public bool HasLink
    {
      get
      {
        if (EidLink == null)
          return Hierarchy.Levels.Any((lvl) => lvl.IsLink);
        else
          return true;
      }
    }

    /// <summary>
    /// An eid link counts as a link; a plain eid means the URI names a document even when its path
    /// ends in a link level; otherwise the last level decides.
    /// </summary>
    public bool IsLinkItselve
    {
      get
      {
        if (EidLink != null)
          return true;
        if (Eid != null)
          return false;

        return Hierarchy.Levels.LastOrDefault()?.IsLink ?? false;
      }
    }

    /// <summary>
    /// Converts this URI into a Share-URI
    /// </summary>
    /// <param name="shareLevelId">LevelID of the share</param>
    /// <param name="shareHierarchyId">HierarchyID of the share</param>
    public void ConvertToShare(int shareHierarchyId, int shareLevelId, int shareId)
    {
      this.shareHierarchyId = shareHierarchyId;
      this.shareLevelId = shareLevelId;
      this.shareId = shareId;
    }

    /// <summary>
    /// Removes share from uri.
    /// </summary>
    public void RemoveShare()
    {
      this.shareHierarchyId = 0;
      this.shareLevelId = 0;
      this.shareId = 0;

    }

    /// <summary>
    /// Assigns new level paging to this uri.
    /// </summary>
    public void AddNewLevelPage()
    {
      // Pages go into this URI's tree; they appear only in non-short text such as GetUri and
      // Parent, never in ShortUrl.
      AddNewLevelPage(1);
    }

    /// <summary>
    /// Assigns new level paging to this uri.
    /// </summary>
    public void AddNewLevelPage(int page)
    {
      this.hierarchy.LevelPages.Add(page);
    }

    /// <summary>
    /// Removes paging from uri.
    /// </summary>
    public void RemovePaging()
    {
      // Clears level pages and sets KidPage to 0 rather than the default 1.
      if (this.hierarchy.LevelPages.Count > 0)
      {
        this.hierarchy.LevelPages.Clear();
      }

      this.hierarchy.KidPage = 0;
    }

    /// <summary>
    /// Picks the parser by a prefix test with case, unlike the string constructor's test; other
    /// prefixes return null.
    /// </summary>
    public static IUri NewUriType(string path)
    {
      if (path.IndexOf("nornenia-item", StringComparison.Ordinal) == 0)
      {
        return new ItemURI(path);
      }

      if (path.IndexOf("nornenia-xmlitem", StringComparison.Ordinal) == 0)
      {
        return new XmlItemURI(path);
      }

      return null;
    }

    /// <summary>
    /// Same prefix test as NewUriType, but throws for any other prefix instead of returning null.
    /// </summary>
    public static Type GetUriType(string path) {
    if (path.IndexOf("nornenia-item", StringComparison.Ordinal) == 0) {
      return typeof(ItemURI);
    }

    if (path.IndexOf("nornenia-xmlitem", StringComparison.Ordinal) == 0) {
      return typeof(XmlItemURI);
    }

    throw new ArgumentException("Can't retrieve uri type for path:" + path);
  }

  /// <summary>
  /// Throws an exception if EID is not set.
  /// </summary>
  /// <exception cref="ArgumentException"></exception>
  public void CheckEidInUri()
  {
    if (!HasEid)
    {
      throw new ArgumentException(String.Format("The uri '{0}' is not a valid document uri.", ToString()));
    }
  }

  /// <summary>
  /// Returns ShortUrl form.
  /// </summary>
  public override string ToString()
  {
    // Short form: no paging, but with the document id or link and any version.
    return ShortUrl;
  }

  /// <summary>
  /// Returns 'ShortUrl' form as string or null if itemURi is null.
  /// </summary>
  [return: NotNullIfNotNull(nameof(itemUri))]
  public static implicit operator string(ItemURI itemUri) {
    return itemUri?.ToString();
  }

  public bool Equals(ItemURI other, bool ignoreShare, StringComparison comparisonType)
  {
    // Paging is ignored by default.
    return this.Equals(other, ignoreShare, true, comparisonType);
  }

  public bool Equals(ItemURI other, bool ignoreShare, bool ignorePaging, StringComparison comparisonType)
  {
    // Both sides are reparsed from their short text and compared as strings, so only what
    // BuildItemUrl writes can differ, and paging never appears there; a null other parses to an
    // empty root URI.
    ItemURI newThis = new ItemURI(this.ToString());
    ItemURI newOther = new ItemURI(other?.ToString());

    if (ignoreShare)
    {
      newThis.RemoveShare();
      newOther.RemoveShare();
    }

    if (ignorePaging) {
      newThis.RemovePaging();
      newOther.RemovePaging();
    }

    return String.Equals(newThis.ToString(), newOther.ToString(), comparisonType);
  }
  public override bool Equals(object obj)
  {
    // Objects that are not ItemURI become null and compare unequal.
    return this.Equals(obj as ItemURI);
  }

  public bool Equals(ItemURI obj)
  {
    if (obj == null) return false;

    // Compares with share included and with case, under InvariantCulture.
    return this.Equals(obj, false, StringComparison.InvariantCulture);
  }

  public static bool operator ==(ItemURI a, ItemURI b)
  {
    // Same reference, including both null, is equal; one null side is unequal.
    if (object.ReferenceEquals(a, b))
      return true;
    if (a is null || b is null)
      return false;
    return a.Equals(b);
  }

  public static bool operator !=(ItemURI a, ItemURI b)
  {
    return !(a == b);
  }

  /// <summary>
  /// Path ordering only, not a total order: a &gt;= b when a's path text starts with b's and a has
  /// at least as many levels; hierarchy ids and document ids are not compared. The prefix test is
  /// on text, so path 3$1 counts as a prefix of 3$10.
  /// </summary>
  public static bool operator >= (ItemURI a, ItemURI b)
  {
    bool hierarchyPathStartEqual = a.HierarchyPath.IndexOf(b.HierarchyPath, StringComparison.Ordinal) == 0;
    return a.Hierarchy.LevelCount >= b.Hierarchy.LevelCount && hierarchyPathStartEqual;
  }

  public static bool operator <= (ItemURI a, ItemURI b)
  {
    bool hierarchyPathStartEqual = b.HierarchyPath.IndexOf(a.HierarchyPath, StringComparison.Ordinal) == 0;
    return a.Hierarchy.LevelCount <= b.Hierarchy.LevelCount && hierarchyPathStartEqual;
  }

  public static bool operator > (ItemURI a, ItemURI b)
  {
    bool hierarchyPathStartEqual = a.HierarchyPath.IndexOf(b.HierarchyPath, StringComparison.Ordinal) == 0;
    return a.Hierarchy.LevelCount > b.Hierarchy.LevelCount && hierarchyPathStartEqual;
  }

  public static bool operator < (ItemURI a, ItemURI b)
  {
    bool hierarchyPathStartEqual = b.HierarchyPath.IndexOf(a.HierarchyPath, StringComparison.Ordinal) == 0;
    return a.Hierarchy.LevelCount < b.Hierarchy.LevelCount && hierarchyPathStartEqual;
  }

  /// <summary>
  /// Hashes the short text of a reparsed copy, matching Equals, which also compares short text.
  /// </summary>
  public override int GetHashCode()
  {
    ItemURI cleanUri = new ItemURI(this.ToString());
    cleanUri.RemovePaging();
    return cleanUri.ToString().GetHashCode();
  }

  public string AppendItemToUri(int levelId, string pk)
  {
    // Works on a reparsed copy, leaving this URI unchanged; on path 3$10, AppendItemToUri(4, "20")
    // returns text ending in path=3$10\,4$20.
    ItemURI itemUri = new ItemURI(this.ToString());
    HierarchyTree ht = itemUri.Hierarchy;
    ht.AddChild(levelId, new NameValueStringList(new List<NameValue> { new NameValue("", pk) }));
    return itemUri.ToString();
  }

  public void AddItem(int levelId, string pk)
  {
    // Same as AppendItemToUri but changes this URI's tree in place.
    HierarchyTree ht = this.Hierarchy;
    ht.AddChild(levelId, new NameValueStringList(new List<NameValue> { new NameValue("", pk) }));
  }

  /// <summary>
  /// Adds a level with id 0 whose key is the link text, e.g. link:5_9_3:10_4:20 for linked path
  /// 3$10\,4$20 in hierarchy 9; with id 0 the path shows that text without a level prefix.
  /// </summary>
  public void AddLink(int linkid, ItemURI linkUri)
  {
    LinkLevel link = new LinkLevel(linkUri, linkid);
    Hierarchy.AddChild(0, link.ToString());
  }

  public string AppendItemToUri(int levelId, List<NameValue> primaryKeyValues)
  {
    // Keys are kept in the given order; more than one key prints as [name][value] groups joined by
    // !.
    ItemURI itemUri = new ItemURI(this.ToString());

    // Creates an ItemURI for sub-items
    itemUri.Hierarchy.AddChild(levelId, new NameValueStringList(primaryKeyValues));

    return itemUri.ToString();
  }

  public int GetLastLevelPage()
  {
    // Defaults to page 1 when no level pages are stored; GetFirstLevelPage does the same.
    if (this.hierarchy.LevelPages.Count == 0)
    {
      return 1;
    }

    return this.hierarchy.LevelPages[this.hierarchy.LevelPages.Count - 1];
  }

  public int GetFirstLevelPage()
  {
    if (this.hierarchy.LevelPages.Count == 0)
    {
      return 1;
    }

    return this.hierarchy.LevelPages[0];
  }

  /// <summary>
  /// Change the last level page value in this uri.
  /// If no level pages are part of uri, do nothing.
  /// </summary>
  /// <param name="levelPageNumber">Number to replace the last level page with.</param>
  public void ChangeLastLevelPage(int levelPageNumber)
  {
    // With no level pages this changes nothing, and RemoveLastLevelPage below likewise does
    // nothing on an empty list.
    if (this.hierarchy.LevelPages.Count == 0)
    {
      return;
    }

    this.hierarchy.LevelPages[this.hierarchy.LevelPages.Count - 1] = levelPageNumber;
  }

  public void RemoveLastLevelPage()
  {
    if (this.hierarchy.LevelPages.Count > 0)
    {
      this.hierarchy.LevelPages.RemoveAt(this.hierarchy.LevelPages.Count - 1);
    }
  }

  private string GetUriPrefix()
  {
    StringBuilder sb = new StringBuilder();

    sb.AppendFormat("{0}://{1}={2}", module, PARAM_HIERARCHY, hierarchyID);

    // IsShare throws for a half-set share, so writing such a URI fails here.
    if (this.IsShare)
    {
      sb.AppendFormat("{0}{1}={2}{3}{4}{3}{5}", PARAM_SEPARATOR, PARAM_SHARE, this.shareHierarchyId, _pipeSeparatorChar, this.shareLevelId, this.shareId);
    }

    if (this.IsWorkflow)
    {
      sb.AppendFormat("{0}{1}={2}{3}{4}", PARAM_SEPARATOR, PARAM_WF, this.workflowId, _pipeSeparatorChar, taskId);
    }

    if (this.IsSearchForm)
    {
      sb.AppendFormat("{0}{1}={2}", PARAM_SEPARATOR, PARAM_SEARCHFORM, this.searchFormId);
    }

    return sb.ToString();
  }

  [DataMember]
  public int HierarchyID
  {
    get
    {
      return this.hierarchyID;
    }
    set
    {
      this.hierarchyID = value;
    }
  }
  [DataMember]
  public string HierarchyPath
  {
    get
    {
      return hierarchy.ToString();
    }
    // Setting the text builds a new tree, which drops any level pages and resets KidPage to 1.
    set
    {
      hierarchy = new HierarchyTree(value);
    }
  }
  public string LevelDelimiter
  {
    get
    {
      // Gives the level separator, or empty text when the path is empty.
      if (string.IsNullOrEmpty(HierarchyPath))
      {
        return "";
      }

      return @"\,";
    }
  }

  [DataMember]
  public HierarchyTree Hierarchy
  {
    // The tree is returned and stored by reference, so changes made through it alter this URI.
    get { return hierarchy; }
    set { hierarchy = value; }
  }

  public HierarchyLevel Level
  {
    // Last level, or a new empty level on a root path, in which case LevelID is 0 and PrimaryKeys
    // is empty.
    get { return hierarchy.Level; }
  }
  public int LevelID
  {
    get { return hierarchy.LevelId; }
  }

  public NameValueStringList PrimaryKeys
  {
    get { return hierarchy.PrimaryKeys; }
  }

  public string FirstPrimaryKeyAsString
  {
    // Null on a root path; otherwise the first key of the last level.
    get
    { return hierarchy.IsRoot ? null : hierarchy.PrimaryKeys[0].Value?.ToString(); }
  }

  public string PrimaryKeysAsString
  {
    get { return this.hierarchy.PrimaryKeys?.ToString(); }
  }

  [IgnoreDataMember]
  public EID Eid
  {
    get { return eid; }
    set
    {
      eid = value;
      // Clearing the link keeps eid and eidLink consistent; set EidLink, not Eid, when a link is
      // wanted.
      eidLink = null;
    }
  }

  [IgnoreDataMember]
  public LinkDocEntry EidLink
  {
    get { return eidLink; }
    set
    {
      eidLink = value;
      // The link carries the EID, so eid follows it; a null link also clears eid.
      if (value != null)
        eid = value.Eid;
      else
        eid = null;
    }
  }

  public int EidVersion { get { return eidVersion; } set { eidVersion = value; } }

  [MemberNotNullWhen(true, nameof(Eid))]
  [MemberNotNullWhen(true, nameof(TextEid))]
  public bool HasEid
  {
    [MemberNotNullWhen(true, nameof(Eid))]
    [MemberNotNullWhen(true, nameof(TextEid))]
    get
    {
      // True whenever eid is set, whether directly or through a link.
      return eid != null;
    }
  }

  [DataMember(Name = "Eid")]
  public string TextEid
  {
    get { return Eid?.TextEid; }
    // Null or empty text clears both eid and eidLink through the Eid setter; the data contract
    // stores the id under the name Eid as text.
    set { Eid = value == null || String.IsNullOrEmpty(value) ? null : new EID(value); }
  }

  public int ShareHierarchyId
  {
    get { return shareHierarchyId; }
  }

  public int ShareLevelId
  {
    get { return shareLevelId; }
  }

  public int ShareId
  {
    get { return shareId; }
  }

  public bool IsShare
  {
    get
    {
      // All zero means no share; nonzero share hierarchy and level ids mean a share whatever the
      // share id is; any other mix throws.
      if (shareHierarchyId == 0 && shareLevelId == 0 && shareId == 0)
      {
        return false;
      }
      else if (shareHierarchyId != 0 && shareLevelId != 0)
      {
        return true;
      }
      else
      {
        throw new ArgumentException("Share is invalid. The share hierarchy Id or share level Id or share Id is not set.");
      }
    }
  }

  public int WorkflowId
  {
    get
    {
      return workflowId;
    }
  }

  public bool IsWorkflow
  {
    get
    {
      // Nonzero workflow id alone decides; the task id plays no part.
      return workflowId != 0;
    }
  }

  public int TaskId
  {
    get
    {
      return taskId;
    }
  }

  public int SearchFormId
  {
    get
    {
      return searchFormId;
    }
  }
  public bool IsSearchForm
  {
    get
    {
      return searchFormId != 0;
    }
  }

  public bool IsDesk
  {
    get
    {
      return isDesk;
    }
  }

  public string Module
  {
    get { return module; }
    // An empty value is reset to nornenia-item the next time a URL is built.
    set { module = value; }
  }

  public string EncodedUrl
  {
    get
    {
      // URL-encodes the short form so it can be carried as a query value.
      return HttpUtility.UrlEncode(ShortUrl);
    }
  }

  [Obsolete("Dont use this one! Use ShortUrl", true)]
  public string Url
  {
    get
    {
      return BuildItemUrl(false, false, false, null, false, false);
    }
  }

  public string ShortUrl
  {
    get
    {
      // The flags used by ToString: short (no paging), full path, with document part.
      return BuildItemUrl(true, false, false, null, false);
    }
  }

  public string SimpleUrl
  {
    get {
      // Like ShortUrl, but levels and link keys are written without level ids.
      return BuildItemUrl(true, false, false, null, false, true);
    }
  }

  [Obsolete("Dont use this one! Use ShortRootUrl.", true)]
  public string RootUrl
  {
    get
    {
      return BuildItemUrl(false, true, false, null, true, false);
    }
  }

  public string ShortRootUrl
  {
    get
    {
      // Ends at path= with an empty path and no document part; share and search form parameters
      // are kept.
      return BuildItemUrl(true, true, false, null, true, false);
    }
  }

  [Obsolete("Dont use this one! Use ShortItemUrl", true)]
  public string ItemUrl
  {
    get
    {
      return BuildItemUrl(false, false, false, null, true, false);
    }
  }

  public string ShortItemUrl
  {
    get
    {
      // Short form without the document id, link or version.
      return BuildItemUrl(true, false, false, null, true);
    }
  }

  public string SimpleItemUrl
  {
    get
    {
      // Like ShortItemUrl but with levels and link keys written without level ids.
      return BuildItemUrl(true, false, false, null, true, true);
    }
  }

  /// <summary>
  /// All URL properties, GetUri and Parent go through here. getShortUrl drops paging, getRootUrl
  /// leaves the path empty and drops the document part, getParentUrl uses the tree minus its last
  /// level and drops the document part, level keeps only the first level levels, withoutEID drops
  /// the document part and forceSimple writes levels without ids.
  /// </summary>
  private string BuildItemUrl(bool getShortUrl, bool getRootUrl, bool getParentUrl, int? level, bool withoutEID, bool forceSimple = false)
  {
    StringBuilder itemUrl = new StringBuilder();

    // Repairs an empty module in place, so building a URL can change Module.
    if (string.IsNullOrEmpty(module))
    {
      module = "nornenia-item";
    }

    if (IsDesk)
    {
      itemUrl.AppendFormat("{0}://{1}=1", module, PARAM_DESK);
    }
    else if (IsWorkflow)
    {
      itemUrl.AppendFormat("{0}://{1}={2}{3}{4}", module, PARAM_WF, this.workflowId, _pipeSeparatorChar, taskId);
    }
    else
    {
      // The parent of a root tree is an empty tree, so the parent URI of a root is again a root.
      HierarchyTree tree = getParentUrl ? hierarchy.Parent : (level == null ? hierarchy : hierarchy.GetHierarchy(level.Value));

      itemUrl.Append(this.GetUriPrefix());

      // Written before path because the parser applies paging only when it reaches path; pages
      // [1,2] with kid page 3 give @levelpages=1,2@kidpage=3.
      if (!getShortUrl && tree.LevelPages.Count > 0)
      {
        string levelPages = string.Join(",", tree.LevelPages);
        itemUrl.AppendFormat("{0}{1}={2}{0}{3}={4}", PARAM_SEPARATOR, PARAM_LEVELPAGES, levelPages, PARAM_KIDPAGE, tree.KidPage);
      }

      itemUrl.AppendFormat("{0}{1}=", PARAM_SEPARATOR, PARAM_PATH);

      if (!getRootUrl)
      {
        itemUrl.Append(forceSimple ? tree.ToStringSimple() : tree.ToString());
      }
    }

    // An eid link is written as @eidLink=linkid_hierarchy_path_eid in place of @eid; the version
    // follows either form only when above zero.
    if (HasEid && !withoutEID && !getRootUrl && !getParentUrl)
    {
      if (EidLink == null)
      {
        itemUrl.AppendFormat("{0}{1}={2}", PARAM_SEPARATOR, PARAM_EID, this.Eid?.PathFormat());
      }
      else
      {
        itemUrl.Append(EidLink.ToStringWithParam(forceSimple));
      }

      if (EidVersion > 0)
      {
        itemUrl.AppendFormat("{0}{1}={2}", PARAM_SEPARATOR, PARAM_VERSION, EidVersion.ToString());
      }
    }

    return itemUrl.ToString();
  }

  public ItemURI Clone()
  {
    // Copies by writing and reparsing the short text, so paging and anything else missing from
    // that text is not carried over.
    return new ItemURI(ToString());
  }

  public bool IsRoot
  {
    get
    {
      // Desk URIs count as root whatever their path holds.
      return (this.IsDesk || this.hierarchy.Levels.Count == 0);
    }
  }

  /// <summary>
  /// Create new uri for the parent hierarchy.
  /// An uri for a root hierarchy is impossible and will return the root uri.
  /// </summary>
  public IUri Parent
  {
    // Built from the full form with paging, so the parent keeps the level pages up to its depth;
    // the document part is dropped.
    get { return new ItemURI(this.BuildItemUrl(false, false, true, null, true)); }
  }

  public int KidPage
  {
    get { return this.hierarchy.KidPage; }
    set { this.hierarchy.KidPage = value; }
  }

  /// <summary>
  /// Ordered path levels plus paging state; when GetHierarchy cuts the tree to n levels, it keeps
  /// the first n level pages and takes the page at index n as the new KidPage.
  /// </summary>
  [Serializable]
  [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
  [KnownType(typeof(DBNull))]
  public class HierarchyTree : IComparable<ItemURI.HierarchyTree>
  {
    /// <summary>
    /// Written as the two characters backslash and comma; parsing first replaces it with # and
    /// splits on #, so a # inside a key also splits it into separate levels.
    /// </summary>
    public static readonly string separator = @"\,";
    private static readonly string intSeparator = "#";
    /// <summary>
    /// One page number per level; written as levelpages only in non-short URLs.
    /// </summary>
    [XmlArrayItem(typeof(int))]
    internal List<int> LevelPages;
    internal int KidPage;
    private List<HierarchyLevel> levels;

    public List<HierarchyLevel> Levels
    {
      get { return levels; }
    }

    public HierarchyLevel Level
    {
      get
      {
        if (Levels.Count < 1)
        {
          return new HierarchyLevel();
        }

        return Levels[Levels.Count - 1];
      }
    }

    public int LevelCount
    {
      get
      {
        return this.Levels.Count;
      }
    }

    public bool IsRoot
    {
      get
      {
        return LevelCount == 0;
      }
    }

    public int LevelId
    {
      get { return Level.LevelId; }
    }

    public NameValueStringList PrimaryKeys
    {
      get { return Level.PrimaryKeys; }
      set { Level.PrimaryKeys = value; }
    }

    public string FirstPrimaryKeyAsString
    {
      get
      { return IsRoot ? null : PrimaryKeys[0].Value?.ToString(); }
    }

    /// <summary>
    /// Cuts off the last level; on a root tree it returns another empty tree.
    /// </summary>
    public HierarchyTree Parent
    {
      get { return GetHierarchy(Math.Max(Levels.Count - 1, 0)); }
    }

    public HierarchyTree()
    {
      this.levels = new List<HierarchyLevel>();
      this.LevelPages = new List<int>();
      // A new tree starts with no level pages and KidPage 1.
      this.KidPage = 1;
    }

    public HierarchyTree(string hierarchyPath) : this()
    {
      if (hierarchyPath != null && !String.IsNullOrEmpty(hierarchyPath))
      {
        // Empty pieces are dropped, so a doubled or trailing separator adds no empty level.
        string[] splittedPath = hierarchyPath.Replace(HierarchyTree.separator, HierarchyTree.intSeparator).Split(HierarchyTree.intSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        foreach (var s in splittedPath)
        {
          if (!String.IsNullOrEmpty(s))
          {
            this.levels.Add(new HierarchyLevel(s));
          }
        }
      }
    }

    public HierarchyTree(string hierarchyPath, string levelPages, int kidPage)
        : this(hierarchyPath)
    {
      if (levelPages != null && !String.IsNullOrEmpty(levelPages))
      {
        // A comma list of integers; a non-number throws, and the ItemURI parser rewraps that as
        // ArgumentException.
        string[] lps = levelPages.Split(',');
        this.LevelPages = lps.Select(x => Int32.Parse(x)).ToList();
      }

      this.KidPage = kidPage;
    }

    public HierarchyTree(List<HierarchyLevel> hLevels) : this()
    {
      this.levels.AddRange(hLevels);
    }

    public HierarchyTree(List<HierarchyLevel> hLevels, List<int> levelPages, int kidPage) : this(hLevels)
    {
      // Stores the given page list reference without copying.
      LevelPages = levelPages;
      KidPage = kidPage;
    }

    public override string ToString()
    {
      return ToString(false, separator, HierarchyLevel.separator);
    }

    public string ToLinkString(bool forceSimple)
    {
      return ToString(forceSimple, '_'.ToString(), ':');
    }

    /// <summary>
    /// Joins levels with separatorLevel and writes each as id, separatorLevelId and keys, or in
    /// simple form when forced; levels (3,'10') and (4,'20') give 3$10\,4$20 normally and 3:10_4:20
    /// as link string.
    /// </summary>
    protected string ToString(bool forceSimple, string separatorLevel, char separatorLevelId)
    {
      string temp = "";
      foreach (HierarchyLevel level in levels)
      {
        // The separator depends on the text built so far, so a level that prints empty at the
        // start is followed by no separator.
        if (levels.Count > 1 && !String.IsNullOrEmpty(temp))
          temp += separatorLevel;

        temp += forceSimple ? level.ToStringSimple() : level.ToString(separatorLevelId);
      }
      return temp;
    }


    /// <summary>
    /// Same result as ToString(true, separator, ...): every level in simple form, joined by
    /// backslash-comma.
    /// </summary>
    public string ToStringSimple()
    {
      StringBuilder sb = new StringBuilder();
      foreach (HierarchyLevel level in levels)
      {
        if (levels.Count > 1 && sb.Length > 0)
        {
          sb.Append(HierarchyTree.separator);
        }

        sb.Append(level.ToStringSimple());
      }
      return sb.ToString();
    }

    public HierarchyTree AddRange(List<HierarchyLevel> itemUriLevels)
    {
      levels.AddRange(itemUriLevels);
      return this;
    }

    /// <summary>
    /// AddChild and AddRange return this tree so calls can be chained.
    /// </summary>
    public HierarchyTree AddChild(int level, NameValueStringList primaryKeyValues)
    {
      levels.Add(new HierarchyLevel(level, primaryKeyValues));
      return this;
    }

    public HierarchyTree AddChild(int level, string primaryKeyValue)
    {
      levels.Add(new HierarchyLevel(level, primaryKeyValue));
      return this;
    }

    /// <summary>
    /// Creates a copy of the operating hierarchy limited to a certain level.
    /// </summary>
    /// <param name="level">Level index</param>
    /// <exception cref="ArgumentException">Oversized level index</exception>
    public HierarchyTree GetHierarchy(int level)
    {
      // Keeps the first level levels and, when paging exists, their pages; the page at index level
      // becomes the new KidPage, or 1 when cutting at full length. Example: 3 levels with pages
      // [1,2,5] cut at 2 give pages [1,2] and KidPage 5.
      if (level <= this.Levels.Count)
      {
        int kidPageLevel = 1;
        List<int> pages = new List<int>();
        if (LevelPages.Count > 0)
        {
          pages = LevelPages.GetRange(0, level);
          kidPageLevel = level == Levels.Count ? 1 : LevelPages[level];
        }

        return new HierarchyTree(this.Levels.GetRange(0, level), pages, kidPageLevel);
      }
      else
      {
        throw new ArgumentException("Levelindex is too high for this Hierarchytree.");
      }
    }

    public int CompareTo(HierarchyTree other)
    {
      if (other == null)
        return 1;

      // Orders by ordinal comparison of the text form; any tree sorts after null.
      return String.Compare(ToString(), other.ToString(), StringComparison.Ordinal);
    }

    internal void Simplify()
    {
      foreach (var hl in this.levels)
      {
        hl.Simplify();
      }
    }

  }

  /// <summary>
  /// One path step: an integer level id, where 0 means no id is written, and a list of primary
  /// keys, either one bare value or several [name][value] pairs joined by !.
  /// </summary>
  [Serializable]
  [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
  [KnownType(typeof(DBNull))]
  public class HierarchyLevel
  {
    public static readonly char separator = '$';
    public static readonly char pkSeparator = '!';
    public static readonly string pkElementStart = "[";
    public static readonly string pkElementEnd = "]";

    private int levelId;
    private NameValueStringList primaryKeys;

    public int LevelId { get { return levelId; } }

    /// <summary>
    /// Level id 0 writes no id prefix, and IsSimple on ItemURI becomes true when any level has it.
    /// </summary>
    public bool IsSimple { get { return levelId == 0; } }

    public NameValueStringList PrimaryKeys
    {
      get
      {
        return this.primaryKeys;
      }
      set { primaryKeys = value; }
    }

    public bool IsPkValid { get { return this.PrimaryKeys.Count > 0; } }

    public HierarchyLevel()
    {
      this.levelId = 0;
      this.primaryKeys = new NameValueStringList();
    }

    public HierarchyLevel(string levelInfo)
        : this()
    {
      // Accepts id$keys or keys alone; more than one $ throws. Example: 3$[a][1]![b][2] gives
      // level 3 with keys a=1 and b=2, while 10 gives level 0 with one unnamed key 10.
      string[] elemets = levelInfo.Split(separator);

      string pkElement = String.Empty;
      if (elemets.Length == 2)
      {
        this.levelId = Convert.ToInt32(elemets[0]);
        pkElement = elemets[1];
      }
      else if (elemets.Length == 1)
      {
        pkElement = elemets[0];
      }
      else
      {
        throw new ArgumentException("Invalid hierarchy level '" + levelInfo + "' in item URI!");
      }

      string[] pkElements = pkElement.Split(pkSeparator);

      foreach (string pk in pkElements)
      {
        // Each key piece needs zero or two bracket groups: zero takes the whole piece as an
        // unnamed value, two give name and value, any other count throws.
        MatchCollection matches = Regex.Matches(pk, string.Format(@"\{0}(.*?)\{1}", pkElementStart, pkElementEnd));
        if (matches.Count == 0)
        {
          primaryKeys.Add(new NameValueString("", pk));
        }
        else if (matches.Count == 2)
        {
          string name = matches[0].Value.Replace(pkElementStart, "").Replace(pkElementEnd, "");
          string value = matches[1].Value.Replace(pkElementStart, "").Replace(pkElementEnd, "");
          primaryKeys.Add(new NameValueString(name, value));
        }
        else
        {
          if (IsSimple)
          {
            throw new ArgumentException(string.Format("Invalid level definition '{0}' for the URI. Syntax: levelid{1}primarykeyvalue or levelid{1}[primarykeyid1][primarykeyvalue1]{2}...{2}[primarykeyidN][primarykeyvalueN]",levelInfo, separator, pkSeparator));
          }
          else
          {
            throw new ArgumentException(string.Format("Invalid level definition '{0}' for the URI. Syntax: primarykeyvalue or [primarykeyid1][primarykeyvalue1]{1}...{1}[primarykeyidN][primarykeyvalueN]", levelInfo, pkSeparator));
          }
        }
      }
    }

    public HierarchyLevel(int level, NameValueStringList primaryKeyValues)
        : this()
    {
      this.levelId = level;
      this.primaryKeys = primaryKeyValues;
    }

    public HierarchyLevel(int level, string primaryKeyValue)
        : this(level, new NameValueStringList { new NameValueString("", primaryKeyValue) })
    {
    }

    public void Simplify()
    {
      // A link key is rewritten with its inner levels set to id 0, e.g. link:5_9_3:10_4:20 becomes
      // link:5_9_10_20; then this level's own id is dropped.
      var linkEntry = TryGetLinkEntry();
      if (linkEntry != null) {
        linkEntry.Hierarchy?.Simplify();
        PrimaryKeys[0].Value = linkEntry.ToString();
      }
      this.levelId = 0;
    }

    public override string ToString()
    {
      return this.ToString(HierarchyLevel.separator);
    }

    public string ToString(char separatorLevelId)
    {
      string valueString = string.Empty;
      // A single key prints as its bare value without its name; several keys print as
      // [name][value] groups joined by !.
      if (this.PrimaryKeys.Count == 1)
      {
        valueString = this.PrimaryKeys[0].Value;
      }
      else
      {
        int i = 0;
        foreach (var nvs in this.PrimaryKeys)
        {
          i++;
          valueString += $"{(i == 1 ? "" : pkSeparator.ToString())}[{nvs.Name}][{nvs.Value}]";
        }
      }

      // Id 0 prints keys alone; otherwise id, the given separator, then keys.
      if (this.IsSimple)
        return valueString;
      else
        return LevelId.ToString() + separatorLevelId + valueString;
    }

    /// <summary>
    /// Returns a simple ItemURI (without eid and eidLink).
    /// </summary>
    public string ToStringSimple()
    {
      // Never writes the level id; a link key is written in simple form.
      if (this.PrimaryKeys.Count == 1)
      {
        var liteEntry = TryGetLinkEntry();
        if (liteEntry != null)
          return liteEntry.ToString(true);
        return this.PrimaryKeys[0].Value;
      }
      else
      {
        StringBuilder valueString = new StringBuilder();
        int i = 0;
        foreach (var nvs in this.PrimaryKeys)
        {
          i++;
          valueString.AppendFormat("{0}[{1}][{2}]", i == 1 ? "" : pkSeparator.ToString(), nvs.Name, nvs.Value);
        }
        return valueString.ToString();
      }
    }

    public bool IsLink
    {
      get
      {
        // A level is a link when it has exactly one key whose value starts with link:.
        return this.PrimaryKeys.Count == 1 && this.PrimaryKeys[0].Value?.StartsWith(LinkLevel.LinkPrefix) == true;
      }
    }

    public LinkLevel TryGetLinkEntry()
    {
      // Only single-key levels can be links; TryParseLinkLevel returns null when the value lacks
      // the link format.
      if (this.PrimaryKeys.Count == 1)
      {
        return LinkLevel.TryParseLinkLevel(this.PrimaryKeys[0].Value);
      }
      return null;
    }

    public ItemURI GetLinkItemUri()
    {
      return this.TryGetLinkEntry()?.GetLinkItemUri();
    }
  }

  /// <summary>
  /// A path-level value that points into another hierarchy: link: then link id, hierarchy id and
  /// that hierarchy's levels written as id:key, all joined by _.
  /// </summary>
  public class LinkLevel
  {
    /// <summary>
    /// The text prefix to identify a link level.
    /// The ItemURI needs a path pattern: "path=0$link:LinkID_hierarchyID_HierarchyTreePath" to be identified as a link.
    /// </summary>
    public const string LinkPrefix = "link:";

    /// <summary>
    /// Splitter between the Link-LinkID and the path (hierarchyID_HierarchyTreePath)
    /// The ItemURI needs a path pattern: "path=0$link:LinkID_hierarchyID_HierarchyTreePath" to be identified as a link.
    /// </summary>
    public const char SplitPath = '_';

    /// <summary>
    /// Splitter seperating the HierarchyLevel ID and its PrimaryKeys.
    /// The ItemURI needs a path pattern: "path=0$link:LinkID_hierarchyID_HierarchyTreePath" to be identified as a link.
    /// </summary>
    public const char SplitLevelId = ':';

    public int LinkId = 0;
    public int HierarchyId;
    /// <summary>
    /// The ItemURI can also be written to string format by using the function 'ToString'.
    /// </summary>
    public HierarchyTree Hierarchy;

    public override string ToString()
    {
      return ToString(false);
    }

    public string ToString(bool forceSimple)
    {
      // LinkId 5, HierarchyId 9 and levels (3,'10'),(4,'20') give link:5_9_3:10_4:20; the simple
      // form gives link:5_9_10_20.
      return $"{LinkPrefix}{LinkId}{SplitPath}{HierarchyId}{SplitPath}{Hierarchy?.ToLinkString(forceSimple)}";
    }

    public static LinkLevel TryParseLinkLevel(string link)
    {
      // Null and text that CaclulateLinkLevel cannot read give null, but a level part with more
      // than one colon or a non-numeric level id still throws.
      if (link == null || (String.IsNullOrEmpty(link) && !link.StartsWith(LinkPrefix)))
        return null;

      var tuple = CaclulateLinkLevel(link);
      if (tuple.Hierarchy != null)
        return new LinkLevel(tuple.Hierarchy, tuple.HieracyId, tuple.LinkId);

      return null;
    }

    public LinkLevel(ItemURI itemUri, int linkId)
    {
      if (itemUri == null)
        throw new ArgumentNullException(nameof(itemUri), "The provided parameter 'itemUri' is null!");

      // Takes the given URI's tree by reference rather than copying it.
      this.Hierarchy = itemUri.Hierarchy;
      this.HierarchyId = itemUri.HierarchyID;
      this.LinkId = linkId;
    }

    /// <summary>
    /// Creates the link object from the Link string.
    /// </summary>
    /// <param name="link">Link of this object</param>
    public LinkLevel(string link)
    {
      // Throws instead of returning null when the text is not a link.
      var tuple = CaclulateLinkLevel(link);
      if (tuple.Hierarchy == null)
        throw new ArgumentException("Argument is not a valid LinkEntry '" + link + "'!");

      this.Hierarchy = tuple.Hierarchy;
      this.HierarchyId = tuple.HieracyId;
      this.LinkId = tuple.LinkId;
    }
    private LinkLevel(HierarchyTree hierarchy, int hierarchyId, int linkId)
    {
      this.Hierarchy = hierarchy;
      this.HierarchyId = hierarchyId;
      this.LinkId = linkId;
    }

    public ItemURI GetLinkItemUri()
    {
      // Builds a new URI in the link's hierarchy with the link's levels, sharing their key lists;
      // a zero HierarchyId makes ItemURI(int) throw.
      ItemURI newuri = new ItemURI(HierarchyId);
      if (Hierarchy != null)
      {
        foreach (var level in Hierarchy.Levels)
        {
          newuri.Hierarchy.AddChild(level.LevelId, level.PrimaryKeys);
        }
      }
      return newuri;
    }

    /// <summary>
    /// Needs link: and at least three _ parts: integer link id, integer hierarchy id, then one or
    /// more levels as key or id:key; link:5_9_3:10 gives link 5, hierarchy 9 and one level
    /// (3,'10').
    /// </summary>
    private static (HierarchyTree Hierarchy, int HieracyId, int LinkId) CaclulateLinkLevel(string link)
    {
      if (String.IsNullOrEmpty(link))
        return (null, 0, 0);

      string path;
      if (link.StartsWith(LinkPrefix))
      {
        path = link.Substring(LinkPrefix.Length);
      }
      else
      {
        return (null, 0, 0);
      }

      string[] splitted = path.Split(SplitPath);
      if (splitted.Length < 3)
        return (null, 0, 0);

      if (!int.TryParse(splitted[0], out int linkId) || !int.TryParse(splitted[1], out int hierarchyId))
        return (null, 0, 0);

      HierarchyTree hierarchy = new HierarchyTree();
      for (int splitIndex = 2; splitIndex < splitted.Length; splitIndex++)
      {
        var innerSplit = splitted[splitIndex].Split(LinkLevel.SplitLevelId);
        if (innerSplit.Length == 1)
        {
          hierarchy.AddChild(0, innerSplit[0]);
        }
        else if (innerSplit.Length == 2)
        {
          hierarchy.AddChild(Convert.ToInt32(innerSplit[0]), innerSplit[1]);
        }
        else
        {
          throw new ArgumentException($"Invalid hierarchy level '{splitted[splitIndex]}' in the link '{link}'!", "link");
        }
      }

      return (hierarchy, hierarchyId, linkId);
    }
  }

  /// <summary>
  /// Same packing as LinkLevel for a document, carried in the eidLink parameter:
  /// linkid_hierarchyid_levels_eid, where the last part is the EID and the parts between are
  /// levels.
  /// </summary>
  public class LinkDocEntry
  {
    /// <summary>
    /// Start splitter for the link structure, that links to document (combined with a EID).
    /// </summary>
    public const string LinkPrefixDoc = "@" + ItemURI.PARAM_EIDLINK + "=";
    /// <summary>
    /// Splitter for this structure (EidLink content): linkID_hierarchyID_HierarchyTree_eid
    /// </summary>
    public const char SplitPath = '_';
    /// <summary>
    /// Splitter between the level id and the primary key of a hierarchy level within the EidLink content.
    /// </summary>
    public const char SplitLevelId = ':';

    /// <summary>
    /// The eid of the document.
    /// </summary>
    public EID Eid { get; set; }
    /// <summary>
    /// The relation id (id of link table entry).
    /// </summary>
    public int LinkId = 0;
    /// <summary>
    /// The hierarchyId where the target document (eid) is located.
    /// </summary>
    public int HierarchyId;
    /// <summary>
    /// The ItemURI can also be written to string format by using the function 'ToString'.
    /// </summary>
    public HierarchyTree Hierarchy;

    public override string ToString()
    {
      return ToString(false);
    }

    public string ToString(bool forceSimple)
    {
      // LinkId 5, HierarchyId 9 and level (3,'10') give 5_9_3:10_ followed by the EID's path form.
      return $"{LinkId}{SplitPath}{HierarchyId}{SplitPath}{Hierarchy?.ToLinkString(forceSimple)}{SplitPath}{Eid?.PathFormat()}";
    }

    public string ToStringWithParam(bool forceSimple)
    {
      // Adds the @eidLink= prefix so BuildItemUrl can append the result straight after the path.
      return LinkPrefixDoc + ToString(forceSimple);
    }

    /// <summary>
    /// Try to parse the linkEID content.
    /// </summary>
    /// <param name="linkEID">The EID content to parse; with or without the full EID param.</param>
    /// <param name="includeParam">If the eidLink should be parsed with the full EID path separator: @eidLink=...; <see cref="ItemURI.LinkDocEntry.LinkPrefixDoc"/></param>
    /// <returns>The created new LinkEntry instance.</returns>
    public static LinkDocEntry TryParse(string linkEID, bool includeParam)
    {
      return ParseInternal(linkEID, includeParam, false);
    }

    /// <summary>
    /// Parses the linkEID content.
    /// Throws an ArgumentNullException when linkEID is null/empty.
    /// Throws an ArgumentException when the linkEID could not be parsed with the provided content.
    /// </summary>
    /// <param name="linkEID">The EID content to parse; with or without the full EID param.</param>
    /// <param name="includeParam">If the eidLink should be parsed with the full EID path separator: @eidLink=...; <see cref="ItemURI.LinkDocEntry.LinkPrefixDoc"/></param>
    /// <returns>The created new LinkEntry instance.</returns>
    public static LinkDocEntry Parse(string linkEID, bool includeParam)
    {
      return ParseInternal(linkEID, includeParam, true);
    }

    private static LinkDocEntry ParseInternal(string linkEID, bool includeParam, bool throwOnError)
    {
      if (string.IsNullOrEmpty(linkEID))
      {
        if (throwOnError)
          throw new ArgumentNullException($"The parameter linkEID is empty!");
        return null;
      }

      if (includeParam)
      {
        if (!linkEID.StartsWith(LinkPrefixDoc))
        {
          if (throwOnError)
            throw new ArgumentException($"The '{ItemURI.PARAM_EIDLINK}' is invalid ({linkEID}). It does not start with {ItemURI.PARAM_EIDLINK}!");
          return null;
        }

        linkEID = linkEID.Substring(LinkPrefixDoc.Length);
      }

      LinkDocEntry newentry = new LinkDocEntry();
      if (newentry.SetLinkLevel(linkEID, throwOnError))
        return newentry;

      return null;
    }

    /// <summary>
    /// Needs a document id; takes the URI's tree by reference along with its hierarchy id and EID.
    /// </summary>
    public LinkDocEntry(ItemURI uri, int linkId)
    {
      if (uri == null)
        throw new ArgumentNullException("ItemURI uri", "The provided parameter 'ItemURI' is null!");

      if (!uri.HasEid)
        throw new ArgumentNullException("ItemURI uri", "The provided parameter 'ItemURI' does not have a EID!");

      this.Hierarchy = uri.Hierarchy;
      this.HierarchyId = uri.HierarchyID;
      this.LinkId = linkId;
      this.Eid = uri?.Eid;
    }

    /// <summary>
    /// Creates the link object from the Link string.
    /// </summary>
    /// <param name="link">Link of this object</param>
    public LinkDocEntry(string link)
    {
      // Throws on any malformed text.
      SetLinkLevel(link, true);
    }


    /// <summary>
    /// Used by ParseInternal, which fills the entry through SetLinkLevel.
    /// </summary>
    private LinkDocEntry()
    {
    }

    public ItemURI GetLinkItemUri()
    {
      ItemURI newuri = new ItemURI(HierarchyId);
      if (Hierarchy != null)
      {
        foreach (var level in Hierarchy.Levels)
        {
          newuri.Hierarchy.AddChild(level.LevelId, level.PrimaryKeys);
        }
      }
      // Same as LinkLevel.GetLinkItemUri, but the document id is also set on the new URI.
      newuri.Eid = this.Eid;
      return newuri;
    }

    /// <summary>
    /// Needs at least four _ parts: link id, hierarchy id, level parts, and the last part, which
    /// goes to EID.TryParse; HierarchyId, LinkId and Hierarchy are assigned only after every check
    /// passes.
    /// </summary>
    private bool SetLinkLevel(string linkEID, bool throwOnError)
    {
      if (string.IsNullOrEmpty(linkEID))
      {
        if (throwOnError)
          throw new ArgumentNullException($"The parameter linkEID is empty!");
        return false;
      }

      string[] splitted = linkEID.Split(SplitPath);

      if (splitted.Length < 4)
      {
        if (throwOnError)
          throw new ArgumentException($"The '{ItemURI.PARAM_EIDLINK}' is invalid ({linkEID}). Not enough data!");
        return false;
      }

      if (!int.TryParse(splitted[0], out int linkId) || !int.TryParse(splitted[1], out int hierarchyId))
      {
        if (throwOnError)
          throw new ArgumentException($"The '{ItemURI.PARAM_EIDLINK}' is invalid ({linkEID}). LinkId or HierarchyId are not numbers!");
        return false;
      }

      var hierarchy = new HierarchyTree();
      int lastIndex = splitted.Length - 1;
      for (int splitIndex = 2; splitIndex < splitted.Length - 1; splitIndex++)
      {
        var innerSplit = splitted[splitIndex].Split(LinkLevel.SplitLevelId);
        if (innerSplit.Length == 1)
        {
          hierarchy.AddChild(0, innerSplit[0]);
        }
        else if (innerSplit.Length == 2)
        {
          hierarchy.AddChild(Convert.ToInt32(innerSplit[0]), innerSplit[1]);
        }
        else
        {
          throw new ArgumentException($"The '{ItemURI.PARAM_EIDLINK}' is invalid ({linkEID}). Invalid hierarchy level '{splitted[splitIndex]}' in the link '{linkEID}'!");
        }
      }

      Eid = EID.TryParse(splitted[lastIndex]);
      if (Eid == null)
      {
        if (throwOnError)
          throw new ArgumentException($"The '{ItemURI.PARAM_EIDLINK}' is invalid ({linkEID}). Invalid EID!");
        return false;
      }
      this.HierarchyId = hierarchyId;
      this.LinkId = linkId;
      this.Hierarchy = hierarchy;
      return true;
    }

    internal void Simplify()
    {
      // Sets every level id in the link's tree to 0; a null tree is left alone.
      this.Hierarchy?.Simplify();
    }
  }
}

}
