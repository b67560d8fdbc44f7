using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using MimeKit;

namespace Nornenia.Match;

internal static class Extensions
{
	/// <summary>
	///   Gets a MemoryStream to to the input data, data data will be copied to a new MemoryStream if necessary.
	///   The Position of resulting stream will be always 0.
	/// </summary>
	/// <param name="fileIn"></param>
	/// <returns></returns>
	internal static MemoryStream GetWriteableMemStream(Stream fileIn)
	{
		// not readonly so stream from file can directly used!
		var msg = fileIn as MemoryStream;
		// A MemoryStream is used directly only when it is writable, because attachment removal and
		// restore rewrite part content in place.
		if (msg == null || !msg.CanWrite)
		{
			msg = new MemoryStream();
			fileIn.CopyTo(msg);
			msg.Position = 0;
		}

		msg.Position = 0;
		return msg;
	}

	/// <summary>
	///   write all data to stream
	/// </summary>
	/// <param name="strm"></param>
	/// <param name="data"></param>
	internal static void WriteBytes(this Stream strm, byte[] data)
	{
		strm.Write(data, 0, data.Length);
	}

	/// <summary>
	///   write all data to stream
	/// </summary>
	/// <param name="strm"></param>
	/// <param name="data"></param>
	internal static void WriteBytesUtf8(this Stream strm, string data)
	{
		var buffer = Encoding.UTF8.GetBytes(data);
		strm.Write(buffer, 0, buffer.Length);
	}

	/// <summary>
	///   write all data to stream
	/// </summary>
	/// <param name="strm"></param>
	/// <param name="data"></param>
	internal static void WriteBytesUtf8(this Stream strm, string data, int count)
	{
		if (count <= 0)
		{
			return;
		}

		var buffer = Encoding.UTF8.GetBytes(data);
		for (var i = 0; i < count; i++)
		{
			strm.Write(buffer, 0, buffer.Length);
		}
	}

	/// <summary>
	///   checks whether the stream starts with the given bytes, the position is reset to 0 afterwards
	/// </summary>
	/// <param name="strm"></param>
	/// <param name="byteData"></param>
	internal static bool StartsWithBytesUtf8(this Stream strm, byte[] byteData)
	{
		// Reads from the current position, yet always rewinds to 0, so callers must start at
		// position 0.
		foreach (var item in byteData)
		{
			if (strm.ReadByte() != item)
			{
				strm.Position = 0;
				return false;
			}
		}

		strm.Position = 0;
		return true;
	}

	internal static byte[] ReadAll(this Stream strm)
	{
		// The stream is read from its current position, but the size is taken from its full
		// Length. Returns null for an empty stream.
		var toRead = (int)strm.Length;
		if (toRead == 0)
		{
			return null;
		}

		var result = new byte[toRead];
		var read = ReadExactLength(strm, ref result, toRead);
		if (read < toRead)
		{
			Array.Resize(ref result, read);
		}

		return result;
	}

	/// <summary>
	///   Read from stream as many times as needed to read requested length. will return may be less then <paramref name="toRead" /> byte if end of stream is reached
	/// </summary>
	/// <param name="strm">stream for read</param>
	/// <param name="result">buffer for store result</param>
	/// <param name="toRead">length of data to read (must be less or equal the result.lenght</param>
	/// <returns></returns>
	internal static int ReadExactLength(this Stream strm, ref byte[] result, int toRead)
	{
		var totalRead = 0;
		do
		{
			// Each Read may return fewer bytes than asked for. The loop continues at the offset
			// reached until toRead is met or the stream ends.
			var read = strm.Read(result, totalRead, toRead);
			if (read == 0 ||
			    toRead == read)
			{
				return totalRead + read;
			}

			totalRead += read;
			toRead -= read;
		} while (toRead > 0);

		return totalRead;
	}

	internal static MailAddress ToMailAddress(this MailboxAddress mbxAddress)
	{
		return new MailAddress(mbxAddress.Address, mbxAddress.Name);
	}
}

public class EmlFile
{
	private const string Header_LineLength = "x-ip-linelength";
	private const string Header_EmptyAttachment = "x-ip-empty";
	private const int LineLengthDefault = 76;
	private const string NewLineDos = "\r\n";
	private const string NewLineUnix = "\n";
	private readonly MimeMessage mimeMessage;
	private List<Attachment> _attachments;

	private FormatOptions _formatOptions;

