/*
 * Builds a BindingList of step visuals in the same order as the given FlowSteps, resolving every
 * step's targets against the same available list; a null flowSteps list throws at the foreach.
 */
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Visuals;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Nornenia.Unify.Common;
using System.Windows;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    public class ConfigFlowStepVisualList : BindingList<ConfigFlowStepVisual>
    {
        public ConfigFlowStepVisualList(List<FlowStep> flowSteps, ObservableCollection<UserOrGroupVisual> availableTargets)
        {
            foreach (var fs in flowSteps)
            {
                base.Add(new ConfigFlowStepVisual(fs, availableTargets));
            }
        }
    }
}
