using System.Collections.Generic;
using System.Linq;
using cyroRel.API;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Controls.Tree;
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Archive;

public partial class AssignmentViewModel
{
    /// <summary>The settings the window reads and writes back (PostDelete, ApplyToAll, the default search form).</summary>
    private static readonly SettingsName[] AssignmentSettingsNames =
    {
        SettingsName.PurgeMailAfterwards, SettingsName.ArchiveMultipleSaveAsZip, SettingsName.ArchiveDialogSelectedSearchForm,
    };

    /// <summary>
    /// deleteFilesAfterwards: the caller deletes the files after archiving (PostDelete is then on and not stored).
    /// The files come later through Initialize.
    /// </summary>
    public AssignmentViewModel(AssignmentWindow window, bool deleteFilesAfterwards)
    {
        _window = window;
        DeleteFilesAfterwards = deleteFilesAfterwards;

        _settingsProvider = new SettingsProvider(_hierarchyProvider, SettingsLevel.User, AssignmentSettingsNames);
        // The stored choices, read without the setters (they would write them back and mark the settings dirty).
        _postDelete = deleteFilesAfterwards || _settingsProvider.Convert(SettingsName.PurgeMailAfterwards, false);
        _applyToAll = _settingsProvider.Convert(SettingsName.ArchiveMultipleSaveAsZip, false);

        _archiveProcessor = new ArchiveProcessor(this, _hierarchyProvider);
        _fileInfoVisualBuilder = new FileInfoVisualBuilder();
        Properties = new Dictionary<string, object>();
        PropertiesLock = new SemaphoreHandler(_ftLog, nameof(Properties));
        _findTargetsBackend = new FindTargetsProcessor(this, _hierarchyProvider, window);

        Files.CollectionChanged += filesCollectionChanged;

        // Folders browses all sites; searches and suggestions are filled with the targets found.
        Folders = new AdvancedTreeViewModel(nameof(Folders), new AdvancedTreeViewModelHelper(),
            new DefaultTreeProvider(DefaultTreeProvider.AllSitesItemUri, new DefaultTreeProvider.Cache()));
        Searches = new AdvancedTreeViewModel(nameof(Searches), new AdvancedTreeViewModelHelper());
        Suggestions = new AdvancedTreeViewModel(nameof(Suggestions), new AdvancedTreeViewModelHelper());

        _ = initializeFolders();
        initializeSearches();
        // Also starts the queue that finds the suggestions of the current file.
        initializeSuggestions();

        EventAggregator.GetEvent<ArchiveSearchFormUpdated>().Subscribe(onEvent_ArchiveSearchFormUpdated);
    }
}
