using System.Runtime.Serialization;

namespace Nornenia.API
{
    [DataContract] public enum CustomActionMode { [EnumMember] Link = 0, [EnumMember] ModalLarge = 1, [EnumMember] ModalMedium = 2, [EnumMember] ModalSmall = 3, [EnumMember] JavaScript = 4,
        // 003 AdminViewModel: the mode of a client command action inserted into a menu (no data passed)
        [EnumMember] NoDataRequired = 5 }
}
