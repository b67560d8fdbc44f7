/*
 * Holds one CMIS type-definition row and fills it by column position from an IDataReader, keeping
 * the definition payload as raw bytes.
 */
namespace cyroRel.DORMELIA.CMIS.DB
{
    using System;
    using System.Data;
    using Nornenia.DB;

    /// <summary>
    /// TB_CMIS_TYPES row.
    /// </summary>
    public class CmisTypeRow : NorneniaDBTableRow
    {
        #region Properties

        public int Id
        {
            get;
            set;
        }

        public string TypeId
        {
            get;
            set;
        }

        public string BaseId
        {
            get;
            set;
        }

        public int ParentId
        {
            get;
            set;
        }

        public int CreatedBy
        {
            get;
            set;
        }

        public DateTime CreationDate
        {
            get;
            set;
        }

        public int ModifiedBy
        {
            get;
            set;
        }

        public DateTime ModifiedDate
        {
            get;
            set;
        }

        public byte[] Data
        {
            get;
            set;
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Reads nine consecutive columns from colPos + 1 and returns the last index read; with the
        /// default -1 that is columns 0 to 8, returning 8.
        /// </summary>
        public virtual int Read(IDataReader reader, int colPos = -1)
        {
            this.Id = reader.ConvertValue<int>(++colPos);
            this.TypeId = reader.GetValue<string>(++colPos);
            this.BaseId = reader.GetValue<string>(++colPos);
            this.ParentId = reader.ConvertValue<int>(++colPos);
            this.CreatedBy = reader.ConvertValue<int>(++colPos);
            // Unlike the folder and document rows, the dates here are stored as the reader returns
            // them, with no change to their kind.
            this.CreationDate = reader.GetValue<DateTime>(++colPos);
            this.ModifiedBy = reader.ConvertValue<int>(++colPos);
            this.ModifiedDate = reader.GetValue<DateTime>(++colPos);
            // The payload is taken as a byte array, not as a string.
            this.Data = reader.GetValue<byte[]>(++colPos);

            return colPos;
        }


        #endregion Methods
    }
}
