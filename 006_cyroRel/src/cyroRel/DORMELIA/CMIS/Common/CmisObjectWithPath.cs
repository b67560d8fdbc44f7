/*
 * Couples a CMIS object with its path segment, which is taken from cmis:name when requested.
 */
using System;

namespace cyroRel.DORMELIA.CMIS.Common
{
    public class CmisObjectWithPath
    {
        public CmisObject? Object { get; set; }

        public string PathSegment { get; set; }

        /// <summary>
        /// Unlike the tree item's Create, this accepts a null object, which gives an empty segment
        /// when includePath is true.
        /// </summary>
        public static CmisObjectWithPath Create(CmisObject cmisObject, bool includePath = false)
        {
            return new CmisObjectWithPath()
            {
                Object = cmisObject,
                PathSegment = includePath ? cmisObject?.GetValue("cmis:name", "") ?? "" : null
            };
        }

        public override string ToString()
        {
            var objectId = Object?.GetValue("cmis:objectId", "<notset>") ?? "<notset>";

            return $"{objectId:-6} - {PathSegment}";
        }
    }
}
