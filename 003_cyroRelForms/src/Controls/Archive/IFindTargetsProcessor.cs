/*
 * Defines the contract between a target-finding processor and the backend it works against. A
 * caller awaits FindTargets for one file and may call CancelProcessing. The backend exposes
 * suggestions, the chosen archive target, files, per-view loading state, and a property dictionary
 * paired with a lock handler.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using cyroRel.Utils;
using cyroRel.Forms.Controls.Tree;
using Nornenia.Unify.CommonItemURI;
using System.Collections.Concurrent;

namespace cyroRel.Forms.Controls.Archive
{
    public interface IFindTargetsProcessor
    {
        Task FindTargets(FileInfoVisual fileInfo);
        void CancelProcessing();
    }

    public interface IFindTargetsProcessor_Backend
    {
        AdvancedTreeViewModel Suggestions { get; }
        ArchiveTarget ArchiveTarget { get; }
        /// <summary>
        /// Because views is a params array, callers may pass zero, one or several views.
        /// </summary>
        void SetArchiveTarget(ArchiveTarget target, params TargetView[] views);
        NodeSelectResult TrySelectArchiveTargetInView(ArchiveTarget target, params TargetView[] views);
        FileInfoVisual CurrentFile { get; }
        ObservableCollection<FileInfoVisual> Files { get; }
        /// <summary>
        /// If the loading argument is omitted, the view is reported as NotLoading.
        /// </summary>
        void UpdateIsLoading(TargetView view, LoadingType loading = LoadingType.NotLoading);
        Dictionary<string, object> Properties { get; }
        SemaphoreHandler PropertiesLock { get; }
    }

    public enum LoadingType
    {
        NotLoading,
        LoadingInBackground,
        LoadingInForeground,
        NotLoadingInBackground,
        NotLoadingInForeground    
    }

    public enum TargetView
    {
        Auto,
        Search,
        /// <summary>
        /// Folders takes the implicit value 2, so the explicit Unknown value 3 directly follows it.
        /// </summary>
        Folders,
        // members cyroRel.Forms (003) names (AssignmentViewModel)
        Unknown = 3,
    }
}
