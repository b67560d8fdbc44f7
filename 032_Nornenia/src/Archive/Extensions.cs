using System;
using System.Data;
using System.Text;
using System.IO;
using System.Web;
using System.Security.Cryptography;
using System.Diagnostics;

namespace Nornenia.Archive
{
    /// <summary>
    /// Extension methods that stream stored documents into an HttpResponse, either as raw bytes or
    /// as HTML-escaped text, and map checkout states.
    /// </summary>
    public static class Extensions
    {
        public static string HtmlPrefix = "<HTML><pre>";
        public static string HtmlWrapPrefix = "<HTML><pre><TEXTAREA rows=60 cols=160 style=\"width: 95%; font-family: inherit; border: none; overflow: auto\">";
        public static string HtmlWrapSuffix = "</TEXTAREA></pre></HTML>";

#if NETFRAMEWORK
        #region hot code

        /// <summary>
        /// hot function, often used
        /// </summary>
        /// 
        public static void TransmitStreamWithCheck(this HttpResponse response, Stream source,
                                               int intBlockSize, Md5Value md5Val, long size, bool convertToUtf8Encoding)
        {
            // A null fallback encoding means GetFileEncoding falls back to Encoding.Default when
            // no byte order mark is found.
            TransmitStreamWithCheck(response, source, intBlockSize, md5Val, size, convertToUtf8Encoding, null);
        }

        /// <summary>
        /// transmits the stream without any encoding conversion
        /// </summary>
        public static void TransmitStreamWithCheck(this HttpResponse response, Stream source,
                                               int intBlockSize, Md5Value md5Val, long size)
        {
            TransmitStreamWithCheck(response, source, intBlockSize, md5Val, size, false);
        }

