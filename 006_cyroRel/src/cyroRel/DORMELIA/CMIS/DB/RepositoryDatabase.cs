/*
 * Holds the result of a paged query and derives the per-repository database table names.
 * QueryResult pairs a page of rows with an optional total count. TableNames builds each table name
 * from a fixed prefix, the repository name and a suffix, and also offers each name qualified with
 * the schema.
 */
using Microsoft.Extensions.Logging;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using System;
using System.Collections.Generic;
using cyroRel.DORMELIA.CMIS.Common;

namespace cyroRel.DORMELIA.CMIS.DB
{
    /// <summary>
    /// Result of a paged query, including the page of rows and (optionally) total count.
    /// </summary>
    public class QueryResult
    {
        public QueryResult(List<NorneniaDBTableRow> rows, int? totalCount = null)
        {
            // A null row list is replaced by an empty one, so Rows is never null.
            Rows = rows ?? new List<NorneniaDBTableRow>();
            TotalCount = totalCount;
        }

        public List<NorneniaDBTableRow> Rows { get; }

        public int? TotalCount { get; }
    }

    public class TableNames
    {
        public readonly string Scheme;
        public readonly string Type;
        public readonly string Folder;
        public readonly string FolderTypes;
        public readonly string Document;
        public readonly string DocumentVer;

        public TableNames(string dbScheme, string repositoryName)
        {
            Scheme = dbScheme;
            // For repository name DOCS this yields IP_CSSC_DOCS_TYPE; the other table names differ
            // only in their suffix.
            Type = "IP_CSSC_" + repositoryName + "_TYPE";
            Folder = "IP_CSSC_" + repositoryName + "_FOLDER";
            FolderTypes = "IP_CSSC_" + repositoryName + "_FOLDER_TYPES";
            Document = "IP_CSSC_" + repositoryName + "_DOC";
            DocumentVer = "IP_CSSC_" + repositoryName + "_DOCVER";
        }

        /// <summary>
        /// Schema-qualified form: with scheme S and repository DOCS this gives S.IP_CSSC_DOCS_TYPE.
        /// </summary>
        public string SchemeDotType => Scheme + "." + Type;
        public string SchemeDotFolder => Scheme + "." + Folder;
        public string SchemeDotFolderTypes => Scheme + "." + FolderTypes;
        public string SchemeDotDocument => Scheme + "." + Document;
        public string SchemeDotDocumentVer => Scheme + "." + DocumentVer;
    }
}
