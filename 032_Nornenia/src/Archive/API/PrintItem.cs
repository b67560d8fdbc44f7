/*
 * Mutable holder for the settings of one print job. It names the document by name, EID and
 * version, holds a list of content strings, and keeps permission flags for printing and for
 * viewing content and annotations, plus output flags for PDF and TIFF. No property checks or links
 * its value, so callers must keep the flags consistent themselves.
 */
using System;
using System.Collections.Generic;

namespace Nornenia.Archive.API
{
    public class PrintItem
    {
        /// <summary>
        /// Never null after construction, because the constructor assigns an empty list; a setter
        /// call can still replace it with null.
        /// </summary>
        private List<string> _contents;

        private string _documentName;

        private EID _eid;

        private int _version;

        private bool _printAllowed;

        private bool _viewContentAllowed;

        private bool _viewAnnotationAllowed;

        private bool _fromContentList;

        private bool _usePdf;

        private bool _useTiff;

        private bool _showAnnotationsGlobal;

        public List<string> Contents
        {
            get
            {
                return _contents;
            }
            set
            {
                _contents = value;
            }
        }

        public string DocumentName
        {
            get
            {
                return _documentName;
            }
            set
            {
                _documentName = value;
            }
        }

        public EID Eid
        {
            get
            {
                return _eid;
            }
            set
            {
                _eid = value;
            }
        }

        /// <summary>
        /// Plain int with no range check; 0 is its default until it is set.
        /// </summary>
        public int Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        /// <summary>
        /// This flag and the two viewing flags are not set by the constructor, so they start false
        /// and grant nothing until set.
        /// </summary>
        public bool PrintAllowed
        {
            get
            {
                return _printAllowed;
            }
            set
            {
                _printAllowed = value;
            }
        }

        public bool ViewContentAllowed
        {
            get
            {
                return _viewContentAllowed;
            }
            set
            {
                _viewContentAllowed = value;
            }
        }

        public bool ViewAnnotationAllowed
        {
            get
            {
                return _viewAnnotationAllowed;
            }
            set
            {
                _viewAnnotationAllowed = value;
            }
        }

        public bool FromContentList
        {
            get
            {
                return _fromContentList;
            }
            set
            {
                _fromContentList = value;
            }
        }

        /// <summary>
        /// UsePDF and UseTIFF are independent booleans; nothing here makes one clear the other.
        /// </summary>
        public bool UsePDF
        {
            get
            {
                return _usePdf;
            }
            set
            {
                _usePdf = value;
            }
        }

        public bool UseTIFF
        {
            get
            {
                return _useTiff;
            }
            set
            {
                _useTiff = value;
            }
        }

        /// <summary>
        /// This is the only flag that starts true.
        /// </summary>
        public bool ShowAnnotationsGlobal
        {
            get
            {
                return _showAnnotationsGlobal;
            }
            set
            {
                _showAnnotationsGlobal = value;
            }
        }

        /// <summary>
        /// Defaults: FromContentList, UsePDF and UseTIFF are false, Contents is a new empty list,
        /// and ShowAnnotationsGlobal is true; DocumentName stays null and Eid stays default(EID).
        /// </summary>
        public PrintItem()
        {
            FromContentList = false;
            UsePDF = false;
            UseTIFF = false;
            Contents = new List<string>();
            ShowAnnotationsGlobal = true;
        }
    }
}
