#region Using Directives


using System.Collections.Generic;
using System.Linq;
using cyroRel.Utils;

#endregion

namespace cyroRel.Common;

/// <summary>
/// Компаратор для проверки объектов на равенство.
/// </summary>
public class BreadcrumbDataEqualityComparer : IEqualityComparer<BreadcrumbData>
{
    /// <summary>
    /// Проверяет объекты <see cref="BreadcrumbData"/> на равенство по значениям свойств <see cref="BreadcrumbData.Text"/> и <see cref="BreadcrumbData.Deleted"/>.
    /// </summary>
    public bool EqualsText (BreadcrumbData x, BreadcrumbData y)
    {
        // A null entry or a null Deleted list counts as an empty list, so null and empty compare
        // equal. SequenceEqual also requires the same order.
        return EqualityComparer<string>.Default.Equals (x?.Text, y?.Text) &&
               (x?.Deleted ?? System.Array.Empty<BreadcrumbDataDeletedValues> ()).SequenceEqual (y?.Deleted ?? System.Array.Empty<BreadcrumbDataDeletedValues> ());
    }

    /// <summary>
    /// Проверяет объекты <see cref="BreadcrumbData"/> на равенство по значению свойства <see cref="BreadcrumbData.ItemUri"/>.
    /// </summary>
    public bool EqualsItemUri (BreadcrumbData x, BreadcrumbData y)
    {
        // The default string comparer is ordinal and case-sensitive; two null addresses are equal.
        return EqualityComparer<string>.Default.Equals (x?.ItemUri, y?.ItemUri);
    }

    /// <summary>
    /// Проверяет объекты <see cref="BreadcrumbData"/> на равенство по значениям свойств <see cref="BreadcrumbData.Text"/>, <see cref="BreadcrumbData.Deleted"/> и <see cref="BreadcrumbData.ItemUri"/>.
    /// </summary>
    public bool Equals (BreadcrumbData x, BreadcrumbData y)
    {
        // This null check matters because EqualsText and EqualsItemUri alone would treat null as
        // equal to an entry whose fields are all null.
        if (x is null && y is null) return true;
        if (x is null || y is null) return false;
        return EqualsText (x, y) && EqualsItemUri (x, y);
    }

    /// <summary>
    /// Вычисляет хеш-код объекта с учетом свойств
    /// </summary>
    public int GetHashCode (BreadcrumbData obj)
    {
        // A null entry hashes to 0.
        return obj == null ? 0 : 0
            ^ Rol (SafeGetHashCode (obj?.Text), 0)
            ^ Rol (SafeGetHashCode (obj?.ItemUri), 1)
            ^ Rol (CommonHelper.SafeHashCodeIfNotNull (obj?.Deleted), 2);
    }

    private static int SafeGetHashCode (object obj) => CommonHelper.SafeGetHashCode (obj);

    private static int Rol (int value, int count) => CommonHelper.ROL (value, count);
}
