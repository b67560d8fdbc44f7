// Added for the build (issue 12): archive transfer types that the first commit's contracts
// (INorneniaArchive, NorneniaArchiveAccess) and 062/053 use, declared nowhere in the repo.
// Members are those the callers use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Nornenia.API;

namespace Nornenia.Archive
{
    /// <summary>A file read from the archive: its stream, MD5 and size. Disposing closes the stream.</summary>
    public struct FileOut : IDisposable
    {
        public FileOut(Stream file, Md5Value md5, long fileSize)
        {
            File = file;
            Md5 = md5;
            FileSize = fileSize;
        }

        public Stream File { get; set; }
        public Md5Value Md5 { get; set; }
        public long FileSize { get; set; }
        public string FileName { get; set; }

        /// <summary>The known size, else the length of a seekable stream, else -1.</summary>
        public long GetSize()
        {
            if (FileSize > 0 || File == null)
                return FileSize;
            return File.CanSeek ? File.Length : -1;
        }

        public void Dispose()
        {
            File?.Dispose();
            File = null;
        }
    }

    /// <summary>A client file given with its name, size and MD5 (a new content or an annotation).</summary>
    public class NorneniaFileInfoSimple
    {
        public Stream File { get; set; }
        public string FileName { get; set; }
        public long Size { get; set; }
        public Md5Value Md5 { get; set; }
    }

    /// <summary>An entry of the archive recycle bin.</summary>
    [Serializable]
    public class RecycleBinEntry
    {
        public int Id { get; set; }
        public DateTime DeletionDate { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string Name { get; set; }
        public string[] Breadcrumb { get; set; }
        public string ItemUri { get; set; }
        public string TextEid { get; set; }
        public RecycleBinDeleteError ErrorCode { get; set; }
        public string ErrorText { get; set; }
    }

    /// <summary>Converts an EID from and to its text form (property grids, configuration).</summary>
    public class EidValueConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            => destinationType == typeof(string) || base.CanConvertTo(context, destinationType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
                return string.IsNullOrEmpty(s) ? null : new EID(s);
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is EID eid)
                return eid.TextEid;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
