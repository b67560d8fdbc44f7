using Nornenia.Unify.Common;
using cyroRel.Utils;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace cyroRel.API
{
    ///<summary>
    /// For storing user cloud information.
    /// </summary>
    [ProtoContract]
    public class CloudInfo
    {
        ///<summary>Dictionary key of the web address of this cloud server.</summary>
        internal const string Cloud_Url = "$Cloud_Url";
        ///<summary>The web address this cloud server.</summary>
        [ProtoMember(1)]
        public string WebUrl { get; set; }
        ///<summary>Dictionary key of the file system address of this cloud server.</summary>
        internal const string Cloud_Webdav = "$Cloud_Webdav";
        ///<summary>The file system address this cloud server.</summary>
        [ProtoMember(2)]
        public string WebdavUrl { get; set; }

        /// <summary>
        /// Null when WebdavUrl is null or empty; a non-absolute address throws from the Uri
        /// constructor.
        /// </summary>
        public string WebdavUnc => CloudInfo.ConvertWebdavUrlToPath(WebdavUrl);

        /* Example:
            https://server.example/foobar       => \\server.example@SSL\DavWWWRoot\foobar
         */
        public static string ConvertWebdavUrlToPath(string webdavUrl)
        {
            if (string.IsNullOrEmpty(webdavUrl))
            {
                return null;
            }

            var uri = new Uri(webdavUrl);
            // 260 is only the starting capacity; longer paths still grow the builder.
            var path = new StringBuilder(@"\\", 260);

            path.Append(uri.DnsSafeHost);
            // The scheme check ignores case, so HTTPS and https both add @SSL.
            if (string.Equals(uri.Scheme, "https", StringComparison.InvariantCultureIgnoreCase))
            {
                path.Append("@SSL");
            }

            path.Append(@"\DavWWWRoot");
            // The path keeps its leading slash, so splitting gives an empty first part and each
            // part gets a backslash: "/foobar" splits to "" and "foobar".
            foreach (string fragment in uri.GetComponents(UriComponents.Path, UriFormat.Unescaped).Split('/'))
            {
                path.Append(@"\");
                path.Append(fragment);
            }

            return path.ToString();
        }

        ///<summary>
        /// Try to decode a cloud info entry. Return null if no cloud information is in the dictionary.
        /// </summary>
        public static CloudInfo CreateIfSet(IDictionary<string, string> cloudItem)
        {
            if (cloudItem == null || cloudItem.Count == 0)
            {
                return null;
            }

            // Any non-empty dictionary yields an instance, even one with neither key; missing keys
            // become empty strings.
            return new CloudInfo {
                WebUrl    = cloudItem.GetOrDefault(CloudInfo.Cloud_Url, _ => ""),
                WebdavUrl = cloudItem.GetOrDefault(CloudInfo.Cloud_Webdav, _ => "")
            };
        }
    }
}
