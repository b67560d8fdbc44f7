/*
 * Defines a pub/sub event type and the payload it carries for building mail grid headers. The
 * payload holds an item URI, a list of mail field view settings, a format id, a Force flag and the
 * name of the member that created it. Both constructors set Force to false. ToString gives the
 * type name followed by the calling method, URI, format id and Force, and leaves the settings list
 * out.
 */
using cyroRel.API.Events;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text;

namespace cyroRel.Forms.Controls.DocumentGrid
{
    public class CreateNORNENIAGridHeaders : MonitorPubSubEvent<CreateNORNENIAGridHeadersPayload> { }

    public class CreateNORNENIAGridHeadersPayload
    {
        /// <summary>
        /// CallerMemberName fills methodName with the caller's member name unless one is passed.
        /// ItemUri, MailFieldViewSettings and FormatId keep their defaults of null, null and 0.
        /// </summary>
        public CreateNORNENIAGridHeadersPayload([CallerMemberName] string methodName = "")
        {
            CallingMethod = methodName;
            Force = false;
        }
        public CreateNORNENIAGridHeadersPayload(string itemUri, List<MailFieldViewSettings> settings, int formatId, [CallerMemberName] string methodName = "")
        {
            ItemUri = itemUri;
            MailFieldViewSettings = settings;
            Force = false;
            CallingMethod = methodName;
            FormatId = formatId;
        }
        public string CallingMethod { get; set; }
        public string ItemUri { get; set; }
        public int FormatId { get; set; }
        public List<MailFieldViewSettings> MailFieldViewSettings { get; set; }
        public bool Force { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}: ", nameof(CreateNORNENIAGridHeadersPayload));
            // Each entry is an expression tree rather than a value, so the member name comes with
            // each value. StringBuilder.Append(object) then adds the collection's ToString text.
            var nameValueCollections = new NameValueCollectionEx(new Expression<Func<object>>[]
            {
                () => CallingMethod,
                () => ItemUri,
                () => FormatId,
                () => Force
            });
            sb.Append(nameValueCollections);
            return sb.ToString();
        }
    }
}
