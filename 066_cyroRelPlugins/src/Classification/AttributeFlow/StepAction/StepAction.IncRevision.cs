/*
 * Raises a numeric version attribute on the document by a configured step. Execute reads the
 * attribute named by AttributeVersion and parses it with the invariant culture. It then optionally
 * drops the fraction, adds IncValue, and writes the result back with at least one decimal place.
 * The config control edits the attribute name and the truncate flag, plus the step as text through
 * strIncValue. CommandParam stores all three settings.
 */
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Globalization;
using System.Windows.Controls;

namespace cyroRel.Plugins.Classification.AttributeFlow.StepAction
{
#pragma warning disable
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", IncRevisionStepAction.ActionName)]
    [ExportMetadata("Description", "StepAction to increase Revision.")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class IncRevisionStepAction : BaseStepAction
    {
        public const string ActionName = "IncRevisionStepAction";

        public IncRevisionStepAction()
        {
            IncValue = 1;
            AttributeVersion = string.Empty;
            DoTrunc = true;
        }

        public override void Execute(Config currentConfig, HierarchyDocument doc, ElementFormat elementFormat, FlowStep flowStep)
        {
            string strVersion = Stuff.GetStatusAttribute(doc, elementFormat, AttributeVersion);
            // A missing attribute counts as 0.0, so the first run writes IncValue itself.
            decimal Version = strVersion != null ? Convert.ToDecimal(strVersion, CultureInfo.InvariantCulture) : 0.0M;
            
            // Example with IncValue 1: a stored "2.7" becomes 3 with DoTrunc and 3.7 without.
            if (DoTrunc)
            {
                Version = Math.Truncate(Version);
            }

            Version = Version + IncValue;
            // The format keeps one required decimal digit and drops trailing zeros beyond it, so 3
            // is written as "3.0" and 3.25 as "3.25".
            Stuff.SetStatusAttribute(doc, elementFormat, AttributeVersion, Version.ToString("0.0###########################", CultureInfo.InvariantCulture));
        }


        public override FrameworkElement GetConfigControl()
        {
            var grid = new System.Windows.Controls.StackPanel
            {
                Orientation = System.Windows.Controls.Orientation.Vertical,
                DataContext = this
            };

            grid.Children.Add(addTextField("Version Attribute:", "AttributeVersion"));
            grid.Children.Add(addCheckBoxField("Reset decimal with Truncate", "DoTrunc"));
            grid.Children.Add(addTextField("Version Step:", "strIncValue"));

            return grid;
        }

        public decimal IncValue { get; set; }
        /// <summary>
        /// Text face of IncValue for the UI. Unlike Execute, it formats and parses with the current
        /// culture.
        /// </summary>
        public string strIncValue {
            get {
                return IncValue.ToString("0.0###########################");
            }

            set {
                IncValue = Convert.ToDecimal(value);
            }
        }

        public string AttributeVersion { get; set; }
        public bool DoTrunc { get; set; }
        public override object CommandParam
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "IncValue", IncValue },
                    { "AttributeVersion", AttributeVersion },
                    { "DoTrunc", DoTrunc },
                };
            }
            set
            {
                var cp = value as Dictionary<string, object>;

                // Missing keys give a step of 1, an empty attribute name and DoTrunc false,
                // although a new instance starts with DoTrunc true.
                IncValue = cp.ContainsKey("IncValue") ? Convert.ToDecimal(cp["IncValue"]) : 1;
                AttributeVersion = cp.ContainsKey("AttributeVersion") ? cp["AttributeVersion"] as string : string.Empty;
                DoTrunc = cp.ContainsKey("DoTrunc") ? Convert.ToBoolean(cp["DoTrunc"]) : false;
            }
        }
    }
}
