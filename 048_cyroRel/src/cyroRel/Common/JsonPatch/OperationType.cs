/*
 * The six JSON Patch operations plus Invalid, numbered 0 to 6; marked obsolete as a warning only.
 */
using System;

namespace cyroRel.Common.JsonPatch;

[Obsolete("Same as cyroRel.Utils.JsonPatch.WcfOperationType -> replace!")]
public enum OperationType
{
    Add,
    Remove,
    Replace,
    Move,
    Copy,
    Test,
    Invalid,
}
