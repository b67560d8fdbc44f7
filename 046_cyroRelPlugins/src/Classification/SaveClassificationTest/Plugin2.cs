/*
 * Exports a second, separately named classification plugin that inherits all of Plugin1's
 * behaviour, so two instances can be registered, each with its own configuration.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using cyroRel.API;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.SaveClassificationTest
{   
    [Export(typeof(IClassification))]
    [ExportMetadata("Name", "SaveClassificationTestPlugin2")]
    [ExportMetadata("Description", "Plugin for testing the Save-Classification calls (2)")]
    public class Plugin2 : Plugin1
    {
    }
}
