/*
 * Sets one named document attribute to a fixed text value. The name and value round-trip through
 * CommandParam and are edited as two bound text fields. Execute writes the value on the document
 * and saves the attributes only when the current step is the configuration's first step.
 */
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.Classification.AttributeFlow.StepAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Description", "StepAction to set any Document attribute to a specific value.")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SetDocAttributeStepAction : BaseStepAction
    {
        public const string ActionName = "SetDocAttributeStepAction";
        public string AttributeName { get; set; }
        public string AttributeValue { get; set; }

        public override object CommandParam
        {
            get
            {
                Dictionary<string, object> Return = new Dictionary<string, object>();
                Return["AttributeName"] = AttributeName;
                Return["AttributeValue"] = AttributeValue;
                return Return;
            }
            set
            {
                Dictionary<string, object> config = value as Dictionary<string, object>;
                // Missing keys become empty strings. A stored value that is not a string becomes
                // null through the as cast.
                AttributeName = config.ContainsKey("AttributeName") ? config["AttributeName"] as string : String.Empty;
                AttributeValue = config.ContainsKey("AttributeValue") ? config["AttributeValue"] as string : String.Empty;
            }
        }

        public SetDocAttributeStepAction()
        {
            AttributeName = String.Empty;
            AttributeValue = String.Empty;
        }

        public override void Execute(Config currentConfig, HierarchyDocument doc, ElementFormat elementFormat, FlowStep flowStep)
        {
            Stuff.SetStatusAttribute(doc, elementFormat, AttributeName, AttributeValue);
            // The step names are compared case-insensitively. FlowSteps must have at least one
            // entry. For any other step, the change stays on the in-memory document within this
            // method.
            if (flowStep.StepName.Equals(currentConfig.FlowSteps[0].StepName, StringComparison.InvariantCultureIgnoreCase))
            {
                // The save call is not awaited, so Execute returns before it completes and its
                // result is not checked.
                _provider.Document_ModifyAttributesAsync(doc);
            }
        }

        public override FrameworkElement GetConfigControl()
        {
            return new StackPanel
            {
                Orientation = Orientation.Vertical,
                DataContext = this,
                Children = {
                    addTextField("AttributeName:", nameof(AttributeName)),
                    addTextField("Value:", nameof(AttributeValue)),
                }
            };
        }
    }
}
