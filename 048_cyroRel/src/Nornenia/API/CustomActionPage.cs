using System.Runtime.Serialization;

namespace Nornenia.API
{
    [DataContract]
    public enum CustomActionPage
    {
        [EnumMember] Undefined = -1, [EnumMember] ResultPage = 0, [EnumMember] DocCollection = 1, [EnumMember] ContentList = 2,
        [EnumMember] UserTaskForm = 3, [EnumMember] TaskList = 4, [EnumMember] TaskPane = 5, [EnumMember] SearchFormPage = 6,
        [EnumMember] DocCollectionTask = 7, [EnumMember] DocCollectionAU = 8, [EnumMember] DocCollectionVer = 9,
        [EnumMember] OfficeApplication = 10, [EnumMember] AccessControl = 11, [EnumMember] SearchBoxModule = 12,
        [EnumMember] TaskModule = 13, [EnumMember] Desk = 14, [EnumMember] SearchResult = 15, [EnumMember] JumpList = 16,
        [EnumMember] WinClient = 100
    }
}
