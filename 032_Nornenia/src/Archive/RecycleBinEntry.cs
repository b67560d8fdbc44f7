/*
 * Carries one recycle-bin item as plain serialisable properties: who deleted it and when, its
 * name, breadcrumb and URI, and an error code with its text.
 */
using System;
using Nornenia.API;

namespace Nornenia.Archive
{
    /// <summary>An entry of the archive recycle bin.</summary>
    [Serializable]
    public class RecycleBinEntry
    {
        public int Id { get; set; }
        public DateTime DeletionDate { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// An array that stays null unless a caller sets it.
        /// </summary>
        public string[] Breadcrumb { get; set; }
        public string ItemUri { get; set; }
        public string TextEid { get; set; }
        public RecycleBinDeleteError ErrorCode { get; set; }
        public string ErrorText { get; set; }
    }
}
