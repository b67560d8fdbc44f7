/*
 * Wraps one run of the classification window in a task so callers can await its outcome. The
 * caller creates a completion source with newClassificationWndTask, passes it to runClassification
 * to build the window, shows it with Show, and awaits waitAndReturnItemUri. The window's Closed
 * handler completes the source with the dialog result, the created item URIs, the apply-to-all
 * flag and the attribute values. The await then copies the apply-to-all state back into the shared
 * scope and returns the first created URI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.Forms.Controls.Classification;

namespace cyroRel.Forms.Controls.Import;

public class ImportViewModel_Utils(Window window) : IImportViewModel_Utils
{
    /// <summary>
    /// Snapshot of the classification window's state, taken in its Closed handler and handed to
    /// waitAndReturnItemUri.
    /// </summary>
    public struct ClassificationWndTaskResult
    {
        public bool? dialogResult;
        public List<string> createdItemUris;
        public bool lastApplyToAll;
        public List<KeyValuePair<string, object>> documentAttributeValues;
    }

    public TaskCompletionSource<ClassificationWndTaskResult> newClassificationWndTask()
    {
        return new TaskCompletionSource<ClassificationWndTaskResult>();
    }

    public ClassificationWindow runClassification(
        TaskCompletionSource<ClassificationWndTaskResult> classificationWndTask,
        ApplyToAllScope applyToAllScope,
        Action<ClassificationWindow> startAction)
    {
        var classificationWindow = new ClassificationWindow(null) { Owner = window };
        // Lets the WPF window receive keyboard input when it is shown modelessly from a Windows
        // Forms host.
        System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(classificationWindow);
        // SetResult throws if the source is already completed, so each completion source must go
        // to exactly one window.
        classificationWindow.Closed += (s, e) =>
        {
            classificationWndTask.SetResult(
                new ClassificationWndTaskResult
                {
                    dialogResult = classificationWindow.WindowDialogResult,
                    createdItemUris = classificationWindow.ItemUris,
                    lastApplyToAll = classificationWindow.ApplyToAll,
                    documentAttributeValues = classificationWindow.DocumentAttributeValues
                });
        };
        // The start action runs before the apply-to-all control is configured and before the
        // window is shown.
        startAction?.Invoke(classificationWindow);
        // A null scope or a false ShowApplyToAll leaves the apply-to-all control unchanged.
        if (applyToAllScope?.ShowApplyToAll == true)
        {
            classificationWindow.ShowApplyToAll(applyToAllScope.ApplyToAll);
        }
        return classificationWindow;
    }

    public async Task<string> waitAndReturnItemUri(
        TaskCompletionSource<ClassificationWndTaskResult> classificationWndTask,
        ApplyToAllScope applyToAllScope)
    {
        // Completes only after the window has closed, because only the Closed handler sets the
        // result.
        var result = await classificationWndTask.Task;
        if (applyToAllScope is not null)
        {
            applyToAllScope.ApplyToAll = result.lastApplyToAll;
            // Clearing first drops values from an earlier window. Null attribute values leave the
            // defaults empty.
            applyToAllScope.DefaultAttributeValues.Clear();
            if(result.documentAttributeValues is not null)
                applyToAllScope.DefaultAttributeValues.AddRange(result.documentAttributeValues);
        }
        // For example, a true result with URIs ["a","b"] returns "a". A false or null result, or a
        // null or empty list, returns null.
        if (result.dialogResult == true && result.createdItemUris is not null && result.createdItemUris.Count > 0)
        {
            return result.createdItemUris.First();
        }
        return null;
    }

    public void Show(ClassificationWindow classificationWindow)
    {
        // Shows the window modelessly and does not block. A null window is ignored.
        classificationWindow?.Show();
    }
}
