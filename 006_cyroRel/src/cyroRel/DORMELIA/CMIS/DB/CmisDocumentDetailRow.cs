namespace cyroRel.DORMELIA.CMIS.DB
{
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.Globalization;
    using Nornenia.Archive;
    using Nornenia.DB;

    /// <summary>
    /// TB_DOCFILE join TB_DOCFILEDATA join TB_CM_DOCSTATUS join SP_DOCNUM row.
    /// </summary>
    public record CmisDocumentDetailRow : CmisDocumentRow
    {
        #region Properties

        public string? Webdavname { get; set; }

        public string? Docname { get; set; }

        public int Doccreatorid { get; set; }

        public DateTime Doccreationdate { get; set; }

        public int Doclastmodifiedid { get; set; }

        public DateTime Doclastmodifieddate { get; set; }

        public short Doccheckoutstatus { get; set; }

        public string? Doccheckoutname { get; set; }

        public long FileSize { get; set; }

        /// <summary>
        /// Logical EID.
        /// </summary>
        public EID Eid { get; set; }

        /// <summary>
        /// This was fetched as the current version, i.e. the one
        /// indexed with EIDs (logical versioning).
        /// </summary>
        public bool IsCurrentVersion { get; set; } = true;

        /// <summary>
        /// The latest major version, i.e.
        /// <see cref="Version"/> % 100 == 0 &amp;&amp; <see cref="IsCurrentVersion"/>
        /// (i.e. it does not refer to the latest version or a version with
        /// the same or smaller version number).
        /// Always updated. When <see cref="IsCurrentVersion"/> is false,
        /// it must be false as well.
        /// </summary>
        public bool IsLastMajor { get; set; } = true;

        #endregion Properties

        #region CTors

        /// <summary>
        /// A row that is not the current version can never be the last major, so both flags start
        /// equal.
        /// </summary>
        public CmisDocumentDetailRow(bool isCurrentVersion)
        {
            this.IsCurrentVersion = isCurrentVersion;
            this.IsLastMajor = isCurrentVersion;
        }

        /// <summary>
        /// Copies only the base document fields; detail fields stay at their defaults until Read is
        /// called.
        /// </summary>
        public CmisDocumentDetailRow(bool isCurrentVersion, CmisDocumentRow? documentRow) : this(isCurrentVersion)
        {
            if(documentRow == null)
            {
                throw new ArgumentNullException(nameof(documentRow));
            }

            this.Id = documentRow.Id;
            this.Docid = documentRow.Docid;
            this.Version = documentRow.Version;
            this.ParentId = documentRow.ParentId;
            this.ObjectTypeId = documentRow.ObjectTypeId;
            this.Data = documentRow.Data;
            this.HasContent = documentRow.HasContent;
        }

        #endregion CTors

        #region Methods

        /// <summary>
        /// Reads a version of this object. The created date is adjusted
        /// for pre-existing versions.
        /// </summary>
        public int ReadVersion(IDataReader reader, bool isOlderVersion, int colPos = -1)
        {
            // Older versions clear both flags before reading; current versions keep what the
            // constructor set.
            if(isOlderVersion)
            {
                this.IsCurrentVersion = false;
                this.IsLastMajor = false;
            }

            return this.Read(reader, colPos);
        }
        
        /// <summary>
        /// EID (logical) or PID (physical).
        /// </summary>
       public string? IdForLog => Eid?.PathFormat() ?? Id.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// The detail columns follow directly after the base document columns, and the order must
        /// match the query.
        /// </summary>
        public override int Read(IDataReader reader, int colPos = -1)
        {
            colPos = base.Read(reader, colPos);

            this.Webdavname = reader.GetValue<string>(++colPos);
            this.Docname = reader.GetValue<string>(++colPos);
            this.Doccreatorid = reader.ConvertValue<int>(++colPos);
            // Document dates are stored in server local time, unlike folder dates, which are
            // relabelled as UTC.
            this.Doccreationdate = reader.GetValue<DateTime>(++colPos).ForceLocalToUtc();
            this.Doclastmodifiedid = reader.ConvertValue<int>(++colPos);
            this.Doclastmodifieddate = reader.GetValue<DateTime>(++colPos).ForceLocalToUtc();
            this.Doccheckoutstatus = reader.ConvertValue<short>(++colPos);
            this.Doccheckoutname = reader.GetValue<string>(++colPos);
            this.FileSize = reader.ConvertValue<long>(++colPos);

            // Sanity check: documents without any version never returned anyway and version creation date = original creation date.
            // The only special circumstance is versions imported from Signature where this may happen but they also use original
            // creation date, unless they were "Overwritten" which means their creation date is adjusted but they are not a "version".
            // MS SQL returns a list of local vs utc tz mappings so creationdate = whatever it was with updated tz conversion.
            if(this.Doccreationdate > this.Doclastmodifieddate)
            {
                Debug.Assert(this.Version > 1);
                this.Doccreationdate = this.Doclastmodifieddate;
            }

            return colPos;
        }

        #endregion Methods

        public override string ToString()
        {
            return $"CmisDocumentDetailRow: id: {Id}, name: {Docid}, parentId: {ParentId}, objectTypeId: {ObjectTypeId}, IsCurrentVersion={this.IsCurrentVersion}, IsLastMajor={this.IsLastMajor}";
        }
    }
}
