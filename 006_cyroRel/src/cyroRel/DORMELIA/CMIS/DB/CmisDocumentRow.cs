/*
 * Holds one document row joined from its file and file-data tables and fills it by column position
 * from an IDataReader.
 */
namespace cyroRel.DORMELIA.CMIS.DB
{
    using System;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using Nornenia.DB;

    /// <summary>
    /// TB_DOCFILE join TB_DOCFILEDATA row.
    /// </summary>
    public record CmisDocumentRow : NorneniaDBTableRow
    {
        #region Properties

        public long Id { get; set; }

        public string? Docid { get; set; }

        public int Version { get; set; }

        public long ParentId { get; set; }
        
        public int ObjectTypeId { get; set; }

        public string? Data { get; set; }

        public bool HasContent { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Reads seven consecutive columns starting at colPos + 1 and returns the last index read,
        /// so a derived reader can continue from there; e.g. colPos -1 reads columns 0 to 6 and
        /// returns 6.
        /// </summary>
        public virtual int Read(IDataReader reader, int colPos = -1)
        {
            this.Id = reader.ConvertValue<long>(++colPos);
            this.Docid = reader.GetValue<string>(++colPos);
            this.Version = reader.ConvertValue<int>(++colPos);
            this.ParentId = reader.ConvertValue<long>(++colPos);
            this.ObjectTypeId = reader.ConvertValue<int>(++colPos);
            this.Data = reader.GetValue<string>(++colPos);
            // Only the value 1 means content; 0 or any other number gives false.
            this.HasContent = reader.ConvertValue<int>(++colPos) == 1;

            return colPos;
        }

        public override string ToString()
        {
            return $"CmisDocumentRow: id: {Id}, name: {Docid}, parentId: {ParentId}, objectTypeId: {ObjectTypeId}";
        }

        #endregion Methods
    }
}
