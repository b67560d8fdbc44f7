/*
 * Models one folder node of a shell namespace extension, whose state is the ElementMetadata kept
 * in elementMetadata. The shell drives it through the NSEFolder overrides for attributes, columns,
 * children, names, column values, icons, menus and drag and drop, and most of them branch on the
 * metadata's root type and level. Online, children come from the hierarchy provider, with async
 * calls run synchronously through AsyncHelpers.RunSync; offline, they are rebuilt from the local
 * mirror folder and its ".remote" sidecar files. Nodes are persisted as a type/version header
 * followed by SerializeData's fields. Most overrides log exceptions and return null, false or None
 * instead of throwing.
 */
using cyroRel.API;
using cyroRel.Resources;
using cyroRel.Shell.Common;
using cyroRel.Shell.Common.Metadata;
using cyroRel.Shell.Common.Sync;
using cyroRel.Utils;
using cyroRel.Common;
using LogicNP.EZNamespaceExtensions;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace cyroRel.Shell
{
    /// <summary>
    /// IcyroRelNSEItem supplies TypeOfItem and SerializeVersion. Serialize passes this node to
    /// ItemSerializeHeader.WriteHeader, and DeserializeChild reads the header back to choose
    /// between Document and Element and to hand the stored version to DeserializeData.
    /// </summary>
    public class Element : NSEFolder, IcyroRelNSEItem
    {
        internal static readonly ILogger log = Log.ForContext<Element>();
        /// <summary>
        /// Holds everything the node knows: root type, level, item URI, display name, on-disk name,
        /// format id and the server element. It stays null after the parameterless constructor
        /// until DeserializeData runs, and after a constructor whose try block failed. GetColumns,
        /// GetName, SerializeData, EnsureItemUri and most other members read it without a null
        /// check, so it has to be set before the shell calls them.
        /// </summary>
        internal ElementMetadata elementMetadata = null;

        /// <summary>
        /// Each of these properties looks the singleton up again on every access, so a change of
        /// the offline state in the common Worker is seen by the next IsOffline read. Mirror paths,
        /// deletes and renames go through Worker, while formats, IPC and the hierarchy provider go
        /// through CommonWorker.
        /// </summary>
        private Worker Worker { get { return Worker.Instance; } }
        private cyroRel.Shell.Common.Worker CommonWorker { get { return cyroRel.Shell.Common.Worker.Instance; } }
        private bool IsOffline { get { return cyroRel.Shell.Common.Worker.Instance.IsOffline; } }
        private IHierarchyProvider HierarchyProvider => CommonWorker.HierarchyProvider;

        public ItemType TypeOfItem { get { return ItemType.Element; } }

        /// <summary>
        /// Highest record layout this class writes. DeserializeData accepts versions 1 through 3:
        /// version 2 added the display name and version 3 the on-disk name.
        /// </summary>
        public byte SerializeVersion { get { return 3; } }

        /// <summary>
        /// Ensures the Worker singleton exists before the first Element is used. Every constructor
        /// repeats the call, so a node built through any path sees an initialized worker.
        /// </summary>
        static Element()
        {
            Worker.EnsureInstance(true);
        }

        public Element()
        {
            Worker.EnsureInstance(true);
        }

        /// <summary>
        /// Builds a node for a given root type: from a SiteItem when one is given, otherwise as
        /// level-1 metadata with the optional URI, which EnsureItemUri can try to fill in later
        /// when it is empty. A failure is only logged and leaves elementMetadata null.
        /// </summary>
        internal Element(ElementRootType elemRootType, SiteItem siteItem, string itemUri = null)
        {
            Worker.EnsureInstance(true);
            try
            {
                log.Debug("Element: elemRootType={ElemRootType}, siteItem={SiteItem}", elemRootType, siteItem);

                if (siteItem != null)
                {
                    this.elementMetadata = new ElementMetadata(siteItem);
                }
                else
                {
                    this.elementMetadata = new ElementMetadata(elemRootType, 1, itemUri);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "Element({ElemRootType}) failed", elemRootType);
            }
        }

        /// <summary>
        /// Wraps metadata built elsewhere, as GetChildren does for each child. md.Name is only read
        /// when debug logging is on; with a null md that read throws, is logged and leaves
        /// elementMetadata null, while with debug off a null md is stored as it is.
        /// </summary>
        internal Element(ElementMetadata md)
        {
            Worker.EnsureInstance(true);
            try
            {
                if (log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
                {
                    log.Debug("Element: {Name}", md.Name);
                }

                this.elementMetadata = md;
            }
            catch (Exception ex)
            {
                log.Error(ex, "Element(itemUri={ItemUri}) failed", md?.ItemUri??string.Empty);
            }
        }


        /// <summary>
        /// Builds the shell attribute mask from a fixed base set plus flags derived from root type,
        /// level and the server element. Only the HasSubFolder bit of the incoming mask is
        /// consulted, as a request to evaluate that flag. With no metadata the base set is returned
        /// unchanged; on an exception the result is None.
        /// </summary>
        public override NSEItemAttributes GetAttributes(NSEItemAttributes attributes)
        {
            try
            {
                // The base set every successful call starts from: a browsable, slow file-system
                // folder with a property sheet, whatever its type.
                NSEItemAttributes at = NSEItemAttributes.FileSystem | NSEItemAttributes.Folder | NSEItemAttributes.FileSysAncestor | NSEItemAttributes.Browsable | NSEItemAttributes.IsSlow | NSEItemAttributes.HasPropSheet | NSEItemAttributes.Storage;

                if (this.elementMetadata != null)
                {
                    var elemType = this.elementMetadata.ElemRootType;

                    var isFavoritesList = elemType == ElementRootType.FavoritesUserDefinedList || elemType == ElementRootType.FavoriteSearchesUserDefinedList;
                    var isMailboxAdmin = elemType == ElementRootType.MailBoxRoot || (this.elementMetadata.Element != null && this.elementMetadata.Element.SiteType == HierarchySiteType.MailBox);
                    // Mailbox administration nodes (a MailBoxRoot, or any node whose server
                    // element sits on a MailBox site) and the two favorites lists are read-only.
                    // The following else-if marks every other root type read-only too, so only
                    // MailBoxSite and Unknown nodes outside a mailbox stay writable. For example,
                    // a MySiteRoot node gets ReadOnly, and a MailBoxSite node on a MySites site
                    // does not.
                    if (isMailboxAdmin || isFavoritesList)
                    {
                        at |= NSEItemAttributes.ReadOnly;
                    }
                    else if (elemType != ElementRootType.MailBoxSite && elemType != ElementRootType.Unknown)
                    {
                        at |= NSEItemAttributes.ReadOnly;
                    }

                    // Nodes below level 1 that carry server data get computed flags. Roots at
                    // level 0 or 1, and nodes without an element, fall to the else branch and
                    // report HasSubFolder unconditionally.
                    if (this.elementMetadata.Level > 1 && this.elementMetadata.Element != null)
                    {
                        if ((attributes & NSEItemAttributes.HasSubFolder) != 0)
                        {
                            // Level-2 nodes of MailBoxSite or GlobalSiteRoot root type are
                            // reported as having children without asking the server; any other
                            // node relies on the element's HasAnyChild flag.
                            if ((this.elementMetadata.Level == 2 && (this.elementMetadata.ElemRootType == ElementRootType.MailBoxSite || this.elementMetadata.ElemRootType == ElementRootType.GlobalSiteRoot)) || this.elementMetadata.Element.HasAnyChild)
                            {
                                at |= NSEItemAttributes.HasSubFolder;
                            }
                        }

                        // Link, rename and delete are granted to MySites elements below level 2
                        // and to GlobalSites elements at any level above 1. A level-2 MySites
                        // element, for example, cannot be renamed.
                        if ((this.elementMetadata.Level > 2 && this.elementMetadata.Element.SiteType == HierarchySiteType.MySites) || this.elementMetadata.Element.SiteType == HierarchySiteType.GlobalSites)
                        {
                            at |= NSEItemAttributes.CanLink | NSEItemAttributes.CanRename | NSEItemAttributes.CanDelete;
                        }

                        // Copy and drop target are withheld only from mailbox administration
                        // nodes.
                        if (!isMailboxAdmin)
                        {
                            at |= NSEItemAttributes.CanCopy | NSEItemAttributes.DropTarget;
                        }
                    }
                    else
                    {
                        at |= NSEItemAttributes.HasSubFolder;
                    }
                }

                return at;
            }
            catch (Exception ex)
            {
                log.Error(ex, "GetAttributes({Attributes}) failed", attributes);
            }

            return NSEItemAttributes.None;
        }

        /// <summary>
        /// Climbs ParentFolder until it reaches a node at level 1 or below, or one without
        /// metadata, and reports whether that ancestor is a MailBoxRoot. For a level-3 folder the
        /// loop steps to its level-2 parent and then to the level-1 grandparent; if that is the
        /// mailbox root the answer is true. Each ancestor above level 1 must be an Element, because
        /// the cast result is dereferenced on the next test.
        /// </summary>
        internal bool IsMailBoxFolder()
        {
            Element folder = this;
            for (; folder.elementMetadata != null && folder.elementMetadata.Level > 1; folder = folder.ParentFolder as Element)
            {

            }

            if (folder.elementMetadata == null)
                return false;

            return folder.elementMetadata.ElemRootType == ElementRootType.MailBoxRoot;
        }

        /// <summary>
        /// True only for the level-1 GlobalSiteRoot node itself; a deeper node with the same root
        /// type fails the level test. DeserializeChild and GetChildren use it to decide when
        /// children need hierarchy-prefixed on-disk names.
        /// </summary>
        public bool IsGlobalSiteRoot { get { return this.elementMetadata.ElemRootType == ElementRootType.GlobalSiteRoot && this.elementMetadata.Level == 1; } }

        /// <summary>
        /// Chooses one of three column layouts. A single name column serves level 0, level-1
        /// mailbox roots and the level-1 saved-search list. Folders inside a mailbox get a fixed
        /// ten-column mail layout. Any other folder gets name, type, format, URI and offline
        /// columns extended with the format's visible document fields. Returns null on any
        /// exception.
        /// </summary>
        public override ShellColumn[] GetColumns()
        {
            try
            {
                // Formats[0] is the fallback format whose captions are used when this node's own
                // format is missing.
                var elementFormat = CommonWorker.Formats[0];

                var cols = new List<ShellColumn>();

                if (this.elementMetadata.Level == 0 || (this.elementMetadata.Level == 1 && IsMailBoxFolder()) || (this.elementMetadata.Level == 1 && this.elementMetadata.ElemRootType == ElementRootType.FavoriteSearchesUserDefinedList))
                {
                    var col2 = new ShellColumnEx(elementFormat.GetElementFieldCaption(ElementField.WebDavName), elementFormat.GetElementFieldCommonName(ElementField.WebDavName))
                    {
                        FormatIdentifier = new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"),
                        PropertyIdentifier = 10
                    };
                    cols.AddRange(new ShellColumnEx[] { col2 });
                }
                else if (this.elementMetadata.Level > 1 && IsMailBoxFolder())
                {
                    // Each Single call below throws when the default mail settings hold no entry,
                    // or more than one, for the field; that exception ends in the catch and the
                    // method returns null.
                    var mailViewSettings = MailFieldViewSettings.GetDefaultMailViewSettings();


                    var col1 = new ShellColumnEx(elementFormat.GetElementFieldCaption(ElementField.WebDavName), elementFormat.GetElementFieldCommonName(ElementField.WebDavName))
                    {
                        FormatIdentifier = new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"),
                        PropertyIdentifier = 10,
                    };

                    var col2 = new ShellColumnEx(elementFormat.GetDocumentFieldCaption(DocumentField.ModifiedNumeric), elementFormat.GetDocumentFieldCommonName(DocumentField.ModifiedNumeric))
                    {
                        FormatIdentifier = new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"),
                        PropertyIdentifier = 12,
                    };

                    var col3 = new ShellColumnEx(mailViewSettings.Single(c => c.Field == MailField.DeliveryDateTimeNumeric).Caption, mailViewSettings.Single(c => c.Field == MailField.DeliveryDateTimeNumeric).CommonName)
                    {
                        PropertyIdentifier = 12,
                        DataType = ShellColumnDataType.Number,
                        DefaultVisible = true,
                        State = ColumnStates.Mandatory
                    };

                    var col4 = new ShellColumnEx(mailViewSettings.Single(c => c.Field == MailField.SendDateTimeNumeric).Caption, mailViewSettings.Single(c => c.Field == MailField.SendDateTimeNumeric).CommonName)
                    {
                        FormatIdentifier = new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"),
                        DefaultVisible = false,
                        PropertyIdentifier = 15
                    };

                    var col5 = new ShellColumnEx("ItemURI", "ItemURI")
                    {
                        FormatIdentifier = new Guid("E08805C8-E395-40DF-80D2-54F0D6C43154"),
                        PropertyIdentifier = 100,
                        DefaultVisible = false,
                        State = ColumnStates.Mandatory
                    };


                    var col6 = new ShellColumnEx(mailViewSettings.Single(c => c.Field == MailField.Status).Caption, mailViewSettings.Single(c => c.Field == MailField.Status).CommonName)
                    {
                        PropertyIdentifier = 12,
                        DataType = ShellColumnDataType.String,
                        DefaultVisible = true,
                        State = ColumnStates.Mandatory
                    };

                    var col7 = new ShellColumnEx(mailViewSettings.Single(c => c.Field == MailField.From).Caption, mailViewSettings.Single(c => c.Field == MailField.From).CommonName)
                    {
                        PropertyIdentifier = 12,
                        DataType = ShellColumnDataType.String,
                        DefaultVisible = true,
                        State = ColumnStates.Mandatory
                    };
                    var col8 = new ShellColumnEx(mailViewSettings.Single(c => c.Field == MailField.Subject).Caption, mailViewSettings.Single(c => c.Field == MailField.Subject).CommonName)
                    {
                        PropertyIdentifier = 12,
                        DataType = ShellColumnDataType.String,
                        DefaultVisible = true,
                        State = ColumnStates.Mandatory
                    };

                    var col9 = new ShellColumnEx(mailViewSettings.Single(c => c.Field == MailField.To).Caption, mailViewSettings.Single(c => c.Field == MailField.To).CommonName)
                    {
                        PropertyIdentifier = 12,
                        DataType = ShellColumnDataType.String,
                        DefaultVisible = true,
                        State = ColumnStates.Mandatory
                    };

                    var col10 = new ShellColumnEx(mailViewSettings.Single(c => c.Field == MailField.CC).Caption, mailViewSettings.Single(c => c.Field == MailField.CC).CommonName)
                    {
                        PropertyIdentifier = 12,
                        DataType = ShellColumnDataType.String,
                        DefaultVisible = true,
                        State = ColumnStates.Mandatory
                    };


                    // This list order is the column order handed to the shell. GetColumnValueEx
                    // and CompareTo pick mailbox values by column.Index and the preview and tile
                    // index lists are fixed, so moving a column changes what those indices point
                    // at.
                    cols.AddRange(new ShellColumnEx[] { col1, col2, col3, col4, col5, col6, col7, col8, col9, col10 });
                }
                else
                {
                    // The format is looked up by this node's FormatId and may be null; then the
                    // name column falls back to Formats[0], and the format-specific and
                    // document-field columns are left out.
                    var elemFormat = CommonWorker.Formats[this.elementMetadata.FormatId];

                    var col1 = new ShellColumnEx(elemFormat?.GetElementFieldCaption(ElementField.WebDavName) ?? elementFormat.GetElementFieldCaption(ElementField.WebDavName), elemFormat?.GetElementFieldCommonName(ElementField.WebDavName) ?? elementFormat.GetElementFieldCommonName(ElementField.WebDavName))
                    {
                        FormatIdentifier = new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"),
                        PropertyIdentifier = 10,
                    };
                    cols.Add(col1);

                    // "Type" is a plain ShellColumn without a common name, so GetColumnValueEx and
                    // CompareTo recognise it by its Name in their fallback switches.
                    var col2 = new ShellColumn("Type")
                    {
                        FormatIdentifier = new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"),
                        PropertyIdentifier = 4
                    };
                    cols.Add(col2);

                    if (elemFormat != null)
                    {

                        var cameas = new ShellColumnEx(elemFormat.GetElementFieldCaption(ElementField.NameOnDisk), elemFormat.GetElementFieldCommonName(ElementField.NameOnDisk))
                        {
                            FormatIdentifier = new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"),
                            PropertyIdentifier = 14,
                        };
                        cols.Add(cameas);

                        var comments = new ShellColumnEx(elemFormat.GetElementFieldCaption(ElementField.Comment), elemFormat.GetElementFieldCommonName(ElementField.Comment))
                        {
                            FormatIdentifier = new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"),
                            PropertyIdentifier = 15,
                        };
                        cols.Add(comments);

                        var createdby = new ShellColumnEx(elemFormat.GetElementFieldCaption(ElementField.CreatorName), elemFormat.GetElementFieldCommonName(ElementField.CreatorName))
                        {
                            FormatIdentifier = new Guid("F29F85E0-4FF9-1068-AB91-08002B27B3D9"),
                            PropertyIdentifier = 4,
                        };
                        cols.Add(createdby);
                    }

                    // ItemURI and the two offline columns are hidden by default, and
                    // GetColumnValueEx produces their values by column name: the URI only for
                    // MailBoxSite nodes, availability from the mirror folder and status from
                    // IsOffline.
                    var itemuri = new ShellColumn("ItemURI")
                    {
                        FormatIdentifier = new Guid("E08805C8-E395-40DF-80D2-54F0D6C43154"),
                        PropertyIdentifier = 100,
                        DefaultVisible = false,
                        State = ColumnStates.Mandatory
                    };
                    cols.Add(itemuri);

                    // The Version column is offered only below the roots. GetColumnValueEx has no
                    // case for it, so its cells stay empty for folder rows.
                    if (this.elementMetadata.Level > 1)
                    {
                        var version = new ShellColumn("Version")
                        {
                            FormatIdentifier = new Guid("0CEF7D53-FA64-11D1-A203-0000F81FEDEE"),
                            PropertyIdentifier = 4,
                            DefaultVisible = true,
                            State = ColumnStates.StringOnly
                        };
                        cols.Add(version);
                    }


                    var offlineAvaileble = new ShellColumn("System.OfflineAvailability")
                    {
                        FormatIdentifier = new Guid("A94688B6-7D9F-4570-A648-E3DFC0AB2B3F"),
                        PropertyIdentifier = 100,
                        DefaultVisible = false,
                        State = ColumnStates.Mandatory
                    };
                    cols.Add(offlineAvaileble);

                    var offlineStatus = new ShellColumn("System.OfflineStatus")
                    {
                        FormatIdentifier = new Guid("6D24888F-4718-4BDA-AFED-EA0FB4386CD8"),
                        PropertyIdentifier = 100,
                        DefaultVisible = false,
                        State = ColumnStates.Mandatory
                    };
                    cols.Add(offlineStatus);

                    if (elemFormat != null)
                    {
                        // Appends the format's visible document fields in their configured Order.
                        foreach (var efs in elemFormat.DocumentFieldViewSettings.Where(fs => fs.IsVisible()).OrderBy(fs => fs.Order))
                        {
                            // A field is skipped when a column with the same caption, compared
                            // case-insensitively, already exists; a document field captioned
                            // "type", for example, is dropped because the fixed Type column came
                            // first.
                            if (!cols.Exists(sc => sc.Name.Equals(efs.Caption, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                // Boilerplate3 is never turned into a column.
                                if (efs.Field != DocumentField.Boilerplate3)
                                {
                                    var col = new ShellColumnEx(efs.Caption, efs.CommonName);

                                    // Only the numeric modified-date field gets the explicit
                                    // format GUID and property id 12, the same pair the mail
                                    // layout gives its second column.
                                    if (efs.Field == DocumentField.ModifiedNumeric)
                                    {
                                        col.FormatIdentifier = new Guid("b725f130-47ef-101a-a5f1-02608c9eebac");
                                        col.PropertyIdentifier = 12;
                                    }

                                    col.Width = efs.CurrentColumnWidth();
                                    // Date formats map to DateTime, numeric and template-part
                                    // formats to Number, and browser, boolean, folder-type and
                                    // encrypted formats to String. Any other format, such as
                                    // Text_Text, keeps the data type ShellColumnEx starts with.
                                    switch (efs.Format)
                                    {
                                        case CustomFormats.Date_Date:
                                        case CustomFormats.Date_Time:
                                            col.DataType = ShellColumnDataType.DateTime;
                                            break;
                                        case CustomFormats.Number:
                                        case CustomFormats.Integer:
                                        case CustomFormats.Double:
                                        case CustomFormats.Single:
                                        case CustomFormats.Int64:
                                        case CustomFormats.BoilerplateDocPart:
                                        case CustomFormats.BoilerplateDocSystemLocation:
                                        case CustomFormats.BoilerplateDocTemplatePart:
                                        case CustomFormats.gsrTemplatePart:
                                        case CustomFormats.unify4ItemuriTemplatePart:
                                            col.DataType = ShellColumnDataType.Number;
                                            break;
                                        case CustomFormats.Boolean:
                                        case CustomFormats.FolderBrowser:
                                        case CustomFormats.FolderValidatedBrowser:
                                        case CustomFormats.OpenFileBrowser:
                                        case CustomFormats.SaveFileBrowser:
                                        case CustomFormats.ElementTypeFolder:
                                        case CustomFormats.BoolYesless:
                                        case CustomFormats.BoolNoless:
                                        case CustomFormats.EncryptedText:
                                            col.DataType = ShellColumnDataType.String;
                                            break;
                                        default:
                                            break;
                                    }

                                    // The column is visible by default only when the field's
                                    // Visibility contains every bit of the mask
                                    // VisibilityMaskBuilder builds for that field, which is what
                                    // HasFlag checks.
                                    col.DefaultVisible = efs.Visibility.HasFlag(VisibilityMaskBuilder.Build(efs.Field));
                                    col.State = ColumnStates.Mandatory;
                                    cols.Add(col);
                                }
                            }
                        }
                    }
                }

                return cols.ToArray<ShellColumn>();
            }
            catch (Exception ex)
            {
                log.Error(ex, "GetColumns() failed");
            }
            return null;
        }

        /// <summary>
        /// Writes the header first and the data second; DeserializeChild reads them in the same
        /// order, so the two must stay aligned.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            ItemSerializeHeader.WriteHeader(writer, this);
            this.SerializeData(writer);
        }

        /// <summary>
        /// Rebuilds elementMetadata from a record written by SerializeData. Version 1 holds the
        /// root type byte, level and URI; version 2 adds the display name; version 3 adds the
        /// on-disk name. A version-1 record therefore yields an empty Name, and versions below 3
        /// leave NameOnDisk to whatever the new ElementMetadata sets. Unlike most members it
        /// rethrows, so DeserializeChild's catch logs the failure and returns null.
        /// </summary>
        public void DeserializeData(BinaryReader reader, byte version)
        {
            try
            {
                // Version 0 and versions above 3 are rejected before any field is read.
                if (version < 1 || version > 3)
                {
                    throw new ArgumentOutOfRangeException(String.Format("The version '{0}' is not supported!", version));
                }

                // Any stored byte is cast to ElementRootType, including values the enum does not
                // define.
                ElementRootType elementType = (ElementRootType)reader.ReadByte();
                int level = reader.ReadInt32();
                string uri = ItemSerializeHeader.ReadString(reader);
                string name = string.Empty;
                if (version >= 2)
                {
                    name = ItemSerializeHeader.ReadString(reader);
                }
                // Name is assigned after construction, so the empty string from a version-1 record
                // replaces whatever the constructor derived.
                this.elementMetadata = new ElementMetadata(elementType, level, uri)
                {
                    Name = name
                };
                if (version >= 3)
                {
                    this.elementMetadata.NameOnDisk = ItemSerializeHeader.ReadString(reader);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "Serialize() failed");
                throw;
            }
        }

        /// <summary>
        /// Writes the newest layout unconditionally: root type byte, level, URI, name, and then
        /// either the on-disk name or a null string, so a reader at version 3 always finds five
        /// fields. Exceptions are logged and not rethrown.
        /// </summary>
        public void SerializeData(BinaryWriter writer)
        {
            try
            {
                writer.Write((byte)this.elementMetadata.ElemRootType);
                writer.Write(this.elementMetadata.Level);
                ItemSerializeHeader.WriteString(writer, this.elementMetadata.ItemUri);
                ItemSerializeHeader.WriteString(writer, this.elementMetadata.Name);
                // The on-disk name is stored only when HasVirtualName reports one; otherwise a
                // null string keeps the field count fixed.
                if (this.elementMetadata.HasVirtualName())
                {
                    ItemSerializeHeader.WriteString(writer, this.elementMetadata.NameOnDisk);
                }
                else
                {
                    ItemSerializeHeader.WriteString(writer, null);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "Serialize() failed");
            }
        }

        /// <summary>
        /// Recreates one persisted child: reads the header and hands the rest of the stream to a
        /// new Document or Element according to its type. Any other type, or any exception, gives
        /// null.
        /// </summary>
        public override NSEItem DeserializeChild(BinaryReader reader)
        {
            try
            {
                var itemHeader = ItemSerializeHeader.ReadHeader(reader);
                if (itemHeader.TypeOfItem == ItemType.Document)
                {
                    var doc = new Document();
                    doc.DeserializeData(reader, itemHeader.Version);
                    return doc;
                }
                else if (itemHeader.TypeOfItem == ItemType.Element)
                {
                    var element = new Element();
                    element.DeserializeData(reader, itemHeader.Version);

                    // Records older than version 3 carry no on-disk name, so under the global site
                    // root the hierarchy prefix has to be rebuilt when the child's URI does not
                    // contain the root's URI.
                    if (itemHeader.Version < 3)
                    {
                        if (this.IsGlobalSiteRoot)
                        {
                            if (this.elementMetadata.ItemUri == null || !element.elementMetadata.ItemUri.Contains(this.elementMetadata.ItemUri))
                            {
                                // Offline no site lookup is made, and such a child is dropped by
                                // returning null.
                                if (this.IsOffline)
                                {
                                    if (this.elementMetadata.ItemUri == null || !element.elementMetadata.ItemUri.Contains(this.elementMetadata.ItemUri))
                                        return null; 
                                }
                                else
                                {
                                    // Finds the default GLOBALSITE site among the GlobalSites
                                    // entries; its hierarchy id decides whether
                                    // SetNameOnDiskForGsr prefixes the child's name.
                                    var globalSiteRootSiteItem = this.HierarchyProvider.GetSiteItemsSync().BySiteTypes(new HierarchySiteType[] { HierarchySiteType.GlobalSites }).ByWebDavName("GLOBALSITE");
                                    this.SetNameOnDiskForGsr(globalSiteRootSiteItem.HierarchyId, element);
                                }
                            }
                        }
                    }

                    return element;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "DeserializeChild() failed");
            }

            return null;
        }

        /// <summary>
        /// Makes sure the node has an item URI before online listing and caches any URI it finds in
        /// the metadata. An existing URI wins, and offline nothing is looked up. The four site
        /// roots are resolved by matching their Name against site WebDAV names, and the favorites
        /// lists get the fixed pseudo-URIs "favorites" and "favoritesearches". Every other case
        /// returns false, and GetChildren then returns an empty list.
        /// </summary>
        private bool EnsureItemUri()
        {
            if (!string.IsNullOrEmpty(this.elementMetadata.ItemUri))
            {
                return true;
            }

            if (this.IsOffline)
            {
                return false;
            }

            switch (this.elementMetadata.ElemRootType)
            {
                case ElementRootType.GlobalSiteRoot:
                case ElementRootType.MySiteRoot:
                case ElementRootType.SharedSiteRoot:
                case ElementRootType.MailBoxRoot:
                    // A root without a Name, or whose name matches no site item, falls out of the
                    // switch and returns false.
                    if (!string.IsNullOrEmpty(this.elementMetadata.Name))
                    {
                        var siteItem = this.HierarchyProvider.GetSiteItemsSync().ByWebDavName(this.elementMetadata.Name);
                        if (siteItem != null)
                        {
                            this.elementMetadata.ItemUri = siteItem.ItemUri;
                            return true;
                        }
                    }

                    break;
                case ElementRootType.FavoritesUserDefinedList:
                    this.elementMetadata.ItemUri = "favorites";
                    return true;
                case ElementRootType.FavoriteSearchesUserDefinedList:
                    this.elementMetadata.ItemUri = "favoritesearches";
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Full listing without a name filter. The private overload fills in fullInfo = true, so
        /// the gateway branch fetches HierarchyElement data.
        /// </summary>
        public override IEnumerable GetChildren(GetChildrenEventArgs e)
        {
            return this.GetChildren(e, null);
        }

        /// <summary>
        /// Prepares a child that was just found in the local mirror. An Element is handled only
        /// when this node is its parent, and elements with another parent are left alone. A
        /// Document is downloaded when download is true; otherwise only its mirror entry is
        /// created. Any other item type is ignored.
        /// </summary>
        private void EnsureMirrorItemCreatedForChild(NSEItem item, bool download = true)
        {
            var element = item as Element;
            if (element != null)
            {
                if (item.ParentFolder != this)
                    return;
                element.EnsureMirrorItemCreated();
                return;
            }

            var document = item as Document;
            if (document != null)
            {
                if (download)
                    document.DownloadItem();
                else
                    document.EnsureMirrorItemCreated();
                return;
            }
        }

        /// <summary>
        /// Looks up one child by display name or on-disk name, ignoring case. fullInfo defaults to
        /// false here, while the private GetChildren overload defaults to true. A match gets its
        /// mirror entry created without downloading document content.
        /// </summary>
        public NSEItem GetChild(GetChildrenEventArgs e, string childName, bool fullInfo = false, TreeItem knownElement = null, HierarchyDocument knownDocument = null)
        {
            // Besides the display name, elements also match on their on-disk name. For a
            // global-site child named "Alpha" whose NameOnDisk is "B.Alpha", both "alpha" and
            // "b.alpha" find it, so in-folder parsing names from GetDisplayNameEx resolve back to
            // the same child.
            var foundChild = this.GetChildren(e, childName: childName, fullInfo: fullInfo, knownElement: knownElement, knownDocument: knownDocument).FirstOrDefault(c => c.GetDisplayName().Equals(childName, StringComparison.InvariantCultureIgnoreCase) || string.Equals((c as Element)?.GetName(false), childName, StringComparison.InvariantCultureIgnoreCase));
            if (foundChild != null)
            {
                this.EnsureMirrorItemCreatedForChild(foundChild, false);
            }
            return foundChild;
        }

        /// <summary>
        /// Names a global-site child that comes from another hierarchy. The hierarchy id is taken
        /// from the child's item URI. When it differs from the default global site's id, NameOnDisk
        /// becomes the owning site's WebDAV name, a dot and the display name. Example: default id
        /// 1, a child from hierarchy 4 whose site is "B", Name "Alpha", gives "B.Alpha"; a child
        /// from hierarchy 1 keeps its NameOnDisk.
        /// </summary>
        private void SetNameOnDiskForGsr(int globalDefaultHierarchyId, Element element)
        {
            var iturl = new ItemURI(element.elementMetadata.ItemUri);
            var hierarchyId = iturl.HierarchyID;
            // in case a item is inserted into the gateway hierarchy (not only downloaded from the default gateway)
            // we show the other gateway item with a hierarchy name attached
            if (globalDefaultHierarchyId != hierarchyId)
            {
                // The site lookup result is dereferenced directly, so the hierarchy must have a
                // site item; otherwise the exception reaches the caller's catch.
                var siteItem = this.HierarchyProvider.GetSiteItemsSync().ByHierarchyId(hierarchyId);
                element.elementMetadata.NameOnDisk = siteItem.WebDavName + "." + element.elementMetadata.Name;
            }
        }

        /// <summary>
        /// Offline counterpart that takes the on-disk name from the sidecar file name.
        /// "...\B.Alpha.remote" gives "B.Alpha", because only the final ".remote" extension is
        /// stripped. The comparison is ordinal and case-sensitive, so a difference only in case is
        /// also written.
        /// </summary>
        private void SetNameOnDiskForGsr(string remoteFile, Element element)
        {
            var nameOnDisk = Path.GetFileNameWithoutExtension(remoteFile);
            if (!string.Equals(element.elementMetadata.NameOnDisk, nameOnDisk))
                element.elementMetadata.NameOnDisk = nameOnDisk;
        }

        /// <summary>
        /// Lists or looks up children. Offline it scans the mirror folder. Online it picks a source
        /// by root type, first for folders and then for documents, each part gated by the requested
        /// ChildrenType flags. With childName set, some branches stop early or use the known items
        /// passed in, while others still return a full list for the caller to filter. Returns null
        /// if an exception escapes the inner handlers.
        /// </summary>
        private List<NSEItem> GetChildren(GetChildrenEventArgs e, string childName, bool fullInfo = true, TreeItem knownElement = null, HierarchyDocument knownDocument = null)
        {
            try
            {
                if (log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
                {
                    // Runs only with debug logging enabled. For a node with a parent, the parsing
                    // name comes from GetDisplayNameEx, which creates the mirror folder as a side
                    // effect.
                    var path = this.ParentFolder != null ? this.GetDisplayNameEx(DisplayNameFlags.ForParsing) : this.GetDisplayName();
                    if (string.IsNullOrEmpty(childName))
                    {
                        log.Debug("GetChildren: List All {NameOrPath}", path);
                    }
                    else
                    {
                        log.Debug("GetChildren: Find '{ChildName}' in '{NameOrPath}'", childName, path);
                    }
                }

                List<NSEItem> ret = new List<NSEItem>();

                if (this.IsOffline)
                {
                    log.Information("GetChildren() IsOffline=true");

                    // ##### FOLDER #####
                    if ((e.ChildrenType & ChildrenType.Folders) != 0)
                    {
                        // childName is used as a file-system search pattern, "*.*" when listing
                        // everything, so a lookup only sees folders whose names match.
                        var childFolderPaths = Directory.EnumerateDirectories(this.Worker.GetMirrorPath(this), childName ?? "*.*");
                        foreach (var childFolderPath in childFolderPaths)
                        {
                            // A mirror folder counts as a child only when a sibling sidecar
                            // exists: "C:\m\Alpha\" becomes "C:\m\Alpha.remote". Folders without
                            // one are not listed.
                            var remoteFile = childFolderPath.TrimEnd(Path.DirectorySeparatorChar) + ".remote";
                            if (File.Exists(remoteFile))
                            {
                                // The sidecar holds the serialized metadata that rebuilds the
                                // child without a server call.
                                var childMd = BaseMetadata.DeSerializeObject<ElementMetadata>(remoteFile);
                                var element = new Element(childMd) { ParentFolder = this };
                                if (this.IsGlobalSiteRoot)
                                {
                                    this.SetNameOnDiskForGsr(remoteFile, element);
                                }
                                ret.Add(element);
                            }
                        }
                    }

                    // ##### FILE #####
                    if ((e.ChildrenType & ChildrenType.NonFolders) != 0)
                    {
                        // The same enumeration also returns the ".remote" sidecars, which the
                        // extension test below filters out.
                        var childfiles = Directory.EnumerateFiles(this.Worker.GetMirrorPath(this), childName ?? "*.*");
                        foreach (var childfile in childfiles)
                        {
                            var fname = Path.GetFileName(childfile);
                            // The extension comparison ignores case, so ".REMOTE" sidecars are
                            // skipped too.
                            if (string.Compare(".remote", Path.GetExtension(fname), true) != 0)
                            {
                                var fi = new FileInfo(childfile);
                                // Empty files, desktop.ini and names beginning with "~" are not
                                // listed as documents.
                                if (
                                    fi.Length != 0
                                    && 0 != string.Compare("desktop.ini", fi.Name, StringComparison.OrdinalIgnoreCase)
                                    && false == fi.Name.StartsWith("~", StringComparison.Ordinal)
                                )
                                {
                                    var remoteFile = fi.FullName + ".remote";
                                    // A file without its sidecar is logged as pending sync and
                                    // left out of the listing.
                                    if (!File.Exists(remoteFile))
                                    {
                                        log.Information("File {Filename} has no .remote file and is pending for sync!", fname);
                                    }
                                    else
                                    {
                                        ret.Add(new Document(BaseMetadata.DeSerializeObject<DocumentMetadata>(remoteFile), this));
                                    }
                                }

                            }

                        }
                    }

                    return ret;
                }
                else
                {
                    // Online listing needs an item URI; when none can be found the listing is
                    // empty rather than null.
                    if (!this.EnsureItemUri())
                    {
                        return ret;
                    }


                    // ###### CHILDREN ######
                    if (e.ChildrenType.HasFlag(ChildrenType.Folders))
                    {
                        // #### SHARED WITH ####
                        if (this.elementMetadata.ElemRootType == ElementRootType.SharedSiteRoot)
                        {
                            // Shared-with root: the shared links become children one level down.
                            // With a childName, only the first WebDAV name match (current culture,
                            // case ignored) is returned.
                            var treeTask = AsyncHelpers.RunSync(() => this.HierarchyProvider.TreeItem_GetSharedWithLinksAsync());
                            if (treeTask.IsSuccess && treeTask.Result != null)
                            {
                                foreach (var item in treeTask.Result)
                                {
                                    if (item.ItemURI.Equals("shareddocuments")) // skip the old shared documents root
                                        continue;
                                    if (childName == null)
                                    {
                                        var element = new Element(new ElementMetadata(item, this.elementMetadata.Level + 1))
                                            {
                                                ParentFolder = this
                                            };
                                        ret.Add(element);
                                    }
                                    else if (string.Equals(item.WebDavName, childName, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        var element = new Element(new ElementMetadata(item, this.elementMetadata.Level + 1))
                                            {
                                                ParentFolder = this
                                            };
                                        ret.Add(element);
                                        return ret;
                                    }
                                }
                            }
                        }

                        // #### FAVORITES ROOT ####
                        else if (this.elementMetadata.ElemRootType == ElementRootType.FavoritesUserDefinedList)
                        {
                            // Favorites root: childName is not used here. Every favorite link is
                            // returned, and the caller filters.
                            var treeTask = AsyncHelpers.RunSync(() => this.HierarchyProvider.TreeItem_GetFavoritesWithLinksAsync());
                            if (treeTask.IsSuccess && treeTask.Result != null)
                            {
                                foreach (var item in treeTask.Result)
                                {
                                    var element = new Element(new ElementMetadata(item, this.elementMetadata.Level + 1))
                                    {
                                        ParentFolder = this
                                    };
                                    ret.Add(element);
                                }
                            }
                        }

                        // ##### SAVED SEARCHES USER DEFINED LIST #####
                        else if (this.elementMetadata.ElemRootType == ElementRootType.FavoriteSearchesUserDefinedList && this.elementMetadata.Level == 1)
                        {
                            // Saved-search list at level 1: each valid stored search becomes a
                            // synthetic folder, sorted by name, whose URI is built from the search
                            // form's id. Forcing the root type keeps the child in the
                            // FavoriteSearchesUserDefinedList branches, so at level 2 it is listed
                            // by running its query.
                            foreach (var item in this.HierarchyProvider.FavoriteSearchesCache.SearchTerms.Where(a => a.IsValid()).OrderBy(st => st.Name))
                            {

                                var fakeTreeItem = new TreeItem()
                                {
                                    WebDavName = item.Name,
                                    ElementType = ElementType.Normal,
                                    HasAnyChild = true,
                                    ItemURI = (string)ItemURI.FromSearchForm(item.ID),
                                };

                                var md = new ElementMetadata(fakeTreeItem, this.elementMetadata.Level + 1)
                                    {
                                        ElemRootType = ElementRootType.FavoriteSearchesUserDefinedList
                                    };

                                var element = new Element(md)
                                {
                                    ParentFolder = this
                                };
                                ret.Add(element);
                            }
                        }
                        else if (this.elementMetadata.ElemRootType == ElementRootType.FavoriteSearchesUserDefinedList && this.elementMetadata.ItemUri.StartsWith("nornenia-item://hierarchy=0@sf="))
                        {
                            // A saved-search node is recognised by its search-form URI prefix; its
                            // children are the folder hits of the stored query.
                            var sfUri = new ItemURI(this.elementMetadata.ItemUri);

                            if (sfUri.IsSearchForm)
                            {
                                // A search id missing from the cache, or a stored term that is
                                // empty or fails to parse, yields no children.
                                var searchTerm = this.HierarchyProvider.FavoriteSearchesCache.SearchTerms.FirstOrDefault(st => st.ID == sfUri.SearchFormId);
                                if (searchTerm != null && !string.IsNullOrEmpty(searchTerm.SearchTerm))
                                {
                                    Nornenia.Unify.Common.Search.SearchQuery sQuery = null;

                                    try
                                    {
                                        sQuery = SerializationHelper.FromJSONSearchQuery(searchTerm.SearchTerm); // Deserialize search term to SearchQuery object
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Error(ex, "Failed to parse {SearchTeam} to SearchQuery", searchTerm.SearchTerm);
                                    }

                                    if (sQuery != null)
                                    {
                                        // The query is reset to the first page with a page size of
                                        // 99 and limited to folders, so one call returns at most
                                        // that first page of folder hits.
                                        sQuery.Page = 0;
                                        sQuery.PageSize = 99;

                                        sQuery.AddSearchParam(Nornenia.Unify.Common.Search.SearchParam.CreateItemTypeParam(Nornenia.Unify.Common.Search.ItemType.Folder));

                                        var treeTask = AsyncHelpers.RunSync(() => this.HierarchyProvider.Search_FreeTextAsync(sQuery));

                                        if (treeTask.IsSuccess && treeTask.Result != null)
                                        {
                                            if (treeTask.Result.Items != null && treeTask.Result.Items.Count > 0)
                                            {
                                                // Hits without an element type are skipped. The
                                                // display name comes from the WebDavName extra
                                                // field, or "unknown" when that field is absent, and
                                                // every hit is marked as having children.
                                                foreach (var item in treeTask.Result.Items.Where(sr => sr.ElementType.HasValue))
                                                {
                                                    var name = item.ExtraFields.FirstOrDefault(ef => ef.ElementField.HasValue && ef.ElementField.Value == ElementField.WebDavName);
                                                    var element = new Element(
                                                        new ElementMetadata(
                                                            new TreeItem()
                                                            {
                                                                WebDavName = name == null ? "unknown" : name.Value as string,
                                                                ElementType = item.ElementType.GetValueOrDefault(),
                                                                ItemURI = item.ItemUri,
                                                                HasAnyChild = true
                                                            },
                                                            this.elementMetadata.Level + 1))
                                                    {
                                                        ParentFolder = this,
                                                    };
                                                    ret.Add(element);
                                                }
                                            }
                                        }
                                    }
                                }
                            }


                        }

                        // ####  GATEWAY ####
                        else
                        {
                            // Gateway folders and the global site root. The default GLOBALSITE
                            // site is fetched here for every listing, but its hierarchy id is used
                            // only to name children of the global site root.
                            var isGsr = this.IsGlobalSiteRoot;
                            var gwsr = this.HierarchyProvider.GetSiteItemsSync().BySiteTypes(new HierarchySiteType[] { HierarchySiteType.GlobalSites }).ByWebDavName("GLOBALSITE");

                            // fullInfo selects HierarchyElement data over TreeItem data. When it
                            // is false, a known element can stand in for the server call.
                            if (fullInfo)
                            {
                                HierarchyProviderOperationResult operationResult;
                                // The task of whichever call runs is captured in getResult, and
                                // its status in operationResult, so the loop below serves both
                                // calls.
                                Func<List<HierarchyElement>> getResult;
                                if (isGsr)
                                {
                                    var itemsTask = AsyncHelpers.RunSync(() => this.HierarchyProvider.Element_GetFirstLevelChildsWithLinksAsync(HierarchySiteType.GlobalSites));
                                    operationResult = itemsTask.OperationResult;
                                    getResult = () => itemsTask.Result;
                                }
                                else
                                {
                                    var itemsTask = AsyncHelpers.RunSync(() => this.HierarchyProvider.Element_GetChildsWithLinksAsync(this.elementMetadata.ItemUri));
                                    operationResult = itemsTask.OperationResult;
                                    getResult = () => itemsTask.Result;
                                }

                                // Only an explicit Success with data is listed, and
                                // MailBox_Archive sites are excluded from folder listings.
                                if (operationResult == HierarchyProviderOperationResult.Success && getResult() != null)
                                {
                                    foreach (var item in getResult().Where(i => i.SiteType != HierarchySiteType.MailBox_Archive))
                                    {
                                        var element = new Element(new ElementMetadata(item, this.elementMetadata.Level + 1))
                                            {
                                                ParentFolder = this
                                            };
                                        if (isGsr)
                                        {
                                            this.SetNameOnDiskForGsr(gwsr.HierarchyId, element);
                                        }
                                        ret.Add(element);
                                    }
                                }
                            }
                            else if (knownElement != null && string.Equals(knownElement.WebDavName, childName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                // A known element whose WebDAV name matches the requested child is
                                // wrapped without any server call.
                                ret.Add(new Element(new ElementMetadata(knownElement, this.elementMetadata.Level + 1))
                                    {
                                        ParentFolder = this
                                    });
                            }
                            else
                            {
                                /* This questions the GatewayProvider for the lowest level only. So I get all Projects but will not get its
                                 * subfolders. This way the loading of subfolders is combined with the loading of the documents.
                                 */
                                var treeTask = isGsr ? AsyncHelpers.RunSync(() => this.HierarchyProvider.TreeItem_GetFirstLevelChildsWithLinksAsync(HierarchySiteType.GlobalSites)) : AsyncHelpers.RunSync(() => this.HierarchyProvider.TreeItem_GetChildsWithLinksAsync(this.elementMetadata.ItemUri));
                                // A failed or empty result leaves the folder part of the listing
                                // empty and falls through to documents.
                                if (treeTask.IsSuccess && treeTask.Result != null)
                                {
                                    foreach (var item in treeTask.Result)
                                    {
                                        var element = new Element(new ElementMetadata(item, this.elementMetadata.Level + 1))
                                            {
                                                ParentFolder = this
                                            };
                                        if (isGsr)
                                        {
                                            this.SetNameOnDiskForGsr(gwsr.HierarchyId, element);
                                        }
                                        ret.Add(element);
                                    }
                                }
                            }
                        }
                    }


                    // ##### DOCUMENTS #####
                    if (e.ChildrenType.HasFlag(ChildrenType.NonFolders))
                    {
                        // Documents of the shared root are listed only at level 1. childName is
                        // not applied, so the caller picks the match.
                        if (this.elementMetadata.ElemRootType == ElementRootType.SharedSiteRoot && this.elementMetadata.Level == 1)
                        {
                            var childDocTask = AsyncHelpers.RunSync(() => this.HierarchyProvider.Document_GetSharedAsync());
                            if (childDocTask.IsSuccess && childDocTask.Result != null)
                            {
                                foreach (var item in childDocTask.Result)
                                {
                                    ret.Add(new Document(new DocumentMetadata(item), this));
                                }
                            }
                        }
                        else if (this.elementMetadata.ElemRootType == ElementRootType.MailBoxSite && this.IsMailBoxFolder())
                        {
                            // Mailbox folders: a matching known document is used directly.
                            // Otherwise all mailbox documents are fetched and converted into
                            // hierarchy documents, even when a single name was requested.
                            if (!string.IsNullOrEmpty(childName) && knownDocument != null && string.Equals(knownDocument.WebDavName, childName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                ret.Add(new Document(new DocumentMetadata(knownDocument), this) { ParentFolder = this });
                            }
                            else
                            {
                                AsyncHelpers.RunSync(async () =>
                                {
                                    var childDocTask = await this.HierarchyProvider.Document_GetMailBoxDocumentsAsync(this.elementMetadata.ItemUri);
                                    if (childDocTask.IsSuccess && childDocTask.Result != null)
                                    {
                                        foreach (var item in childDocTask.Result)
                                        {
                                            var childDoc = new Document(new DocumentMetadata(DocumentMetadata.ConvertMailBoxDocumentToHierarchyDocument(item)), this) { ParentFolder = this };
                                            ret.Add(childDoc);
                                        }
                                    }
                                });
                            }
                        }
                        else
                        {
                            // The AggregateException handler marks each inner exception as handled
                            // after logging it, so a failed document call keeps the folder results
                            // already in ret. Other exceptions go to the outer catch, and the
                            // whole method then returns null.
                            try
                            {
                                // Without a name, every document with links is fetched. With a
                                // name, a matching known document is used; otherwise one document
                                // is requested by name.
                                if (string.IsNullOrEmpty(childName))
                                {
                                    AsyncHelpers.RunSync(async () =>
                                    {
                                        var childDocTask = await this.HierarchyProvider.Document_GetWithLinksAsync(this.elementMetadata.ItemUri);
                                        if (childDocTask.IsSuccess && childDocTask.Result != null)
                                        {
                                            foreach (var item in childDocTask.Result)
                                            {
                                                var childDoc = new Document(new DocumentMetadata(item), this) { ParentFolder = this };
                                                ret.Add(childDoc);
                                            }
                                        }
                                    });
                                }
                                else if (knownDocument != null && string.Equals(knownDocument.WebDavName, childName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    ret.Add(new Document(new DocumentMetadata(knownDocument), this) { ParentFolder = this });
                                }
                                else
                                {
                                    AsyncHelpers.RunSync(async () =>
                                    {
                                        TaskResult<HierarchyDocument> childDocTask;
                                        // With an item URI the document is looked up by WebDAV
                                        // name inside that folder; without one, a WebDAV path that
                                        // Worker builds from this node and the name is used
                                        // instead.
                                        if (!String.IsNullOrEmpty(elementMetadata.ItemUri))
                                        {
                                            childDocTask = await this.HierarchyProvider.Document_GetByWebDavNameAsync(this.elementMetadata.ItemUri, childName);
                                        }
                                        else
                                        {
                                            var webDavPath = Worker.GetWebDavPath(this, childName);
                                            childDocTask = await this.HierarchyProvider.Document_GetByWebDavPathAsync(webDavPath);
                                        }

                                        if (childDocTask.IsSuccess && childDocTask.Result != null)
                                        {
                                            var childDoc = new Document(new DocumentMetadata(childDocTask.Result), this) { ParentFolder = this };
                                            ret.Add(childDoc);
                                        }
                                    });
                                }
                            }
                            catch (AggregateException ex)
                            {
                                ex.Handle(x =>
                                {
                                    log.Error(x, "GetChildren(itemUri={ItemUri}) failed", this.elementMetadata != null ? this.elementMetadata.ItemUri : string.Empty);
                                    return true;
                                });
                            }
                        }
                    }
                }

                return ret;
            }
            catch (Exception ex)
            {
                log.Error(ex, "GetChildren(itemUri={ItemUri}) failed", this.elementMetadata != null ? this.elementMetadata.ItemUri : string.Empty);
            }
            return null;
        }

        /// <summary>
        ///     Compare two objects and return a value indicating whether one is less than,
        ///     equal to, or greater than the other.
        /// </summary>
        /// <param name="a">First object</param>
        /// <param name="b">Second object</param>
        /// <returns>Less than zero if a is less than b.Zero if a equals b.Greater than zero if a is greater than b. </returns>
        public static int CompareTo(object a, object b)
        {
            // Reference equality comes first, so two nulls or the same object give 0, and a null
            // sorts before anything else. An IComparable left operand then decides alone; for
            // framework types such as Int32 this throws when b has a different type. Values that
            // are not comparable are compared through their ToString text with culture-sensitive
            // ordering.
            if (a == b)
            {
                return 0;
            }

            if (a == null)
            {
                return -1;
            }

            if (b == null)
            {
                return 1;
            }

            var comparable = a as IComparable;
            if (comparable != null)
            {
                return comparable.CompareTo(b);
            }

            var aText = a.ToString();
            var bText = b.ToString();
            return aText.CompareTo(bText);
        }

        /// <summary>
        /// Sort callback for the shell. Documents, other non-folders and anything that is not an
        /// Element with metadata rank after this node, which puts folders first. Site roots compare
        /// by name unless they share a root type. Mailbox folders and level-2 saved searches
        /// compare by name or URI, and other folders by the parent format's field for the column.
        /// Anything the switches leave unresolved, and any exception, ends in a plain name
        /// comparison at the bottom.
        /// </summary>
        public override int CompareTo(NSEItem otherItem, ShellColumn column)
        {
            // always return otherItem < curItem to list the folder items at the beginning of the folder
            if (otherItem is Document)
            {
                return -1;
            }

            if (!(otherItem is NSEFolder))
            {
                return -1;
            }

            Element otherElement = otherItem as Element;
            if (otherElement == null || otherElement.elementMetadata == null || this.elementMetadata == null)
            {
                return -1;
            }

            try
            {
                // Root types other than MailBoxSite and Unknown: two nodes of the same root type
                // compare as equal; otherwise their display names decide. A GlobalSiteRoot against
                // a MySiteRoot, for example, compares their localized names.
                if (this.elementMetadata.ElemRootType != ElementRootType.MailBoxSite && this.elementMetadata.ElemRootType != ElementRootType.Unknown)
                {
                    if (this.elementMetadata.ElemRootType == otherElement.elementMetadata.ElemRootType)
                        return 0;
                    return this.GetName(true).CompareTo(otherElement.GetName(true));
                }

                if (this.elementMetadata.Level > 1 && this.IsMailBoxFolder())
                {
                    // Inside a mailbox only column 0 (name) and column 3 (URI) have their own
                    // comparison; other indices leave the switch and reach the name comparison at
                    // the end.
                    switch (column.Index)
                    {
                        case 0:
                            return this.elementMetadata.Name.CompareTo(otherElement.elementMetadata.Name);
                        case 3:
                            return this.elementMetadata.ItemUri.CompareTo(otherElement.elementMetadata.ItemUri);
                    }
                }

                else if (this.elementMetadata.Level == 2 && this.elementMetadata.ElemRootType == ElementRootType.FavoriteSearchesUserDefinedList)
                {
                    return this.elementMetadata.Name.CompareTo(otherElement.elementMetadata.Name);
                }
                else
                {
                    // Field-based sorting uses the parent's format, the same one GetColumnValueEx
                    // reads; without an Element parent the items compare as equal.
                    Element parent = this.ParentFolder as Element;
                    if (parent == null)
                        return 0;
                    var elemFormat = this.CommonWorker.Formats[parent.elementMetadata.FormatId];
                    ElementFieldViewSettings field = null;
                    if (elemFormat != null)
                    {
                        var columnEx = column as ShellColumnEx;
                        if (columnEx != null)
                        {
                            // Only ShellColumnEx carries a CommonName. Plain columns such as Type,
                            // ItemURI and Version leave field null and go to the name switch.
                            field = elemFormat.ElementFieldViewSettings.FirstOrDefault(f => f.CommonName.Equals(columnEx.CommonName, StringComparison.InvariantCultureIgnoreCase));
                        }
                    }
                    if (field == null)
                    {
                        // Names not listed, such as "Version", fall out of the switch and end in
                        // the name comparison.
                        switch (column.Name)
                        {
                            case "Type":
                                return ((int)this.elementMetadata.ElemRootType).CompareTo((int)otherElement.elementMetadata.ElemRootType);
                            case "ItemURI":
                                if (this.elementMetadata.ElemRootType == ElementRootType.MailBoxSite)
                                    return this.elementMetadata.ItemUri.CompareTo(otherElement.elementMetadata.ItemUri);
                                return 0;
                            case "System.OfflineAvailability":
                                return 0;
                            case "System.OfflineStatus":
                                return 0;
                        }
                    }
                    else if (this.elementMetadata != null && this.elementMetadata.Element != null)
                    {
                        // Both rows are read through the element's field indexer.
                        var thisValue = this.elementMetadata.Element[field.Field];
                        var otherValue = otherElement.elementMetadata.Element[field.Field];

                        switch (field.Format)
                        {
                            case CustomFormats.Text_Text:
                                // CreatorName and ModifiedName compare the element's typed
                                // properties; other text fields use the generic static comparer.
                                switch (field.Field)
                                {
                                    case ElementField.CreatorName:
                                        return this.elementMetadata.Element.CreatorName.CompareTo(otherElement.elementMetadata.Element.CreatorName);

                                    case ElementField.ModifiedName:
                                        return this.elementMetadata.Element.ModifiedName.CompareTo(otherElement.elementMetadata.Element.ModifiedName);
                                }

                                return Element.CompareTo(thisValue, otherValue);

                            case CustomFormats.Date_Date:
                            case CustomFormats.Date_Time:
                                var thisDate = thisValue as DateTime?;
                                // A missing or MinValue date on this row compares as equal, while
                                // a missing date on the other row puts this row after it. This =
                                // today and other missing gives 1; this missing and other = today
                                // gives 0.
                                if (!thisDate.HasValue || (thisDate.Value == DateTime.MinValue))
                                {
                                    return 0;
                                }

                                var otherDate = otherValue as DateTime?;
                                if (!otherDate.HasValue || (otherDate.Value == DateTime.MinValue))
                                {
                                    return 1;
                                }

                                return thisDate.Value.CompareTo(otherDate.Value);

                            case CustomFormats.Number:
                            case CustomFormats.Int64:
                                // These are unboxing casts, so the stored value must be exactly a
                                // long. A boxed int throws InvalidCastException, which the catch
                                // logs before the name comparison decides.
                                return ((long)thisValue).CompareTo((long)otherValue);

                            case CustomFormats.Integer:
                            case CustomFormats.Double:
                            case CustomFormats.Single:
                            case CustomFormats.BoilerplateDocPart:
                            case CustomFormats.BoilerplateDocSystemLocation:
                            case CustomFormats.BoilerplateDocTemplatePart:
                            case CustomFormats.gsrTemplatePart:
                                // The same holds here for float: a boxed double also throws and
                                // falls back to the name comparison.
                                return ((float)thisValue).CompareTo((float)otherValue);

                            case CustomFormats.Boolean:
                            case CustomFormats.FolderBrowser:
                            case CustomFormats.FolderValidatedBrowser:
                            case CustomFormats.OpenFileBrowser:
                            case CustomFormats.SaveFileBrowser:
                            case CustomFormats.ElementTypeFolder:
                            case CustomFormats.BoolYesless:
                            case CustomFormats.BoolNoless:
                                // Values that are not strings compare as empty strings, so they
                                // sort before any text.
                                var s1 = thisValue as String ?? string.Empty;
                                var s2 = otherValue as String ?? string.Empty;
                                return s1.CompareTo(s2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "CompareTo() failed");
            }


            // Fallback for every unresolved case and for exceptions: display names compared with
            // String.Compare, which is culture-sensitive and case-sensitive.
            var tt1 = this.GetName(true);
            var tt2 = otherElement.GetName(true);
            return String.Compare(tt1, tt2);
        }

        /// <summary>
        /// Both display-name entry points go through the same lookup without known items.
        /// </summary>
        public override NSEItem GetChildFromDisplayName(GetChildFromDisplayNameEventArgs e)
        {
            return this.GetChildFromDisplayNameEx(e);
        }

        /// <summary>
        /// Resolves a child from a name supplied by the shell. Names containing '*' and desktop.ini
        /// are refused with null. A match comes from GetChild over folders, documents and hidden
        /// items, and known element or document data can replace the server calls. When nothing
        /// matches but the shell says the child exists, a placeholder Document with an empty URI
        /// and the given file name is returned.
        /// </summary>
        public NSEItem GetChildFromDisplayNameExIntern(GetChildFromDisplayNameEventArgs e, TreeItem knownElement = null, HierarchyDocument knownDocument = null)
        {
            try
            {
                if (e.DisplayName.Contains('*'))
                {
                    return null;
                }

                if (string.Equals(e.DisplayName, "desktop.ini", StringComparison.InvariantCultureIgnoreCase))
                {
                    return null;
                }

                // The call to GetParsingName carries the DisplayNameFlag.IsForParsing, so the displayName is actually the remote filename and pathname, if the element is a file.
                var gEvent = new GetChildrenEventArgs(ChildrenType.Folders | ChildrenType.NonFolders | ChildrenType.IncludeHidden);
                var foundChild = this.GetChild(gEvent, e.DisplayName, knownElement: knownElement, knownDocument: knownDocument);
                if (foundChild != null)
                {
                    return foundChild;
                }

                if (e.AssumeChildExists)
                {
                    var md = new DocumentMetadata();
                    md.ItemUri = string.Empty;
                    md.FileName = e.DisplayName;
                    return new Document(md, this);
                }
                // Reached only when no child matched and none was assumed: the node's own mirror
                // folder is still created before null is returned.
                this.EnsureMirrorItemCreated();
            }
            catch (Exception ex)
            {
                log.Error(ex, "GetChildFromDisplayNameEx() failed");
            }

            return null;
        }


        /// <summary>
        /// The public entry passes no known items, so lookups rely entirely on GetChildren's own
        /// sources.
        /// </summary>
        public override NSEItem GetChildFromDisplayNameEx(GetChildFromDisplayNameEventArgs e)
        {
            return GetChildFromDisplayNameExIntern(e);
        }

        /// <summary>
        /// The display name is the forDisplay variant of GetName.
        /// </summary>
        public override string GetDisplayName()
        {
            return this.GetName(true);
        }

        /// <summary>
        /// Returns the display name (forDisplay true) or the on-disk name (false). For
        /// GlobalSiteRoot, MySiteRoot and MailBoxRoot nodes, a site item returned by FindSiteItem
        /// replaces both names; a global site root whose site is called "Projects" shows "Projects"
        /// either way. When the site still has the default name, display falls back to the
        /// localized root names and the disk name to NameOnDisk. Returns null on an exception.
        /// </summary>
        public string GetName(bool forDisplay)
        {
            try
            {
                SiteItem siteItem;
                switch (elementMetadata.ElemRootType)
                {
                    case ElementRootType.GlobalSiteRoot:
                        siteItem = FindSiteItem(this.elementMetadata, "GLOBALSITE");
                        if (siteItem != null)
                        {
                            return siteItem.WebDavName;
                        }
                        break;
                    case ElementRootType.MySiteRoot:
                        siteItem = FindSiteItem(this.elementMetadata, "MYSITE");
                        if (siteItem != null)
                        {
                            return siteItem.WebDavName;
                        }
                        break;
                    case ElementRootType.MailBoxRoot:
                        siteItem = FindSiteItem(this.elementMetadata, "MAILBOX");
                        if (siteItem != null)
                        {
                            return siteItem.WebDavName;
                        }
                        break;
                }

                if (forDisplay)
                {
                    switch (this.elementMetadata.ElemRootType)
                    {
                        case ElementRootType.FavoritesUserDefinedList:
                            return Localization.FavoritesRootFolderName;
                        case ElementRootType.FavoriteSearchesUserDefinedList:
                            // Only the level-1 saved-search list gets the localized caption;
                            // individual saved searches at deeper levels fall through to their own
                            // Name.
                            if (this.elementMetadata.Level == 1)
                            {
                                return Localization.FavoritesSearchRootFoolderName;
                            }
                            break;
                        case ElementRootType.GlobalSiteRoot:
                            return Localization.GlobalSite;
                        case ElementRootType.MySiteRoot:
                            return Localization.MySite;
                        case ElementRootType.SharedSiteRoot:
                            return Localization.SharedSite;
                        case ElementRootType.MailBoxRoot:
                            return Localization.Admin_MailBoxVisible;
                        case ElementRootType.UserDefinedRecycleBin:
                            return Localization.Admin_RecycleBinVisible;
                    }
                    return this.elementMetadata.Name;
                }

                // The on-disk name is what mirror paths and in-folder parsing names use.
                return this.elementMetadata.NameOnDisk;
            }
            catch (Exception ex)
            {
                log.Error(ex, "GetDisplayName() failed");
            }

            return null;
        }

        /// <summary>
        /// Finds the site item for the hierarchy parsed from the metadata's item URI. It returns
        /// the item only when the item's WebDAV name does not equal the given default name, so null
        /// means either no site or a site that still carries the default name.
        /// </summary>
        private SiteItem FindSiteItem(ElementMetadata elementMetadata, string webDavPath)
        {
            var iturl = new ItemURI(elementMetadata.ItemUri);
            var hierarchyId = iturl.HierarchyID;
            var siteItem = this.HierarchyProvider.GetSiteItemsSync().ByHierarchyId(hierarchyId);
            if (siteItem == null)
                return null;
            if (siteItem.WebDavName.EqualsWebDavName(webDavPath))
                return null;
            return siteItem;
        }

        /// <summary>
        /// Maps shell name flags to four kinds of names. Plain parsing gives the mirror path, and
        /// address-bar parsing gives a logical "parent\name" path. In-folder parsing or editing
        /// gives the on-disk name, and every other flag combination gives the display name. Both
        /// parsing variants create the mirror folder along the way. Returns null on an exception.
        /// </summary>
        public override string GetDisplayNameEx(DisplayNameFlags flags)
        {
            try
            {
                if (flags == DisplayNameFlags.ForParsing)
                {
                    var physPath = this.EnsureMirrorItemCreated();
                    log.Debug("Element.GetDisplayNameEx(parsing): {Flags} - {PhysPath}", flags, physPath);
                    return physPath;
                }
                if (flags == (DisplayNameFlags.ForAddressBar | DisplayNameFlags.ForParsing)) // 49152
                {
                    // The mirror folder is created even though only the logical path is returned;
                    // physPath is used only for the log line.
                    var physPath = this.EnsureMirrorItemCreated();
                    var parentName = this.ParentFolder.GetDisplayNameEx(flags);
                    // At the top of the chain the parent gives no name, so the address-bar path
                    // starts with "cyroRel".
                    if (string.IsNullOrEmpty(parentName))
                    {
                        parentName = "cyroRel";
                    }
                    // The path is built recursively from the parents' address-bar names; a level-2
                    // "Alpha" under a root element named "Sites" gives "cyroRel\Sites\Alpha".
                    var path = parentName + "\\" + this.GetName(true);
                    log.Debug("Element.GetDisplayNameEx(full path): {Flags} - {Path} -> {PhysPath}", flags, path, physPath);
                    return path;
                }
                if (flags == (DisplayNameFlags.ForParsing | DisplayNameFlags.InFolder) // 32769
                    || flags == (DisplayNameFlags.ForEditing | DisplayNameFlags.InFolder)) // 4097
                {
                    // In-folder parsing and editing both use the on-disk name, which GetChild also
                    // accepts when it resolves a name.
                    var path = this.GetName(false);
                    log.Debug("Element.GetDisplayNameEx(phys name): {Flags} - {Path}", flags, path);
                    return path;
                }
                if (flags == DisplayNameFlags.InFolder || flags == DisplayNameFlags.Normal) // 1 or 0
                {
                    var path = this.GetName(true);
                    log.Debug("Element.GetDisplayNameEx(log. name): {Flags} - {Path}", flags, path);
                    return path;
                }

                var defPath = this.GetName(true);
                log.Debug("Element.GetDisplayNameEx(log. name): {Flags} - {Path}", flags, defPath);
                return defPath;
            }
            catch (Exception ex)
            {
                log.Error(ex, "Element.GetDisplayNameEx({Flags}) failed", flags.ToString());
            }

            return null;
        }

        /// <summary>
        /// Fills one cell of this folder's row. It returns true when a value is supplied, and also
        /// when the field value is null, leaving value untouched; false means the shell gets
        /// nothing. Mailbox folders answer by column index, and level-2 saved searches put their
        /// name in every column. Other folders use the parent format's field for the column, or
        /// fixed handling for Type, ItemURI and the two offline columns.
        /// </summary>
        public override bool GetColumnValueEx(ref VARIANT value, ShellColumn column)
        {
            try
            {
                if (this.elementMetadata.Level > 1 && this.IsMailBoxFolder())
                {
                    // Inside a mailbox only index 0 (name) and index 3 (URI) produce values.
                    // Indices 1, 2 and 4 to 8, and any index outside the switch, give false.
                    switch (column.Index)
                    {
                        case 0:
                            value.SetValue(this.elementMetadata.Name);
                            return true;
                        case 1:
                            return false;
                        case 2:
                            return false;
                        case 3:
                            value.SetValue(this.elementMetadata.ItemUri);
                            return true;
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                            return false;
                    }
                }
                else if (this.elementMetadata.Level == 2 && this.elementMetadata.ElemRootType == ElementRootType.FavoriteSearchesUserDefinedList)
                {
                    // Every column of a saved search shows its name, whatever the column is.
                    value.SetValue(this.elementMetadata.Name);
                    return true;
                }
                else
                {
                    Element parent = this.ParentFolder as Element;
                    if (parent == null)
                        return false;

                    // The field lookup mirrors CompareTo: the parent's format, matched by the
                    // column's CommonName.
                    var elemFormat = this.CommonWorker.Formats[parent.elementMetadata.FormatId];
                    ElementFieldViewSettings field = null;
                    if (elemFormat != null)
                    {
                        var columnEx = column as ShellColumnEx;
                        if (columnEx != null)
                        {
                            field = elemFormat.ElementFieldViewSettings.FirstOrDefault(f => f.CommonName.Equals(columnEx.CommonName, StringComparison.InvariantCultureIgnoreCase));
                        }
                    }

                    if (field == null)
                    {
                        switch (column.Name)
                        {
                            case "Type":
                                if (this.elementMetadata.ElemRootType == ElementRootType.MailBoxSite)
                                {
                                    // Only MailBoxSite rows show a type, localized from the
                                    // element type; other rows give false for Type and ItemURI.
                                    value.SetValue(this.Localize(this.elementMetadata.ElemType));
                                    return true;
                                }
                                break;
                            case "ItemURI":
                                if (this.elementMetadata.ElemRootType == ElementRootType.MailBoxSite)
                                {
                                    value.SetValue(this.elementMetadata.ItemUri);
                                    return true;
                                }
                                break;
                            case "System.OfflineAvailability":
                                // The availability value depends only on whether this node's
                                // mirror folder exists on disk: 2 when it does, 1 when it does
                                // not.
                                if (Directory.Exists(Worker.GetMirrorPath(this, string.Empty)))
                                {
                                    value.SetValue(2);
                                }
                                else
                                {
                                    value.SetValue(1);
                                }
                                return true;
                            case "System.OfflineStatus":
                                if (IsOffline)
                                {
                                    value.SetValue(2); // show as offline
                                }
                                else
                                {
                                    value.SetValue(0); // show as online
                                }
                                return true;
                        }
                        return false;
                    }

                    if (this.elementMetadata != null && this.elementMetadata.Element != null)
                    {
                        var fieldedItemValue = this.elementMetadata.Element[field.Field];

                        // A null field value returns true with the cell left unset.
                        if (fieldedItemValue == null)
                        {
                            return true;
                        }

                        switch (field.Format)
                        {
                            // Only the creator and modifier names are filled for plain text
                            // fields; other Text_Text fields break out and return false.
                            case CustomFormats.Text_Text:
                                switch (field.Field)
                                {
                                    case ElementField.CreatorName:
                                        value.SetValue(this.elementMetadata.Element.CreatorName);
                                        return true;
                                    case ElementField.ModifiedName:
                                        value.SetValue(this.elementMetadata.Element.ModifiedName);
                                        return true;
                                }
                                break;

                            case CustomFormats.Date_Date:
                            case CustomFormats.Date_Time:
                                var date = fieldedItemValue as DateTime?;
                                // An unset or MinValue date gives false, so the cell stays blank.
                                if (!date.HasValue || (date.Value == DateTime.MinValue))
                                {
                                    return false;
                                }
                                // When the caller's variant already holds a BSTR the date is sent
                                // as local-time text; otherwise it is sent as a DateTime value.
                                if (value.vt == VarType.VT_BSTR)
                                    value.SetValue(date.Value.ToLocalTime().ToString());
                                else
                                    value.SetValue(date.Value, false);
                                return true;
                            case CustomFormats.Number:
                            case CustomFormats.Int64:
                                // Convert.ToInt64 accepts any convertible value; a boxed int 5 or
                                // the string "5" both become 5L.
                                value.SetValue(Convert.ToInt64(fieldedItemValue));
                                return true;

                            case CustomFormats.Integer:
                            case CustomFormats.Double:
                            case CustomFormats.Single:
                            case CustomFormats.BoilerplateDocPart:
                            case CustomFormats.BoilerplateDocSystemLocation:
                            case CustomFormats.BoilerplateDocTemplatePart:
                            case CustomFormats.gsrTemplatePart:
                                // Integer, floating-point and template-part formats are all
                                // reported as single-precision numbers; a double 2.5 becomes 2.5f.
                                value.SetValue(Convert.ToSingle(fieldedItemValue));
                                return true;

                            case CustomFormats.Boolean:
                            case CustomFormats.FolderBrowser:
                            case CustomFormats.FolderValidatedBrowser:
                            case CustomFormats.OpenFileBrowser:
                            case CustomFormats.SaveFileBrowser:
                            case CustomFormats.ElementTypeFolder:
                            case CustomFormats.BoolYesless:
                            case CustomFormats.BoolNoless:
                                // A value that is not a string yields a null string in the cell
                                // while still returning true.
                                value.SetValue(fieldedItemValue as String);
                                return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "GetColumnValueEx(index={Index}) failed", column.Index);
            }
            return false;
        }

        /// <summary>
        /// Uses the localized text for the element type when one exists; otherwise the enum
        /// member's name, so ElementType.Normal without a translation gives "Normal".
        /// </summary>
        private string Localize(ElementType elementType)
        {
            var elementTypeFromGateway = cyroRel.Common.Resources.LocalizationExtensions.ValueFromElementType(elementType);
            if (string.IsNullOrEmpty(elementTypeFromGateway))
            {
                return elementType.ToString();
            }

            return elementTypeFromGateway;
        }

        /// <summary>
        /// The icon comes from the file the metadata names, always at index 0.
        /// </summary>
        public override void GetIconFileAndIndex(GetIconFileAndIndexEventArgs e)
        {
            try
            {
                e.IconExtractMode = IconExtractMode.FreeLock;
                e.IconIndex = 0;
                e.IconFile = this.elementMetadata.GetElementIcon();
            }
            catch (Exception ex)
            {
                log.Error(ex, "GetIconFileAndIndex() failed");
            }
        }

        public override string GetInfoTip()
        {
            try
            {
                // The tooltip is "Name = " plus the display name; a null display name after a
                // failure concatenates as empty.
                return "Name = " + this.GetDisplayName();
            }
            catch (Exception ex)
            {
                log.Error(ex, "GetInfoTip() failed");
            }
            return null;
        }

        /// <summary>
        /// These fixed index lists refer to positions in the array GetColumns returns, so they
        /// shift with any change there. Index 3, for example, is the send-date column in the
        /// mailbox layout but the comment column in the general layout with a format.
        /// </summary>
        public override int[] GetXPTaskPaneColumnIndices()
        {
            return new[] { 0, 1, 2, 3 };
        }

        public override int[] GetTileViewColumnIndices()
        {
            return new[] { 0, 3 };
        }

        public override int[] GetPreviewDetailsColumnIndices()
        {
            // if the columns are changed the index need to be changed
            return new[] { 0, 2, 3, 5, 6, 8, 9 };

        }

        /// <summary>
        /// Sends a command for a document or folder over IPC, passing its item URI and the "sync"
        /// target; any other item type returns false without sending.
        /// </summary>
        private bool SendCommandHelper(NSEItem item, IPCMessageCommands cmd)
        {
            var doc = item as Document;
            if (doc != null)
            {
                return this.CommonWorker.IPCHelper.SendCommandSessionLocal(cmd, doc.documentMetadata.ItemUri, "sync", null, null);
            }

            var elem = item as Element;
            if (elem != null)
            {
                return this.CommonWorker.IPCHelper.SendCommandSessionLocal(cmd, elem.elementMetadata.ItemUri, "sync", null, null);
            }

            return false;
        }

        public override bool OnProperties(ExecuteMenuitemsEventArgs e)
        {
            // Only the first selected item is sent, whatever the size of the selection.
            return this.SendCommandHelper(e.Children[0], IPCMessageCommands.Properties);
        }


        public override string ToString()
        {
            // The item URI, which may be null or empty for roots that are not yet resolved.
            return this.elementMetadata.ItemUri;
        }

        /// <summary>
        /// Opens a single selected document. Online, it first tries WebDAV. If that returns false
        /// without a failure, the document is downloaded and opened through the shell, with the
        /// menu item's Tag as the verb ("open" when no Tag is set). Offline, the mirror copy is
        /// opened directly. A single folder is left to the default handling; otherwise the method
        /// returns true, even when opening failed.
        /// </summary>
        public override bool OnOpen(ExecuteMenuitemsEventArgs e)
        {
            try
            {
                if (e.Children.Length == 1)
                {
                    var doc = e.Children[0] as Document;
                    if (doc == null)
                    {
                        return base.OnOpen(e);
                    }
                    if (!IsOffline)
                    {
                        var worked = AsyncHelpers.RunSync(() => HierarchyProvider.Document_OpenWithWebdavAsync(doc.documentMetadata.Document));
                        // A failed call stops with an error box. A successful call that returned
                        // false means WebDAV did not open the document, and the download path
                        // below takes over.
                        if (!worked.IsSuccess || worked.Result == false)
                        {
                            if (worked.IsFailure)
                            {
                                MessageBox.Show(string.Format(Localization.Failure_OpenDocument, doc.documentMetadata.FileName), "cyroRel", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                return true;
                            }

                            // Retries the download until it yields an existing file or the user
                            // cancels the prompt. A download that returns no path ends the loop
                            // without a message.
                            while (true)
                            {
                                var physPath = doc.DownloadItem();
                                if (string.IsNullOrEmpty(physPath))
                                {
                                    break;
                                }

                                if (File.Exists(physPath))
                                {
                                    try
                                    {
                                        ProcessHelper.Start(new ProcessStartInfo(physPath)
                                        {
                                            UseShellExecute = true,
                                            Verb = e.MenuItem.Tag == null ? "open" : e.MenuItem.Tag.ToString()
                                        });
                                        break;
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Error(ex, "OnOpen()");
                                        MessageBox.Show(ex.Message, "cyroRel", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                        break;
                                    }
                                }

                                if (MessageBox.Show("Could not download file", "cyroRel", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) != DialogResult.Retry)
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Offline the mirror copy is opened from this folder's mirror path without
                        // checking that the file exists; a start failure is shown to the user.
                        var physPath = Worker.GetMirrorPath(this, doc.documentMetadata.FileName);
                        try
                        {
                            ProcessHelper.Start(new ProcessStartInfo(physPath)
                            {
                                UseShellExecute = true,
                                Verb = e.MenuItem.Tag == null ? "open" : e.MenuItem.Tag.ToString()
                            });
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex, "OnOpen()");
                            MessageBox.Show(ex.Message, "cyroRel", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "OnOpen() failed");
            }

            return true;
        }

        /// <summary>
        /// Deletes the selected items after a confirmation. A single item gets a type-specific
        /// prompt, and the result of the worker call is returned. Several items get one prompt and
        /// are deleted in turn; their individual results are ignored and true is returned.
        /// Declining, or a single selection that is neither a document nor a folder, returns false.
        /// </summary>
        public override bool OnDelete(ExecuteMenuitemsEventArgs e)
        {
            bool ret = false;

            try
            {
                if (e.Children.Length == 1)
                {
                    var item = e.Children.First();
                    var folder = default(NSEFolder);
                    string uri = string.Empty;
                    string name = string.Empty;

                    var document = item as Document;
                    if (document != null)
                    {
                        var md = document.documentMetadata;
                        uri = md.ItemUri;
                        name = md.FileName;
                        folder = item.ParentFolder;
                        if (MessageBox.Show(string.Format(Localization.Delete_DocumentMessage, name), Localization.Delete_TitleDocument, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            // The shell item is removed first; the server delete then runs with
                            // the URI, parent folder and file name read before removal.
                            item.Delete();
                            ret = this.Worker.DeleteFile(uri, folder, name);
                        }
                    }
                    else
                    {
                        var element = item as Element;
                        if (element != null)
                        {
                            var md = element.elementMetadata;
                            uri = md.ItemUri;
                            name = md.Name;
                            // For a folder the element itself is passed as the folder to delete,
                            // while documents pass their parent.
                            folder = item as NSEFolder;
                            if (MessageBox.Show(string.Format(Localization.Delete_ElementMessage, name), Localization.Delete_TitleElement, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                item.Delete();
                                ret = this.Worker.DeleteFolder(uri, folder);
                            }
                        }
                    }
                }
                else
                {
                    if (MessageBox.Show(string.Format(Localization.Delete_ItemsMessage, e.Children.Length), Localization.Delete_TitleItems, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        foreach (var childItem in e.Children)
                        {
                            var document = childItem as Document;
                            if (document != null)
                            {
                                var md = document.documentMetadata;
                                childItem.Delete();
                                this.Worker.DeleteFile(md.ItemUri, document.ParentFolder, md.FileName);
                            }
                            else
                            {
                                var element = childItem as Element;
                                if (element != null)
                                {
                                    var md = element.elementMetadata;
                                    childItem.Delete();
                                    this.Worker.DeleteFolder(md.ItemUri, element);
                                }
                            }
                        }
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "OnDelete() failed");
            }

            return ret;
        }

        /// <summary>
        /// Renames through the worker by item URI. Only nodes below level 1 can be renamed, and
        /// roots return false. The metadata is refreshed first, then the view is redrawn and the
        /// change announced.
        /// </summary>
        public override bool OnChangeName(ChangeNameEventArgs e)
        {
            try
            {
                if (this.elementMetadata.Level > 1)
                {
                    this.Worker.RenameFolder(this.elementMetadata.ItemUri, e.NewName);
                    this.elementMetadata.refresh();
                    RefreshView();
                    NotifyUpdated();
                    return true;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "OnChangeName() failed");
            }

            return false;
        }

        public override void OnCommonDialogOKButtonClicked(CommonDialogOKButtonClickedEventArgs e)
        {
            try
            {
                // Only file-save dialogs are handled. The typed name is matched against this
                // folder's documents with or without extension, and the match is downloaded; no
                // match shows a message box.
                if (this.HostType == CommonDialogType.FileSaveDialog)
                {
                    Document file = FindDocument(e.TextBoxFileName);
                    if (file == null)
                    {
                        MessageBox.Show("Cannot find " + e.TextBoxFileName);
                    }
                    else
                    {
                        file.ParentFolder = this;
                        file.DownloadItem();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "OnCommonDialogOKButtonClicked() failed");
            }
        }

        /// <summary>
        /// Unlike most handlers this one logs and rethrows.
        /// </summary>
        public override void OnSelectionChanged()
        {
            try
            {
                base.OnSelectionChanged();
            }
            catch (Exception ex)
            {
                log.Error(ex, "OnSelectionChanged() failed");
                throw;
            }
        }

        /// <summary>
        /// Hides the base Select with new, so only calls through an Element-typed reference reach
        /// it. On Add it logs the parsing path, which creates the mirror folder as a side effect.
        /// </summary>
        public new void Select(ItemSelectionCommand command)
        {
            base.Select(command);
            if (command == ItemSelectionCommand.Add)
            {
                string path = this.GetDisplayNameEx(DisplayNameFlags.ForParsing);
                log.Debug("Select path='{Path}'", path);
            }
        }

        /// <summary>
        /// After a successful explore the current custom view, when there is one, is refreshed;
        /// exceptions are logged and rethrown.
        /// </summary>
        public override bool OnExplore(ExecuteMenuitemsEventArgs e)
        {
            try
            {
                var ret = base.OnExplore(e);
                if (ret)
                {
                    var view = base.GetCurrentCustomView();
                    if (view != null)
                    {
                        view.Refresh();
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                log.Error(ex, "OnExplore() failed");
                throw;
            }
        }

        /// <summary>
        /// Searches only documents, with fullInfo false. The full file name is tried first, then
        /// the name without extension, both ordinal and case-insensitive, so "report" finds
        /// "Report.docx". Returns null when nothing matches or the listing fails.
        /// </summary>
        private Document FindDocument(string partialName)
        {
            try
            {
                var opas = this.GetChildren(new GetChildrenEventArgs(ChildrenType.NonFolders), null, false);
                foreach (var opa in opas)
                {
                    Document d = opa as Document;
                    if (string.Compare(d.documentMetadata.FileName, partialName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return d;
                    }
                    if (string.Compare(Path.GetFileNameWithoutExtension(d.documentMetadata.FileName), partialName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return d;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "FindDocument() failed");
            }

            return null;
        }

        /// <summary>
        /// Same pattern for folders, matched against the display Name rather than the on-disk name.
        /// </summary>
        private Element FindElement(string name)
        {
            try
            {
                var opas = this.GetChildren(new GetChildrenEventArgs(ChildrenType.Folders), null, false);
                foreach (var opa in opas)
                {
                    Element element = opa as Element;
                    if (string.Compare(element.elementMetadata.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return element;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "FindElement() failed");
            }

            return null;
        }

        /// <summary>
        /// Folder descriptor from the display name; the modified time, or the current time when
        /// none is known, fills all three timestamps.
        /// </summary>
        public override FileDescriptor GetFileDescriptor()
        {
            try
            {
                var descriptor = new FileDescriptor();
                descriptor.FileName = this.elementMetadata.Name;
                descriptor.Attributes = FileAttributes.Directory | FileAttributes.Normal;
                descriptor.CreationTime = this.elementMetadata.Modified ?? DateTime.Now;
                descriptor.LastAccessTime = this.elementMetadata.Modified ?? DateTime.Now;
                descriptor.LastWriteTime = this.elementMetadata.Modified ?? DateTime.Now;
                return descriptor;
            }
            catch (Exception ex)
            {
                log.Error(ex, "GetFileDescriptor() failed");
            }
            return null;
        }

        /// <summary>
        /// Loads a menu icon from the ICONS directory and forces it fully opaque.
        /// </summary>
        private Bitmap GetIcon(string iconName)
        {
            var bmp = new Bitmap(Path.Combine(cyroRel.Shell.Common.Worker.ICONS, iconName));
            SetAlpha(bmp, 255);
            return bmp;
        }

        /// <summary>
        /// Overwrites the alpha byte of every pixel with one value. The bitmap is locked as 32bpp
        /// ARGB, where each pixel takes 4 bytes with alpha last, so a row's alpha bytes sit at
        /// offsets 3, 7, 11 and so on; a 16-pixel row writes 16 bytes ending at offset 63. Rows are
        /// stepped by Stride rather than Width × 4, so any row padding is skipped.
        /// </summary>
        public static void SetAlpha(Bitmap bmp, byte alpha)
        {
            if (bmp == null)
            {
                throw new ArgumentNullException(nameof(bmp));
            }

            BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            IntPtr ptr = data.Scan0;
            // End marker one past the last row: Scan0 plus Height rows of Stride bytes.
            IntPtr pixelLastByte = ptr + (data.Height * data.Stride);

            while (ptr != pixelLastByte)
            {
                IntPtr pixelAlpha = ptr + 3;
                IntPtr pixelEnd = pixelAlpha + (data.Width * 4);

                for (; pixelAlpha != pixelEnd; pixelAlpha += 4)
                {
                    Marshal.WriteByte(pixelAlpha, alpha);
                }

                ptr += data.Stride;
            }
            bmp.UnlockBits(data);
        }

        /// <summary>
        /// Builds the context menu for the selected children. The menu depends on this folder's
        /// effective root type, not on the child's. A MailBoxSite folder is remapped by its site
        /// type, and a saved-search URI overrides both. A single folder or document gets a
        /// type-specific menu, mostly only online; several items get delete, cut, copy and paste
        /// when online; an empty selection gets nothing.
        /// </summary>
        public override void GetMenuItems(GetMenuitemsEventArgs e)
        {
            try
            {
                if (e.Children.Length > 0)
                {
                    if (e.Children.Length == 1)
                    {
                        var eltype = this.elementMetadata.ElemRootType;

                        // Example: a MailBoxSite folder on a MySites site is treated as
                        // MySiteRoot, so its children get the MySiteRoot menus with delete, cut
                        // and paste.
                        if (this.elementMetadata.Element != null && eltype == ElementRootType.MailBoxSite)
                        {
                            if (this.elementMetadata.Element.SiteType == HierarchySiteType.MailBox)
                            {
                                eltype = ElementRootType.MailBoxRoot;
                            }
                            else if (this.elementMetadata.Element.SiteType == HierarchySiteType.MySites)
                            {
                                eltype = ElementRootType.MySiteRoot;
                            }
                            else if (this.elementMetadata.Element.SiteType == HierarchySiteType.GlobalSites)
                            {
                                eltype = ElementRootType.GlobalSiteRoot;
                            }
                        }

                        // Any folder whose element URI starts with the search-form prefix uses the
                        // saved-search menus.
                        if (this.elementMetadata.Element != null && this.elementMetadata.Element.ItemUri.StartsWith("nornenia-item://hierarchy=0@sf="))
                        {
                            eltype = ElementRootType.FavoriteSearchesUserDefinedList;
                        }

                        if (e.Children[0] is Element)
                        {
                            var elem = e.Children[0] as Element;

                            switch (eltype)
                            {
                                case ElementRootType.GlobalSiteRoot:
                                case ElementRootType.MailBoxSite:
                                    {
                                        if (this.elementMetadata.Level >= 1 && !this.IsOffline)
                                        {
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_NewEmailWithLinks, "emailLink", string.Empty).SetBitmap(this.GetIcon("send_document_16.png"));
                                            // The favorite entry toggles: "delFolderFav" when the
                                            // child's URI is already a favorite, "folderFav"
                                            // otherwise; OnExecuteMenuItem handles both verbs.
                                            if (this.HierarchyProvider.FavoriteItemUris.Contains(elem.elementMetadata.ItemUri))
                                            {
                                                e.Menu.AddItem(Localization.Tree_ContextMenu_DelFav, "delFolderFav", string.Empty).SetBitmap(this.GetIcon("favorit_disabled_16.png"));
                                            }
                                            else
                                            {
                                                e.Menu.AddItem(Localization.Tree_ContextMenu_AddFav, "folderFav", string.Empty).SetBitmap(this.GetIcon("favorit_enabled_16.png"));
                                            }
                                            e.Menu.AddItem(Localization.Tree_ContextMenu_MakeAvailableOffline, "folderOffline", string.Empty).SetBitmap(this.GetIcon("ctx_make_offline_16.png"));

                                            // Edit attributes is offered only below the roots.
                                            if (this.elementMetadata.Level > 1)
                                            {
                                                e.Menu.AddItem("-").Separator = true;
                                                e.Menu.AddItem(Localization.Tree_ContextMenu_EditAttributes, "properties", string.Empty).SetBitmap(this.GetIcon("ctx_edit_attributes_16.png"));
                                            }
                                        }
                                    }
                                    break;

                                case ElementRootType.SharedSiteRoot:
                                    {
                                        if (!this.IsOffline)
                                        {
                                            e.Menu.AddItem(Localization.Tree_ContextMenu_Copy, "copy", string.Empty).SetBitmap(this.GetIcon("copy_clone_16.png"));
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_NewEmailWithLinks, "emailLink", string.Empty).SetBitmap(this.GetIcon("send_document_16.png"));
                                            e.Menu.AddItem("-").Separator = true;
                                            e.Menu.AddItem(Localization.Tree_ContextMenu_EditAttributes, "properties", string.Empty).SetBitmap(this.GetIcon("ctx_edit_attributes_16.png"));
                                        }
                                    }
                                    break;

                                case ElementRootType.MailBoxRoot:
                                    {
                                        // Mailbox administration items get menus only below level
                                        // 1 and only online.
                                        if (this.elementMetadata.Level > 1 && !this.IsOffline)
                                        {
                                            e.Menu.AddItem(Localization.Tree_ContextMenu_Copy, "copy", string.Empty).SetBitmap(GetIcon("copy_clone_16.png"));
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_NewEmailWithLinks, "emailLink", string.Empty).SetBitmap(this.GetIcon("send_document_16.png"));
                                            e.Menu.AddItem(Localization.Tree_ContextMenu_MakeAvailableOffline, "folderOffline", string.Empty).SetBitmap(this.GetIcon("ctx_make_offline_16.png"));
                                        }
                                    }
                                    break;

                                case ElementRootType.MySiteRoot:
                                    {
                                        if (this.elementMetadata.Level >= 1 && !this.IsOffline)
                                        {
                                            if (this.elementMetadata.Level >= 2)
                                            {
                                                // These four icons are loaded straight from the
                                                // ICONS directory without GetIcon's alpha pass.
                                                // Delete, cut, copy and paste are offered only from
                                                // level 2 down.
                                                e.Menu.AddItem(Localization.Tree_ContextMenu_Delete, "delete", string.Empty).SetBitmap(new Bitmap(Path.Combine(cyroRel.Shell.Common.Worker.ICONS, "delete_16.png")));
                                                e.Menu.AddItem("-").Separator = true;
                                                e.Menu.AddItem(Localization.Tree_ContextMenu_Cut, "cut", string.Empty).SetBitmap(new Bitmap(Path.Combine(cyroRel.Shell.Common.Worker.ICONS, "cut_16.png")));
                                                e.Menu.AddItem(Localization.Tree_ContextMenu_Copy, "copy", string.Empty).SetBitmap(new Bitmap(Path.Combine(cyroRel.Shell.Common.Worker.ICONS, "copy_clone_16.png")));
                                                e.Menu.AddItem(Localization.Tree_ContextMenu_Paste, "paste", string.Empty).SetBitmap(new Bitmap(Path.Combine(cyroRel.Shell.Common.Worker.ICONS, "paste_from_clipboard_16.png")));
                                            }
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_NewEmailWithLinks, "emailLink", string.Empty).SetBitmap(this.GetIcon("send_document_16.png"));
                                            if (this.HierarchyProvider.FavoriteItemUris.Contains(elem.elementMetadata.ItemUri))
                                            {
                                                e.Menu.AddItem(Localization.Tree_ContextMenu_DelFav, "delFolderFav", string.Empty).SetBitmap(this.GetIcon("favorit_disabled_16.png"));
                                            }
                                            else
                                            {
                                                e.Menu.AddItem(Localization.Tree_ContextMenu_AddFav, "folderFav", string.Empty).SetBitmap(this.GetIcon("favorit_enabled_16.png"));
                                            }

                                            e.Menu.AddItem("-").Separator = true;
                                            e.Menu.AddItem(Localization.Tree_ContextMenu_EditAttributes, "properties", string.Empty).SetBitmap(this.GetIcon("ctx_edit_attributes_16.png"));
                                        }
                                    }
                                    break;

                                case ElementRootType.FavoritesUserDefinedList:
                                    {
                                        if (!this.IsOffline && this.elementMetadata.Level >= 1)
                                        {
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_NewEmailWithLinks, "emailLink", string.Empty).SetBitmap(this.GetIcon("send_document_16.png"));
                                            e.Menu.AddItem("-").Separator = true;
                                            e.Menu.AddItem(Localization.Tree_ContextMenu_EditAttributes, "properties", string.Empty).SetBitmap(this.GetIcon("ctx_edit_attributes_16.png"));
                                        }
                                    }
                                    break;
                                case ElementRootType.FavoriteSearchesUserDefinedList:
                                    {
                                        // Saved searches get menus only from level 2 down, so the
                                        // list root at level 1 has none.
                                        if (!this.IsOffline && this.elementMetadata.Level >= 2)
                                        {
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_NewEmailWithLinks, "emailLink", string.Empty).SetBitmap(this.GetIcon("send_document_16.png"));
                                            e.Menu.AddItem("-").Separator = true;
                                            e.Menu.AddItem(Localization.Tree_ContextMenu_EditAttributes, "properties", string.Empty).SetBitmap(this.GetIcon("ctx_edit_attributes_16.png"));
                                        }
                                    }
                                    break;
                            }
                        }
                        // For documents, open, print and, where listed, edit appear regardless of
                        // the online state; preview, mail, favorites, history, copy and attributes
                        // are added only online.
                        if (e.Children[0] is Document)
                        {
                            Document doc = e.Children[0] as Document;

                            switch (eltype)
                            {
                                case ElementRootType.GlobalSiteRoot:
                                case ElementRootType.SharedSiteRoot:
                                case ElementRootType.MailBoxSite:
                                    {
                                        e.Menu.AddItem(Localization.DataGrid_ContextMenu_Open, "open", string.Empty).SetBitmap(GetIcon("ctx_opendoc_16.png"));
                                        e.Menu.AddItem(Localization.Shell_EditDocument, "edit", string.Empty);
                                        if (!IsOffline)
                                            e.Menu.AddItem(Localization.Shell_PreviewDocument, "preview", string.Empty).SetBitmap(GetIcon("ctx_docpreview_16.png"));
                                        e.Menu.AddItem(Localization.Shell_PrintDocument, "print", string.Empty);
                                        if (!IsOffline)
                                        {
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_NewEmailWithLinks, "emailLink", string.Empty).SetBitmap(GetIcon("send_document_16.png"));
                                            if (this.HierarchyProvider.FavoriteItemUris.Contains(doc.documentMetadata.ItemUri))
                                            {
                                                e.Menu.AddItem(Localization.Tree_ContextMenu_DelFav, "delDocFav", string.Empty).SetBitmap(GetIcon("favorit_disabled_16.png"));
                                            }
                                            else
                                            {
                                                e.Menu.AddItem(Localization.Tree_ContextMenu_AddFav, "docFav", string.Empty).SetBitmap(GetIcon("favorit_enabled_16.png"));
                                            }
                                            e.Menu.AddItem(Localization.DocHistory_Title, "history", string.Empty).SetBitmap(GetIcon("basket_16.png"));
                                            e.Menu.AddItem("-").Separator = true;
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_Copy, "copy", string.Empty).SetBitmap(GetIcon("copy_clone_16.png"));
                                            e.Menu.AddItem("-").Separator = true;
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_EditAttributes, "properties", string.Empty).SetBitmap(GetIcon("ctx_edit_attributes_16.png"));
                                        }
                                    }
                                    break;

                                case ElementRootType.MailBoxRoot:
                                    {
                                        e.Menu.AddItem(Localization.DataGrid_ContextMenu_Open, "open", string.Empty).SetBitmap(GetIcon("ctx_opendoc_16.png"));
                                        if (!IsOffline)
                                            e.Menu.AddItem(Localization.Shell_PreviewDocument, "preview", string.Empty).SetBitmap(GetIcon("ctx_docpreview_16.png"));
                                        e.Menu.AddItem(Localization.Shell_PrintDocument, "print", string.Empty);
                                        if (!IsOffline)
                                        {
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_NewEmailWithLinks, "emailLink", string.Empty).SetBitmap(GetIcon("send_document_16.png"));
                                            e.Menu.AddItem("-").Separator = true;
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_Copy, "copy", string.Empty).SetBitmap(GetIcon("copy_clone_16.png"));
                                        }

                                    }
                                    break;
                                case ElementRootType.MySiteRoot:
                                    {
                                        e.Menu.AddItem(Localization.DataGrid_ContextMenu_Open, "open", string.Empty).SetBitmap(GetIcon("ctx_opendoc_16.png"));
                                        e.Menu.AddItem(Localization.Shell_EditDocument, "edit", string.Empty);
                                        if (!IsOffline)
                                            e.Menu.AddItem(Localization.Shell_PreviewDocument, "preview", string.Empty).SetBitmap(GetIcon("ctx_docpreview_16.png"));
                                        e.Menu.AddItem(Localization.Shell_PrintDocument, "print", string.Empty);
                                        if (!IsOffline)
                                        {
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_NewEmailWithLinks, "emailLink", string.Empty).SetBitmap(GetIcon("send_document_16.png"));
                                            if (this.HierarchyProvider.FavoriteItemUris.Contains(doc.documentMetadata.ItemUri))
                                            {
                                                e.Menu.AddItem(Localization.Tree_ContextMenu_DelFav, "delDocFav", string.Empty).SetBitmap(GetIcon("favorit_disabled_16.png"));
                                            }
                                            else
                                            {
                                                e.Menu.AddItem(Localization.Tree_ContextMenu_AddFav, "docFav", string.Empty).SetBitmap(GetIcon("favorit_enabled_16.png"));
                                            }
                                            e.Menu.AddItem(Localization.DocHistory_Title, "history", string.Empty).SetBitmap(GetIcon("basket_16.png"));
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_Delete, "delete", string.Empty).SetBitmap(GetIcon("delete_16.png"));
                                            e.Menu.AddItem("-").Separator = true;
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_Cut, "cut", string.Empty).SetBitmap(GetIcon("cut_16.png"));
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_Copy, "copy", string.Empty).SetBitmap(GetIcon("copy_clone_16.png"));
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_Paste, "paste", string.Empty).SetBitmap(GetIcon("paste_from_clipboard_16.png"));
                                            e.Menu.AddItem("-").Separator = true;
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_EditAttributes, "properties", string.Empty).SetBitmap(GetIcon("ctx_edit_attributes_16.png"));
                                        }

                                    }
                                    break;
                                case ElementRootType.FavoritesUserDefinedList:
                                case ElementRootType.FavoriteSearchesUserDefinedList:
                                    {
                                        e.Menu.AddItem(Localization.DataGrid_ContextMenu_Open, "open", string.Empty).SetBitmap(GetIcon("ctx_opendoc_16.png"));
                                        e.Menu.AddItem(Localization.Shell_EditDocument, "edit", string.Empty);
                                        if (!IsOffline)
                                            e.Menu.AddItem(Localization.Shell_PreviewDocument, "preview", string.Empty).SetBitmap(GetIcon("ctx_docpreview_16.png"));
                                        e.Menu.AddItem(Localization.Shell_PrintDocument, "print", string.Empty);
                                        if (!IsOffline)
                                        {

                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_NewEmailWithLinks, "emailLink", string.Empty).SetBitmap(GetIcon("send_document_16.png"));
                                            e.Menu.AddItem(Localization.DocHistory_Title, "history", string.Empty).SetBitmap(GetIcon("basket_16.png"));
                                            e.Menu.AddItem("-").Separator = true;
                                            e.Menu.AddItem(Localization.DataGrid_ContextMenu_EditAttributes, "properties", string.Empty).SetBitmap(GetIcon("ctx_edit_attributes_16.png"));
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // A multiple selection offers the plain English Delete, Cut, Copy and
                        // Paste items, only when online.
                        if (!this.IsOffline)
                        {
                            e.Menu.AddItem("Delete", "delete", string.Empty).SetBitmap(GetIcon("delete_16.png"));
                            e.Menu.AddItem("-").Separator = true;
                            e.Menu.AddItem("Cut", "cut", string.Empty).SetBitmap(GetIcon("cut_16.png"));
                            e.Menu.AddItem("Copy", "copy", string.Empty).SetBitmap(GetIcon("copy_clone_16.png"));
                            e.Menu.AddItem("Paste", "paste", string.Empty).SetBitmap(GetIcon("paste_from_clipboard_16.png"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "GetMenuItems() failed");
            }
        }

        /// <summary>
        /// Dispatches the verbs that GetMenuItems sets. Edit and print reuse OnOpen, and other
        /// actions go over IPC or to the hierarchy provider. Only the first child is used, and any
        /// verb without a case here ends in the default message box.
        /// </summary>
        public override void OnExecuteMenuItem(ExecuteMenuitemsEventArgs e)
        {
            switch (e.MenuItem.Verb)
            {
                case "edit":
                    // OnOpen passes Tag as the shell verb of ProcessStartInfo, so setting it here
                    // opens the downloaded file with "edit" or "print" instead of "open".
                    e.MenuItem.Tag = "edit";
                    this.OnOpen(e);
                    break;
                case "print":
                    e.MenuItem.Tag = "print";
                    this.OnOpen(e);
                    break;
                case "preview":
                    // IPC verbs show a message box when the command could not be sent.
                    if (!SendCommandHelper(e.Children[0], IPCMessageCommands.Preview))
                        MessageBox.Show("Cannot start Preview command", "cyroRel", MessageBoxButtons.OK);
                    break;
                case "followup":
                    if (!SendCommandHelper(e.Children[0], IPCMessageCommands.FollowUp))
                        MessageBox.Show("Cannot start Preview command", "cyroRel", MessageBoxButtons.OK);
                    break;
                case "emailLink":
                    if (!SendCommandHelper(e.Children[0], IPCMessageCommands.EmailLink))
                        MessageBox.Show("Cannot start Email command", "cyroRel", MessageBoxButtons.OK);
                    break;
                case "history":
                    if (!SendCommandHelper(e.Children[0], IPCMessageCommands.DocHistory))
                        MessageBox.Show("Cannot start DocHistory command", "cyroRel", MessageBoxButtons.OK);
                    break;
                case "folderFav":
                    {
                        var elem = e.Children[0] as Element;
                        var md = elem.elementMetadata;
                        // Folder favorites are keyed by the folder's item URI and named after its
                        // display Name.
                        this.HierarchyProvider.ElementLink_AddFavoriteAsync(md.ItemUri, md.Name);
                    }
                    break;
                case "delFolderFav":
                    {
                        var elem = e.Children[0] as Element;
                        var md = elem.elementMetadata;
                        this.HierarchyProvider.ElementLink_RemoveFavoriteAsync(md.ItemUri);
                    }
                    break;
                case "folderOffline":
                    {
                        var elem = e.Children[0] as Element;
                        var md = elem.elementMetadata;
                        // Adds this folder's URI to the offline list in the client settings at
                        // most once. The list is created when missing, an existing entry with the
                        // same URI ends the handler without saving, and a new entry gets a fresh
                        // GUID. The settings are then saved synchronously, and only after a
                        // successful save is a RefreshOffline command sent. A failed save still
                        // leaves the new entry in the in-memory list.
                        if (this.HierarchyProvider.ClientSettings.ClientSettings.OfflineItems == null)
                        {
                            this.HierarchyProvider.ClientSettings.ClientSettings.OfflineItems = new List<OfflineItem>();
                        }
                        else
                        {
                            var offlineItem = this.HierarchyProvider.ClientSettings.ClientSettings.OfflineItems.FirstOrDefault(o => o.ItemUri.Equals(md.ItemUri));
                            if (offlineItem != null)
                                return;
                        }
                        this.HierarchyProvider.ClientSettings.ClientSettings.OfflineItems.Add(new OfflineItem() { ID = Guid.NewGuid(), ItemUri = md.ItemUri });

                        if (AsyncHelpers.RunSync(() => this.HierarchyProvider.Setting_SetClientSettingsAsync(this.HierarchyProvider.ClientSettings.ClientSettings)).IsFailure)
                        {
                            MessageBox.Show("Cannot update ClientSettings.", "cyroRel");
                        }
                        else
                        {
                            this.CommonWorker.IPCHelper.SendCommandSessionLocal(IPCMessageCommands.RefreshOffline, null, "sync", null, null);
                        }
                    }
                    break;
                case "docFav":
                    {
                        var doc = e.Children[0] as Document;
                        var md = doc.documentMetadata;
                        // Documents use their file name as the favorite's name.
                        this.HierarchyProvider.ElementLink_AddFavoriteAsync(md.ItemUri, md.FileName);
                    }
                    break;
                case "delDocFav":
                    {
                        var doc = e.Children[0] as Document;
                        var md = doc.documentMetadata;
                        this.HierarchyProvider.ElementLink_RemoveFavoriteAsync(md.ItemUri);
                    }
                    break;
                default:
                    // Verbs not handled above, including "open", "copy" or "delete" if they arrive
                    // here, only show the verb in a message box.
                    MessageBox.Show("Menu Item clicked. Verb = " + e.MenuItem.Verb, "cyroRel");
                    break;
            }
        }

        /// <summary>
        /// Creates this node's folder in the local mirror under its parent's mirror path, named by
        /// NameOnDisk, so global-site children from other hierarchies get their own folders such as
        /// "B.Alpha". Returns the path, or null when creation failed.
        /// </summary>
        internal string EnsureMirrorItemCreated()
        {
            try
            {
                var mirrorPath = Worker.GetMirrorPath(this.ParentFolder, this.elementMetadata.NameOnDisk);
                log.Debug("EnsureMirrorItemCreated(mirrorPath={MirrorPath})", mirrorPath);
                Syncer.CreateMirrorFolder(mirrorPath, this.elementMetadata);
                return mirrorPath;
            }
            catch (Exception ex)
            {
                log.Error(ex, "EnsureMirrorItemCreated({ParentFolder},{NameOnDisk}) failed", this.ParentFolder.GetDisplayName(), this.elementMetadata.NameOnDisk);
            }

            return null;
        }

        public override void GetDataObject(GetDataObjectEventArgs e)
        {
            // Items dragged out of this folder advertise file data.
            e.DataObject.SetHasFileData();
        }

        /// <summary>
        /// When the external target asks for the source to be deleted, the drop is confirmed as
        /// valid before the view refreshes.
        /// </summary>
        public override void OnExternalDrop(NSEDragEventArgs e)
        {
            if (e.Data.ShouldDeleteSource())
            {
                e.Data.DidValidDrop();
            }
            RefreshView();
        }

        public override void DragOver(NSEDragEventArgs e)
        {
            // The effect follows two key-state bits: both 8 and 4 set gives Link, 4 alone gives
            // Move, and anything else gives Copy. KeyState 12 gives Link, 4 gives Move, and 8 or 0
            // gives Copy. DragEnter repeats the same rule, and the two must stay identical.
            if ((e.KeyState & 8) != 0 && (e.KeyState & 4) != 0)
            {
                e.Effect = DragDropEffects.Link;
            }
            else if ((e.KeyState & 4) != 0)
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Same key-state mapping as DragOver.
        /// </summary>
        public override void DragEnter(NSEDragEventArgs e)
        {
            if ((e.KeyState & 8) != 0 && (e.KeyState & 4) != 0)
            {
                e.Effect = DragDropEffects.Link;
            }
            else if ((e.KeyState & 4) != 0)
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Accepts only a FileDrop of files and copies each into this folder's mirror path, never
        /// overwriting. Folders are skipped and reported once, and existing targets and copy errors
        /// are collected. After all files the drop effect is reported, the view refreshed and a
        /// summary shown. Anything other than a non-empty file list shows the not-supported
        /// warning.
        /// </summary>
        public override void DragDrop(NSEDragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    var files = e.Data.GetData(DataFormats.FileDrop) as string[];
                    if (files != null && files.Length > 0)
                    {
                        // Starts the sync tool check in the background and discards the task
                        // without waiting for it.
                        var _ = Task.Run(() => { return CommonWorker.SyncIPC.CheckSyncTool(); });
                        // The folder's own mirror directory has to exist before files are copied
                        // into it.
                        this.EnsureMirrorItemCreated();

                        var anyFolderIsDropped = false;
                        var existingFileNamesWithPathSB = new List<(string sourceFilenameWithPath, string destFilenameWithPath)>();
                        var failedFilesSB = new List<(string sourceFilenameWithPath, string destFilenameWithPath, Exception ex)>();

                        var failedFilesSB2 = new StringBuilder();
                        foreach (var file in files)
                        {
                            var fileName = Path.GetFileName(file);
                            // The mirror path is computed before the directory test, but folders
                            // skip the rest of the loop.
                            var mirrorPath = this.Worker.GetMirrorPath(this, fileName);
                            if (File.GetAttributes(file).HasFlag(FileAttributes.Directory))
                            {
                                anyFolderIsDropped = true;
                                continue;
                            }

                            // The target is replaced by the path CreateValidMirrorPath returns,
                            // and both the existence test and the copy use that path.
                            mirrorPath = this.CommonWorker.CreateValidMirrorPath(mirrorPath, this.elementMetadata.ItemUri, this.elementMetadata);
                            // An existing mirror file is not overwritten; it is recorded as a
                            // conflict and the source is left untouched.
                            if (File.Exists(mirrorPath))
                            {
                                existingFileNamesWithPathSB.Add((file, mirrorPath));
                                failedFilesSB2.AppendLine(file.ToStringEx());
                                log.Error("DragDrop failed for file={File} and destPath={DestPath}: File already exists!", file, mirrorPath);
                            }
                            else
                            {
                                try
                                {
                                    // File.Copy without overwrite also throws when the target
                                    // appears between the check and the copy; that case lands in
                                    // the error list.
                                    File.Copy(file, mirrorPath);
                                }
                                catch (Exception ex)
                                {
                                    failedFilesSB.Add((file, mirrorPath, ex));
                                    failedFilesSB2.AppendLine(file.ToStringEx());
                                    log.Error(ex, "DragDrop failed for file={File} and destPath={DestPath}", file, mirrorPath);
                                }
                            }
                        }
                        // The drop effect is reported back to the source. For a move where every
                        // file was copied, PasteSucceded tells the source the paste is complete.
                        var allCopied = failedFilesSB2.Length == 0 && !anyFolderIsDropped;
                        // Worked cases: a Move with every file copied reports Move. A Move with
                        // one failure or a dropped folder reports Copy, so the source keeps its
                        // originals. A Copy or Link reports the effect unchanged.
                        e.Data.PerformedDropEffect = allCopied || e.Effect != DragDropEffects.Move ? e.Effect : DragDropEffects.Copy;
                        if (allCopied && e.Data.PreferredDropEffect == DragDropEffects.Move)
                        {
                            e.Data.PasteSucceded = e.Effect;
                        }

                        this.RefreshView();

                        if (anyFolderIsDropped)
                        {
                            MessageBox.Show(Localization.Shell_OnlyFilesCanBeDropped, "cyroRel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        if (failedFilesSB2.Length > 0)
                        {
                            var errorMessage = string.Empty;
                            var detailedMessage = string.Empty;
                            // Two messages are built: a localized one with file names for the
                            // user, and an English one with full source and target paths for the
                            // log.
                            if (existingFileNamesWithPathSB.Any())
                            {
                                errorMessage += Environment.NewLine + " " + Localization.Shell_FailedFilesToDrop_Exists +
                                                string.Join("", existingFileNamesWithPathSB.Select(a => Environment.NewLine + "  " + Path.GetFileName(a.sourceFilenameWithPath).ToStringEx()));

                                detailedMessage += Environment.NewLine + " The files already exists at the target location:" +
                                                   string.Join("", existingFileNamesWithPathSB.Select(a => Environment.NewLine + "  source=" + a.sourceFilenameWithPath.ToStringEx() + ", target=" + a.destFilenameWithPath.ToStringEx()));

                            }
                            if (failedFilesSB.Any())
                            {
                                errorMessage += Environment.NewLine + " " + Localization.Shell_FailedFilesToDrop_Error +
                                                string.Join("", failedFilesSB.Select(a => Environment.NewLine + "  " + Path.GetFileName(a.sourceFilenameWithPath).ToStringEx() + ": " + a.ex.Message));

                                detailedMessage += Environment.NewLine + " Error adding file at the target location:" +
                                                   string.Join("", failedFilesSB.Select(a => Environment.NewLine + "  source=" + a.sourceFilenameWithPath.ToStringEx() + ", target=" + a.destFilenameWithPath.ToStringEx() + ", error=" + a.ex.Message.ToStringEx()));
                            }

                            // Without a categorized message, the raw list of source paths is shown
                            // and logged instead.
                            if (string.IsNullOrEmpty(errorMessage))
                            {
                                log.Error("The following files could not be added:{FailedFiles}", failedFilesSB2.ToString());
                                MessageBox.Show(string.Format(Localization.Shell_FailedFilesToDrop, failedFilesSB2), "cyroRel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            else
                            {
                                log.Error("The following files could not be added:{FailedFiles}", detailedMessage);
                                MessageBox.Show(string.Format(Localization.Shell_FailedFilesToDrop, errorMessage), "cyroRel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(Localization.Shell_FileDropNotSupported, "cyroRel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    MessageBox.Show(Localization.Shell_FileDropNotSupported, "cyroRel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "DragDrop failed");
            }
        }
    }
}
