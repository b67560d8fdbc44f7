/*
 * Serves two content-server requests: ViewDoc, which redirects a caller to a configured web
 * viewer, and ServerInfo, which reports server and repository status. Exec_ViewDoc reads contRep
 * and docId, resolves docId to an EID where possible, and expands that EID through the
 * repository's EidMapping into a list of candidate repositories. Each candidate is tried in turn.
 * The first one that yields a URL gets the redirect, and not-found messages gathered from earlier
 * candidates are dropped; if every candidate fails, the messages become a 404. The private helpers
 * look up document descriptions, EIDs, cached user ids and folder-hierarchy item URIs in the
 * archive database for that redirect, while Exec_ServerInfo writes plain name/value text or HTML
 * tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Caching;
using System.Security.Principal;
using System.Text;
using System.Web;
using System.Web.Services;
using cyroRel.Templates.Engine;
using cyroRel.Web.Secure;
using log4net;
using Microsoft.Extensions.DependencyInjection;
using Nornenia;
using Nornenia.Archive;
using static Nornenia.DB.DBAccess;
using Nornenia.DB;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Utils;
using EID = Nornenia.Archive.EID;

namespace BriveVan.ContentServer {
  public partial class ArchiveLink : IHttpHandler {
    /// <summary>
    /// Calls TryIfEid and, only when it returns an EID and the repository defines EidMapping,
    /// collects every mapped repository whose Archive and Unit equal the EID's. The mapping is null
    /// when there is no EID or no mapping section, and callers then fall back to rep alone. When a
    /// mapping exists but no entry matches, an empty list is returned as it is.
    /// </summary>
    public static
      (EID eid, List<Repository> repositoryMapping)
      TryIfEidWithMapping(string sapDocId,
                          Repository rep,
                          INorneniaArchive paa) {
      EID eid = TryIfEid(sapDocId, rep, paa);
      List<Repository> repositoryMapping = null;
      if (eid != null && rep.EidMapping != null) {
        repositoryMapping = new List<Repository>();
        foreach (EidMappingElement eidmapping in rep.EidMapping) {
          if (eidmapping.Archive == eid.Archive
              && eidmapping.Unit == eid.ArchiveUnit) {
            // Entries are added in EidMapping order, which is the order in which Exec_ViewDoc
            // later tries the repositories.
            repositoryMapping.Add(GetRepository(eidmapping.RepositoryName));
          }
        }
      }

      return (eid, repositoryMapping);
    }

    /// <summary>
    /// The location id is fetched from a new connection only on the first call and kept in the
    /// static s_LocationId; every later call returns that stored value without connecting.
    /// </summary>
    static public int GetLocationId() {
      if (!s_LocationId.HasValue) {
        s_LocationId = Connect().Location;
      }

      return s_LocationId.Value;
    }

    #region ArchiveLink functions	

    /// <summary>
    /// Searches the descriptive values of the repository's own archive and unit for a SAPDOCID
    /// match. Returns the first hit, or null when the search returns null or an empty list.
    /// </summary>
    private IDocumentDescription FindDoc(INorneniaArchive paa,
                                         Repository rep,
                                         string sapDocId) {
      IList<IDocumentDescription> docDesc = paa.SearchDocumentsDesc(
        rep.ArchId,
        rep.UnitId,
        new DescValue("SAPDOCID", sapDocId)
      );
      if (docDesc == null)
        return null;
      return docDesc.FirstOrDefault();
    }

    /// <summary>
    /// Unlike the overload above, the search uses the EID's own archive and unit rather than a
    /// repository's, and matches on DOCID.
    /// </summary>
    private IDocumentDescription FindDoc(INorneniaArchive paa,
                                         EID eid) {
      IList<IDocumentDescription> docDesc = paa.SearchDocumentsDesc(
        eid.Archive,
        eid.ArchiveUnit,
        new DescValue("DOCID", eid.DocID)
      );
      if (docDesc == null)
        return null;
      return docDesc.FirstOrDefault();
    }

    /// <summary>
    /// Reads DOCID for the given SAPDOCID straight from the unit's descriptive table, without
    /// loading a description. The value goes in as a 50-character AnsiString parameter, and only
    /// the table name is spliced into the SQL.
    /// </summary>
    private EID FindEID(INorneniaArchive paa,
                        Repository rep,
                        string sapDocId) {
      using (NorneniaDBConnection con = paa.GetDbConnection(rep.ArchId)) {
        using (NorneniaDBCommand cmd = con.CreateCommand()) {
          string tableName = paa.GetTableName(rep.ArchId, rep.UnitId).Desc;
          cmd.CommandText =
            $"SELECT DOCID from {tableName} where SAPDOCID = {cmd.AddParameterIn("SAPDOCID", DbType.AnsiString, sapDocId, 50)}";
          // Convert.ToString turns both a missing row (null) and a DB null into an empty string,
          // so both cases end in the null return below.
          string eidStr = Convert.ToString(cmd.ExecuteScalar());
          if (string.IsNullOrEmpty(eidStr)) {
            return null;
          }

          // The resulting EID takes the connection's location and the repository's archive and
          // unit, with the DOCID that was read.
          return new EID(paa.Location, rep.ArchId, rep.UnitId, eidStr);
        }
      }
    }

    private string PrepareItemUri(string uri, bool forSecureParam) {
      if (forSecureParam) {
        if (!uri.StartsWith("nornenia-item://")) {
          uri = "nornenia-item://" + uri;
        }
      } else {
        if (uri.StartsWith("nornenia-item://")) {
          uri = uri.Substring("nornenia-item://".Length);
        }
      }

      return uri;
    }

    /// <summary>
    /// Returns the request's UserHostAddress unchanged; Exec_ViewDoc binds secure parameters to it
    /// when webViewIP is set.
    /// </summary>
    private string GetHostIpAddress(HttpRequest request)
    {
      string ip = request.UserHostAddress;
      return ip;
    }

    /// <summary>
    /// Returns the USER_ID of a non-deleted user reference, or 0 for an empty name or no match. The
    /// name is lower-cased before the cache lookup, so the cache key ignores case. Results of 0 are
    /// cached too, so an unknown user is not looked up again until the entry expires.
    /// </summary>
    private int FindValidUser(string userName) {
      if (string.IsNullOrEmpty(userName)) {
        return 0;
      }

      userName = userName.ToLower();

      MemoryCache cache = MemoryCache.Default;
      string cacheKey = "UserId:" + userName;
      CacheItem cachedUserId = cache.GetCacheItem(cacheKey);
      if (cachedUserId != null) {
        // A cached value that is not an int is read as 0, the same as "not found".
        int result = (cachedUserId.Value as int?) ?? 0;
        log.DebugFormat("The user '{0}' was {1}found (id: {2}; result from cache)!",
                        userName,
                        result == 0 ? "not " : "",
                        result);
        return result;
      }

      INorneniaArchive paa = Connect();
      using (NorneniaDBConnection con = paa.GetDbConnectionDefaultArchive()) {
        using (NorneniaDBCommand cmd = con.CreateCommand()) {
          StringBuilder userCmd = new StringBuilder();
          userName = userName.ToLower();
          userCmd.AppendFormat("select USER_ID from {0}.NORNENIA_USERREFERENCE WHERE DELETED = 0 AND ",
                               paa.DefaultArchiveDBScheme);
          // The name's form picks the column: a backslash means a down-level logon name, an @
          // means a user principal name, and a bare name is prefixed with FallbackNTDomain and a
          // backslash. For example, "jdoe" with FallbackNTDomain "CORP" is looked up as
          // "CORP\jdoe".
          if (userName.Contains(@"\")) {
            userCmd.AppendFormat("DOWNLEVEL_LOGON_NAME={0}",
                                 cmd.AddParameterIn("DLLN", DbType.String, userName, 260));
          } else if (userName.Contains("@")) {
            userCmd.AppendFormat("USER_NAME={0}",
                                 cmd.AddParameterIn("UPN", DbType.String, userName, 320));
          } else {
            userCmd.AppendFormat("DOWNLEVEL_LOGON_NAME={0}",
                                 cmd.AddParameterIn("DLLN", DbType.String, Settings?.FallbackNTDomain + "\\" + userName, 260));
          }

          cmd.CommandText = userCmd.ToString();
          // A null or DB-null scalar converts to a null int?, which is stored and returned as 0.
          int userId = DBAccess.ConvertValue<int?>(cmd.ExecuteScalar()) ?? 0;

          // MemoryCache.Add does not overwrite, so if a parallel request cached this key first,
          // its entry is kept. The entry expires 30 hours after it is added.
          cache.Add(new CacheItem(cacheKey, userId), new CacheItemPolicy {
            Priority = CacheItemPriority.Default,
            AbsoluteExpiration = DateTimeOffset.Now.AddHours(30),
          });

          log.DebugFormat("The user '{0}' was {1}found (id: {2}; result from DB)!",
                          userName,
                          userId == 0 ? "not " : "",
                          userId);
          return userId;
        }
      }
    }

    /// <summary>
    /// Builds the viewer redirect for contRep/docId. A 403 is thrown when no webViewUrl is
    /// configured. Each candidate repository either redirects and returns, or adds a not-found
    /// message and continues with the next one.
    /// </summary>
    private void Exec_ViewDoc(HttpContext context) {
      if (string.IsNullOrEmpty(Settings.webViewUrl)) {
        throw new SapException(HttpStatusCode.Forbidden, "ViewDoc is not enabled!");
      }

      string repositoryName = GetQueryString(context, "contRep");
      string sapDocId = GetQueryString(context, "docId");

      // Stays null until the search branch first needs the result of FindValidUser; 0 there
      // selects the encrypted search parameters.
      int? requireFallbackSearch = null;
      Repository repository = GetFullRepositoryInfo(repositoryName);
      (EID, List<Repository>) search
        = TryIfEidWithMapping(sapDocId, repository, null);
      EID eid = search.Item1;
      List<Repository> repositoryMapping = search.Item2;
      // Without an applicable mapping, only the requested repository is tried. A non-null but
      // empty mapping leaves the loop with nothing to run, so the method then ends without a
      // redirect or an exception.
      if (repositoryMapping == null) {
        repositoryMapping = new List<Repository> { repository };
      }

      StringBuilder docNotFoundMessages = null;
      foreach (Repository rep in repositoryMapping) {
        string docUri;
        // The user query parameter is read only for repositories with WebViewPreferIPUser.
        // Otherwise userName stays null, FindValidUser returns 0 for it, and the encrypted
        // variants below are chosen.
        string userName = rep.WebViewPreferIPUser
                            ? GetQueryString(context, "user", false)
                            : null;

        StringBuilder url = new StringBuilder(Settings.webViewUrl);
        // With no global webViewName, the viewer is addressed directly with query parameters.
        // Otherwise the repository's WebViewName is appended as a path, and an item URI or a
        // search parameter is added.
        if (string.IsNullOrEmpty(Settings.webViewName)) {
          if (eid != null) {
            // Sets the server's location on the eid object itself before TextEid is encoded, so
            // later iterations see the changed location as well.
            eid.Location =  GetLocationId();
            url.Append("?EID=");
            url.Append(HttpUtility.UrlEncode(eid.TextEid));
          } else {
            // Without an EID, the archive and unit names plus the raw SAPDOCID identify the
            // document; each value is URL-encoded separately.
            url.AppendFormat("?archive={0}&archiveunit={1}&SAPDOCID={2}",
                             HttpUtility.UrlEncode(rep.ArchName),
                             HttpUtility.UrlEncode(rep.UnitName),
                             HttpUtility.UrlEncode(sapDocId));
          }

          if (rep.WebViewTemplateResolver != null) {
            IDocumentDescription documentDescription = null;
            // The document is looked up only when the resolver demands it. A miss records a
            // message and skips this repository; otherwise the description, or null, goes to
            // RenderUrl.
            if (rep.WebViewTemplateResolver.RequireDocument) {
              INorneniaArchive paa = Connect();

              documentDescription = eid == null
                                      ? FindDoc(paa, rep, sapDocId)
                                      : FindDoc(paa, eid);
              if (documentDescription == null) {
                if (docNotFoundMessages == null) {
                  docNotFoundMessages = new StringBuilder();
                }

                if (eid == null) {
                  docNotFoundMessages
                    .AppendLine(
                                "The document with the SAPDOCID '"
                                + sapDocId
                                + "' was not found in the repository '"
                                + repositoryName
                                + "' (actual Repository: "
                                + rep.Name
                                + ").")
                    ;
                } else {
                  docNotFoundMessages
                    .AppendLine(
                                $"The document with the EID '{eid}' was not found in the repository '{repositoryName}' (actual Repository: {rep.Name}).")
                    ;
                }

                // Skips the redirect for this repository and tries the next mapped one.
                continue;
              }
            }

            var additionalParams =
              rep.WebViewTemplateResolver.RenderUrl(context, documentDescription);
            // The resolver's output is appended as extra query parameters, after the ?EID= or
            // ?archive= part added above.
            url.Append('&');
            url.Append(additionalParams);
          }

          string redirectUrl = url.ToString();
          // When urlCrypt is configured, the whole finished URL is encrypted and replaces the
          // builder's content, so the redirect below uses the encrypted form.
          if (Settings.urlCrypt != null) {
            redirectUrl = Settings.urlCrypt.EncryptQueryString(redirectUrl, true);
            url.Clear().Append(redirectUrl);
          }

          log.Debug("The encrypted url is " + redirectUrl);

          if (Settings.urlCrypt != null) {
            log.Debug("The decrypted url is " + Settings.urlCrypt.DecryptQueryString(redirectUrl));
          }
        } else {
          // Ensures exactly one slash is added between webViewUrl and WebViewName when the name
          // lacks a leading slash. For example, a base ending in "app" and the name "view" give
          // "app/view".
          if (!rep.WebViewName.StartsWith("/")) {
            url.Append("/");
          }

          url.Append(rep.WebViewName);
          // Without a template resolver, no document description is fetched for the item-URI path.
          bool requireDocument = rep.WebViewTemplateResolver?.RequireDocument
                                 ?? false;
          // A configured WebViewFolder selects the item-URI path; otherwise the viewer is sent a
          // search by WebViewSearchColumn.
          if (!string.IsNullOrEmpty(rep.WebViewFolder)) {
            (string docUri, IDocumentDescription description) tuple =
              Exec_ViewDoc_GenerateItemUri(repositoryName,
                                           sapDocId,
                                           rep,
                                           eid,
                                           requireDocument);
            docUri = tuple.docUri;
            IDocumentDescription descr = tuple.description;
            // A null docUri means neither the database search nor the EID lookup found the
            // document in this repository. The message uses the SAPDOCID wording in both cases.
            if (docUri == null) {
              if (docNotFoundMessages == null) {
                docNotFoundMessages = new StringBuilder();
              }

              docNotFoundMessages
                .AppendLine("The document with the SAPDOCID '"
                            + sapDocId
                            + "' was not found in the repository '"
                            + repositoryName
                            + "' (actual Repository: "
                            + rep.Name
                            + ").")
                ;
              continue;
            }

            // The encrypted form is used only when webViewSecret is set and the user is unknown
            // (FindValidUser returns 0); a known user gets the plain uri parameter. SinceTicks
            // holds the current UTC ticks. IP is set only when webViewIP is on, and Impersonate
            // only when an impersonation is configured.
            if (!string.IsNullOrEmpty(Settings.webViewSecret)
                && FindValidUser(userName) == 0) {
              SecureParams secureParams = new SecureParams {
                SinceTicks = DateTime.UtcNow.Ticks,
                IP = Settings.webViewIP
                       ? GetHostIpAddress(context.Request)
                       : null,
                Impersonate = string.IsNullOrEmpty(Settings.webViewImpersonation)
                                ? null
                                : Settings.webViewImpersonation,
                ItemUri = PrepareItemUri(docUri, true)
              };
              // The query carries two encrypted parts joined by '&': the secure parameters, then
              // the item URI on its own.
              url.Append("?");
              url.Append(Crypto.EncryptQuerySecureParams(secureParams));
              url.Append("&");
              url.Append(Crypto.EncryptQueryItemUri(secureParams.ItemUri));
            } else {
              url.Append("?uri=");
              url.Append(HttpUtility.UrlEncode(PrepareItemUri(docUri, false)));
            }

            if (rep.WebViewTemplateResolver != null) {
              url.Append('&');
              // descr is null unless the resolver required the document and
              // Exec_ViewDoc_GenerateItemUri fetched it.
              url.Append(rep.WebViewTemplateResolver.RenderUrl(context,
                                                               descr));
            }

            string redirectUrl = url.ToString();
            // X-contRep names the repository actually used, which can differ from the requested
            // contRep when EID mapping applies. Redirect with false does not end the response, so
            // the debug log still runs.
            context.Response.Headers["X-contRep"] = rep.Name;
            context.Response.Redirect(redirectUrl, false);
            log.DebugFormat(
              "Exec_ViewDoc: Redirect for SAPDOCID={0}: Url:'{1}'",
              sapDocId, redirectUrl);
            // Returns here, so the shared redirect after the branches is not reached for item-URI
            // requests.
            return;
          } else {
            // With WebViewFilterFolderChar, every invalid name character is removed from the id;
            // otherwise only '|' is removed. For example, "A|B" becomes "AB".
            string doc = rep.WebViewFilterFolderChar
                           ? PathHelper.RemoveInvalidNameChars(sapDocId)
                           : sapDocId.Replace("|", "");
            if (!requireFallbackSearch.HasValue) {
              requireFallbackSearch = FindValidUser(userName);
            }

            // An unknown or absent user gets the encrypted search: "?dri=0&", then the secure
            // parameters, then an encrypted document or folder search parameter.
            if (requireFallbackSearch == 0) {
              url.Append("?dri=0&");
              SecureParams searchParams = new SecureParams {
                SinceTicks = DateTime.UtcNow.Ticks,
              };
              if (Settings.webViewIP) {
                searchParams.IP = GetHostIpAddress(context.Request);
                log.Debug("User host address: " + searchParams.IP);
              }

              // Impersonation is added only when both an impersonation and webViewSecret are
              // configured.
              if (!string.IsNullOrEmpty(Settings.webViewImpersonation)
                  && !string.IsNullOrEmpty(Settings.webViewSecret)) {
                searchParams.Impersonate = Settings.webViewImpersonation;
              }

              url.Append(Crypto.EncryptQuerySecureParams(searchParams));
              url.Append("&");
              // Only the exact, case-sensitive value "document" selects a document search; every
              // other value, including null, searches folders.
              if (rep.WebViewSearchType == "document") {
                log.Debug("Exec_ViewDoc: ParamType: Document");
                url.Append(Crypto.EncryptQueryDocSearchParam(
                             rep.WebViewSearchColumn, doc));
              } else {
                log.Debug("Exec_ViewDoc: ParamType: Folder");
                url.Append(Crypto.EncryptQueryFolderSearchParam(
                             rep.WebViewSearchColumn, doc));
              }
            } else {
              // A known user gets a readable search parameter with the id escaped. For example,
              // column "ID" and doc "A B" give "?Doc.ID=A%20B".
              url.Append("?");
              string docUriEscaped = Uri.EscapeDataString(doc);
              if (rep.WebViewSearchType == "document") {
                log.DebugFormat(
                  "Exec_ViewDoc: ParamType: Document (for User: {0} ({1}))",
                  userName, requireFallbackSearch);
                url.Append("Doc." + rep.WebViewSearchColumn + "=" +
                           docUriEscaped);
              } else {
                log.DebugFormat(
                  "Exec_ViewDoc: ParamType: Folder (for User: {0} ({1}))",
                  userName, requireFallbackSearch);
                url.Append("Folder." + rep.WebViewSearchColumn + "=" +
                           docUriEscaped);
              }
            }

            // Here the document is looked up whenever a resolver exists, regardless of
            // RequireDocument. A miss is not reported, and RenderUrl then receives null.
            if (rep.WebViewTemplateResolver != null) {
              INorneniaArchive paa = Connect();
              IDocumentDescription documentDescription =
                eid == null
                  ? FindDoc(paa, rep, sapDocId)
                  : FindDoc(paa, eid);
              url.Append('&');
              url.Append(rep.WebViewTemplateResolver.RenderUrl(context,
                           documentDescription));
            }

            log.Debug("Exec_ViewDoc: Redirect Url: '" + url.ToString() + "'");
            log.Debug(
                      "Exec_ViewDoc: webViewSearchColumn: '"
                      + rep.WebViewSearchColumn
                      + "' sapDocid: '"
                      + doc
                      + "'")
              ;
          }
        }

        // Reached by the direct-URL branch and the search branch: the first repository to get this
        // far receives the redirect, and the method ends.
        string redirectUrlEncrypted = url.ToString();
        context.Response.Headers["X-contRep"] = rep.Name;
        context.Response.Redirect(redirectUrlEncrypted, false);
        return;
      }

      // Reached only when every candidate skipped with a message; all the collected messages, one
      // per line, form the 404 text.
      if (docNotFoundMessages != null) {
        if (docNotFoundMessages.Length > 0) {
          throw new SapException(HttpStatusCode.NotFound,
                                 docNotFoundMessages.ToString());
        }
      }
    }

    private
      (string docUri,
      IDocumentDescription description)
      Exec_ViewDoc_GenerateItemUri(string repository,
                                   string sapDocId,
                                   Repository rep,
                                   EID eidOut,
                                   bool fetchDoc) {
      string docUri;
      IDocumentDescription description = null;
      if (string.Equals(rep.WebViewFolder, "SearchDb")) {
        INorneniaArchive paa = Connect();
        CyroRelHierarchy cyrorelHierarchy = InitCyroRelHierarchy(rep, paa);
        ItemURI itemUri;
        // The given EID's DOCID is used only when the repository prefers EIDs; otherwise the
        // search starts from sapDocId.
        if (eidOut == null || !rep.PreferEid) {
          itemUri = SearchForSapDocid(paa, rep, cyrorelHierarchy, sapDocId, null);
          log.DebugFormat("Exec_ViewDoc: called with SAPDOCID={0}, found itemUri={1}", sapDocId, itemUri);
        } else {
          itemUri = SearchForSapDocid(paa, rep, cyrorelHierarchy, null, eidOut.DocID);
          log.DebugFormat("Exec_ViewDoc: called with SAPDOCID={0} which is an eid, found itemUri={1}", sapDocId, itemUri);
        }

        // ItemURI converts implicitly to a string here; an empty result ends the lookup as not
        // found.
        docUri = itemUri;
        if (string.IsNullOrEmpty(docUri)) {
          log.Info("The document with the SAPDOCID '"
                   + sapDocId
                   + "' was not found in the repository '"
                   + repository
                   + "' using a database search.");
          return (null, null);
        }

        if (fetchDoc) {
          // The item URI carries the EID type from CommonItemURI, so its four parts are copied
          // into an archive EID before FindDoc.
          Nornenia.Unify.CommonItemURI.EID eid = itemUri.Eid;
          EID docEid = new EID(eid.Location,
                               eid.Archive,
                               eid.ArchiveUnit,
                               eid.DocID);
          description = FindDoc(paa, docEid);
        }

        return (docUri, description);
      }

      // Without a usable given EID, the EID is resolved from SAPDOCID. When fetchDoc is set, the
      // description is loaded and supplies the EID; otherwise only DOCID is read through FindEID.
      if (eidOut == null || !rep.PreferEid) {
        INorneniaArchive paa = Connect();

        if (fetchDoc) {
          description = FindDoc(paa, rep, sapDocId);
          eidOut = description?.Eid;
        } else {
          eidOut = FindEID(paa, rep, sapDocId);
        }

        if (eidOut == null) {
          log.Info("The document with the SAPDOCID '"
                   + sapDocId
                   + "' was not found in the repository '"
                   + repository
                   + "'.");
          return (null, null);
        }

        log.DebugFormat("Exec_ViewDoc: called with SAPDOCID={0}, found eid={1}", sapDocId, eidOut);
      } else {
        log.DebugFormat("Exec_ViewDoc: called with SAPDOCID={0} which is an eid", sapDocId);
      }

      // For example, WebViewFolder "Docs" gives "Docs@eid=" followed by the EID in the form
      // returned by PathFormat.
      docUri = rep.WebViewFolder + "@eid=" + eidOut.PathFormat();
      return (docUri, description);
    }

    /// <summary>
    /// Builds the folder-path item URI of a document. DOCID comes from SAPDOCID when no docId is
    /// given. When docId is given and PreferEidColumn is set, docId is mapped through that column,
    /// keeping the original when no row matches. Otherwise docId is used as it is. The folders
    /// above the document's link row are then collected recursively and turned into an ItemURI;
    /// null means no folder was found.
    /// </summary>
    private ItemURI SearchForSapDocid(INorneniaArchive paa, Repository rep, CyroRelHierarchy ipRep, string sapDocId, string docId)
    {
      using (NorneniaDBConnection con = paa.GetDbConnection(rep.ArchId))
      using (NorneniaDBCommand cmd = con.CreateCommand()) {
        string paramTagId;
        if (string.IsNullOrEmpty(docId))
        {
          paramTagId = cmd.AddParameterIn("ID", DbType.AnsiString, sapDocId, 50);
          cmd.CommandText = "SELECT DOCID from "
                                     + ipRep.DocTable
                                     + " where SAPDOCID = "
                                     + paramTagId;
          docId = Convert.ToString(cmd.ExecuteScalar());
          // Parameter 0 is the one just added, so the same placeholder now holds the resolved
          // DOCID for the link query below. A SAPDOCID without a match leaves an empty DOCID.
          cmd.SetParamValue(0, docId);
        }
        else if (!string.IsNullOrEmpty(rep.PreferEidColumn))
        {
          paramTagId = cmd.AddParameterIn("ID", DbType.AnsiString, docId, 50);
          cmd.CommandText = "SELECT DOCID from "
                                     + ipRep.DocTable
                                     + " where "
                                     + rep.PreferEidColumn
                                     + " = "
                                     + paramTagId;
          string newDocId = Convert.ToString(cmd.ExecuteScalar());
          if (!string.IsNullOrEmpty(newDocId))
          {
            docId = newDocId;
          }
          cmd.SetParamValue(0, docId);
        }
        else
        {
          paramTagId = cmd.AddParameterIn("ID", DbType.AnsiString, docId, 50);
        }

        // The start row is the folder linked to the DOCID. BuildRecursiveCommandText follows
        // PARENT_ID upward, excludes ID 0, and orders by LEVEL descending.
        string deepLinkTable = "select ID from " + ipRep.LinkTable + " l where l.DOCID = "
                               + paramTagId;
        cmd.CommandText = cmd.BuildRecursiveCommandText(
                                                        ipRep.FolderTable,
                                                        "ID = ("
                                                        + deepLinkTable
                                                        + ")",
                                                        "PARENT_ID",
                                                        "ID",
                                                        true,
                                                        "ID <> 0",
                                                        "LEVEL DESC",
                                                        "ID", "PARENT_ID")
          ;

        List<int> locationIds = new List<int>(10);

        using (IDataReader res = cmd.ExecuteReader()) {
          while (res.Read()) {
            // Each row's first column is read as an int, with 0 when the value cannot be
            // converted.
            int locationId = DBAccess.ConvertValue(res, 0, 0);
            locationIds.Add(locationId);
          }
        }

        if (locationIds.Count > 0) {
          // For the "document" search type, the URI also gets an EID with location 0 and the
          // repository's archive and unit, which Exec_ViewDoc_GenerateItemUri uses when it fetches
          // the description.
          ItemURI itemUri = ipRep.CreateUri(locationIds);
          if (rep.WebViewSearchType == "document") {
            itemUri.Eid = new Nornenia.Unify.CommonItemURI.EID(0, rep.ArchId, rep.UnitId, docId);
          }

          return itemUri;
        }

        return null;
      }
    }

    /// <summary>
    /// The hierarchy is built again unless RequireInitCyroRelHierarchy is explicitly false. Missing
    /// settings or a zero hierarchy ID then throw. When it is false, the stored hierarchy is
    /// returned as it is.
    /// </summary>
    static private CyroRelHierarchy InitCyroRelHierarchy(Repository rep, INorneniaArchive paa = null) {
      if (rep?.CyroRelSettings?.RequireInitCyroRelHierarchy != false) {
        if (rep.CyroRelSettings == null) {
          throw new
            ArgumentException("The repository '"
                              + rep.Name
                              + "' is not configured correctly, the section 'cyroRelSettings' is empty!")
            ;
        }

        if (rep.CyroRelSettings.HierarchyId == 0) {
          throw new
            ArgumentException("The repository '"
                              + rep.Name
                              + "' is not configured correctly, the value 'cyroRelSettings.HierarchyId' is empty!")
            ;
        }

        return rep.CyroRelSettings.InitCyroRelHierarchy(paa ?? norneniaClient.ConnectRaw());
      }

      return rep.CyroRelSettings.Hierarchy;
    }

    /// <summary>
    /// Writes the server block, then one block per configured repository (or only the one named in
    /// contRep, matched ignoring case). An empty resultAs or "ascii" selects plain text; any other
    /// value selects HTML, which shows extra rows without a key. The response always closes with
    /// &lt;/body&gt;&lt;/html&gt; or a blank line.
    /// </summary>
    private void Exec_ServerInfo(HttpContext context) {
      string repositoryName = GetQueryString(context, "contRep", false);
      string resultAs = GetQueryString(context, "resultAs", false);
      SapAlVersion alVersion = GetQueryAlVers(context.Request, false);

      string archiveServerName = "<error>";

      bool isPlainText;
      if (string.IsNullOrEmpty(resultAs)
          || resultAs.Equals("ascii", StringComparison.InvariantCultureIgnoreCase)) {
        isPlainText = true;
        context.Response.ContentType = PlainText;
      } else {
        isPlainText = false;
        context.Response.ContentType = HtmlText;
      }

      // Reading ServerName is the liveness probe: any exception leaves the status stopped and the
      // name "<error>".
      ServerStatus serverStatus = ServerStatus.stopped;
      try
      {
        archiveServerName = norneniaClient.NorneniaArchive.ServerName;
        serverStatus = ServerStatus.running;
      } catch (Exception ex)
      {
        serverStatus = ServerStatus.stopped;
      }


      // Vendor and status description come from the version resource of the assembly that called
      // this method.
      var fileVersionInfo = FileVersionInfo.GetVersionInfo(
        Assembly.GetCallingAssembly().Location);

      {
        if (!isPlainText) {
          context.Response.Write("<html><head>");
          context.Response.Write(
                                 @"<link rel=""icon"" href=""favicon.gif"" type=""image/gif"" />")
            ;
          context.Response.Write(
                                 "<title> BriveVan.ContentServer</title></head>");
          context.Response.Write("<style type=\"text/css\">");
          context.Response.Write("td {overflow-wrap: anywhere;}");
          context.Response.Write("</style>");
          context.Response.Write("<body scroll=\"auto\">");

          // A true noHeader query value hides the configuration link.
          if (!GetQueryString<bool>(context.Request, "noHeader", false)) {
              context.Response.Write("<h3><a href=\"ArchiveLinkConfig.aspx\" >Configure Server</a></h3><br />");
          }

          // The table's style (styleOK or styleBad) reflects whether the archive server answered.
          var table = string.Format("<table {0}><caption style=\"text-align: left; font-size: larger\">Content Server</caption>",
            serverStatus == ServerStatus.running ? styleOK : styleBad);
          context.Response.Write(table)
            ;
        }

        {
          WriteNameValue(context, isPlainText,
                         "serverStatus",
                         "Server Status",
                         serverStatus);
          WriteNameValue(context, isPlainText,
                         "serverVendorId",
                         "Server Vendor",
                         fileVersionInfo.CompanyName);
          WriteNameValue(context, isPlainText,
                         "serverVersion",
                         "Server Version",
                         ServerVersion);
          WriteNameValue(context, isPlainText,
                         "serverBuild",
                         "Server Build",
                         ServerBuild);
          WriteNameValue(context, isPlainText,
                         "serverTime",
                         "Server Time",
                         DateTime.UtcNow.ToString("HH:mm:ss"));
          WriteNameValue(context, isPlainText,
                         "serverDate",
                         "Server Date",
                         DateTime.UtcNow.ToString("yyyy-MM-dd"));
          WriteNameValue(context, isPlainText,
                         "serverStatusDescription",
                         "Status Description",
                         fileVersionInfo.ProductName);
          WriteNameValue(context, isPlainText,
                         "pVersion",
                         "pVersion",
                         archiveLinkVersion.Version);
          // The rows below have no plain-text key and appear only in the HTML view.
          if (!isPlainText) {
            WriteNameValue(context, false, "", "Archive Server",
                           archiveServerName);
            string checkSigEncode = Settings.checkSignatureEncode
                                      ? "on (encode workaround)"
                                      : "on";

            WriteNameValue(context, false, "",
                           "Signature Check",
                           Settings.checkSignature
                             ? checkSigEncode
                             : "off");
            WriteNameValue(context, false, "",
                           "Protection", Settings.defaultDocProtection);
            WriteNameValue(context, false, "",
                           "Configuration", Settings.configFile);
            WriteNameValue(context, false, "",
                           "Trace", Settings.tracePath);
            WriteNameValue(context, false, "",
                           "Temp. Dir.", Settings.tempDir);

            // Shows the Windows identity the request currently runs under, with its SID.
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            string appUser = $"{identity.Name} ({identity.User})";
            WriteNameValue(context, false, "", "User (AppPool)", appUser);
          }
        }

        if (!isPlainText) {
          context.Response.Write("</table>");
        } else {
          context.Response.Write("\r\n");
        }
      }

      // When no contRep is requested, nothing can be missing, so the not-found block is never
      // written.
      bool repositoryFound = string.IsNullOrEmpty(repositoryName);
      foreach (Repository repository in Settings.repositories.Values) {
        try {
          // A failure to read full repository details is only logged; the repository is still
          // listed with whatever details it has.
          ReadFullRepository(repository);
        } catch (Exception ex) {
          log.Warn("Unable to read detailed repository info for "
                   + repository.Name
                   + "!",
            ex);
        }

        if (string.IsNullOrEmpty(repositoryName)
            || repositoryName.Equals(repository.Name,
                                     StringComparison
                                      .InvariantCultureIgnoreCase)) {
          ServerStatus repositoryStatus = ServerStatus.stopped;

          string repositoryError;
          string arcName = "<not found>";
          string unitName = "<not found>";
          // The archive name, unit name and table lookups probe the repository. A
          // KeyNotFoundException marks a wrong archive or unit as error, and any other exception
          // marks it stopped.
          try {
            INorneniaArchive connect = norneniaClient.ConnectRaw();
            arcName = connect.GetArchiveName(repository.ArchId);
            unitName = connect.GetArchiveUnitName(repository.ArchId,
              repository.UnitId);

            string scheme = connect.GetTableName(repository.ArchId,
              repository.UnitId).Desc;
            repositoryStatus = ServerStatus.running;
            repositoryError = "running";
          } catch (KeyNotFoundException ex) {
            repositoryStatus = ServerStatus.error;
            repositoryError =
              "The Archive and ArchiveUnit for this repository were not found.";
          } catch (Exception ex) {
            repositoryStatus = ServerStatus.stopped;
            repositoryError = "The repository is not running!";
          }

          if (!isPlainText) {
            var table = string.Format("<br /><table {1}><caption style=\"text-align: left; font-size: larger\">Repository {0}</caption>",
              repository.Name,
              repositoryStatus == ServerStatus.running ? styleOK : styleBad);
            context.Response.Write(table)
              ;
          }

          repositoryFound = true;

          WriteNameValue(context, isPlainText, "contRep", "Name",
                         repository.Name);
          WriteNameValue(context, isPlainText,
                         "contRepDescription",
                         "Description", "");


          WriteNameValue(context, isPlainText,
                         "contRepStatus", "Status", repositoryStatus);
          WriteNameValue(context, isPlainText,
                         "contRepStatusDescription",
                         "Status Description", repositoryError);
          if (!isPlainText) {
            WriteNameValue(context, false, "", "Barcode",
                           repository.Barcode ? "enabled" : "");
            // Both a null and an empty certificate list show as "none".
            WriteNameValue(context, false, "", "Certificates",
                           repository.Certificates == null
                             ? "none"
                             : repository.Certificates.Count == 0
                               ? "none"
                               : "found");
            WriteNameValue(context, false, "", "NORNENIA Archive",
                           arcName);

            WriteNameValue(context, false, "", "NORNENIA Unit",
                           unitName);
            WriteNameValue(context, false, "",
                           "Single Content Documents",
                           repository.SingleContentDocuments.ToString());
            WriteNameValue(context, false, "",
                           "Delete",
                           repository.DeleteLogicalOnly
                             ? "logical only"
                             : "physical");

            if (repository.CyroRelSettings == null
                || !repository.CyroRelSettings.CyroRelEnabled) {
              WriteNameValue(context, false, "", "cyroRel Folder Creation",
                             "False");
            } else {
              WriteNameValue(context, false, "", "cyroRel Folder Creation",
                             "True");
            }

            CyroRelHierarchy cyroRelHierarchy =
              repository.CyroRelSettings?.Hierarchy;
            if (cyroRelHierarchy != null) {
              WriteNameValue(context, false, "", "cyroRel Hierarchy",
                             $"{cyroRelHierarchy.Name} ({cyroRelHierarchy.Id})");
            }

            if (!string.IsNullOrEmpty(repository.WebViewName)) {
              WriteNameValue(context, false, "", "cyroRel WebViewName",
                             repository.WebViewName ?? "");
              WriteNameValue(context, false, "", "cyroRel WebViewTemplate",
                             $"{repository.WebViewTemplateResolver}");
              WriteNameValue(context, false, "", "cyroRel WebNameTemplate",
                             repository.WebNameTemplate ?? "");
            }

            if (repository.PreferEid) {
              var text = "Enabled";
              if (!string.IsNullOrEmpty(repository.PreferEidColumn)) {
                text += " (search in: " + repository.PreferEidColumn + ")";
              }

              WriteNameValue(context, false, "", "PreferEID", text);
              if (repository.EidMapping != null) {
                // Each mapping is written as hex archive and decimal unit, each padded to three
                // digits, joined by raw line breaks. For example, Archive 10 and Unit 5 mapped to
                // "R2" give "00A|005 => R2".
                WriteNameValueRaw(context, false, "", "EID Mapping", string.Join("</br>",
                  repository.EidMapping.Select(m => $"{m.Archive:X3}|{m.Unit:d3} => {m.RepositoryName}")));
              }
            }

            WriteNameValue(context, false, "", "ILM",
                           repository.IlmEnable.ToString());
          }

          if (!isPlainText) {
            context.Response.Write("</table>");
          } else {
            context.Response.Write("\r\n");
          }
        }
      }

      // The requested contRep matched no configured repository, so an error block is written; the
      // name is HTML-encoded in the caption.
      if (!repositoryFound) {
        if (!isPlainText) {
          var table = string.Format("<br /><table {1}><caption style=\"text-align: left; font-size: larger\">Repository {0}</caption>", HttpUtility.HtmlEncode(repositoryName), styleBad);
          context.Response.Write(table)
            ;
        }

        WriteNameValue(context, isPlainText, "contRep", "Name",
                       repositoryName);
        WriteNameValue(context, isPlainText,
                       "contRepDescription",
                       "Description", "");


        WriteNameValue(context, isPlainText,
                       "contRepStatus",
                       "Status", ServerStatus.error);
        WriteNameValue(context, isPlainText,
                       "contRepStatusDescription",
                       "Status Description",
                       "The repository was not found!")
          ;
        if (!isPlainText) {
          context.Response.Write("</table>");
        } else {
          context.Response.Write("\r\n");
        }
      }

      if (!isPlainText) {
        context.Response.Write("</body>");
        context.Response.Write("</html>");
      } else {
        context.Response.Write("\r\n");
      }
    }

    #endregion
  }
}
