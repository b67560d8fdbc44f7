/*
 * Suggests folders for a received e-mail by running a full-text search for its sender. The quoted
 * sender name, the sender address and the part after its '@' form one query. Each folder holding
 * hits becomes a target scored by its hit count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API.Plugins;
using cyroRel.Common;

namespace cyroRel.Plugins.ArchiveSuggestion.Search
{
    /// <summary>
    /// modern IArchiveSuggestion based on Search results (for SenderName)
    /// </summary>
    [Export(typeof(IArchiveSuggestion))]
    [ExportMetadata("Name", "EmailSenderSearchSuggestion")]
    [ExportMetadata("Description", "Runs a Fulltext search and returns folder suggestions. Suggests for eMail not from the INBOX.")]
    [ExportMetadata("DefaultScoreWeight", "0.1")]
    public class EmailSenderSearchSuggestion : EmailSearchSuggestionBase
    {
        static readonly Serilog.ILogger log = Serilog.Log.ForContext<EmailSenderSearchSuggestion>();

        #region if is sent then exit
        /// <summary>
        /// Returns null, not an empty array, when there are no properties, when the mail is in the
        /// sent folder, or when no sender name is present.
        /// </summary>
        public override async Task<ArchiveSuggestionTarget[]> GetTargets(Dictionary<string, object> sourceProperties,
                                                                         CancellationToken cancellationToken)
        {
            if (sourceProperties == null || isSentFolder(sourceProperties))
                return null;

            if (!sourceProperties.TryGetValue(CommonSourceProperties._Mail.SenderName, out object senderName))
                return null;

            List<ArchiveSuggestionTarget> targets = new List<ArchiveSuggestionTarget>();

            try
            {
                // The sender name is wrapped in double quotes to form a single quoted keyword; the
                // address keywords follow it.
                var keywords = new List<string>() { $"\"{senderName}\"" };

                // add email
                if (sourceProperties.TryGetValue(CommonSourceProperties._Mail.SenderEmailAddress, out object email))
                    keywords.AddRange(getEmailKeywords(email as string));

                var searchResults = await runSearch(keywords);
                // runSearch takes no token, so cancellation is checked only after the search
                // returns.
                cancellationToken.ThrowIfCancellationRequested();

                // The single-hit reason names the sender, and the multi-hit reason also shows the
                // hit count.
                createTargets(searchResults, targets, log, () =>
                {
                    return string.Format(Localization.Archive_EmailSenderSearchSuggestion, senderName);
                }, (int relativeScore) =>
                {
                    return string.Format(Localization.Archive_EmailSenderSearchSuggestion_Hits, relativeScore, senderName);
                }, cancellationToken);

                alignScores(targets);
            }
            catch (OperationCanceledException) { throw; }
            catch (Exception ex)
            {
                // Other errors are logged, and the targets collected so far are returned.
                log.Error(ex, "While trying to use algorithm");
            }

            return targets.ToArray();
        }
    }
    #endregion
}
