/*
 * Contract for a document attribute view model that holds source properties, a tokenizer and the
 * names of fields changed last. It refreshes a document's attributes for a parent element and
 * format, optionally for one changed field. It raises property changes through a Func that builds
 * the event args.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using cyroRel.API;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.DocAttributes
{
    public interface IDocAttributeBase
    {
        List<String> lastDocFieldsChanged { get; }
        TokenizerEx tokenizer { get; }
        Dictionary<string, object> sourceProperties { get; }
        bool GetCurrentConfig(ElementFormat elementFormat);
        void UpdateDocAttributes(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyDocument doc, string changedFieldCommonName = null);
        void RaisePropertyChanged(Func<PropertyChangedEventArgs> pcea);

    }
}
