/*
 * Extends ItemURI with a position inside an XML document: schema id, the document's EID, flat file
 * index, archive unit name and id, one page number per XML nesting level, an XPath prefix and an
 * XPath. All of it travels in one string. That string is the module name and "://", then the item
 * part, then "@name=value" attributes in a fixed order ending with xpath. The parsing constructor
 * and load read this string, XmlUrl, Url and ParentUrl write it, and the item part goes to ItemURI
 * to fill the hierarchy fields. The page list acts as a stack that the AddNew, GetLast, ChangeLast
 * and RemoveLast methods push, read, replace and pop.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace Nornenia.Unify.CommonItemURI
{

    public class XmlItemURI : ItemURI
    {
        private int schemaID;
        private string archiveUnit;
        private int archiveUnitID;

        /// <summary>
        /// Boxed ints, one page number per XML level, with the last entry belonging to the deepest
        /// level.
        /// </summary>
        [XmlArrayItem(typeof(int))]
        private System.Collections.ArrayList xmlLevelPages;
        /// <summary>
        /// The item URI text that follows Prefix, which also sits right after the scheme in the XML
        /// URI; Prefix + seUrl rebuilds the plain ItemURI.
        /// </summary>
        private string seUrl;

        private string xPathPrefix;
        private string xPath;
        /// <summary>
        /// XPath with its last '/' segment removed. It stays empty when the XPath has no '/' after
        /// its first character, and ParentUrl then falls back to the plain item URI.
        /// </summary>
        private string parentXPath;

        /// <summary>
        /// Number of '/'-separated pieces of the XPath plus one; it is set only by parsing.
        /// </summary>
        private int xmlLevel;
        private int docFlatFileIndex;

        public XmlItemURI()
        {
            // Sets module before the parsing constructor uses it to check and skip the scheme.
            // xPathPrefix is left null, which concatenates as an empty value.
            module = "nornenia-xmlitem";
            archiveUnit = "";
            seUrl = "";
            xPath = "";
            parentXPath = "";
            xmlLevelPages = new System.Collections.ArrayList();
        }

        public XmlItemURI(string url)
        : this()
        {
            if (url.IndexOf(module, StringComparison.Ordinal) != 0)
                throw new Exception("Wrong xml item URI !");

            // The +3 skips the "://" written after module. Example: "nornenia-xmlitem" has 16
            // characters, so the item part starts at index 19.
            int pos = module.Length + 3;

            // Everything between the scheme and "@schemaid=" is the item part; if "@schemaid=" is
            // missing, IndexOf gives -1 and Substring throws.
            int pos2 = url.IndexOf("@schemaid=", StringComparison.Ordinal);
            seUrl = url.Substring(pos, pos2 - pos);
            ItemURI itm = new ItemURI(Prefix + seUrl);
            HierarchyID = itm.HierarchyID;
            HierarchyPath = itm.HierarchyPath;
            // pos2 + 1 drops the leading '@', so splitting on '@' puts schemaid at index 0.
            string Atributes = url.Substring(pos2 + 1);

            string[] AttributeList = Atributes.Split('@');

            // Attributes must appear in this fixed order. A wrong name, or a piece that does not
            // split into exactly two parts at '=', throws. Pieces from index 7 on, the xpath
            // included, are not handled here.
            for (int i = 0; i < AttributeList.Length; i++)
            {
                String[] AttributeItem = AttributeList[i].Split('=');
                switch (i)
                {
                    case 0:
                        if (AttributeItem.Length == 2 && AttributeItem[0] == "schemaid")
                            schemaID = Convert.ToInt32(AttributeItem[1]);
                        else
                            throw new Exception("XmlItemURI.load >> Invalid path format");
                        break;
                    case 1:
                        // The doc id is expected in the packed PathFormat form, which EID(string)
                        // recognises by its lack of pipes.
                        if (AttributeItem.Length == 2 && AttributeItem[0] == "docid")
                            Eid = new EID(AttributeItem[1]);
                        else
                            throw new Exception("XmlItemURI.load >> Invalid path format");
                        break;
                    case 2:
                        if (AttributeItem.Length == 2 && AttributeItem[0] == "docflatfileindex")
                            docFlatFileIndex = Convert.ToInt32(AttributeItem[1]);
                        else
                            throw new Exception("XmlItemURI.load >> Invalid path format");
                        break;
                    case 3:
                        if (AttributeItem.Length == 2 && AttributeItem[0] == "archiveunit")
                            archiveUnit = AttributeItem[1];
                        else
                            throw new Exception("XmlItemURI.load >> Invalid path format");
                        break;
                    case 4:
                        if (AttributeItem.Length == 2 && AttributeItem[0] == "archiveunitid")
                            archiveUnitID = Convert.ToInt32(AttributeItem[1]);
                        else
                            throw new Exception("XmlItemURI.load >> Invalid path format");
                        break;
                    case 5:
                        if (AttributeItem.Length == 2 && AttributeItem[0] == "xmllevelpages")
                        {
                            // Comma-separated page numbers; for example "3,2,5" adds the entries
                            // 3, 2 and 5 in that order.
                            string[] xmlLevelList = AttributeItem[1].Split(',');
                            foreach (string s in xmlLevelList)
                                xmlLevelPages.Add(Convert.ToInt32(s));
                        }
                        else
                            throw new Exception("XmlItemURI.load >> Invalid path format");
                        break;
                    case 6:
                        if (AttributeItem.Length == 2 && AttributeItem[0] == "xpathprefix")
                            xPathPrefix = AttributeItem[1];
                        else
                            throw new Exception("XmlItemURI.load >> Invalid path format");
                        break;
                }
            }
            // The XPath is cut from the raw text after "@xpath=" rather than from the split
            // pieces, so an XPath containing '@' or '=', as XPath attribute steps do, survives
            // intact.
            xPath = Atributes.Substring(Atributes.IndexOf("@xpath=", StringComparison.Ordinal) + "@xpath=".Length); ;

            int i1 = 0;
            i1 = xPath.LastIndexOf('/');
            string[] xlcounter = xPath.Split('/');
            // Example: "/a/b" splits into "", "a" and "b", so xmlLevel is 4, and the last '/' at
            // index 2 makes parentXPath "/a". For "/a" the last '/' is at index 0, so parentXPath
            // stays empty.
            xmlLevel = xlcounter.Length + 1;

            if (i1 > 0)
                parentXPath = xPath.Substring(0, i1);
        }

        public int DocFlatFileIndex
        {
            get { return docFlatFileIndex; }
            set { docFlatFileIndex = value; }
        }

        public string ArchiveUnit
        {
            get { return archiveUnit; }
            set { archiveUnit = value; }
        }

        public int ArchiveUnitID
        {
            get { return archiveUnitID; }
            set { archiveUnitID = value; }
        }

        public string SeUrl
        {
            get { return seUrl; }
            // Expects a full item URI and keeps only what follows Prefix; the getter returns that
            // stripped part.
            set { seUrl = value.Substring(Prefix.Length); }
        }

        public string XPathPrefix
        {
            get { return xPathPrefix; }
            set { xPathPrefix = value; }
        }

        public string XPath
        {
            get { return xPath; }
            set { xPath = value; }
        }

        public int SchemaID
        {
            get { return schemaID; }
            set { schemaID = value; }
        }

        public int XmlLevel
        {
            get { return xmlLevel; }
        }

        /// <summary>
        /// Rebuilds the full XML URI in the order the parser expects. With no level pages it writes
        /// "1", and a null Eid leaves docid empty.
        /// </summary>
        public string XmlUrl
        {
            get
            {
                string xPageList = "";
                if (xmlLevelPages.Count > 0)
                {
                    for (int i = 0; i < xmlLevelPages.Count; i++)
                    {
                        if (i == 0)
                            xPageList = xmlLevelPages[i]?.ToString();
                        else
                            xPageList = xPageList + "," + xmlLevelPages[i]?.ToString();
                    }
                }
                else
                    xPageList = "1";
                return module + "://" + seUrl + "@schemaid=" + schemaID.ToString() +
                    "@docid=" + Eid?.PathFormat() +
                    "@docflatfileindex=" + docFlatFileIndex.ToString() +
                    "@archiveunit=" + archiveUnit +
                    "@archiveunitid=" + archiveUnitID.ToString() +
                    "@xmllevelpages=" + xPageList +
                    "@xpathprefix=" + xPathPrefix +
                    "@xpath=" + xPath;
            }
        }
        /// <summary>
        /// URI one XML level up. The page list loses its last entry when it has more than one
        /// ("3,2,5" becomes "3,2"), a single entry is kept, and the XPath becomes parentXPath. When
        /// parentXPath is empty, the result is the plain item URI Prefix + seUrl.
        /// </summary>
        public string ParentUrl()
        {
            string xPageList = "";
            if (xmlLevelPages.Count > 1)
            {
                for (int i = 0; i < xmlLevelPages.Count - 1; i++)
                {
                    if (i == 0)
                        xPageList = xmlLevelPages[i]?.ToString();
                    else
                        xPageList = xPageList + "," + xmlLevelPages[i]?.ToString();
                }
            }
            else
                xPageList = xmlLevelPages[0]?.ToString();
            string pUrl = "";
            if (parentXPath == "")
                pUrl = Prefix + this.seUrl;
            else
                pUrl = module + "://" + seUrl + "@schemaid=" + schemaID.ToString() +
                    "@docid=" + Eid?.PathFormat() +
                    "@docflatfileindex=" + docFlatFileIndex.ToString() +
                    "@archiveunit=" + archiveUnit +
                    "@archiveunitid=" + archiveUnitID.ToString() +
                    "@xmllevelpages=" + xPageList +
                    "@xpathprefix=" + xPathPrefix +
                    "@xpath=" + parentXPath;
            return pUrl;
        }

        /// <summary>
        /// New ItemURI from the stored item part, without the XML fields.
        /// </summary>
        public ItemURI GetItemUri()
        {
            return new ItemURI(Prefix + seUrl);
        }

        /// <summary>
        /// Builds the same string as XmlUrl.
        /// </summary>
        public string Url
        {
            get
            {
                string xPageList = "";
                if (xmlLevelPages.Count > 0)
                {
                    for (int i = 0; i < xmlLevelPages.Count; i++)
                    {
                        if (i == 0)
                            xPageList = xmlLevelPages[i]?.ToString();
                        else
                            xPageList = xPageList + "," + xmlLevelPages[i]?.ToString();
                    }
                }
                else
                    xPageList = "1";
                return module + "://" + seUrl + "@schemaid=" + schemaID.ToString() +
                    "@docid=" + Eid?.PathFormat()+
                    "@docflatfileindex=" + docFlatFileIndex.ToString() +
                    "@archiveunit=" + archiveUnit +
                    "@archiveunitid=" + archiveUnitID.ToString() +
                    "@xmllevelpages=" + xPageList +
                    "@xpathprefix=" + xPathPrefix +
                    "@xpath=" + xPath;
            }
        }
        /// <summary>
        /// Parses an XML URI into this instance by the same steps as the parsing constructor. Page
        /// numbers are appended to whatever xmlLevelPages already holds, and parentXPath is written
        /// only when the new XPath has a '/' after its first character.
        /// </summary>
        public void load(string url)
        {
            if (url.IndexOf(module, StringComparison.Ordinal) != 0)
                throw new Exception("Wrong xml item URI !");
            int pos = module.Length + 3;
            int pos2 = url.IndexOf("@schemaid=", StringComparison.Ordinal);
            seUrl = url.Substring(pos, pos2 - pos);
            ItemURI itm = new ItemURI(Prefix + seUrl);
            HierarchyID = itm.HierarchyID;
            HierarchyPath = itm.HierarchyPath;

            string Atributes = url.Substring(pos2 + 1);
            string[] AttributeList = Atributes.Split('@');
            for (int i = 0; i < AttributeList.Length; i++)
            {
                String[] AttributeItem = AttributeList[i].Split('=');
                switch (i)
                {
                    case 0:
                        if (AttributeItem.Length == 2 && AttributeItem[0] == "schemaid")
                            schemaID = Convert.ToInt32(AttributeItem[1]);
                        else
                            throw new Exception("XmlItemURI.load >> Invalid path format");
                        break;
                    case 1:
                        if (AttributeItem.Length == 2 && AttributeItem[0] == "docid")
                            Eid=new EID(AttributeItem[1]);
                        else
                            throw new Exception("XmlItemURI.load >> Invalid path format");
                        break;
                    case 2:
                        if (AttributeItem.Length == 2 && AttributeItem[0] == "docflatfileindex")
                            docFlatFileIndex = Convert.ToInt32(AttributeItem[1]);
                        else
                            throw new Exception("XmlItemURI.load >> Invalid path format");
                        break;
                    case 3:
                        if (AttributeItem.Length == 2 && AttributeItem[0] == "archiveunit")
                            archiveUnit = AttributeItem[1];
                        else
                            throw new Exception("XmlItemURI.load >> Invalid path format");
                        break;
                    case 4:
                        if (AttributeItem.Length == 2 && AttributeItem[0] == "archiveunitid")
                            archiveUnitID = Convert.ToInt32(AttributeItem[1]);
                        else
                            throw new Exception("XmlItemURI.load >> Invalid path format");
                        break;
                    case 5:
                        if (AttributeItem.Length == 2 && AttributeItem[0] == "xmllevelpages")
                        {
                            string[] xmlLevelList = AttributeItem[1].Split(',');
                            foreach (string s in xmlLevelList)
                                xmlLevelPages.Add(Convert.ToInt32(s));
                        }
                        else
                            throw new Exception("XmlItemURI.load >> Invalid path format");
                        break;
                    case 6:
                        if (AttributeItem.Length == 2 && AttributeItem[0] == "xpathprefix")
                            xPathPrefix = AttributeItem[1];
                        else
                            throw new Exception("XmlItemURI.load >> Invalid path format");
                        break;
                }
            }
            xPath = Atributes.Substring(Atributes.IndexOf("@xpath=", StringComparison.Ordinal) + "@xpath=".Length); ;

            int i1 = 0;
            i1 = xPath.LastIndexOf('/');
            string[] xlcounter = xPath.Split('/');
            xmlLevel = xlcounter.Length + 1;

            if (i1 > 0)
                parentXPath = xPath.Substring(0, i1);
        }

        /// <summary>
        /// Pushes a new deepest level that starts on page 1.
        /// </summary>
        public void AddNewXmlLevelPage()
        {
            xmlLevelPages.Add(1);
        }

        /// <summary>
        /// Reads the deepest level's page, converting it because ArrayList stores objects; an empty
        /// list throws ArgumentOutOfRangeException.
        /// </summary>
        public int GetLastXmlLevelPage()
        {
            return Convert.ToInt32(xmlLevelPages[xmlLevelPages.Count - 1]);
        }

        /// <summary>
        /// Replaces the deepest level's page; the list must not be empty.
        /// </summary>
        public void ChangeLastXmlLevelPage(int levelPageNumber)
        {
            xmlLevelPages[xmlLevelPages.Count - 1] = levelPageNumber;
        }

        /// <summary>
        /// Pops the deepest level, doing nothing when the list is empty.
        /// </summary>
        public void RemoveLastXmlLevelPage()
        {
            if (xmlLevelPages.Count > 0)
                xmlLevelPages.RemoveAt(xmlLevelPages.Count - 1);
        }
    }
}