        /// <summary>
        /// hot function, often used
        /// </summary>
        public static void TransmitStreamWithCheck(this HttpResponse response, Stream source,
                                               int intBlockSize, Md5Value md5Val, long size, bool convertToUtf8Encoding,
                                               Encoding fallbackEncoding)
        {
            // Streams source to the client in blocks while feeding an MD5 over every byte read;
            // size must equal the stream's remaining length, because the hash is compared only
            // when it reaches exactly zero.
            bool headersSent = false;
            try
            {
                // calculate the file encoding
                var sourceEncoding = convertToUtf8Encoding
                                         ? GetFileEncoding(source, fallbackEncoding)
                                         : null;
                int length = 0;

                // A zero or negative block size falls back to 32768 bytes.
                if (intBlockSize <= 0)
                {
                    intBlockSize = 32768;
                }

                // Only the text path is wrapped in HTML; raw output gets no prefix or suffix.
                if (convertToUtf8Encoding)
                {
                    response.Output.Write(HtmlPrefix);
                }

                // md5 checksum
                var md5 = MD5.Create();
                bool hashChecked = false;
                Decoder decoder = convertToUtf8Encoding ? sourceEncoding.GetDecoder() : null;

                byte[] buffer = new byte[intBlockSize];

                while (true)
                {
                    // A client that disconnects ends the transfer silently, with no checksum check
                    // and no closing suffix.
                    if (!response.IsClientConnected)
                    {
                        return;
                    }

                    length = source.Read(buffer, 0, buffer.Length);
                    // Counts down the bytes still expected; if the stream ends early or runs long,
                    // size is not zero at the end of the stream and the data is reported as corrupt.
                    size -= length;

                    // md5 checksum
                    var bytes_processed = md5.TransformBlock(buffer, 0, length, buffer, 0);
                    // Runs once on the read that consumes the last expected byte, before that
                    // block is written, so a mismatch throws before the final block reaches the
                    // client.
                    if (size == 0 && !hashChecked)
                    {
                        // Finalizes with an empty block, since every byte has already gone through
                        // TransformBlock.
                        var bytes_final = md5.TransformFinalBlock(buffer, 0, 0); // will be 0
                        var md5_value = (Md5Value)md5.Hash;
                        hashChecked = true;

                        // die letzten 32KB müssen es unbedingt sein - sonst kann die Prüfung fehlschlagen
                        if (md5_value != md5Val)
                        {
                            throw new NorneniaDataCorruptionException(null, md5Val.AsString, md5_value.AsString);
                        }
                    }

                    if (length > 0)
                    {
                        if (convertToUtf8Encoding)
                        {
                            // The decoder keeps its state between blocks, so a multi-byte character
                            // split across two blocks stays whole.
                            char[] cText = new char[decoder.GetCharCount(buffer, 0, length)];
                            decoder.GetChars(buffer, 0, length, cText, 0);
                            UTF8Encoding utf8 = new UTF8Encoding();
                            byte[] utf8Bytes = utf8.GetBytes(cText);
                            string encText = utf8.GetString(utf8Bytes);
                            // Escapes markup so the document shows as text inside the pre element.
                            encText = HttpUtility.HtmlEncode(encText);
                            response.Output.Write(encText); // use Output here instead of OutputStream if (and only if) HtmlEncode has been called or else the binary output will get mixed up with UTF8 Output
                        }
                        else
                        {
                            response.OutputStream.Write(buffer, 0, length);
                        }
                        // Flushes after every block so the client receives data as it is read
                        // rather than once the whole document is buffered.
                        response.Flush();
                        headersSent = true;
                    }
                    else
                    {
                        if (size != 0)
                        {
                            md5.TransformFinalBlock(buffer, 0, 0);
                            throw new NorneniaDataCorruptionException(null, md5Val.AsString, ((Md5Value)md5.Hash).AsString);
                        }
                        break;
                    }
                }

                if (convertToUtf8Encoding)
                {
                    // The text path opens with HtmlPrefix but closes with HtmlWrapSuffix, which
                    // also carries a closing TEXTAREA tag.
                    response.Output.Write(HtmlWrapSuffix);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // do nothing, because it is a self made exception - the call Response.End will be aborted by throwing an exception - this is normal processing, everything is fine
            }
            catch (Exception e)
            {
                // Any other failure is traced, answered with status 500 and a generic message, and
                // the response is ended.
                System.Diagnostics.Trace.WriteLine(e.ToString());
                // Status-Code setzen
                if (!headersSent)
                {
                    response.StatusCode = 500; // Status-Code muss gesetzt werden, bevor irgendwas anderes in die Response gelangt
                }
                // Once an earlier Flush has sent the headers the status code can no longer be
                // set, so it is set only while no block has gone out yet.
                response.Write(DmsResources.GenericWebApplication.ErrorStreamingDor);
                // Response-Ausgabe ordnungsgemäss beenden
                response.End();
            }
        }

        #endregion

        /// <summary>
        /// transmit a stream
        /// </summary>
        /// <param name="response"></param>
        /// <param name="source"></param>
        /// <param name="intBlockSize"></param>
        public static void TransmitStream(this HttpResponse response, Stream source,
                                          int intBlockSize)
        {
            try
            {
                if (intBlockSize <= 0)
                {
                    intBlockSize = 32768;
                }
                byte[] buffer = new byte[intBlockSize];
                int length = 0;

                // Unlike the checked variant, this writes the zero-length final read before
                // breaking, which writes nothing.
                while (response.IsClientConnected)
                {
                    length = source.Read(buffer, 0, buffer.Length);
                    response.OutputStream.Write(buffer, 0, length);
                    response.Flush();
                    if (length <= 0)
                    {
                        break;
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // do nothing, because it is a self made exception - the call Response.End will be aborted by throwing an exception - this is normal processing, everything is fine
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                // Status-Code setzen
                if (!response.HeadersWritten)
                    response.StatusCode = 500; // Status-Code muss gesetzt werden, bevor irgendwas anderes in die Response gelangt
                response.Write(DmsResources.GenericWebApplication.ErrorStreamingDor);
                // Response-Ausgabe ordnungsgemäss beenden
                response.End();
            }
        }


        /// <summary>
        /// transmits one text file and wraps it in <HTML> tags so, it can be read by every web browser
        /// </summary>
        /// <param name="response"></param>
        /// <param name="source"></param>
        /// <param name="intBlockSize"></param>
        public static void TransmitStreamHtml(this HttpResponse response, Stream source,
                                              int intBlockSize)
        {
            TransmitStreamHtml(response, source, intBlockSize, null);
        }

        /// <summary>
        /// transmits a text file as a windows encoded html valid file, suitable to be opened in all browsers
        /// </summary>
        /// <param name="response"></param>
        /// <param name="source"></param>
        /// <param name="intBlockSize"></param>
        public static void TransmitStreamHtml(this HttpResponse response, Stream source,
                                              int intBlockSize, Encoding fallbackEncoding)
        {
            // Escapes the text with HtmlEncode and wraps it in a read-only-style TEXTAREA so
            // browsers show it as plain text whatever its content.
            try
            {
                var sourceEncoding = GetFileEncoding(source, fallbackEncoding);
                // The StreamReader is built after GetFileEncoding has rewound the stream, so
                // reading starts at byte 0; it also uses the byte order mark itself to pick the
                // encoding.
                StreamReader reader = new StreamReader(source, sourceEncoding);
                int length = 0;
                char[] buffer = null;

                if (intBlockSize <= 0)
                {
                    intBlockSize = 32 * 1024; // 32 KB
                }

                response.Output.Write(HtmlWrapPrefix);

                while (true)
                {
                    if (!response.IsClientConnected)
                    {
                        return;
                    }

                    // A new char array per block; decoding state is kept by the reader, so
                    // characters split across blocks stay whole here.
                    buffer = new char[intBlockSize];
                    length = reader.Read(buffer, 0, buffer.Length);

                    if (length > 0)
                    {
                        string text = HttpUtility.HtmlEncode(new string(buffer, 0, length));
                        response.Output.Write(text); // use Output here instead of OutputStream if (and only if) HtmlEncode has been called or else the binary output will get mixed up with UTF8 Output
                        response.Flush();
                    }
                    else
                    {
                        break;
                    }
                }

                response.Output.Write(HtmlWrapSuffix);

            }
            catch (System.Threading.ThreadAbortException)
            {
                // do nothing, because it is a self made exception - the call Response.End will be aborted by throwing an exception - this is normal processing, everything is fine
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                // Status-Code setzen
                if (!response.HeadersWritten)
                    response.StatusCode = 500; // Status-Code muss gesetzt werden, bevor irgendwas anderes in die Response gelangt
                response.Write(DmsResources.GenericWebApplication.ErrorStreamingDor);
                // Response-Ausgabe ordnungsgemäss beenden
                response.End();
            }
        }

#endif

        /// <summary>
        /// Picks an encoding from the byte order mark in the first bytes and rewinds the stream to
        /// position 0; the stream must therefore be seekable.
        /// </summary>
        public static Encoding GetFileEncoding(Stream source, Encoding defaultEncoding)
        {
            // Without a byte order mark the result is defaultEncoding, or Encoding.Default when
            // that is null.
            Encoding result = defaultEncoding ?? Encoding.Default;

            byte[] bomBytes = new byte[5];
            int bomLength = source.Read(bomBytes, 0, bomBytes.Length);
            source.Position = 0;

            // The UTF-32LE check must come before the UTF-16LE one, because both start with FF FE.
            if (bomBytes[0] == 0xff
                && bomBytes[1] == 0xfe
                && bomBytes[2] == 0
                && bomBytes[3] == 0)
            {
                result = Encoding.UTF32; //UTF-32LE
            }
            else if (bomBytes[0] == 0xef && bomBytes[1] == 0xbb && bomBytes[2] == 0xbf)
            {
                result = Encoding.UTF8;
            }
            else if (bomBytes[0] == 0xff && bomBytes[1] == 0xfe)
            {
                result = Encoding.Unicode; //UTF-16LE
            }
            else if (bomBytes[0] == 0xfe && bomBytes[1] == 0xff)
            {
                result = Encoding.BigEndianUnicode; //UTF-16BE
            }
            else if (bomBytes[0] == 0x2b && bomBytes[1] == 0x2f && bomBytes[2] == 0x76)
            {
                result = Encoding.UTF7;
            }

            return result;
        }


        /// <summary>
        /// True for either checked-out state, including checkout from another machine; every other
        /// status gives false.
        /// </summary>
        public static bool IsSelfCheckOut(this CheckOutStatus status)
        {
            switch (status)
            {
                case CheckOutStatus.CheckedOut:
                case CheckOutStatus.CheckedOutDiffMachine:
                    return true;

                default:
                    break;
            }

            return false;
        }

    }
}
