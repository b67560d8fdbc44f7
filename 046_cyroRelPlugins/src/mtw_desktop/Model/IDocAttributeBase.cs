/*
 * Declares what a document-attribute view model exposes: recently changed fields, a tokenizer and
 * a source property bag, plus ways to refresh attributes from a hierarchy element and raise change
 * notifications.
 */
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.ComponentModel;

namespace mtw_desktop.Model
{
    public interface IDocAttributeBase
    {
        List<string> lastDocFieldsChanged { get; }
        cyroRel.API.TokenizerEx tokenizer { get; }
        Dictionary<string, object> sourceProperties { get; }

        /// <summary>
        /// changedFieldCommonName is optional; callers that omit it pass null.
        /// </summary>
        void UpdateDocAttributes(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyDocument doc, string changedFieldCommonName = null);

        void RaisePropertyChanged(System.Func<PropertyChangedEventArgs> pcea);

        bool GetCurrentConfig(ElementFormat elementFormat);
    }
}
