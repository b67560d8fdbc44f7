/*
 * Node of a descendant tree: a CMIS object plus its child nodes, with a ToString for logging.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.DORMELIA.CMIS.Common
{
    public class CmisObjectDescendantItem
    {
        public CmisObject? Object { get; set; }

        public List<CmisObjectDescendantItem>? Children { get; set; }

        public override string ToString()
        {
            var objectId = Object?.GetValue("cmis:objectId", "<notset>") ?? "<notset>";
            var name = Object?.GetValue("cmis:name", "<notset>") ?? "<notset>";

            // The child count prints empty when Children is null.
            return $"{objectId:-6} - {name} -> childs: {Children?.Count}";
        }
    }
}
