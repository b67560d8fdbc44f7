/*
 * Suggests archive folders for sent mail by searching on keywords derived from each recipient
 * address. It returns null unless the base class's isSentFolder accepts the properties and a
 * recipient value is present. The recipient string is split on ';', each address is turned into
 * keywords, and the base class runs the search, builds the targets and aligns their scores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;

using log4net;

using Nornenia.Unify.Common;

namespace cyroRel.Plugins.ArchiveSuggestion.Search
  {
  [Export(typeof(IArchiveSuggestion))]
  [ExportMetadata("Name", "EmailRecipientSearchSuggestion")]
  [ExportMetadata("Description", "Runs a Fulltext search and returns folder suggestions. Suggests for eMail only from the INBOX.")]
  [ExportMetadata("DefaultScoreWeight", "0.1")]
  public class EmailRecipientSearchSuggestion : EmailSearchSuggestionBase
    {
    private static readonly ILog    log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public override async Task<ArchiveSuggestionTarget[]> GetTargets(Dictionary<string, object> sourceProperties, CancellationToken cancellationToken)
      {
      if(sourceProperties == null || ! isSentFolder(sourceProperties)) return null;
      if(! sourceProperties.TryGetValue(CommonSourceProperties._Mail.RecipientEmailAddress, out object recipientEmailAddress)) return null;

      var targets = new List<ArchiveSuggestionTarget>();
      try
        {
        var searchStrings = new List<string>();

        var addrs = (recipientEmailAddress as string)?.Split(';').Select(a=>a?.Trim()).Where(a => ! string.IsNullOrEmpty(a)).ToArray();
        if (addrs != null)
          {
          foreach (var addr in addrs)
            searchStrings.AddRange(getEmailKeywords(addr));
          }

        var searchResult = await runSearch(searchStrings);
        // Cancellation is only checked once the search has completed.
        cancellationToken.ThrowIfCancellationRequested();

        // The reason text is built from the raw recipient value, not from the split addresses. The
        // second formatter also inserts the target's relative score.
        createTargets(searchResult, targets, log, ()=>string.Format(Localization.Archive_EmailRecipientSearchSuggestion, recipientEmailAddress), relativeScore => string.Format(Localization.Archive_EmailRecipientSearchSuggestion_Hits, relativeScore, recipientEmailAddress) , cancellationToken);
        alignScores(targets);
        }
      catch(OperationCanceledException)
        {
        throw;
        }
      catch(Exception ex)
        {
        // Failures other than cancellation are logged, and the targets gathered so far are
        // returned.
        log.Error("While trying to use algorithm", ex);
        }

      return targets.ToArray();
      }
    }
  }
