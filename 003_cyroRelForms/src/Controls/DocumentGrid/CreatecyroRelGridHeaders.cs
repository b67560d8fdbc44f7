/*
 * Defines the document grid's counterpart of the mail header event. Its payload holds an item URI,
 * document field view settings, a format id, a Force flag that always starts false, and the name
 * of the calling member. A third constructor builds the payload straight from a hierarchy element
 * and its format. ToString leaves the settings list out.
 */
using cyroRel.API.Events;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text;

namespace cyroRel.Forms.Controls.DocumentGrid
{
    public class CreatecyroRelGridHeaders : MonitorPubSubEvent<CreatecyroRelGridHeadersPayload> { }

    public class CreatecyroRelGridHeadersPayload
    {
        /// <summary>
        /// Only CallingMethod and Force are set. ItemUri, FormatId and the settings keep their
        /// defaults.
        /// </summary>
        public CreatecyroRelGridHeadersPayload([CallerMemberName] string methodName = "")
        {
            Force = false;
            CallingMethod = methodName;
        }
        public CreatecyroRelGridHeadersPayload(string itemUri, List<DocumentFieldViewSettings> settings, int formatId, [CallerMemberName] string methodName = "")
        {
            ItemUri = itemUri;
            DocumentFieldViewSettings = settings;
            Force = false;
            CallingMethod = methodName;
            FormatId = formatId;
        }
        /// <summary>
        /// Takes the URI from element, and the settings and Id from format, then chains to the
        /// three-argument constructor. methodName is passed on explicitly, so the recorded caller
        /// is the code that called this constructor and not this constructor. A null element or
        /// format throws before the chained body runs.
        /// </summary>
        public CreatecyroRelGridHeadersPayload(HierarchyElement element, ElementFormat format, [CallerMemberName] string methodName = "") : this(element.ItemUri, format.DocumentFieldViewSettings, format.Id, methodName)
        {
        }
        public string CallingMethod { get; set; }
        public string ItemUri { get; set; }
        public int FormatId { get; set; }

        public List<DocumentFieldViewSettings> DocumentFieldViewSettings { get; set; }
        public bool Force { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}: ", nameof(CreatecyroRelGridHeadersPayload));
            // Expression lambdas let the collection pair each property name with its value.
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
