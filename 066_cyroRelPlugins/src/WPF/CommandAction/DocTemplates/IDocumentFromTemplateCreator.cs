/*
 * Creates a document from a template asynchronously, reporting through a progress dialog context
 * and returning the target path, file name and an error list.
 */
using System.Threading.Tasks;
using System.Windows;
using cyroRel.Common.DocTemplates;
using cyroRel.WPF.ProgressDialog;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates;

public interface IDocumentFromTemplateCreator
{
    Task<(string targetFullPath, string targetFileName, ErrorValuesList errors)> createDocAsync(Window window, IProgressDialogContext ctx, string templateId, string targetDocumentName, string targetElementItemUri, bool detailedErrorMessages);
}