	private bool _trimLineBreaksAtEnd;

	/// <summary>
	///   Attachment is any "part" that has a file name.
	/// </summary>
	/// <param name="part"></param>
	/// <param name="fileName"></param>
	/// <returns></returns>
	private static MimePart GetAsAttachment(MimeEntity part, out string fileName)
	{
		if (part is not MimePart att)
		{
			fileName = null;
			return null;
		}

		// Only parts with a file name, from Content-Type or Content-Disposition, count as
		// attachments. Inline parts with a name are included too.
		fileName = att.FileName ?? att.ContentDisposition?.FileName;
		if (string.IsNullOrEmpty(fileName))
		{
			return null;
		}

		return att;
	}

	/// <summary>
	///   Removes all attachments or other MimeParts with file names from the message and returns the modified message
	/// </summary>
	/// <param name="fileIn"></param>
	/// <param name="executeForAttachment"></param>
	/// <param name="executeForMail"></param>
	/// <returns></returns>
	public static MemoryStream RemoveAttachments(Stream fileIn, Action<string, int, MemoryStream> executeForAttachment,
		Action<EmlFile> executeForMail)
	{
		var eml = new EmlFile(fileIn);

		var msg = eml.mimeMessage;

		var index = -1;
		// The index counts every body part, not just attachments. RestoreAttachments walks
		// BodyParts in the same order, so indices only match if the part structure is unchanged.
		foreach (var part in msg.BodyParts)
		{
			index++;
			var att = GetAsAttachment(part, out var fileName);
			if (att == null)
			{
				continue;
			}

			var attData = new MemoryStream();
			if (att.ContentTransferEncoding == ContentEncoding.Base64)
			{
				var replInfo = eml.FromBase64(att.Content.Stream, attData);
				if (replInfo == null)
				{
					// Marks an attachment that was empty, so RestoreAttachments skips it and does
					// not ask for stored data.
					att.Headers.Add(Header_EmptyAttachment, "1");
				}
				else
				{
					attData.Position = 0;
					executeForAttachment(fileName, index, attData);

					// The line length is recorded only when it differs from 76. RestoreAttachments
					// falls back to 76 when the header is missing.
					if (!replInfo.IsDefaultLineLength)
					{
						att.Headers.Add(Header_LineLength,
							replInfo.LineLength.ToString(
								NumberFormatInfo
									.InvariantInfo)); // if lineLength==0 try to use LineLengthDefault (76)!
					}

					att.Content.Stream.SetLength(0);
					// The content is replaced by just the trailing empty lines. RestoreAttachments
					// keeps these bytes and appends them after the re-encoded data.
					att.Content.Stream.WriteBytesUtf8(eml.NewLine, replInfo.EmptyLines);
				}
			}
			else
			{
				att.Content.DecodeTo(attData);
				attData.Position = 0;
				executeForAttachment(fileName, index, attData);

				att.Content.Stream.SetLength(0);
			}
		}

		executeForMail?.Invoke(eml);

		//save to msg
		return eml.SaveToStream();
	}

	public static MemoryStream RestoreAttachments(Stream fileIn, Func<int, Stream> getAttachmentByIndex)
	{
		var eml = new EmlFile(fileIn);


		var msg = eml.mimeMessage;

		var index = -1;
		foreach (var part in msg.BodyParts)
		{
			index++;
			var att = GetAsAttachment(part, out var _);
			if (att == null)
			{
				continue;
			}

			if (att.ContentTransferEncoding == ContentEncoding.Base64)
			{
				// Whatever is left in the stripped part is exactly the trailing line breaks
				// written on removal. They are read out before clearing and appended again after
				// encoding.
				var tmp = att.Content.Stream.ReadAll(); // store extra data added at end;
				att.Content.Stream.SetLength(0);

				// Headers added during removal are taken out again so the restored message matches
				// the original.
				var header = att.Headers.FirstOrDefault(h => h.Field == Header_EmptyAttachment);
				if (header != null)
				{
					att.Headers.Remove(header);
					if (header.Value ==
					    "1") // data was empty (not stored), add only extra data (if any) and continue
					{
						continue;
					}
				}

				var fileData = getAttachmentByIndex(index);

				var LineHeader = att.Headers.FirstOrDefault(h => h.Field == Header_LineLength);
				var lineLength = LineLengthDefault;
				if (LineHeader != null)
				{
					att.Headers.Remove(LineHeader);
					if (!int.TryParse(LineHeader.Value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo,
						    out lineLength))
					{
						lineLength = LineLengthDefault;
					}
				}

				// Re-encodes with the original line length so the base64 lines match the source
				// exactly.
				eml.ToBase64(fileData, att.Content.Stream, lineLength);

				if (tmp != null)
				{
					att.Content.Stream.WriteBytes(tmp);
				}
			}
			else
			{
				// For non-base64 parts the stored decoded data becomes the content without an
				// encoding, so it is written out as-is with the part's existing transfer encoding.
				var content = new MimeContent(getAttachmentByIndex(index));
				att.Content = content;
			}
		}


		//save to msg
		return eml.SaveToStream();
	}

