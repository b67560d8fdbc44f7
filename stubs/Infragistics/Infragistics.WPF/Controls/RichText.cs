// Stand-in for the Infragistics RichText document model (Infragistics.Documents.RichText), not served by any registry.
// Only what the product uses: loading plain text and simple HTML into paragraphs and applying character settings.
namespace Infragistics.Documents.RichText
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using Infragistics.Documents.RichText.Serialization;

    public enum ExtentUnitType { Point, Inches, Centimeters, Millimeters, Pixels, Twips }

    /// <summary>A length with its unit.</summary>
    public struct Extent
    {
        public Extent(double value, ExtentUnitType unitType)
        {
            this.Value = value;
            this.UnitType = unitType;
        }

        public double Value { get; }
        public ExtentUnitType UnitType { get; }

        public double ToPoints()
        {
            switch (this.UnitType)
            {
                case ExtentUnitType.Inches: return this.Value * 72;
                case ExtentUnitType.Centimeters: return this.Value * 72 / 2.54;
                case ExtentUnitType.Millimeters: return this.Value * 72 / 25.4;
                case ExtentUnitType.Pixels: return this.Value * 72 / 96;
                case ExtentUnitType.Twips: return this.Value / 20;
                default: return this.Value;
            }
        }
    }

    public class RichTextFont
    {
        public RichTextFont(string name) => this.Name = name;

        public string Name { get; }
    }

    public class FontSettings
    {
        public RichTextFont Ascii { get; set; }
    }

    public class RichTextBorder
    {
        public Extent? Size { get; set; }
        public Extent? Spacing { get; set; }
    }

    /// <summary>Character formatting; unset (null) members leave the text's formatting as it is.</summary>
    public class CharacterSettings
    {
        public RichTextBorder Border { get; set; }
        public FontSettings FontSettings { get; set; }
        public Extent? FontSize { get; set; }
        public bool? Bold { get; set; }
        public bool? Italic { get; set; }

        internal void MergeInto(CharacterSettings target)
        {
            if (this.Border != null) target.Border = this.Border;
            if (this.FontSettings != null) target.FontSettings = this.FontSettings;
            if (this.FontSize.HasValue) target.FontSize = this.FontSize;
            if (this.Bold.HasValue) target.Bold = this.Bold;
            if (this.Italic.HasValue) target.Italic = this.Italic;
        }
    }

    /// <summary>A range of the document's characters.</summary>
    public struct DocumentSpan
    {
        public DocumentSpan(int start, int length)
        {
            this.Start = start;
            this.Length = length;
        }

        public static DocumentSpan All => new DocumentSpan(0, int.MaxValue);
        public int Start { get; }
        public int Length { get; }
    }

    public class PlainTextFormatOptions
    {
        public string NewLineText { get; set; } = Environment.NewLine;
        public string ParagraphSeparationText { get; set; } = Environment.NewLine + Environment.NewLine;
    }

    /// <summary>A document of paragraphs of text with one character formatting.</summary>
    public class RichTextDocument
    {
        private readonly List<string> paragraphs = new List<string>();

        public IReadOnlyList<string> Paragraphs => this.paragraphs;

        public CharacterSettings CharacterSettings { get; } = new CharacterSettings();

        /// <summary>The text of the document, paragraphs separated by new lines.</summary>
        public string GetPlainText() => string.Join(Environment.NewLine, this.paragraphs);

        /// <summary>Replaces the content with the text of <paramref name="stream"/>, split into paragraphs as the options say.</summary>
        public void LoadFromPlainText(Stream stream, PlainTextLoadOptions options)
        {
            var encoding = options?.Encoding ?? Encoding.UTF8;
            var format = options?.FormatOptions ?? new PlainTextFormatOptions();
            string text;
            using (var reader = new StreamReader(stream, encoding, true, 1024, true))
                text = reader.ReadToEnd();
            this.paragraphs.Clear();
            string separator = string.IsNullOrEmpty(format.ParagraphSeparationText) ? format.NewLineText : format.ParagraphSeparationText;
            foreach (var p in text.Split(new[] { separator }, StringSplitOptions.None))
                this.paragraphs.Add(p);
        }

        /// <summary>Replaces the content with the text of the HTML in <paramref name="stream"/>: block elements become paragraphs.</summary>
        public void LoadFromHtml(Stream stream)
        {
            string html;
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
                html = reader.ReadToEnd();
            // This stub keeps only the text. Regular expressions drop head, style and script
            // blocks, turn br and block tags into breaks, and strip every other tag. Bold, italic,
            // fonts and other HTML formatting are lost, unlike the Infragistics HTML import, which
            // carries formatting into the document.
            html = Regex.Replace(html, @"<(head|style|script)\b[^>]*>.*?</\1\s*>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"</?(p|div|li|tr|h[1-6]|ul|ol|table|body|html)\b[^>]*>", "\n\n", RegexOptions.IgnoreCase);
            if (Regex.IsMatch(html, @"<[^>]*$"))
                throw new FormatException("The HTML ends inside a tag.");
            html = Regex.Replace(html, @"<[^>]+>", string.Empty);
            this.paragraphs.Clear();
            foreach (var block in Regex.Split(html, @"\n\s*\n"))
            {
                string text = WebUtility.HtmlDecode(Regex.Replace(block, @"[ \t\r\n]+", " ")).Trim();
                if (text.Length > 0)
                    this.paragraphs.Add(text);
            }
        }

        /// <summary>Applies the set members of <paramref name="settings"/>; <paramref name="message"/> is null when it succeeded.</summary>
        public bool ApplyCharacterSettings(DocumentSpan span, CharacterSettings settings, out string message)
        {
            if (settings == null)
            {
                message = "No character settings given.";
                return false;
            }

            // The span is not read in this stub. The set members merge into the single
            // document-wide CharacterSettings, so every paragraph takes them. The Infragistics
            // document formats only the characters inside the span.
            settings.MergeInto(this.CharacterSettings);
            message = null;
            return true;
        }
    }
}

namespace Infragistics.Documents.RichText.Serialization
{
    using System.Text;

    public class PlainTextLoadOptions
    {
        public Encoding Encoding { get; set; }
        public PlainTextFormatOptions FormatOptions { get; set; }
    }
}
