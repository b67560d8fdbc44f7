/*
 * One prefill rule: Name is the target, such as Doc.X or Folder.X, and MatchType decides how
 * MatchProperty, Pattern and Value are used.
 */
using System;

namespace cyroRel.Plugins.Classification.DocAttributes
{
    public class DocArchiveAttribute
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public MatchType MatchType { get; set; }
        public string MatchProperty { get; set; }
        public string Pattern { get; set; }
        public string Value { get; set; }
    }
}
