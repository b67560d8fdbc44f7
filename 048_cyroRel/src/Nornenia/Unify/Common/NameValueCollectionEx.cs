/*
 * Holds ordered name/value pairs, built from lambda expressions or explicit names, and renders
 * them as one line such as Name: 'value'. The static Parameters and Parameter helpers return
 * factory delegates, so each collection is built only when its delegate runs.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Nornenia.Unify.CommonItemURI;

#nullable enable
namespace Nornenia.Unify.Common;

public class NameValueCollectionEx : Collection<NameValue>
{
    public static Func<NameValueCollectionEx> Parameters(params Expression<Func<Object>>[] expressions)
    {
        return () => new NameValueCollectionEx(expressions);
    }

    /// <summary>
    /// The value delegate runs each time the returned factory is invoked, not here; a null delegate
    /// gives a pair with a null value.
    /// </summary>
    public static Func<NameValueCollectionEx> Parameter(string name, Func<object>? value)
    {
        return () => new NameValueCollectionEx { new NameValue(name, value?.Invoke()) };
    }

    public NameValueCollectionEx()
    {
    }

    public NameValueCollectionEx(params Expression<Func<object>>[] expressions)
    {
        foreach (Expression<Func<object>> exp in expressions)
        {
            NameValue nv = ExpressionHelper.GetNameValue(exp);
            Add(nv);
        }
    }

    public NameValueCollectionEx Add(Expression<Func<object>> expression)
    {
        Add(new NameValue(expression));
        return this;
    }

    // Name/value pair, for collection initializers such as { { "itemUri", itemUri } } (HierarchyProvider).
    public void Add(string name, object? value) => Add(new NameValue(name, value));

    public override String ToString()
    {
        StringBuilder sb = new StringBuilder();
        foreach (NameValue nv in this)
        {
            // Only pairs after the first get a leading space, so no stray separator appears at
            // either end.
            if (sb.Length != 0)
                sb.Append(" ");
            sb.AppendFormat("{0}: '{1}'", nv.Name, nv.Value.ToStringEx());
        }
        return sb.ToString();
    }

    public string ExcludeNullValuesToString()
    {
        StringBuilder sb = new StringBuilder();
        foreach (NameValue nv in this)
        {
            // Pairs with a null value are dropped, name included.
            if (nv.Value != null)
            {
                if (sb.Length != 0)
                    sb.Append(" ");
                sb.AppendFormat("{0}: '{1}'", nv.Name, nv.Value.ToStringEx());
            }
        }
        return sb.ToString();
    }

    public Object this[String name]
    {
        get
        {
            // Names compare ordinally and case-sensitively; with duplicate names the first one
            // wins, and a missing name throws rather than returning null.
            NameValue? nv = this.FirstOrDefault(x => x.Name == name);
            if (nv == null)
                throw new ArgumentException("Name '" + name + "' not found in Collection");
            return nv.Value;
        }
    }
}
