/*
 * Holds one basket entry as a plain data record with public get/set properties and no logic;
 * nothing here initializes Properties, so it stays null until a caller assigns it.
 */
using System;
using System.Collections.Generic;

namespace Nornenia.Archive.API
{
    public class DocBasketItem
    {
        #region public properties
        public Int32 DocBasketItemId { get; set; }

        public string EID { get; set; }

        public string DisplayName { get; set; }

        public string BreadCrumb { get; set; }

        public string URI { get; set; }

        public DateTime CreationDate { get; set; }

        public short ContentCount { get; set; }

        public bool Deleted { get; set; }

        public Dictionary<string, string> Properties { get; set; }

        public int? WorkflowID { get; set; }

        public string Comment { get; set; }
        #endregion
       
    }
}
