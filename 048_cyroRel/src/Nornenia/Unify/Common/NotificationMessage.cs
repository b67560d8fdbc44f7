/*
 * Carries a notification with sender, recipients, title, body, priority and delivery date, marked
 * for both DataContract and protobuf serialization. The ProtoMember numbers identify fields on the
 * protobuf wire, so changing them breaks reading data serialized earlier.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Linq.Expressions;

namespace Nornenia.Unify.Common;

[DataContract]
[ProtoContract()]
public class NotificationMessage
{
    [DataMember]
    [ProtoMember(1)]
    public string SenderName { get; set; }
    [DataMember]
    [ProtoMember(2)]
    public string SenderAddress { get; set; }
    [DataMember]
    [ProtoMember(3)]
    public List<MessageRecipientById> Recipients { get; set; }
    [DataMember]
    [ProtoMember(4)]
    public string Title { get; set; }
    [DataMember]
    [ProtoMember(5)]
    public string Body { get; set; }
    [DataMember]
    [ProtoMember(6)]
    public ReminderPriority Priority { get; set; }
    [DataMember]
    [ProtoMember(7)]
    public DateTime DeliveryDate { get; set; }

    /// <summary>
    /// Null strings print as &lt;null&gt;, and the recipients are joined with a comma under the
    /// label UserNames.
    /// </summary>
    public override string ToString()
    {
        return String.Format("{0}: SenderName='{1}', SenderAddress='{2}', UserNames='{3}', Title='{4}',"
            + " Body='{5}', Priority='{6}', DeliveryDate='{7}'", nameof(NotificationMessage),
            SenderName ?? "<null>", SenderAddress ?? "<null>", Recipients.ToStringJoin(", "), Title ?? "<null>",
            Body ?? "<null>", Priority, this.DeliveryDate);
    }
}
