// Stand-in for the cyroRel.Core server's document services: the renditions it makes of a content — a PDF of a text (the
// text typeset in Helvetica on A4 pages) and a thumbnail (a picture as it is; of a text, a sketch of its first page: one
// grey bar per line, as long as the line).
using System.IO.Compression;
using System.Text;

namespace cyroRel.Core.Soap;

public static class Renditions
{
    /// <summary>The content as text when it is text (UTF-8 without control characters but tab, line and page breaks), else null.</summary>
    public static string? Text(byte[] content)
    {
        try
        {
            var text = new UTF8Encoding(false, true).GetString(content);
            return text.Any(c => char.IsControl(c) && c is not ('\t' or '\r' or '\n' or '\f')) ? null : text.TrimStart('\uFEFF');
        }
        catch (DecoderFallbackException)
        {
            return null;
        }
    }

    private static IEnumerable<string> Lines(string text, int width) =>
        text.Replace("\r\n", "\n").Replace('\t', ' ').Split('\n')
            .SelectMany(line => line.Length <= width ? new[] { line } : Enumerable.Range(0, (line.Length + width - 1) / width).Select(i => line.Substring(i * width, Math.Min(width, line.Length - i * width))));

    /// <summary>A PDF of the content: a PDF as it is, a text typeset (90 characters a line, 60 lines a page); null for other contents.</summary>
    public static byte[]? Pdf(byte[] content)
    {
        if (content.AsSpan().StartsWith("%PDF-"u8))
            return content;
        var text = Text(content);
        if (text == null)
            return null;
        var pages = Lines(text, 90).Chunk(60).DefaultIfEmpty(Array.Empty<string>()).ToList();

        // objects: 1 catalog, 2 page tree, 3 font, then a page and its content stream for each page
        var objects = new List<string>
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            $"<< /Type /Pages /Kids [{string.Join(" ", pages.Select((_, i) => $"{4 + 2 * i} 0 R"))}] /Count {pages.Count} >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
        };
        foreach (var (lines, i) in pages.Select((p, i) => (p, i)))
        {
            var stream = new StringBuilder("BT /F1 10 Tf 13 TL 50 800 Td\n");
            foreach (var line in lines)
                stream.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
            stream.Append("ET");
            objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {5 + 2 * i} 0 R >>");
            objects.Add($"<< /Length {Encoding.Latin1.GetByteCount(stream.ToString())} >>\nstream\n{stream}\nendstream");
        }

        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        foreach (var (body, i) in objects.Select((o, i) => (o, i)))
        {
            offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
            pdf.Append($"{i + 1} 0 obj\n{body}\nendobj\n");
        }
        var xref = Encoding.Latin1.GetByteCount(pdf.ToString());
        pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets)
            pdf.Append($"{offset:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        // characters outside Latin-1 cannot be set in the standard font: they become '?'
        return Encoding.GetEncoding("ISO-8859-1", new EncoderReplacementFallback("?"), DecoderFallback.ReplacementFallback).GetBytes(pdf.ToString());
    }

    /// <summary>A PNG thumbnail: a PNG, JPEG or GIF picture as it is, a sketch of a text's first page; null for other contents.</summary>
    public static byte[]? Thumbnail(byte[] content)
    {
        var bytes = content.AsSpan();
        if (bytes.StartsWith(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }) || bytes.StartsWith(new byte[] { 0xFF, 0xD8, 0xFF }) || bytes.StartsWith("GIF8"u8))
            return content;
        var text = Text(content);
        if (text == null)
            return null;

        const int width = 90, height = 120, margin = 8, columns = 60;
        var pixels = new byte[width * height];
        Array.Fill(pixels, (byte)255);
        for (var x = 0; x < width; x++) { pixels[x] = 160; pixels[(height - 1) * width + x] = 160; }
        for (var y = 0; y < height; y++) { pixels[y * width] = 160; pixels[y * width + width - 1] = 160; }
        var top = margin;
        foreach (var line in Lines(text, columns))
        {
            if (top + 2 > height - margin)
                break;
            var length = line.TrimEnd().Length * (width - 2 * margin) / columns;
            for (var y = top; y < top + 2; y++)
                for (var x = margin; x < margin + length; x++)
                    pixels[y * width + x] = 110;
            top += 4;
        }
        return Png(width, height, pixels);
    }

    /// <summary>An 8-bit greyscale PNG of the pixels (row by row).</summary>
    private static byte[] Png(int width, int height, byte[] pixels)
    {
        using var raw = new MemoryStream();
        using (var zlib = new ZLibStream(raw, CompressionLevel.Optimal, leaveOpen: true))
            for (var y = 0; y < height; y++)
            {
                zlib.WriteByte(0); // filter: none
                zlib.Write(pixels, y * width, width);
            }
        var header = new byte[13];
        System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header, width);
        System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
        header[8] = 8; // bit depth; colour type 0 (grey), compression, filter and interlace 0

        using var png = new MemoryStream();
        png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A });
        Chunk(png, "IHDR", header);
        Chunk(png, "IDAT", raw.ToArray());
        Chunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    private static void Chunk(Stream png, string type, byte[] data)
    {
        var length = new byte[4];
        System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(length, data.Length);
        png.Write(length);
        var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        png.Write(typed);
        var crc = new byte[4];
        System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(crc, Crc32(typed));
        png.Write(crc);
    }

    private static uint Crc32(byte[] data)
    {
        var crc = 0xFFFFFFFFu;
        foreach (var b in data)
        {
            crc ^= b;
            for (var k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
        }
        return ~crc;
    }
}
