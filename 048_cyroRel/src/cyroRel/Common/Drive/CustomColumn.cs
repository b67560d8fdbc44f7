/*
 * Fixed set of custom column ids, each one named after the static property that declares it.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace cyroRel.Common.Drive;

[DebuggerDisplay("CustomColumn(#{Id}, {Name})")]
public class CustomColumn
{
    internal CustomColumn(int id, [CallerMemberName] string name = "")
    {
        Id   = id;
        Name = name;
    }
    public int    Id   { get; }
    public string Name { get; }
    public static CustomColumn ItemUri     { get; } = new(id: 9);
    public static CustomColumn Breadcrumb  { get; } = new(id: 10);
    /// <summary>
    /// Static initializers run in text order, so ItemUri and Breadcrumb must stay above All or the
    /// array would hold nulls.
    /// </summary>
    public static CustomColumn[] All       { get; } = { ItemUri, Breadcrumb };
}
