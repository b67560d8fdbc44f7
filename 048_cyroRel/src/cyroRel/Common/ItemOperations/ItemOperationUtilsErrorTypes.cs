/*
 * Numbers error kinds for item operations; every member has an explicit value.
 */
using System;

namespace cyroRel.Common.ItemOperations;

public enum ItemOperationUtilsErrorTypes
{
    InvalidSourceItemURI = 0,
    CanNotMove = 1,
    CanNotCopy = 2,
    CanNotLink = 3,
    CanNotFetchElementsOrFormats = 4,

    /// <summary>
    /// These obsolete names share values 2, 3 and 4 with CanNotCopy, CanNotLink and
    /// CanNotFetchElementsOrFormats, so the number alone cannot tell them apart.
    /// </summary>
    [Obsolete]
    SourceIsLinkItselve = 2,
    [Obsolete]
    CanNotFetchElement = 3,
    [Obsolete]
    CanNotFetchFormat = 4,
    [Obsolete]
    ChildTypeIsNotAllowed = 6,
    [Obsolete]
    WebDavNameNotUnique = 16,
    [Obsolete]
    LinkAlreadyExists = 7,
    AlreadyLinkInTargetFolder = 8
}
