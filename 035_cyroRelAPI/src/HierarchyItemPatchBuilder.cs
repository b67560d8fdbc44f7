/*
 * Compares an original and a modified hierarchy document or element field by field and turns each
 * differing value into a JSON Patch "replace" operation. The walk is driven by every value of the
 * DocumentField or ElementField enum, read through the item's indexer on both objects. Paths come
 * either from the enum member's name or from a name looked up in an ElementFormat. When the format
 * gives a null or empty name, that changed field gets no operation.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.JsonPatch.Operations;
using Nornenia.Unify.Common;

namespace cyroRel.API;

[Obsolete("WIP: Missing tests!")]
public class HierarchyItemPatchBuilder : IHierarchyItemPatchBuilder
{
    /// <summary>
    /// Operations appear in the order Enum.GetValues returns the fields, sorted by their numeric
    /// value, and identical inputs give an empty list.
    /// </summary>
    public List<Operation> Build(HierarchyDocument original, HierarchyDocument modified)
    {
        if (original == null) throw new ArgumentNullException(nameof(original));
        if (modified == null) throw new ArgumentNullException(nameof(modified));

        var ops = new List<Operation>();
        foreach (DocumentField field in Enum.GetValues(typeof(DocumentField)))
        {
            var v1 = original[field];
            var v2 = modified[field];
            // The static object.Equals treats two nulls as equal and a change to or from null as a
            // difference; the emitted value is the modified one and may be null.
            if (!Equals(v1, v2))
            {
                // The path is the enum member's name after a slash, so a member called Name
                // becomes "/Name".
                var path = GetFieldIdPath(field);
                if (path != null)
                {
                    ops.Add(new Operation { op = "replace", path = path, value = v2 });
                }
            }
        }
        return ops;
    }

    /// <summary>
    /// Same comparison as the document overload, but over ElementField values read through the
    /// element's indexer.
    /// </summary>
    public List<Operation> Build(HierarchyElement original, HierarchyElement modified)
    {
        if (original == null) throw new ArgumentNullException(nameof(original));
        if (modified == null) throw new ArgumentNullException(nameof(modified));

        var ops = new List<Operation>();
        foreach (ElementField field in Enum.GetValues(typeof(ElementField)))
        {
            var v1 = original[field];
            var v2 = modified[field];
            if (!Equals(v1, v2))
            {
                var path = GetFieldIdPath(field);
                if (path != null)
                {
                    ops.Add(new Operation { op = "replace", path = path, value = v2 });
                }
            }
        }
        return ops;
    }

    /// <summary>
    /// Paths here come from the format's name for each field, so a changed field the format gives
    /// no name is left out of the patch.
    /// </summary>
    public List<Operation> Build(HierarchyDocument original, HierarchyDocument modified, ElementFormat format)
    {
        if (original == null) throw new ArgumentNullException(nameof(original));
        if (modified == null) throw new ArgumentNullException(nameof(modified));
        if (format == null) throw new ArgumentNullException(nameof(format));

        var ops = new List<Operation>();
        foreach (DocumentField field in Enum.GetValues(typeof(DocumentField)))
        {
            var v1 = original[field];
            var v2 = modified[field];
            if (!Equals(v1, v2))
            {
                var path = GetCommonNamePath(field, format);
                if (path != null)
                {
                    ops.Add(new Operation { op = "replace", path = path, value = v2 });
                }
            }
        }
        return ops;
    }

    public List<Operation> Build(HierarchyElement original, HierarchyElement modified, ElementFormat format)
    {
        if (original == null) throw new ArgumentNullException(nameof(original));
        if (modified == null) throw new ArgumentNullException(nameof(modified));
        if (format == null) throw new ArgumentNullException(nameof(format));

        var ops = new List<Operation>();
        foreach (ElementField field in Enum.GetValues(typeof(ElementField)))
        {
            var v1 = original[field];
            var v2 = modified[field];
            if (!Equals(v1, v2))
            {
                var path = GetCommonNamePath(field, format);
                if (path != null)
                {
                    ops.Add(new Operation { op = "replace", path = path, value = v2 });
                }
            }
        }
        return ops;
    }

    private string GetFieldIdPath(DocumentField field) => $"/{field}";
    private string GetFieldIdPath(ElementField field) => $"/{field}";

    /// <summary>
    /// Document fields use the format's common name; the element overload below uses its caption
    /// instead.
    /// </summary>
    private string GetCommonNamePath(DocumentField field, ElementFormat format)
    {
        var name = format.GetDocumentFieldCommonName(field);
        // A null or empty name becomes a null path, which the Build overloads skip.
        return string.IsNullOrEmpty(name) ? null : $"/{name}";
    }

    private string GetCommonNamePath(ElementField field, ElementFormat format)
    {
        var name = format.GetElementFieldCaption(field);
        return string.IsNullOrEmpty(name) ? null : $"/{name}";
    }
}
