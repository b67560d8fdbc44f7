/*
 * Declares the file name, size, modified time, author and version a document exposes.
 */
using System;

namespace cyroRel.Shell.Common.Metadata
{
    public interface IDocumentMetadata
    {
        string FileName { get; set; }
        long FileSize { get; set; }
        DateTime? Modified { get; set; }
        string Author { get; set; }
        int Version { get; set; }
    }
}
