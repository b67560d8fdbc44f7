/*
 * Suggests folders by running a fulltext search for the sender of a mail that is not in a sent
 * folder. The quoted sender name is one keyword, and the sender address and its domain are added
 * when present. The search hits become scored folder targets through the base class helpers.
 * Returns null when there are no source properties, the mail is in a sent folder, or no sender
 * name exists; otherwise it returns an array, which may be empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using cyroRel.Common;
using log4net;

namespace cyroRel.Plugins.ArchiveSuggestion.Search
{
    [Export(typeof(API.Plugins.IArchiveSuggestion))]
    [ExportMetadata("Name", "EmailSenderSearchSuggestion")]
    [ExportMetadata("Description", "Runs a Fulltext search and returns folder suggestions. Suggests for eMail not from the INBOX.")]
    [ExportMetadata("DefaultScoreWeight", "0.1")]
    public class EmailSenderSearchSuggestion : EmailSearchSuggestionBase
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName);

        public override async Task<API.Plugins.ArchiveSuggestionTarget[]> GetTargets
            (Dictionary<string, object> sourceProperties, System.Threading.CancellationToken cancellationToken)
        {
            // Check, if we have necessary information
            if (sourceProperties == null || isSentFolder(sourceProperties))
            {
                return null;
            }
            if (!sourceProperties.TryGetValue(CommonSourceProperties._Mail.SenderName, out object senderName))
            {
                return null;
            }

            var targets = new List<API.Plugins.ArchiveSuggestionTarget>();

            // Try the Search
            try
            {
                // The name is wrapped in double quotes, e.g. Jane Doe becomes "Jane Doe", so it
                // goes into the query as one quoted term. The list is therefore never empty when
                // runSearch is called.
                var keywords = new List<string>
                {
                    $@"""{senderName}""" // Quoted Senders Name
                };
                // The `as string` cast turns a non-string address into null, which
                // getEmailKeywords turns into no extra keywords.
                if (sourceProperties.TryGetValue(CommonSourceProperties._Mail.SenderEmailAddress, out object senderEmailObject))
                {
                    // Use Sendername "@domain.ending", because "@" ist not used in tokenized fulltext search
                    keywords.AddRange(getEmailKeywords(senderEmailObject as string));
                }
                var searchResults = await runSearch(keywords);
                // runSearch takes no token, so cancellation is only noticed once the search has
                // returned.
                cancellationToken.ThrowIfCancellationRequested();

                createTargets(searchResults, targets, log
                    , () => string.Format(Localization.Archive_EmailSenderSearchSuggestion, senderName)
                    , (relativeScore) => string.Format(Localization.Archive_EmailSenderSearchSuggestion_Hits, relativeScore, senderName)
                    , cancellationToken);
                alignScores(targets);

            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown. Other errors are logged, and the targets built so far
                // are still returned.
                throw;
            }
            catch (Exception ex)
            {
                log.Error("While trying to use algorithm", ex);
            }

            return targets.ToArray();
        }
    }
}
