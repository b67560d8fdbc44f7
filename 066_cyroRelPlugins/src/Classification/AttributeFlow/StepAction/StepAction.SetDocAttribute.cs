/*
 * Writes a fixed value into one document attribute at a flow step. The attribute name and value
 * are set in the config control and kept in CommandParam.
 */
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;

namespace cyroRel.Plugins.Classification.AttributeFlow.StepAction
{
#pragma warning disable
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", SetDocAttributeStepAction.ActionName)]
    [ExportMetadata("Description", "StepAction to set any Document attribute to a specific value.")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SetDocAttributeStepAction : BaseStepAction
    {
        public const string ActionName = "SetDocAttributeStepAction";

        public SetDocAttributeStepAction()
        {
            AttributeName = string.Empty;
            AttributeValue = string.Empty;
        }

        public override void Execute(Config currentConfig, HierarchyDocument doc, ElementFormat elementFormat, FlowStep flowStep)
        {
            // The value is written exactly as configured, with no token rendering, using the
            // element format passed for this step.
            Stuff.SetStatusAttribute(doc, elementFormat, AttributeName, AttributeValue);

            // The change is pushed to the provider only when this step's name matches the first
            // configured flow step, compared without case. This needs at least one entry in
            // FlowSteps.
            if (flowStep.StepName.Equals(currentConfig.FlowSteps[0].StepName, System.StringComparison.InvariantCultureIgnoreCase)) {
                HierarchyProvider.Document_ModifyAttributesAsync(doc);
            }

        }

        public override FrameworkElement GetConfigControl()
        {
            var grid = new System.Windows.Controls.StackPanel
            {
                Orientation = System.Windows.Controls.Orientation.Vertical,
                DataContext = this
            };

            // Both fields bind to the string properties below through the panel's DataContext.
            grid.Children.Add(addTextField("AttributeName:", "AttributeName"));
            grid.Children.Add(addTextField("Value:", "AttributeValue"));

            return grid;
        }


        public string AttributeName { get; set; }
        public string AttributeValue { get; set; }

        public override object CommandParam
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "AttributeName", AttributeName },
                    { "AttributeValue", AttributeValue },
                };
            }
            set
            {
                var cp = value as Dictionary<string, object>;

                // Missing keys give empty strings, matching the constructor defaults.
                AttributeName = cp.ContainsKey("AttributeName") ? cp["AttributeName"] as string : string.Empty;
                AttributeValue = cp.ContainsKey("AttributeValue") ? cp["AttributeValue"] as string : string.Empty;
            }
        }
    }
}
