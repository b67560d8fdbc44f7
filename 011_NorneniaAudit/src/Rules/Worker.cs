/*
 * Runs configured rule books over a batch of audit log entries and hands the entries each rule
 * selects to that rule's actions. Process wraps the work, so an escaping exception becomes a fatal
 * log entry and a false result. For each enabled book and rule, every action filters the full
 * entry list again and passes the matches to its HandleBatch. Action failures are collected per
 * book and rethrown once that book finishes, which skips every later book. Filtering writes each
 * entry's Match field, so the entries carry state from one rule to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Nornenia.Audit.Config;

namespace Nornenia.Audit.Rules
{
    public class Worker
    {
        public Worker()
        {
        }
        private static readonly ILog Logger = log4net.LogManager.GetLogger(Reflection.MyClassTypeName());

        /// <summary>
        /// Returns false when any book's collected failures escape; books after the failing one are
        /// then never run.
        /// </summary>
        public bool Process(List<AuditLogEntry> logEntries)
        {
            try
            {
                processInternal(logEntries);
                return true;
            }
            catch (Exception e)
            {
                Logger.Fatal($"Fatal error in {System.Threading.Thread.CurrentThread.Name}:  Cannot continue running!", e);
                return false;
            }
        }
        private void processInternal(List<AuditLogEntry> logEntries)
        {
            if (Manager.Config?.RuleBooks != null)
            {
                foreach (RuleBookConfiguration config in Manager.Config.RuleBooks)
                {
                    if (config == null)
                    {
                        continue;
                    }
                    if (!config.Enabled)
                    {
                        LogHelper.MyDebugThread(Logger, () => $"RuleBook {config.Name} is NOT enabled");
                        continue;
                    }
                    // Kept per book, so one failing action does not stop the remaining actions and
                    // rules of the same book.
                    List<Exception> listOfExceptions = null;
                    if (config.Rules != null)
                    {
                        foreach (RuleConfiguration rule in config.Rules)
                        {
                            if (rule == null)
                            {
                                continue;
                            }
                            if (!rule.Enabled)
                            {
                                LogHelper.MyDebugThread(Logger, () => $"\tRule {rule.Name} is NOT enabled");
                                continue;
                            }
                            if (rule.Actions != null)
                            {
                                for (int i = 0; i < rule.Actions.Count; i++)
                                {
                                    var actionConfig = rule.Actions[i];
                                    // Builds message text lazily: it prefixes the action's book,
                                    // rule and index to the given detail only when the resulting
                                    // function is invoked.
                                    Func<Func<string>, Func<string>> getInfoToReport = info => () => infoToReport(config, rule, actionConfig, i, info);

                                    try
                                    {
                                        // ToArray runs the lazy filter over every entry before
                                        // HandleBatch, so every entry's Match is reset and
                                        // recomputed before the action starts; the filter runs
                                        // again for each action of the rule.
                                        AuditLogEntry[] matchedLogEntries = getMatchedLogEntries(logEntries, rule).ToArray();
                                        LogHelper.MyDebugThread(Logger, getInfoToReport.Invoke(() => $"{matchedLogEntries?.Length} log entries to be handled"));
                                        var _ = actionConfig.RuleAction.HandleBatch(matchedLogEntries, actionConfig);
                                    }
                                    catch (Exception e)
                                    {
                                        // Evaluated once so the same text serves as the logged
                                        // message and the wrapping exception's message.
                                        var typeName = getInfoToReport.Invoke(() => $"{e.Message}").Invoke();
                                        LogHelper.MyErrorThread(Logger, () => typeName, e);
                                        if (listOfExceptions == null)
                                        {
                                            listOfExceptions = new List<Exception>();
                                        }
                                        listOfExceptions.Add(new Exception(typeName, e));
                                    }
                                }
                            }
                        }
                    }
                    // One failure is rethrown as its wrapper; several become an AggregateException
                    // named after the first, and both cases reach Process.
                    if (listOfExceptions?.Any() == true)
                    {
                        if (listOfExceptions?.Count == 1)
                        {
                            throw listOfExceptions[0];
                        }
                        throw new AggregateException(listOfExceptions[0].Message, listOfExceptions);
                    }
                }
            }
        }
        private string infoToReport(RuleBookConfiguration ruleBookConfig, RuleConfiguration ruleConfig, RuleActionConfiguration actionConfig, int ctr, Func<string> infoToReport)
        {
            string[] infoList = new string[] {
                $"RuleAction #{ctr}",
                actionConfig.TypeName,
                actionConfig.Name,
                infoToReport.Invoke()
            };
            // Blank parts are dropped; an action with no Name gives, e.g., "RuleBook B Rule R
            // RuleAction #0 TypeX 3 log entries to be handled".
            var ret = $"RuleBook {ruleBookConfig.Name} Rule {ruleConfig.Name} "+ string.Join(" ", infoList.Where(s => !string.IsNullOrWhiteSpace(s)));

            return ret;
        }
        public IEnumerable<AuditLogEntry> getMatchedLogEntries(List<AuditLogEntry> logEntries, RuleConfiguration ruleConfig)
        {
            foreach (var logEntry in logEntries)
            {
                // Clears any match left by an earlier rule or action, so only this rule's filters
                // can set it.
                logEntry.Match = null;
                var matching = matchLogEntry(ruleConfig.Filters, logEntry);
                LogHelper.MyDebugThread(Logger, () => $"Rule {ruleConfig.Name} matched = {matching}");
                if (matching)
                {
                    yield return logEntry;
                }
            }
        }
        /// <summary>
        /// An entry matches only if every filter passes, so an empty filter collection matches
        /// every entry; a Grouping other than And or Or adds no condition.
        /// </summary>
        private bool matchLogEntry(RuleFilterConfigurationCollection filters, AuditLogEntry logEntry)
        {
            foreach (RuleFilterConfiguration ruleFilter in filters)
            {
                // Counts the parameters that match; with three parameters and two hits, an And
                // filter fails (2 ≠ 3) while an Or filter passes. An Or filter with no parameters
                // always fails, and an And filter with none always passes.
                var matchCtr = 0;
                foreach (NameValueConfiguration param in ruleFilter.Parameters)
                {
                    if (ruleFilter.RuleFilter.IsMatch(logEntry, param))
                    {
                        matchCtr++;
                        if (ruleFilter.RuleFilter is RegExpFilter regexpFilter)
                        {
                            // Group 0 is the whole match, so a count above one means capture
                            // groups exist; a later matching parameter overwrites the stored
                            // match.
                            if ((regexpFilter.LastMatch != null) && (regexpFilter.LastMatch.Groups.Count > 1))
                            {
                                logEntry.Match = regexpFilter.LastMatch;
                            }
                        }
                    }
                }
                if (ruleFilter.Grouping == AndOr.And)
                {
                    if (matchCtr != ruleFilter.Parameters.Count)
                    {
                        return false;
                    }
                }
                else if (ruleFilter.Grouping == AndOr.Or)
                {
                    if (matchCtr == 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

    }
}
