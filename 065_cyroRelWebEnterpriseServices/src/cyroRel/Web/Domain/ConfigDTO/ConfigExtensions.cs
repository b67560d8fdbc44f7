using System;
using System.Collections.Generic;
using System.Linq;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Web.Domain.ConfigDTO;

/// <summary>
/// Config helpers for the conversion extension list and for defaults lookup by item URI.
/// </summary>
public static class ConfigExtensions
{
    /// <summary>
    /// Extensions listed without a leading dot and compared as plain strings. Entries from config
    /// are appended after these.
    /// </summary>
    static readonly string[] defaultConversionExtensions =
    [
        "wfre", // recordlinks we build
        "doc",  // Word
        "dot",  // WordTemplate
        "docx", // WordXML
        "docm", // Word (MacroEnabled)
        "dotx", // WordTemplate (XML)
        "dotm", // WordTemplate (MacroEnabled)
        "rtf",  // RichText
        "odt",  // OpenDocument
        "txt",  // PlainText
        "xml",  // XML
        "log",  // PlainText
        "config", // PlainText
        "ini",  // PlainText
        "csv",  // CSV
        "xls",  // Excel
        "xlt",  // ExcelTemplate
        "xlm",  // Excel4Macro
        "xlsx", // ExcelXML
        "xlsm", // Excel (MacroEnabled)
        "xltx", // ExcelTemplate (XML)
        "xltm", // ExcelTemplate (MacroEnabled)
        "ods",  // OpenDocument
        "pdf",  // PDF
        "fdf",  // FormDataFormat
        "xfdf", // XMLFormDataFormat
        "ppt",  // PowerPoint
        "pot",  // PowerPointTemplate
        "pps",  // PowerPointSlideShow
        "pptx", // PowerPointXML
        "pptm", // PowerPoint (PowerPointMacroEnabled)
        "potx", // PowerPointTemplate (XML)
        "potm", // PowerPointTemplate (MacroEnabled)
        "ppsx", // PowerPointSlideShow (XML)
        "ppsm", // PowerPointSlideShow (MacroEnabled)
        "odp",  // OpenDocument
        "jpeg", // JPEG
        "jpg",  // JPEG
        "bmp",  // BitmapImage
        "tif",  // TIFF
        "tiff", // TIFF
        "gif",  // GIF
        "zip",  // Zip
        "7z",   // 7Zip
        "rar",  // RAR
        "htm",  // HTML
        "html", // HTML
        "mhtml", // MIME-HTML
        "mht",  // MIME-HTML
        "msg",  // OutlookMessageFile
        "eml",  // MimeMessageFormat
        "pmt",  // CyroRelLogTemplate
        "pmtx", // CyroRelLogTemplate (XML)
        "dwg", // AutoCAD-Drawing
        "dxf", // AutoCAD-Interchange
        "dwf", // Autodesk-DesignWeb

        // virtual conversion of a conversionjobid
        "queued_jobid",
    ];

    /// <exception cref="ArgumentNullException"></exception>
    public static IEnumerable<string> GetConversionExtensions(this GeneralConfigWithExtras generalConfig)
    {
        ArgumentNullException.ThrowIfNull(generalConfig);
        var conversionExtensions = new List<string>();
        conversionExtensions.AddRange(defaultConversionExtensions);

        // add extensions from configfile
        if (generalConfig.ConversionExtensions != null)
        {
            // Leading dots are stripped so ".pdf" and "pdf" from config both become "pdf".
            // Duplicates of the defaults are not removed.
            conversionExtensions.AddRange(generalConfig.ConversionExtensions!.Select(ext => ext.TrimStart('.')));
        }

        // Always holds at least the defaults, even when config adds nothing.
        return conversionExtensions;
    }

    /// <summary>
    /// returns the default configs for the provided ItemUri by ignoring the "@eid" query parameter
    /// </summary>
    public static DefaultsDTO? GetDefaultForItemUriWithoutEid(this GeneralConfigWithExtras generalConfig, string itemUri, int formatId = -1)
    {
        // Null or empty itemUri, or a config without Defaults, yields null rather than throwing.
        if (string.IsNullOrEmpty(itemUri) || generalConfig?.Defaults == null)
        {
            return null;
        }

        // An empty Defaults collection short-circuits before the ItemURI is parsed.
        if (generalConfig?.Defaults?.Count == 0)
        {
            return null;
        }

        // make sure Eid is empty as we stop Defaults lookup at the first Eid
        if (itemUri.Contains(@"@eid", StringComparison.OrdinalIgnoreCase))
        {
            // Clearing the Eid keeps the lookup, which stops at the first Eid, from halting on the
            // item's own id. Only URIs containing "@eid" are reparsed.
            itemUri = new ItemURI(itemUri) { TextEid = string.Empty }.ToString();
        }

        return GeneralConfigDefaults.GetDefaultForItemUri(generalConfig, itemUri, formatId);
    }
}
