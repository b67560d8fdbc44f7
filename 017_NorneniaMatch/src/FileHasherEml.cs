/*
 * Hashes EML messages by identity rather than by bytes. The unique hash comes from the Message-ID,
 * or from header metadata when there is none, and the version-independent hash comes from the
 * conversation thread header text.
 */
using System.IO;
using System.Net.Mail;
using System.Security.Cryptography;

namespace Nornenia.Match;

internal class FileHasherEml : IFileHasher
{
	public FileMatchInfo HashData(byte[] data, string fileName)
	{
		using (var strm = new MemoryStream(data))
		{
			var msg = new EmlFile(strm);
			return HashMsg(msg);
		}
	}

	public FileMatchInfo HashStream(Stream stream, string fileName)
	{
		var memStream = HashHelper.DownloadStream(stream);
		var msg = new EmlFile(memStream);
		return HashMsg(msg);
	}

	private FileMatchInfo HashMsg(EmlFile msg)
	{
		var result = new FileMatchInfo();
		if (string.IsNullOrEmpty(msg.MessageID))
		{
			result.UniqueHash = CreateUniqueHashFromMetaData(msg);
		}
		else
		{
			result.UniqueHash = HashHelper.CreateHashFromString(msg.MessageID);
		}

		result.VersionIndependentHash = msg.ConversationIndexHeaderText;

		return result;
	}

	private string CreateUniqueHashFromMetaData(EmlFile msg)
	{
		using (var md5 = MD5.Create())
		{
			md5.TransformString(msg.Subject);
			md5.TransformString(msg.Sender?.DisplayName);
			md5.TransformString(msg.From?.DisplayName);
			// Fields are fed in a fixed order with no separators, and missing values add nothing.
			// The date text uses the current culture and local time, so it depends on the settings
			// of the machine.
			md5.TransformString(msg.ReceivedOrSentTime.ToString());

			foreach (var item in msg.To)
			{
				md5.TransformString(item.Address);
			}

			foreach (var item in msg.Cc)
			{
				md5.TransformString(item.Address);
			}

			foreach (var item in msg.Bcc)
			{
				md5.TransformString(item.Address);
			}

			return HashHelper.TransformFinalToHexString(md5);
		}
	}
}
