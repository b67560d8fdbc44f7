/*
 * Fills one folder record from an IDataReader row, reading either the plain folder column layout
 * (Read) or a wider union layout (ReadUnion) that has extra columns to skip. Both methods take the
 * index of the column before their first one and return the index of the last column they
 * consumed, so a caller can keep reading later columns of the same row. Both pass dates through
 * ForceAsUtc and turn a null base type into Folder.
 */
namespace cyroRel.DORMELIA.CMIS.DB
{
    using System;
    using System.Data;
    using Nornenia.DB;
    using static cyroRel.DORMELIA.CMIS.Common.TypeDefinition;

    /// <summary>
    /// TB_DOCFOLDER row.
    /// </summary>
    public class CmisFolderRow : NorneniaDBTableRow
    {
        #region Properties

        public long Id { get; set; }

        public string? Name { get; set; }

        public long ParentId { get; set; }

        public string? Description { get; set; }

        public int ObjectTypeId { get; set; }

        public int CreatedBy { get; set; }

        public DateTime CreationDate { get; set; }

        public int ModifiedBy { get; set; }

        public DateTime ModifiedDate { get; set; }

        public string? FullPath { get; set; }

        public string? Data { get; set; }

        public PredefinedType? BaseTypeId { get; set; }
     
        #endregion Properties

        #region Methods

        /// <summary>
        /// Each field pre-increments colPos, so the default -1 starts at column 0. The twelve
        /// columns then end at index 11, and that is the value returned.
        /// </summary>
        public virtual int Read(IDataReader reader, int colPos = -1)
        {
            this.Id = reader.ConvertValue<long>(++colPos);
            this.Name = reader.GetValue<string>(++colPos);
            this.ParentId = reader.ConvertValue<long>(++colPos);
            this.Description = reader.GetValue<string>(++colPos);
            this.ObjectTypeId = reader.ConvertValue<int>(++colPos);
            this.CreatedBy = reader.ConvertValue<int>(++colPos);
            this.CreationDate = reader.GetValue<DateTime>(++colPos).ForceAsUtc();
            this.ModifiedBy = reader.ConvertValue<int>(++colPos);
            this.ModifiedDate = reader.GetValue<DateTime>(++colPos).ForceAsUtc();
            this.FullPath = reader.GetValue<string>(++colPos);
            this.Data = reader.GetValue<string>(++colPos);
            // A database null here becomes PredefinedType.Folder instead of a null property.
            // Otherwise the short is cast to the enum.
            this.BaseTypeId = reader.IsDBNull(++colPos) ? PredefinedType.Folder : (PredefinedType?)reader.ConvertValue<short>(colPos);

            return colPos;
        }

        /// <summary>
        /// The column order here differs from Read. Starting from -1, Id is column 0, ParentId is
        /// 3, Data is 5, Name is 7, ModifiedDate is 12, FullPath is 16 and BaseTypeId is 17. The
        /// method returns 17, so it consumes eighteen columns.
        /// </summary>
        public virtual int ReadUnion(IDataReader reader, int colPos = -1)
        {
            this.Id = reader.ConvertValue<long>(++colPos);
            colPos += 2; // Skip encoded and baseType
            this.ParentId = reader.ConvertValue<long>(++colPos);
            this.ObjectTypeId = reader.ConvertValue<int>(++colPos);
            this.Data = reader.GetValue<string>(++colPos);
            colPos++; // Skip path
            this.Name = reader.GetValue<string>(++colPos);
            this.Description = reader.GetValue<string>(++colPos);
            this.CreatedBy = reader.ConvertValue<int>(++colPos);
            this.CreationDate = reader.GetValue<DateTime>(++colPos).ForceAsUtc();
            this.ModifiedBy = reader.ConvertValue<int>(++colPos);
            this.ModifiedDate = reader.GetValue<DateTime>(++colPos).ForceAsUtc();
            colPos += 3; // Skip last of union and directory and reconstructed partial
            this.FullPath = reader.GetValue<string>(++colPos);
            this.BaseTypeId = reader.IsDBNull(++colPos) ? PredefinedType.Folder : (PredefinedType?)reader.ConvertValue<short>(colPos);

            return colPos;
        }

        public override string ToString()
        {
            // Lists only identity and location fields. Description, dates and Data are left out.
            return $"CmisFolderRow: id: {Id}, name: {Name}, parentId: {ParentId}, objectTypeId: {ObjectTypeId}, fullPath: {this.FullPath}";
        }

        #endregion Methods
    }
}
