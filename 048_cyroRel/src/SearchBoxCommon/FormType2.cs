/*
 * Serializable form kinds with explicit values 0 to 10. NotSet is 0, so it is what an
 * uninitialized field of this type holds.
 */
namespace SearchBoxCommon
{
    // please keep in sync with cyroRel.Feature\Hierarchy\SearchSelectionScope.cs
    [System.Serializable]
    public enum FormType2
    {
        NotSet = 0,
        MasterItemForm = 1,
        WorkflowForm = 2,
        DocPropertiesForm = 3,
        ClassificationForm = 4,
        MySearchform = 5,
        PublicSearchform = 6,
        SavedSearchform = 7,
        RecentQueryForm = 8,
        HiddenSearchForm = 9,
        IP_SearchForm = 10,
    }
}
