/*
 * Drives the classification window during import. A completion source from
 * newClassificationWndTask is passed to runClassification, which opens the window with a start
 * action. The same completion source is then passed to waitAndReturnItemUri, which yields an item
 * URI.
 */
using cyroRel.Forms.Controls.Classification;

namespace cyroRel.Forms.Controls.Import;

public interface IImportViewModel_Utils
{
    TaskCompletionSource<ImportViewModel_Utils.ClassificationWndTaskResult> newClassificationWndTask();
    ClassificationWindow runClassification(TaskCompletionSource<ImportViewModel_Utils.ClassificationWndTaskResult> classificationWndTask, ApplyToAllScope applyToAllScope, Action<ClassificationWindow> startAction);
    void Show(ClassificationWindow classificationWindow);
    Task<string> waitAndReturnItemUri(TaskCompletionSource<ImportViewModel_Utils.ClassificationWndTaskResult> classificationWndTask, ApplyToAllScope applyToAllScope);
}
