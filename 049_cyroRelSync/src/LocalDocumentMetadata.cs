/*
 * Plain settable metadata for a local file; FileIcon is not stored but rebuilt from FileName on
 * every read.
 */
using cyroRel.API;
using cyroRel.Shell.Common.Metadata;
using System;
using System.Windows.Media;

namespace cyroRel.Sync;

public class LocalDocumentMetadata : IDocumentMetadata
{
    public string FileName { get; set; }
    public long FileSize { get; set; }
    public DateTime? Modified { get; set; }
    public string Author { get; set; }
    public int Version { get; set; }

    public ImageSource FileIcon => IconCreator.GetFileBitmapNetFix(FileName);
}
