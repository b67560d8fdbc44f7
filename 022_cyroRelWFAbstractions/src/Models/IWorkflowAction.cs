/*
 * Settable description of one workflow action: a name, an icon, several display texts and a color,
 * a Page address typed as System.Uri, and EmbeddingInfo.
 */
using System;

namespace cyroRel.WF.Abstractions.Models
{
    public interface IWorkflowAction
    {
        public string Name { get; set; }
        public string Icon { get; set; }
        public string Caption { get; set; }
        public string Description { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string Color { get; set; }
        public Uri Page { get; set; }
        public EmbeddingInfo EmbeddingInfo { get; set; }
    }
}
