using cyroRel.API.Plugins;
using System.Windows;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.AttributeFlow.StepAction;

public interface IStepCommandAction : ICommandAction
{
    /// <summary>
    /// Returns the control used to edit this step's configuration.
    /// </summary>
    FrameworkElement GetConfigControl();

    /// <summary>Executes the command action wit the specified parameters.</summary>
    /// <param name="doc">the document o be processed</param>
    /// <param name="elementFormat">format of the current element</param>
    void Execute(Config currentConfig, HierarchyDocument doc, ElementFormat elementFormat, FlowStep flowStep);
}
