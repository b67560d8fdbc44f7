/*
 * Suggests folders for a mail by running a keyword search on its recipient addresses, and only for
 * sources that the base class's isSentFolder check accepts. The recipient field is split into
 * single addresses, and keywords from all of them are pooled into one search. The base class's
 * createTargets and alignScores then turn the hits into scored targets whose reason text names the
 * recipients.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Plugins.ArchiveSuggestion.Search
{
    [Export(typeof(IArchiveSuggestion))]
    [ExportMetadata("Name", "EmailRecipientSearchSuggestion")]
    [ExportMetadata("Description", "Runs a Fulltext search and returns folder suggestions. Suggests for eMail only from the INBOX.")]
    [ExportMetadata("DefaultScoreWeight", "0.1")]
    public class EmailRecipientSearchSuggestion : EmailSearchSuggestionBase
	{
        static readonly ILogger log = Serilog.Log.ForContext<EmailRecipientSearchSuggestion>();

        /// <summary>
        /// Returns null without properties, for a source that fails the sent-folder check, or when
        /// there is no recipient property. Cancellation is rethrown; other errors are logged and
        /// whatever targets were built are returned.
        /// </summary>
        public override async Task<ArchiveSuggestionTarget[]> GetTargets(Dictionary<string, object> sourceProperties, CancellationToken cancellationToken)
		{
			if (sourceProperties == null || !isSentFolder(sourceProperties)) 
                return null;
            if (!sourceProperties.TryGetValue(CommonSourceProperties._Mail.RecipientEmailAddress, out var recipientEmailAddress))
                return null;

            var targets = new List<ArchiveSuggestionTarget>();
            try
            {
                List<string> recipientKeywords = new List<string>();
                // Addresses are separated by ';', trimmed, and empty entries are dropped, so "a;
                // b;" yields "a" and "b". A non-string recipient value leaves the keyword list
                // empty, and the search still runs with that empty list.
                if (recipientEmailAddress is string recipientEmailAddresses)
                    foreach (var t in recipientEmailAddresses.Split(';')
                                     .Select(a => a?.Trim())
                                     .Where(a => !String.IsNullOrEmpty(a))
                                     .ToArray())
                        recipientKeywords.AddRange(getEmailKeywords(t));

                var results = await runSearch(recipientKeywords);
                cancellationToken.ThrowIfCancellationRequested();

                createTargets(results, targets,
                    log,
                    () => string.Format(Localization.Archive_EmailRecipientSearchSuggestion, recipientEmailAddress),
                    (relativeScore) => string.Format(Localization.Archive_EmailRecipientSearchSuggestion_Hits, relativeScore, recipientEmailAddress),
                    cancellationToken);
                alignScores(targets);
            }
            catch (OperationCanceledException) { throw; }
            catch (Exception ex)
            {
                log.Error(ex, "While trying to use algorithm");
            }
            return targets.ToArray();
        }
	}
}
