/*
 * Raises a numeric version attribute on a document by a configured step. The step value, the
 * attribute name and a truncation flag round-trip through CommandParam and are edited in a
 * text/checkbox panel. The version text field binds to strIncValue, a string view of IncValue.
 * Execute reads the attribute, optionally drops its fraction, adds the step and writes the result
 * back in invariant format.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.Classification.AttributeFlow.StepAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Description", "StepAction to increase Revision.")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class IncRevisionStepAction : BaseStepAction
    {
        public const string ActionName = "IncRevisionStepAction";

        public decimal IncValue { get; set; }
        /// <summary>
        /// This string view formats and parses with the current culture, while Execute uses the
        /// invariant culture. The format always keeps one decimal: 1 shows as "1.0" and 0.25 as
        /// "0.25". Text that cannot be parsed makes the setter throw.
        /// </summary>
        public string strIncValue
        {
            get
            {
                return IncValue.ToString("0.0###########################");
            }
            set
            {
                IncValue = Convert.ToDecimal(value);
            }
        }
        public string AttributeVersion { get; set; }
        public bool DoTrunc { get; set; }

        public override object CommandParam
        {
            get
            {
                Dictionary<string, object> Return = new Dictionary<string, object>();
                Return["IncValue"] = IncValue;
                Return["AttributeVersion"] = AttributeVersion;
                Return["DoTrunc"] = DoTrunc;
                return Return;
            }
            set
            {
                Dictionary<string, object> config = value as Dictionary<string, object>;
                // Missing keys fall back to IncValue 1, an empty attribute name and DoTrunc false.
                // The constructor's default for DoTrunc is true, so a stored config without
                // "DoTrunc" turns truncation off.
                IncValue = config.ContainsKey("IncValue") ? Convert.ToDecimal(config["IncValue"]) : 1;
                AttributeVersion = config.ContainsKey("AttributeVersion") ? config["AttributeVersion"] as string : String.Empty;
                DoTrunc = config.ContainsKey("DoTrunc") ? Convert.ToBoolean(config["DoTrunc"]) : false;
            }
        }

        public IncRevisionStepAction()
        {
            IncValue = 1M;
            AttributeVersion = String.Empty;
            DoTrunc = true;
        }

        /// <summary>
        /// Worked example with IncValue 1: "2.7" becomes 3 with DoTrunc on, or 3.7 with it off, and
        /// is written as "3.0" or "3.7". A missing attribute (null) counts as 0 and becomes "1.0".
        /// </summary>
        public override void Execute(Config currentConfig, HierarchyDocument doc, ElementFormat elementFormat, FlowStep flowStep)
        {
            string versionString = Stuff.GetStatusAttribute(doc, elementFormat, AttributeVersion);
            // Text that is not an invariant-culture decimal throws here, and then the attribute is
            // not written.
            decimal version = versionString != null ? Convert.ToDecimal(versionString, CultureInfo.InvariantCulture) : 0.0M;
            if (DoTrunc)
                version = Math.Truncate(version);
            version += IncValue;
            string v = version.ToString("0.0###########################", CultureInfo.InvariantCulture);
            // The new value is set on the in-memory document. Nothing in this method saves it.
            Stuff.SetStatusAttribute(doc, elementFormat, AttributeVersion, v);
        }

        public override FrameworkElement GetConfigControl()
        {
            return new StackPanel
            {
                Orientation = Orientation.Vertical,
                DataContext = this,
                Children = {
                    addTextField("Version Attribute:","AttributeVersion"),
                    addCheckBoxField("Reset decimal with Truncate", "DoTrunc"),
                    addTextField("Version Step:","strIncValue")
                }
            };
        }
    }
}
