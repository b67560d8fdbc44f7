/*
 * Holds the seven database object names that belong to one archive, readable by any caller but
 * settable only from inside the assembly. A new instance has all names null until one of the three
 * Set methods fills them. Each Set method overwrites every name at once by formatting a matching
 * pattern from NorneniaArchive, so after a single call no name from an earlier call remains.
 */
using System;

namespace Nornenia.Archive
{
    [Serializable]
    public class TableNames
    {
        private string desc;
        private string cont;
        private string ext;
        private string descV;
        private string contV;
        private string extV;
        private string info;

        public TableNames()
        {
        }

        public string Desc
        {
            get { return this.desc; }
            internal set { this.desc = value; }
        }

        public string Cont
        {
            get { return this.cont; }
            internal set { this.cont = value; }
        }

        public string Ext
        {
            get { return this.ext; }
            internal set { this.ext = value; }
        }

        public string DescV
        {
            get { return this.descV; }
            internal set { this.descV = value; }
        }

        public string ContV
        {
            get { return this.contV; }
            internal set { this.contV = value; }

        }

        public string ExtV
        {
            get { return this.extV; }
            internal set { this.extV = value; }
        }

        public string Info
        {
            get { return this.info; }
            internal set { this.info = value; }
        }

        /// <summary>
        /// Passes dbScheme as the first format argument and name as the second to each of the plain
        /// _TAB_ patterns.
        /// </summary>
        public void SetToDefault(string name, string dbScheme)
        {
            this.desc = string.Format(NorneniaArchive._TAB_DESC, dbScheme, name);
            this.cont = string.Format(NorneniaArchive._TAB_CONT, dbScheme, name);
            this.ext = string.Format(NorneniaArchive._TAB_EXT, dbScheme, name);
            this.descV = string.Format(NorneniaArchive._TAB_DESCV, dbScheme, name);
            this.contV = string.Format(NorneniaArchive._TAB_CONTV, dbScheme, name);
            this.extV = string.Format(NorneniaArchive._TAB_EXTV, dbScheme, name);
            this.info = string.Format(NorneniaArchive._TAB_INFO, dbScheme, name);
        }

        /// <summary>
        /// Same arguments as SetToDefault but with the _NEWF patterns; calling either one replaces
        /// every name the other set.
        /// </summary>
        public void SetToNewFormat(string name, string dbScheme)
        {
            this.desc = string.Format(NorneniaArchive._TAB_DESC_NEWF, dbScheme, name);
            this.cont = string.Format(NorneniaArchive._TAB_CONT_NEWF, dbScheme, name);
            this.ext = string.Format(NorneniaArchive._TAB_EXT_NEWF, dbScheme, name);
            this.descV = string.Format(NorneniaArchive._TAB_DESCV_NEWF, dbScheme, name);
            this.contV = string.Format(NorneniaArchive._TAB_CONTV_NEWF, dbScheme, name);
            this.extV = string.Format(NorneniaArchive._TAB_EXTV_NEWF, dbScheme, name);
            this.info = string.Format(NorneniaArchive._TAB_INFO_NEWF, dbScheme, name);
        }

        /// <summary>
        /// The prefix patterns receive three arguments, dbScheme, prefix and name in that order,
        /// and each pattern decides where they appear in the resulting name.
        /// </summary>
        public void SetToPrefix(string prefix, string name, string dbScheme)
        {
            this.desc = string.Format(NorneniaArchive._TAB_DESC_PREFIX, dbScheme, prefix, name);
            this.cont = string.Format(NorneniaArchive._TAB_CONT_PREFIX, dbScheme, prefix, name);
            this.ext = string.Format(NorneniaArchive._TAB_EXT_PREFIX, dbScheme, prefix, name);
            this.descV = string.Format(NorneniaArchive._TAB_DESCV_PREFIX, dbScheme, prefix, name);
            this.contV = string.Format(NorneniaArchive._TAB_CONTV_PREFIX, dbScheme, prefix, name);
            this.extV = string.Format(NorneniaArchive._TAB_EXTV_PREFIX, dbScheme, prefix, name);
            this.info = string.Format(NorneniaArchive._TAB_INFO_PREFIX, dbScheme, prefix, name);
        }
    }
}
