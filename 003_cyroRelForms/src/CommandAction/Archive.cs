/*
 * Opens the archive dialog by passing the command parameter to AssignmentWindow.DoShow. The
 * command always reports itself as executable.
 */
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.Archive;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", nameof(Archive) + "CommandAction")]
    [ExportMetadata("Description", "Opens the Archive Dialog.")]
    public class Archive : BaseCommand
    {
        public override void Execute()
        {
            // The as-cast yields null when CommandParam is not a string array, so DoShow then
            // receives null. A string[] fits object[] through array covariance.
            object[] commandParams = CommandParam as string[];
            AssignmentWindow.DoShow(commandParams, false, false);
        }
        public override bool CanExecute()
        {
            return true;
        }
    }
}
