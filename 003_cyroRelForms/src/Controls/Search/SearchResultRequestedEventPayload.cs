/*
 * Declares the search feature's publish/subscribe event types and the payload classes they carry.
 * Each event class derives from MonitorPubSubEvent with its payload type as the generic argument,
 * so publisher and subscriber agree on the data by naming the same event class. Several events
 * carry no real data and use object. The payload classes are mutable property bags that the
 * publisher fills before publishing, except SearchFormConfig, whose single flag is fixed in its
 * constructor.
 */
namespace cyroRel.Forms.Controls.Search;

using System.Collections.Generic;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using cyroRel.API.Events;
using cyroRel.SharedRibbon;

public class SearchResultRequestedEventPayload
{
    public SearchQuery SearchQuery { get; set; }

    public bool AutoBrowseToItem { get; set; }

    public override string ToString()
    {
        // Builds text such as SearchResultRequestedEventPayload: SearchQuery='…',
        // AutoBrowseToItem='True', where the query part is whatever the ToStringEx extension
        // returns.
        return $"{nameof(SearchResultRequestedEventPayload)}: {nameof(this.SearchQuery)}='{this.SearchQuery.ToStringEx()}', {nameof(this.AutoBrowseToItem)}='{this.AutoBrowseToItem}'";
    }
}

public class SearchLinkButtonClickEvent : cyroRel.API.Events.MonitorPubSubEvent<SearchLinkButtonClickEventPayload> { }
public class SearchLinkButtonClickEventPayload
{
    /// <summary>
    /// Defaults to -1 rather than 0, so a payload built without setting FormId carries -1.
    /// </summary>
    public int FormId { get; set; } = -1;
    public string Term { get; set; }
    public SearchQuery SearchQuery { get; set; }
    /// <summary>
    /// LinkMode uses the mode type nested under SearchLinkButton, which ties this payload to that
    /// control's modes.
    /// </summary>
    public cyroRel.Forms.Controls.SearchLinkButton.SearchLinkButtonMode LinkMode { get; set; }
    public string TextToReplace { get; set; }
}
public class SearchSAYTRequestedEvent : cyroRel.API.Events.MonitorPubSubEvent<SearchQuery> { }

public class SearchBoxValueChangedEvent : cyroRel.API.Events.MonitorPubSubEvent<object> { }

public class SearchCloseRequestedEvent : cyroRel.API.Events.MonitorPubSubEvent<object> { }

public class SearchTimeFromToAddEvent : cyroRel.API.Events.MonitorPubSubEvent<RibbonButtonType> { }
public class SearchFormAddAttribute : cyroRel.API.Events.MonitorPubSubEvent<List<SearchParam>> { }

public class SearchCreationTimeFromToAddEvent : cyroRel.API.Events.MonitorPubSubEvent<RibbonButtonType> { }

/// <summary>
/// Marked obsolete with error set to true, so any reference to this type fails to compile; sorting
/// requests go through SearchSortingChangeRequestEvent, which carries a string instead of a
/// MailField.
/// </summary>
[System.Obsolete("Was replaced by SearchSortingChangeRequestEvent", true)]
public class SearchSetMailFieldForSorting : cyroRel.API.Events.MonitorPubSubEvent<MailField> { }

public class SearchResultTypeAddEvent : cyroRel.API.Events.MonitorPubSubEvent<RibbonButtonType> { }

public class SearchFileSizeAddEvent : cyroRel.API.Events.MonitorPubSubEvent<RibbonButtonType> { }

public class SearchCategoryContextorAddEvent : cyroRel.API.Events.MonitorPubSubEvent<SearchParam> { }

public class SearchResultLayoutChanged : cyroRel.API.Events.MonitorPubSubEvent<cyroRel.Forms.Controls.SearchResultPagingFullText.Layout> { }

public class SearchformsList : cyroRel.API.Events.MonitorPubSubEvent<SearchFormRequestedEventPayLoad> { }

public class SearchFormRequestedEvent : cyroRel.API.Events.MonitorPubSubEvent<SearchFormRequestedEventPayLoad> { }

public class SearchSortingChangeRequestEvent : cyroRel.API.Events.MonitorPubSubEvent<string> { }

public class SearchSortingListChanged : cyroRel.API.Events.MonitorPubSubEvent<List<string>> { }
public class SearchFormRequestedEventPayLoad
{
    public override string ToString()
    {
        // Prints the runtime type name, so a subclass shows its own name; a fresh instance prints
        // SearchFormRequestedEventPayLoad(FormID:-1, IsStandardSearch:True,ForceReload:False), and
        // Form and PreFill are left out.
        return $"{this.GetType().Name}(FormID:{this.FormID}, IsStandardSearch:{this.IsStandardSearch},ForceReload:{this.ForceReload})";
    }

    public int FormID { get; set; } = -1;

    /// <summary>
    /// Defaults to true, so a payload reports a standard search unless the publisher clears it.
    /// </summary>
    public bool IsStandardSearch { get; set; } = true;

    public SearchForm Form { get; set; }

    public bool ForceReload { get; set; }

    public SearchQuery PreFill { get; set; }
}

public class SearchFormWizardRequestedEvent : cyroRel.API.Events.MonitorPubSubEvent<object> { }

#region SearchEventRefactoring

public class SearchFormTryFireSearch : cyroRel.API.Events.MonitorPubSubEvent<object>
{
}

public class SearchFormConfig
{
    /// <summary>
    /// The flag is set only here and has no setter, so a config's behaviour is fixed for its
    /// lifetime.
    /// </summary>
    public SearchFormConfig(bool fireSearchFormTryFireSearchOnTextBoxViewModelEnterPressed)
    {
        this.FireSearchFormTryFireSearchOnTextBoxViewModelEnterPressed = fireSearchFormTryFireSearchOnTextBoxViewModelEnterPressed;
    }
    public bool FireSearchFormTryFireSearchOnTextBoxViewModelEnterPressed { get; }
}

public class SearchFormClose : cyroRel.API.Events.MonitorPubSubEvent<object>
{
}

public class SearchBoxFillFromFormRequested : cyroRel.API.Events.MonitorPubSubEvent<SearchQuery>
{
}

/// <summary>
/// The tuple lets one publish deliver the query together with the query-builder flag and the module
/// and custom search type ids, which subscribers read by element name.
/// </summary>
public class ArchiveSearchFormUpdated : cyroRel.API.Events.MonitorPubSubEvent<(SearchQuery searchQuery, bool updateQueryBuilder, int moduleID, int customSearchTypeID)>
{
}

public class SearchBoxFireSearchRequested : cyroRel.API.Events.MonitorPubSubEvent<object>
{
}

public class SearchBoxFireCreateCalendarLinkRequested : cyroRel.API.Events.MonitorPubSubEvent<System.Windows.Window>
{
}

public class SearchScopeChanged : cyroRel.API.Events.MonitorPubSubEvent<SearchScope>
{
}

public class SearchScopeChangeRequest : cyroRel.API.Events.MonitorPubSubEvent<SearchScope>
{
}

#endregion SearchEventRefactoring
