/*
 * Runs the before, during and after steps of saving a classification for hierarchy items, each
 * given a parent window, a plugin and an operation; the before and after steps are awaitable,
 * while the save step is synchronous.
 */
using System.Windows;

namespace cyroRel.Forms.Controls.Classification;

public interface ISaveClassificationHelper
{
    Task RunBeforeSaveClassification<T>(Window parent, IClassification plugin, ItemOperation itemOperation, params T[] item) where T : HierarchyItem;
    void RunSaveClassification<T>(Window parent, IClassification plugin, ItemOperation operation, params T[] items) where T : HierarchyItem;
    Task RunAfterSaveClassification<T>(Window parent, IClassification plugin, ItemOperation operation, params T[] items) where T : HierarchyItem;
}
