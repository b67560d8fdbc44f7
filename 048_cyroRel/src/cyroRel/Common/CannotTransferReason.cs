/*
 * Reasons a move, copy or link of elements can be refused. The enum is marked both Serializable
 * and DataContract, so it works with either serializer. Every member has an explicit number and an
 * EnumMember attribute, which data contract serialization needs to send that value.
 */
using System;
using System.Runtime.Serialization;

namespace cyroRel.Common
{
    [Serializable]
    [DataContract]
    public enum CannotTransferReason
    {
        /// <summary>
        /// Zero is the default of an unset field, so a reason that was never assigned reads as
        /// Generic.
        /// </summary>
        [EnumMember]
        Generic = 0,
        [EnumMember]
        OperationCanceled = 1,
        [EnumMember]
        SourceIsLinkItself = 2,
        [EnumMember]
        CanNotFetchElement = 3,
        [EnumMember]
        CanNotFetchFormat = 4,
        [EnumMember]
        CanNotMapFormat = 5,
        [EnumMember]
        ChildTypeIsNotAllowed = 6,
        [EnumMember]
        LinkAlreadyExists = 7,
        [EnumMember]
        SameFolder = 8,
        [EnumMember]
        WrongHierarchy = 9,
        [EnumMember]
        WrongSite = 10,
        [EnumMember]
        TargetIsNotChildFolder = 11,
        [EnumMember]
        SourceIsDirectChildFolder = 12,
        /// <summary>
        /// Security failures are reported per step, with separate reasons for cut, copy and paste.
        /// </summary>
        [EnumMember]
        WrongCutSecurity = 13,
        [EnumMember]
        WrongCopySecurity = 14,
        [EnumMember]
        WrongPasteSecurity = 15,
        [EnumMember]
        WebDavNameNotUnique = 16,
        [EnumMember]
        TooManyLevels = 17,
        /// <summary>
        /// This member, like HiddenAndDeletedElements, sets apart the case where deleted elements
        /// are also involved.
        /// </summary>
        [EnumMember]
        TooManyLevelsDeleted = 18,
        [EnumMember]
        HiddenElements = 19,
        [EnumMember]
        HiddenAndDeletedElements = 20,
        [EnumMember]
        InvalidSourceItemURI = 21,
        [EnumMember]
        CanNotMove = 22,
        [EnumMember]
        CanNotCopy = 23,
        [EnumMember]
        CanNotLink = 24,
        [EnumMember]
        CanNotFetchElementsOrFormats = 25,
        // members cyroRel.Forms (003) names (CannotTransferElementVisualFormatter, CannotTransferViewModel)
        [EnumMember]
        Multiple = 27,
        [EnumMember]
        WrongOwner = 28,
        [EnumMember]
        NoIndexField = 29,
        [EnumMember]
        DocumentPacked = 30,
        [EnumMember]
        ClassOfDocument = 31,
        [EnumMember]
        GroupDocumentsOnly = 32,
        [EnumMember]
        NoCreateRight = 33,
        [EnumMember]
        NoPackRight = 34,
        [EnumMember]
        NameAlreadyExists = 35,
    }
}