	public EmlFile(Stream stream)
	{
		var msg = Extensions.GetWriteableMemStream(stream);
		if (msg.Length == 0)
		{
			throw new ArgumentException("The stream is empty!", nameof(stream));
		}

		// A clone, so any option changes stay local and don't alter the shared default.
		var po = ParserOptions.Default.Clone();

		// Input starting with "From" but not "From:" is taken as an mbox "From " separator line.
		// That line is kept in MboxMarker and written back first on save.
		var format = IsMBox(msg) ? MimeFormat.Mbox : MimeFormat.Entity;
		var parser = new MimeParser(po, msg, format);
		mimeMessage = parser.ParseMessage();

		if (format == MimeFormat.Mbox)
		{
			MboxMarker = parser.MboxMarker;
		}

		// Parser.Position is just past the last byte it consumed, so this reads the final byte of
		// the input. If that byte is not LF, the input had no trailing line break, and
		// SaveToStream trims the one MimeKit appends so the output matches byte for byte.
		msg.Seek(parser.Position - 1, SeekOrigin.Begin);
		var lastByte = msg.ReadByte();
		if (lastByte != 0x0A)
		{
			_trimLineBreaksAtEnd = true;
		}

		_formatOptions = FormatOptions.Default.Clone();

		// The multipart epilogue holds whatever followed the closing boundary. A single CRLF or LF
		// there tells which line ending the source used, so the message is written back with the
		// same one. Otherwise CRLF is the default.
		var newLineEpilogue = (mimeMessage.Body as Multipart)?.Epilogue;
		if (string.Equals(NewLineDos, newLineEpilogue))
		{
			_formatOptions.NewLineFormat = NewLineFormat.Dos; //CRLF
			NewLine = NewLineDos;
		}
		else if (string.Equals(NewLineUnix, newLineEpilogue))
		{
			_formatOptions.NewLineFormat = NewLineFormat.Unix; //LF
			NewLine = NewLineUnix;
		}
		else
		{
			NewLine = NewLineDos;
			_formatOptions.NewLineFormat = NewLineFormat.Dos;
		}
	}

	public void SaveToStream(Stream streamOut)
	{
		if (_trimLineBreaksAtEnd)
		{
			SaveToStream().CopyTo(streamOut);
		}
		else
		{
			AddMboxMarker(streamOut);
			mimeMessage.WriteTo(_formatOptions, streamOut);
		}
	}

	public MemoryStream SaveToStream()
	{
		var output = new MemoryStream();
		AddMboxMarker(output);
		mimeMessage.WriteTo(_formatOptions, output);
		if (_trimLineBreaksAtEnd)
		{
			var bufSize = 100;
			// This assumes the output is at least 100 bytes long. A shorter result would seek
			// before the start of the stream.
			output.Seek(-bufSize, SeekOrigin.End);
			var buf = new byte[bufSize];
			var read = output.ReadExactLength(ref buf, buf.Length);
			// Scans backwards over the last bytes for the last one that is not whitespace.
			// Everything after it is cut off, so trailing CR/LF written by WriteTo are dropped.
			var pos = Array.FindLastIndex(buf, read - 1, read - 1, b => !char.IsWhiteSpace((char)b));
			if (pos > 0)
			{
				// The buffer covers the final buf.Length bytes of the output, so pos + 1 bytes of
				// it are kept. For example, with 100 bytes and pos 97, the two bytes after pos are
				// removed.
				output.SetLength(output.Length - buf.Length + pos + 1);
			}
		}

		output.Position = 0;
		return output;
	}

