/*
 * Builds a bindable list of step rows from stored flow steps, converting each in order with the
 * same available targets for recipient matching.
 */
using cyroRel.Plugins.CommandAction.DocRevisioning;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    public class ConfigFlowStepVisualList : BindingList<ConfigFlowStepVisual>
    {
        public ConfigFlowStepVisualList(List<FlowStep> flowSteps, ObservableCollection<UserOrGroupVisual> availableTargets)
        {
            foreach (var flowStep in flowSteps)
            {
                this.Add(new ConfigFlowStepVisual(flowStep, availableTargets));
            }
        }
    }
}
