/*
 * Declares the two contracts used when archiving files into a hierarchy. IArchiveProcessor holds
 * the operations: resolving the real archive target, fetching the target element by item URI,
 * archiving the selected files to a single target or in general, and deciding from skipped
 * duplicates whether the window should close. IArchiveProcessor_Backend exposes the state those
 * operations work on: the window, the file collection, the PostDelete, ApplyToAll and SplitEmail
 * flags, and delegates that close, minimize or restore the window.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using cyroRel.API.Plugins;

namespace cyroRel.Forms.Controls.Archive
{
    public interface IArchiveProcessor
    {
        ArchiveSuggestionTarget GetRealArchiveTarget(ArchiveSuggestionTarget archiveTarget);

        Task<HierarchyElement> FetchElement(string itemUri);
        bool IsAsyncClassificationAllowed(string itemUri);

        Task<bool> ArchiveFilesToSingleTarget(FileInfoVisual[] activeFiles, HierarchyElement targetElement, ArchiveSuggestionTarget archiveTarget);

        /// <returns>first bool - should the procesing be aborted, second bool - should the window be closed</returns>
        Task<(bool, bool)> ArchiveFiles(FileInfoVisual[] activeFiles, HierarchyElement targetElement, ArchiveSuggestionTarget archiveTarget);

        bool CalculateDoClose(bool duplicatesSkipped);
        void OnHierarchyItemCreated(ItemURI itemUri);
    }

    public interface IArchiveProcessor_Backend
    {
        AssignmentWindow Window { get; }
        bool PostDelete { get; }
        bool ApplyToAll { get; }
        bool SplitEmail { get; }
        ObservableCollection<FileInfoVisual> Files { get; }
        bool WindowShouldBeClosed { get; }
        System.Action CloseWindowAction { get; }
        System.Action MinimizeWindowAction { get; }
        System.Action RestoreWindowAction { get; }
    }
}