	public List<Attachment> Attachments
	{
		get
		{
			if (_attachments == null)
			{
				var attachments = new List<Attachment>();

				var index = -1;
				foreach (var part in mimeMessage.BodyParts)
				{
					index++;
					var att = GetAsAttachment(part, out _);
					if (att != null)
					{
						attachments.Add(new Attachment { Index = index, mimePart = att });
					}
				}

				_attachments = attachments;
			}

			return _attachments;
		}
	}

	public bool HasVisibleAttachments
	{
		get
		{
			foreach (var part in mimeMessage.BodyParts)
			{
				var att = GetAsAttachment(part, out _);
				// IsAttachment is true only for Content-Disposition attachment, so named inline
				// parts are not counted here.
				if (att != null && att.IsAttachment)
				{
					return true;
				}
			}

			return false;
		}
	}

	private NewLineFormat NewLineType => _formatOptions.NewLineFormat;

	public string MboxMarker { get; internal set; }
	public string NewLine { get; internal set; }

	/// <summary>
	///   The subject of the message.
	/// </summary>
	public string Subject => mimeMessage.Subject;

	/// <summary>
	///   The text body of the message.
	/// </summary>
	/// <remarks>
	///   <para>The text body of the message.</para>
	///   <para>A text body is one that uses the <c>text/plain</c> MIME-type.</para>
	///   <para>
	///     If a preferred text body is not set and no text/plain body parts are found, then one will be synthesized
	///     from any <c>text/html</c> body parts that are found.
	///   </para>
	/// </remarks>
	public string BodyTextPlain => mimeMessage.TextBody;

	public string BodyTextHTML => mimeMessage.HtmlBody;

	/// <summary>
	///   The Message-Id header value of the message.
	/// </summary>
	/// <remarks>
	///   Corresponds to the Message-Id header.
	/// </remarks>
	public string MessageID => mimeMessage.MessageId;

	public bool IsReply => !string.IsNullOrEmpty(mimeMessage.InReplyTo);

	public string ConversationIndex
	{
		get
		{
			return mimeMessage.Headers.FirstOrDefault(h =>
					h.Field.Equals("Thread-Index", StringComparison.CurrentCultureIgnoreCase))
				?.Value;
		}
	}

	public string[] MessageIdReferences
	{
		get
		{
			var list = mimeMessage.References;
			return list?.ToArray();
		}
	}

	public DateTime ReceivedOrSentTime => mimeMessage.Date.LocalDateTime;

	public string ConversationIndexHeaderText
	{
		get
		{
			//Outlook:eml does not containt an message ID, help by using thread-index
			// https://www.loc.gov/preservation/digital/formats/fdd/fdd000497.shtml#technical
			var threadIndex = ConversationIndex;
			if (string.IsNullOrEmpty(threadIndex))
			{
				// Without Thread-Index, the first referenced message ID is hashed so replies in
				// one thread share a value.
				var messageId = mimeMessage.References.FirstOrDefault();
				return !string.IsNullOrEmpty(messageId) ? HashHelper.CreateHashFromString(messageId) : null;
			}


			// The first 22 bytes of Thread-Index identify the conversation. Later bytes are added
			// for each reply, so cutting them off gives the same value across the thread.
			var array = Convert.FromBase64String(threadIndex);
			if (array.Length > 22)
			{
				return Convert.ToBase64String(array, 0, 22);
			}

			return Convert.ToBase64String(array);
		}
	}

	public IList<MailAddress> To
	{
		get
		{
			return mimeMessage.To.Mailboxes.Select(a => new MailAddress(a.Address, a.Name, a.Encoding)).ToList();
		}
	}

	public IList<MailAddress> Cc
	{
		get
		{
			return mimeMessage.Cc.Mailboxes.Select(a => new MailAddress(a.Address, a.Name, a.Encoding)).ToList();
		}
	}

	public IList<MailAddress> Bcc
	{
		get
		{
			return mimeMessage.Bcc.Mailboxes.Select(a => new MailAddress(a.Address, a.Name, a.Encoding)).ToList();
		}
	}

	public MailAddress Sender
	{
		get { return mimeMessage.Sender?.ToMailAddress(); }
	}

	public MailAddress From
	{
		get
		{
			return mimeMessage.From.Mailboxes.Select(a => new MailAddress(a.Address, a.Name, a.Encoding)).FirstOrDefault();
		}
	}

	public class Attachment
	{
		internal MimePart mimePart;
		private MemoryStream data;

		public bool Inplace
		{
			get { return !mimePart.IsAttachment; }
		}

