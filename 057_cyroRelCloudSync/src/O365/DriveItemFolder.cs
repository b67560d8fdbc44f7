using System;
using rd = System.Runtime.CompilerServices.RuntimeHelpers;
using es = System.Collections.Generic.EqualityComparer<string>;
using en = System.Collections.Generic.EqualityComparer<int>;
using et = System.Collections.Generic.EqualityComparer<System.DateTime>;
using sb = System.Text.StringBuilder;

namespace cyroRel.CloudSync.O365;
/// <summary>
/// Represents an OneDrive drive folder.
/// </summary>   
/// <param name="DriveId">The drive id the folder was located on.</param>
/// <param name="FolderId">The folder drive item id.</param>
/// <param name="Name">The folder name.</param>
/// <param name="LastModified">The date of the last modification.</param>
/// <param name="ChildCount">The number of children in the folder.</param>
/// <param name="ETag">The ETag.</param>
[System.Diagnostics.DebuggerStepThrough]
public readonly record struct DriveItemFolder(string DriveId, string FolderId, string Name, DateTime LastModified, int ChildCount, string ETag)
{
}
