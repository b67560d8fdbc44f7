using System;
using System.Collections.Generic;
using cyroRel.Archive;
using cyroRel.Archive.API;
using Nornenia.Archive.Config.Client;

namespace Nornenia.Archive.HybridStore
{
    /// <summary>
    /// Access to HybridStore.
    /// </summary>
    public interface IHybridStoreAccess
    {
        /// <summary>
        /// Archive.
        /// </summary>
        short Archive { get; }

        /// <summary>
        /// Is Url.
        /// </summary>
        bool IsUrl { get; }

        /// <summary>
        /// HybridStore name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Tenant guid.
        /// </summary>
        Guid Tenant { get; }

        /// <summary>
        /// Tenant guid as string.
        /// </summary>
        string TenantStr { get; }

        /// <summary>
        /// Delete file from storage.
        /// </summary>
        /// <param name="hsFileId">File Id to be used.</param>
        /// <returns>true = success, false = failure.</returns>
        bool DeleteFile(long hsFileId);

        /// <summary>
        /// Duplicates an existing file.
        /// </summary>
        /// <param name="hsFileId">File Id to be used.</param>
        /// <param name="info">File info.</param>
        /// <param name="hsScheme">Scheme id used by HybridStore.</param>
        /// <param name="retentionDate">Date of retention time.</param>
        /// <returns>New file ID.</returns>
        FileID DuplicateFile(long hsFileId, INorneniaFileInfo info, int hsScheme, DateTime retentionDate);

        /// <summary>
        /// Duplicates an existing file.
        /// </summary>
        /// <param name="hsFileId">File Id to be used.</param>
        /// <param name="info">File info.</param>
        /// <param name="hsScheme">Scheme id used by HybridStore.</param>
        /// <param name="retentionMonthsFromNow">Retention time in months from current date.</param>
        /// <returns>New file ID.</returns>
        FileID DuplicateFile(long hsFileId, INorneniaFileInfo info, int hsScheme, int retentionMonthsFromNow);

        /// <summary>
        /// Call retention extension for provided file Id.
        /// </summary>
        /// <param name="hsFileId">File Id to be used.</param>
        /// <param name="retentionDate">New retention date.</param>
        void ExtendRetentionTime(long hsFileId, DateTime retentionDate);

        /// <summary>
        /// Call retention extension for provided file Id.
        /// </summary>
        /// <param name="hsFileId">File Id to be used.</param>
        /// <param name="retentionMonthsFromNow">New retention time in months from now.</param>
        void ExtendRetentionTime(long hsFileId, int retentionMonthsFromNow);

        /// <summary>
        /// Retrieves file from storage by given HybridStore Id.
        /// </summary>
        /// <param name="hsFileId">File Id to be used.</param>
        /// <returns>Returns a new FileOut struct including file contents.</returns>
        FileOut GetFile(long hsFileId);

        /// <summary>
        /// Retrieves file from storage by given HybridStore Id.
        /// </summary>
        /// <param name="hsFileId">File Id to be used.</param>
        /// <param name="fo">FileOut struct to store filedata into.</param>
        void GetFile(long hsFileId, ref FileOut fo);

        /// <summary>
        /// Retrieves metainfo from storage by given HybridStore Id.
        /// </summary>
        /// <param name="hsFileId">File Id to be used.</param>
        /// <returns>Returns a Dictionary containing info.</returns>
        Dictionary<string, string> GetFileInfo(long hsFileId);

        /// <summary>
        /// Retrieves file from storage by given HybridStore Id and offset/length values.
        /// </summary>
        /// <param name="hsFileId">File Id to be used.</param>
        /// <param name="pos">Position to read from.</param>
        /// <param name="length">Number of bytes to read from given position.</param>
        /// <returns>Returns a new FileOut struct including file contents.</returns>
        FileOut GetFileRange(long hsFileId, long pos, int length);

        /// <summary>
        /// Retrieves file from storage by given HybridStore Id and offset/length values.
        /// </summary>
        /// <param name="hsFileId">File Id to be used.</param>
        /// <param name="pos">Position to read from.</param>
        /// <param name="length">Number of bytes to read from given position.</param>
        /// <param name="fo">FileOut struct to store filedata into.</param>
        void GetFileRange(long hsFileId, long pos, long length, ref FileOut fo);

        /// <summary>
        /// Returns datetime of retention time for provided file Id.
        /// </summary>
        /// <param name="hsFileId">File Id to be used.</param>
        /// <returns>DateTime of retention.</returns>
        DateTime GetFileRetentionDate(long hsFileId);

        /// <summary>
        /// Returns list of available schemes, as supplied by HybridStore.
        /// </summary>
        /// <returns>List of scheme maps/descriptors.</returns>
        List<SchemeInfo> ListSchemes();

        /// <summary>
        /// Saves a file to storage and returns FileID if successful.
        /// </summary>
        /// <param name="info">File info.</param>
        /// <param name="hsScheme">Scheme id used by HybridStore.</param>
        /// <param name="retentionDate">Date of retention time.</param>
        /// <returns>New file ID used in other function calls.</returns>
        FileID SaveFile(INorneniaFileInfo info, int hsScheme, DateTime retentionDate);

        /// <summary>
        /// Saves a file to storage and returns FileID if successful.
        /// </summary>
        /// <param name="info">File info.</param>
        /// <param name="hsScheme">Scheme id used by HybridStore.</param>
        /// <param name="retentionMonthsFromNow">Retention time in months from current date.</param>
        /// <returns>New file ID used in other function calls.</returns>
        FileID SaveFile(INorneniaFileInfo info, int hsScheme, int retentionMonthsFromNow);
    }
}