		public int Index { get; set; }

		public string FileName
		{
			get { return mimePart.FileName ?? mimePart?.ContentDisposition?.FileName; }
		}

		public string MimeType
		{
			get { return ((MimeEntity)mimePart)?.ContentType.MimeType; }
		}

		public Stream GetContent()
		{
			if (data == null)
			{
				var m = new MemoryStream();
				mimePart.Content.DecodeTo(m);
				m.Position = 0;
				data = m;
			}

			return data;
		}

		public override string ToString()
		{
			return $"FileName: '{FileName}', MimeType '{MimeType}'";
		}
	}

	// ReSharper disable once InconsistentNaming
	private class ReplaceInfo
	{
		public int EmptyLines;
		public int LineLength = LineLengthDefault;

		public bool IsDefaultLineLength => LineLength == LineLengthDefault;

		public override string ToString()
		{
			return $"EmptyLines: {EmptyLines}, LineLength: {LineLength}";
		}
	}

	#region MBox

	private static bool IsMBox(Stream strm)
	{
		var mbox = Encoding.UTF8.GetBytes("From");
		var mbox2 = Encoding.UTF8.GetBytes("From:");
		if (strm.StartsWithBytesUtf8(mbox) && !strm.StartsWithBytesUtf8(mbox2))
		{
			return true;
		}

		return false;
	}

	private void AddMboxMarker(Stream file)
	{
		if (!string.IsNullOrEmpty(MboxMarker))
		{
			file.WriteBytesUtf8(MboxMarker);
			file.WriteBytes(Encoding.UTF8.GetBytes(NewLine));
		}
	}

	#endregion MBox

	#region Base64

	private ReplaceInfo FromBase64(Stream inputBase64, MemoryStream ouputBinary)
	{
		var fromBase64 = new FromBase64Transform();
		using (var crypto = new CryptoStream(ouputBinary, fromBase64, CryptoStreamMode.Write, true))
		{
			var buffer = new byte[4000];
			var lengthRead = inputBase64.Read(buffer, 0, buffer.Length);
			// An empty base64 body yields null. The caller then marks the part with x-ip-empty
			// instead of extracting anything.
			if (lengthRead == 0) //empty attachment
			{
				return null;
			}

			//line length (is there is one!)
			var lineLength = Array.IndexOf(buffer, (byte)NewLine[0], 0, lengthRead);

			//base 64 data
			while (lengthRead > 0)
			{
				crypto.Write(buffer, 0, lengthRead);
				lengthRead = inputBase64.Read(buffer, 0, buffer.Length);
			}

			//extract extra data!
			lengthRead = Math.Min(buffer.Length, (int)inputBase64.Length);
			inputBase64.Seek(-lengthRead, SeekOrigin.End);
			lengthRead = inputBase64.Read(buffer, 0, buffer.Length);

			//get last position with Base64 data
			var posBase64Data = Array.FindLastIndex(buffer, lengthRead - 1, lengthRead - 1,
				b => b == '=' || b == '+' || b == '/' || char.IsLetterOrDigit((char)b));

			//empty lines
			var emptyLines = (lengthRead - posBase64Data - 1) / NewLine.Length;

			return new ReplaceInfo { LineLength = lineLength, EmptyLines = emptyLines };
		}
	}

	private void ToBase64(Stream inputBinary, Stream base64, int lineLength)
	{
		var toBase64 = new ToBase64Transform();
		using (var crypto = new CryptoStream(inputBinary, toBase64, CryptoStreamMode.Read, true))
		{
			// A negative length, meaning no newline was found on removal, is written as one
			// unbroken line.
			if (lineLength < 0) // infinite
			{
				crypto.CopyTo(base64);
			}
			else
			{
				if (lineLength == 0)
				{
					lineLength = LineLengthDefault;
				}

				//read as many times as needed to read requested length. wasRead may be<bytes to read on end of stream
				var buffer = new byte[lineLength];
				var buffer2 = Encoding.UTF8.GetBytes(NewLine);
				var wasRead = crypto.ReadExactLength(ref buffer, buffer.Length);
				while (wasRead > 0)
				{
					base64.Write(buffer, 0, wasRead);
					wasRead = crypto.ReadExactLength(ref buffer, buffer.Length);
					if (wasRead > 0)
					{
						base64.Write(buffer2, 0, buffer2.Length);
					}
				}
			}
		}
	}

	#endregion Base64
}
