using System;
using System.IO;
using System.Security.Cryptography;

namespace Nornenia.Match;

class MsgFileHasher : IFileHasher
{
    public FileMatchInfo HashData(byte[] data, string fileName)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            using (OutlookStorage.Message msg = new OutlookStorage.Message(stream))
                return HashMsg(msg);
        }
    }

    public FileMatchInfo HashStream(Stream stream, string fileName)
    {
        // The stream is copied through the helper first, presumably so the message reader gets a
        // stream it can use.
        using (OutlookStorage.Message msg = new OutlookStorage.Message(HashHelper.DownloadStream(stream)))
            return HashMsg(msg);
    }

    private FileMatchInfo HashMsg(OutlookStorage.Message msg)
    {
        FileMatchInfo fileHash = new FileMatchInfo();

        // Messages lacking a MessageID get a UniqueHash built from metadata instead, so two such
        // files match only if every hashed field agrees.
        if (string.IsNullOrEmpty(msg.MessageID))
            // empty MessageId happens only if the msg file has not been saved by the Outlook, e.g. it has been exported in different format (EML, TXT, HTML, etc.), then back to MSG or if it has been created synthetically using Framework class Net.Mail.MailMessage.Save(“FileName.Msg”)
            // compute the deterministic UniqueHash from the meta data: sender, subject and dates, all of which must be same to the machine epsilon
            fileHash.UniqueHash = CreateUniqueHashFromMetaData(msg);
        else
            // if a valid MessageId exists, compute the hash from it
            fileHash.UniqueHash = HashHelper.CreateHashFromString(msg.MessageID);

        // PR_BODY_CRC (mapi-properties: Refer http://msdn.microsoft.com/en-us/library/office/cc815472(v=office.14).aspx)
        // and http://blogs.technet.com/b/exchange/archive/2013/08/02/new-storage-quota-change-notification-options-in-exchange-server-2013-cumulative-update-2.aspx
        const string PR_BODY_CRC = "00710102";

        var crc = msg.GetMapiProperty(PR_BODY_CRC);

        // Without a body CRC the version-independent hash stays null, and string.Equals then
        // treats two such messages as the same base version.
        if (crc == null)
            fileHash.VersionIndependentHash = null;

        else if (crc is byte[])
        {
            var crc_bytes = (byte[])crc;
            // Only the first 22 bytes of a long CRC property feed the hash, so bytes past that
            // never change the version-independent value.
            if (crc_bytes.Length >= 22)
                fileHash.VersionIndependentHash = Convert.ToBase64String(crc_bytes, 0, 22);
            else
                fileHash.VersionIndependentHash = Convert.ToBase64String(crc_bytes);
        }
        else
            fileHash.VersionIndependentHash = crc.ToString();

        return fileHash;
    }

    private string CreateUniqueHashFromMetaData(OutlookStorage.Message msg)
    {
        using (MD5 md5 = MD5.Create())
        {
            // Field order is part of the hash; reordering these calls changes every metadata hash
            // already computed.
            HashHelper.TransformString(md5, msg.Subject);
            HashHelper.TransformString(md5, msg.SenderDisplayName);
            HashHelper.TransformString(md5, msg.SenderRepresentingName);
            // The time is hashed via ToString, so the result depends on the current culture's date
            // format.
            HashHelper.TransformString(md5, msg.ReceivedOrSentTime.ToString());
            foreach (OutlookStorage.Recipient r in msg.Recipients)
            {
                HashHelper.TransformString(md5, r.EmailAddress);
            }
            return HashHelper.TransformFinalToHexString(md5);
        }
    }
}
