/*
 * Tree node for folder-tree results. Each node wraps an object with its path segment, plus
 * optional child nodes.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.DORMELIA.CMIS.Common
{
    public class CmisObjectTreeResultItem
    {
        public CmisObjectWithPath Object { get; set; }

        public List<CmisObjectTreeResultItem>? Children { get; set; }

        public override string ToString()
        {
            return $"{Object} -> childs: {Children?.Count}";
        }

        /// <summary>
        /// Throws on a null object. The path segment is the object's cmis:name, or empty when
        /// missing, and stays null when includePath is false. Children stays null for leaves.
        /// </summary>
        public static CmisObjectTreeResultItem Create(CmisObject cmisObject,
                                                      bool includePath,
                                                      List<CmisObjectTreeResultItem>? children = null)
        {
            if (cmisObject == null) throw new ArgumentNullException(nameof(cmisObject));

            return new()
            {
                Object = new()
                {
                    Object = cmisObject,
                    PathSegment = !includePath
                        ? null
                        : cmisObject.GetValue("cmis:name", "") ?? ""
                },
                Children = children
            };
        }
    }
}
