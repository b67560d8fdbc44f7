/*
 * Rebuilds Windows performance counter categories from the rulebook configuration.
 * GetPerformanceCounterRuleActionConfigurationsFromConfig gathers the performance counter actions
 * of enabled rules, GetPerformanceCounterEntryHandlersFromConfig groups them by category name, and
 * initPerformanceCounters deletes and recreates each category with its counters. The only shared
 * state is the logger.
 */
using System;
using System.Collections.Generic;
using log4net;
using System.Diagnostics;
using Nornenia.Audit.Config;

namespace Nornenia.Audit.Rules
{
    public class PerformanceCounterHelper
    {
        private static readonly ILog _log = LogManager.GetLogger("ENGINE");
        /// <summary>
        /// For each category, the deletion has to come before Create, because Create throws if the
        /// category already exists. As a result, every counter previously in that category is
        /// dropped, including any that the configuration no longer names.
        /// </summary>
        public static void initPerformanceCounters( RuleBookConfigurationCollection RuleBooks)
        {
            LogHelper.MyDebug(_log, delegate { return "Creating performance counters defined in the config file"; });

            // The inner call runs first to filter the actions, and the outer call then groups
            // them, so each key here is a category name.
            Dictionary<string,List<RuleActionConfiguration>> configEnumerator = GetPerformanceCounterEntryHandlersFromConfig( GetPerformanceCounterRuleActionConfigurationsFromConfig(RuleBooks));
            foreach ( string Id in configEnumerator.Keys)
            {
                string performanceCounterCategoryName = Id;

                LogHelper.MyDebug(_log, delegate { return "Looking for performance category named: " + performanceCounterCategoryName; });

                if (PerformanceCounterCategory.Exists(performanceCounterCategoryName))
                {
                    LogHelper.MyDebug(_log, delegate { return "Removing Performance Counter Category"; });
                    //Note: account running the config app needs to have administrative rights
                    PerformanceCounterCategory.Delete(performanceCounterCategoryName);
                }

                CounterCreationDataCollection ccdc = new CounterCreationDataCollection();
                // The set ignores case, so "Hits" and "hits" count as one counter. The first
                // action in configuration order supplies that counter's help text and type.
                HashSet<string> addedCounterNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                foreach (RuleActionConfiguration handlerConfig in configEnumerator[Id])
                {
                    LogHelper.MyDebug(_log, delegate { return "Creating Performance Counter: " + handlerConfig.Parameters["CounterName"].Value; });
                    string perfCtrHelp = handlerConfig.Parameters.Contains("CounterHelp")
                                             ? handlerConfig.Parameters["CounterHelp"].Value
                                             : "Custom performance counter";
                    // The type name is parsed without regard to case, so "numberofitems64" yields
                    // NumberOfItems64. An unknown name makes Enum.Parse throw, which stops the
                    // loop; categories already recreated stay as they are, and the remaining ones
                    // are not built.
                    PerformanceCounterType perfCtrType =
                        (PerformanceCounterType)
                        (handlerConfig.Parameters.Contains("CounterType")
                             ? Enum.Parse(typeof (PerformanceCounterType), handlerConfig.Parameters["CounterType"].Value, true)
                           : PerformanceCounterType.NumberOfItems32);

                    // All actions that name the same category add their counters to one
                    // collection. A CounterName already added to the category is added only once.
                    if (!addedCounterNames.Add(handlerConfig.Parameters["CounterName"].Value))
                    {
                        continue;
                    }
                    CounterCreationData newPerfCounter = new CounterCreationData(handlerConfig.Parameters["CounterName"].Value , perfCtrHelp, perfCtrType);
                    ccdc.Add(newPerfCounter);

                }

                // Categories whose actions name an InstanceName are created as MultiInstance so
                // that they can write to separate instances; the others are SingleInstance, as a
                // counter without an instance name cannot be written in a MultiInstance category.
                PerformanceCounterCategoryType categoryType = configEnumerator[Id].Exists(c => c.Parameters.Contains("InstanceName"))
                                                                  ? PerformanceCounterCategoryType.MultiInstance
                                                                  : PerformanceCounterCategoryType.SingleInstance;
                // The category itself is given an empty help string, and only its counters carry
                // help text.
                PerformanceCounterCategory.Create(performanceCounterCategoryName, string.Empty, categoryType, ccdc); 
                
                LogHelper.MyDebug(_log, delegate { return "Performance Category: " + performanceCounterCategoryName + " created successfully"; });
            }
            
        }

        /// <summary>
        /// Keeps only actions that pass the Contains check on CategoryName and CounterName, and
        /// buckets them by CategoryName in configuration order. For example, actions with
        /// categories "Audit", "Other" and "Audit" give two keys, holding two actions and one
        /// action. The dictionary uses the default case-sensitive comparer, so "Audit" and "audit"
        /// become separate categories.
        /// </summary>
        private static Dictionary<string ,List<RuleActionConfiguration>> GetPerformanceCounterEntryHandlersFromConfig(List<RuleActionConfiguration> ruleActionConfigurations)
        {
            Dictionary<string, List<RuleActionConfiguration>> ruleActionConfigs = new Dictionary<string, List<RuleActionConfiguration>>();
            foreach (RuleActionConfiguration handlerConfig in ruleActionConfigurations)
            {
                if (handlerConfig.Parameters.Contains("CategoryName", "CounterName"))
                {
                    string ruleId = handlerConfig.Parameters["CategoryName"].Value;
                    if (!ruleActionConfigs.ContainsKey(ruleId))
                    {
                        ruleActionConfigs.Add(ruleId, new List<RuleActionConfiguration>());
                    }
                    ruleActionConfigs[ruleId].Add(handlerConfig);
                }
                    
                
            }
            return ruleActionConfigs;

        }

        /// <summary>
        /// Walks rulebooks, then rules, then actions, and skips everything under a disabled
        /// rulebook or a disabled rule. Categories that only disabled rules name are therefore
        /// neither deleted nor created.
        /// </summary>
        private static List<RuleActionConfiguration> GetPerformanceCounterRuleActionConfigurationsFromConfig(RuleBookConfigurationCollection ruleBooks)
        {
            List<RuleActionConfiguration> actionConfigurations = new List<RuleActionConfiguration>();
            foreach (RuleBookConfiguration rulebookConfig in ruleBooks)
            {
                if (rulebookConfig.Enabled)
                {
                    foreach (RuleConfiguration ruleConfig in rulebookConfig.Rules)
                    {
                        if (ruleConfig.Enabled)
                        {
                            foreach (RuleActionConfiguration actionConfig in ruleConfig.Actions)
                            {
                                // The suffix match ignores case, so any type name ending in
                                // ".performancecounteraction" qualifies.
                                if (actionConfig.TypeName.EndsWith(".PerformanceCounterAction", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    actionConfigurations.Add(actionConfig);
                                }
                            }
                        }
                    }
                }
            }
            // The list can be empty, in which case initPerformanceCounters creates nothing.
            return actionConfigurations;
        }

    }
}
