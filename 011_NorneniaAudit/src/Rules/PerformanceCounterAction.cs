/*
 * Writes audit entries into a Windows performance counter chosen by the action's CategoryName,
 * CounterName and optional InstanceName parameters. Handle creates a writable PerformanceCounter
 * on its first call, after checking that the category and counter already exist, and reuses it
 * afterwards. Each call then reads a ValueEdit integer for the entry and either adds it to the
 * counter or sets the counter's raw value, depending on the Method parameter. Dispose closes the
 * counter.
 */
using System;
using Nornenia.Audit.Config;
using log4net;
using System.Diagnostics;

namespace Nornenia.Audit.Rules
{
    public sealed class PerformanceCounterAction : RuleActionBase,IDisposable
    {

        public PerformanceCounterAction()
        {
            return;
        }
        /// <summary>
        /// Created once by the first Handle call; later calls do not reread the category, counter
        /// or instance names.
        /// </summary>
        PerformanceCounter _performanceCounter = null;
        private static readonly ILog _log = LogManager.GetLogger("ENGINE");
        public override bool Handle(AuditLogEntry logEntry, RuleActionConfiguration actionConfig)
        {
            if (actionConfig == null)
                throw new ArgumentNullException("actionConfig");
            if ((((actionConfig.Parameters != null) && (actionConfig.Parameters.Contains("CategoryName", "CounterName", "Method", "ValueEdit"))) != true))
            {
                LogHelper.MyError(_log, delegate() { return "Missing or required actionConfig when saving Audit Information"; });
                throw new ArgumentException("Missing or required actionConfig when saving Audit Information", "actionConfig");
            }
            if (_performanceCounter == null)
            {
                string performanceCounterCategoryName = actionConfig.Parameters["CategoryName"].Value;
                string performanceCounterCounterName = actionConfig.Parameters["CounterName"].Value;
                // The category and counter are not created here, so both must already exist, as
                // PerformanceCounterHelper.initPerformanceCounters sets up; otherwise Handle logs
                // and throws.
                if (((PerformanceCounterCategory.Exists(performanceCounterCategoryName) != true) || (PerformanceCounterCategory.CounterExists(performanceCounterCounterName, performanceCounterCategoryName) != true)))
                {
                    LogHelper.MyError(_log, delegate() { return "Performance Category Name or Performance Counter Name does not exist: CategoryName=" + performanceCounterCategoryName + " " + "CounterName=" + performanceCounterCounterName; });
                    throw new ArgumentException(String.Format("Performance Category Name or Performance Counter Name does not exist: CategoryName={0} CounterName={1}", performanceCounterCategoryName, performanceCounterCounterName));
                }

                // The instance name is resolved through the log entry, so it comes from the entry
                // of the first call; without an InstanceName parameter an empty name is used.
                string performanceCounterInstanceName = actionConfig.Parameters.Contains("InstanceName")
                                                            ? logEntry.GetValue(actionConfig, "InstanceName")
                                                            : "";

                LogHelper.MyDebug(_log, delegate() { return "Creating new Performance Counter - Category Name=" + performanceCounterCategoryName + " Counter Name=" + performanceCounterCounterName + " Instance Name=" + performanceCounterInstanceName; });
                // The final false opens the counter writable, which IncrementBy and setting
                // RawValue need.
                _performanceCounter = new PerformanceCounter(performanceCounterCategoryName, performanceCounterCounterName, performanceCounterInstanceName, false);
             }

           
            // ValueEdit is resolved for each entry, so each call can apply a different amount.
            string valueEditExpression = logEntry.GetValue(actionConfig, "ValueEdit");

            if (String.IsNullOrEmpty(valueEditExpression))
            {
                throw new ArgumentNullException("ValueEdit");
            }

            int valueEdit;
            try
            {
                valueEdit = String.IsNullOrEmpty(valueEditExpression) ? 1 : Int32.Parse(valueEditExpression);
            }
            catch(FormatException e)
            {
                // A non-numeric ValueEdit such as "abc" is logged and reported as not handled
                // instead of thrown; a number outside the int range raises OverflowException,
                // which is not caught here.
                LogHelper.MyError(_log, delegate() { return "Invalid ValueEdit expression: " + valueEditExpression + "\n" + e.ToString(); }, e);
                return false;
            }
           
            string Method = actionConfig.Parameters["Method"].Value;
            // Method is compared case-sensitively; any name other than Increment or RawValue
            // leaves the counter unchanged and returns false.
            if (Method == "Increment")
            {
                if (String.IsNullOrEmpty(valueEditExpression))
                {
                    _performanceCounter.Increment();
                }
                else
                {
                    // A ValueEdit of "5" adds 5 to the counter; "-2" subtracts 2.
                    long v=_performanceCounter.IncrementBy(valueEdit);
                }
                return true;
            }
            else if (Method == "RawValue" && !String.IsNullOrEmpty(valueEditExpression))
            {
                // Replaces the counter's value outright instead of adding to it.
                _performanceCounter.RawValue = valueEdit;
                return true;
            }

            return false;
        }
        #region IDisposable Members

        public void Dispose()
        {
            if (_performanceCounter != null)
            {
                _performanceCounter.Close();
                _performanceCounter = null;
            }
        }
        #endregion


    }
}
