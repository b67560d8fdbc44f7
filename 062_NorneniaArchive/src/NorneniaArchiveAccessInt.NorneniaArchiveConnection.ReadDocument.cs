/*
 * Turns database reader rows into in-memory archive objects: a document header, its contents, and
 * the extensions attached to contents. Two helpers also format audit entries into the context.
 * ReadExtensions returns a dictionary keyed by content id that ReadContents can take, so
 * extensions must be read first if contents are to carry them. For each content or extension row,
 * a storage identifier is chosen. A hybrid store id is used when the HSM id is 0 or -1. If the
 * identifier is still empty, local storage, Nornenia3 storage or an empty placeholder is picked by
 * the unit definition flags. Loaded objects end with Changed reset to false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Nornenia.Archive.Audit;
using Nornenia.DB;
using Nornenia.Utils;
using A;

namespace Nornenia.Archive
{
    public sealed partial class NorneniaArchiveAccessInt : API.NorneniaArchiveAccessServer
    {
        public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
        {
            /// <summary>
            /// Builds one audit text with one line per value: the name, a fixed separator string,
            /// then either the value or a fixed placeholder string when HasValue is false, then a
            /// fixed trailing string and a newline. An empty sequence still adds an entry, with
            /// empty text.
            /// </summary>
            private void WriteAuditEntry(ArchiveContext context, ArchiveAuditEvents auditEvent, IEnumerable<DescValue> values)
            {
                var user = UserForAudit;
                var text = new StringBuilder();
                foreach (var value in values)
                {
                    text.Append(value.Name);
                    text.Append(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(87308));
                    object obj;
                    if (value.HasValue)
                    {
                        obj = value.Value;
                    }
                    else
                    {
                        obj = A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(16004);
                    }
                    // StringBuilder.Append(object) writes the value's string form, so any value
                    // type can be logged without conversion here.
                    text.Append(obj);
                    text.AppendLine(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(21157));
                }
                context.AddAuditEntry(CreateLogEntry(user, auditEvent, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(87313), null, text.ToString()));
            }

            /// <summary>
            /// Same entry shape as the DescValue overload, but each search parameter contributes
            /// its own ToString text as one line.
            /// </summary>
            private void WriteAuditEntry(ArchiveContext context, ArchiveAuditEvents auditEvent, IEnumerable<SearchParam> searchParams)
            {
                var user = UserForAudit;
                var text = new StringBuilder();
                foreach (var searchParam in searchParams)
                {
                    text.AppendLine(searchParam.ToString());
                }
                context.AddAuditEntry(CreateLogEntry(user, auditEvent, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(87313), null, text.ToString()));
            }

            /// <summary>
            /// Both overloads delegate to DBAccess.ConvertValue. The one-argument form passes
            /// default(T), which is null for int? and 0 for int.
            /// </summary>
            internal static T ConvertField<T>(object value, T defaultValue)
            {
                return DBAccess.ConvertValue(value, defaultValue);
            }

            internal static T ConvertField<T>(object value)
            {
                return DBAccess.ConvertValue(value, default(T));
            }

            /// <summary>
            /// Maps one row, which the caller has already positioned with Read, to an InternalDoc;
            /// this method never advances the reader. Fixed columns 0 to 14 are read by position,
            /// and user-defined fields follow from column 15 in the order of
            /// context.UnitDef.DocumentFields. Archive and unit names come from the context, not
            /// the row.
            /// </summary>
            internal InternalDoc ReadDocument(NorneniaArchiveAccessInt.ArchiveContext context, int locationId, IDataReader reader)
            {
                var doc = new InternalDoc();
                doc.Archive = context.ArchiveDef.Name;
                doc.ArchiveUnit = context.UnitDef.Name;
                doc.LocationID = locationId;
                doc.DocID = reader[0] as string;
                doc.DocCreatorId = ConvertField<int?>(reader[1]);
                doc.Creator = reader[2] as string;
                doc.CreationDate = DBAccess.ConvertValue<DateTime>(reader, 3);
                // Columns 4 to 6 are not assigned here; ApplyDocumentFields fills them into doc
                // through the ref parameter.
                ApplyDocumentFields(reader[4], reader[5] as string, reader[6] as string, ref doc);
                doc.Version = ConvertField<int>(reader[7]);
                // CreationDate is passed as the default value, so it must be read before this line
                // for the fallback to hold a real date.
                doc.LastModifiedDate = ConvertField(reader[8], doc.CreationDate);
                doc.LastModifiedId = ConvertField<int?>(reader[9]);
                doc.LastModifiedUser = reader[10] as string;
                doc.LastModifiedMachine = reader[11] as string;
                doc.ContentCount = ConvertField<int>(reader[12]);
                doc.DeletedState = ConvertField<short>(reader[13]);
                // Any nonzero integer counts as true; 0 gives false.
                doc.ExtensionExists = (ConvertField<int>(reader[14]) != 0);
                var fieldIndex = 15;
                doc.UserProps = ReadUserProps(reader, fieldIndex, context.UnitDef.DocumentFields);
                // Documents are post-processed with fromesAndCont false, while ReadContent uses
                // true for contents.
                c5c8690082be1a7616736cbb34cfaa3c7.ProcessUserProps(this, doc.UserProps, fromesAndCont: false);
                // Reset last, after every property has been assigned, so the freshly read document
                // starts out unchanged whatever the setters above recorded.
                doc.Changed = false;
                return doc;
            }

            /// <summary>
            /// Passes null for extensions, so ReadContent leaves ExtensionsEx unassigned on every
            /// content.
            /// </summary>
            internal List<IContent> ReadContents(A.ArchiveSchema.ArchiveDefinition.UnitDefinition unitDef, EID eid, int count, IDataReader reader, Func<CheckOutStatus> checkOutStatus, bool withDeleteInfo)
            {
                return ReadContents(unitDef, eid, count, reader, null, checkOutStatus, withDeleteInfo);
            }

            /// <summary>
            /// Consumes all remaining rows, and count only sets the initial capacity. Standard
            /// contents that are not OCR keep row order and get implicit orders 0, 1, 2 and so on.
            /// All other contents are appended after them, each keeping the order value current
            /// when it was read. Example: rows Standard A, OCR B, Standard C give A(0), C(1), B(1),
            /// because B is read while order is 1 and does not advance it.
            /// </summary>
            internal List<IContent> ReadContents(A.ArchiveSchema.ArchiveDefinition.UnitDefinition unitDef, EID eid, int count, IDataReader reader, Dictionary<string, List<IExtension>> extensions, Func<CheckOutStatus> checkOutStatus, bool withDeleteInfo)
            {
                var list = new List<IContent>(count);
                var list2 = new List<IContent>();
                var order = 0;
                while (reader.Read())
                {
                    var content = ReadContent(unitDef, eid, reader,
                        extensions, checkOutStatus, order, withDeleteInfo);
                    if (content.ContentType != ContentType.Standard || content.IsOcrContent())
                    {
                        list2.Add(content);
                    }
                    else
                    {
                        list.Add(content);
                        order++;
                    }
                }
                list.AddRange(list2);
                return list;
            }

            /// <summary>
            /// Column layout: 0 id, 1 size, 2 name, 3 to 10 creator and modification data, 12 and
            /// 13 by position, and column 11 is not read. When HybridStoreEnabled, the hybrid id
            /// sits at 14, then the unit's content fields follow. With withDeleteInfo, one column
            /// after those fields is skipped and the next holds the last valid document version.
            /// Example: hybrid enabled with 3 content fields gives user fields 15 to 17, 18
            /// skipped, and the version at 19.
            /// </summary>
            private InternalCont ReadContent(A.ArchiveSchema.ArchiveDefinition.UnitDefinition unitDef, EID eid, IDataReader reader,
                Dictionary<string, List<IExtension>> extensions, Func<CheckOutStatus> checkOutStatus, int order, bool withDeleteInfo)
            {
                var content = new InternalCont();
                var fileInfo = new NorneniaFileInfo();
                content.ConId = (reader.GetValue(0) as string);
                fileInfo.Size = DBAccess.ConvertValue<long>(reader, 1);
                fileInfo.Name = DBAccess.ConvertValue<string>(reader, 2);
                // With a non-null dictionary, a content that has no entry gets an empty list
                // rather than none; with null, ExtensionsEx stays unassigned.
                if (extensions != null)
                {
                    List<IExtension> list = null;
                    if (extensions.TryGetValue(content.ConId, out list))
                    {
                        content.ExtensionsEx = new ListWithDelete<IExtension>(list);
                    }
                    else
                    {
                        content.ExtensionsEx = new ListWithDelete<IExtension>();
                    }
                }
                content.CreatorId = DBAccess.ConvertValue<int?>(reader, 3);
                content.Creator = DBAccess.ConvertValue<string>(reader, 4);
                content.CreationDate = DBAccess.ConvertValue<DateTime>(reader, 5);
                content.Version = DBAccess.ConvertValue<int>(reader, 6);
                content.LastModifiedDate = DBAccess.ConvertValue<DateTime>(reader, 7);
                content.LastModifiedId = DBAccess.ConvertValue<int?>(reader, 8);
                content.LastModifiedUser = DBAccess.ConvertValue<string>(reader, 9);
                content.LastModifiedMachine = DBAccess.ConvertValue<string>(reader, 10);
                content.ColdformFile = DBAccess.ConvertValue<int>(reader, 12);
                fileInfo.id.HsmID = DBAccess.ConvertValue<long>(reader, 13);
                var num = 14;
                if (unitDef.HybridStoreEnabled)
                {
                    // Column 14 counts toward the offset whenever hybrid store is enabled, even if
                    // it goes unused, so user-field positions never shift. Its value is used only
                    // for HSM ids 0 or -1 and when it is positive.
                    if (fileInfo.id.HsmID == 0L || fileInfo.id.HsmID == -1L)
                    {
                        var hybridId = DBAccess.ConvertValue(reader, num, 0L);
                        if (hybridId > 0)
                        {
                            fileInfo.id.OtherID = new HybridStoreFile(hybridId, eid.Archive);
                        }
                    }
                    num++;
                }
                // Read before the content type and storage checks below, because both look up
                // values in these user properties.
                content.UserProps = ReadUserProps(reader, num, unitDef.ContentFields);
                if (withDeleteInfo)
                {
                    num += unitDef.ContentFields.Count;
                    num++;
                    content.LastValidDocverBeforeDel = DBAccess.ConvertValue<int>(reader, num);
                }
                // The type comes from a user property read with default 0. Only negative values
                // are cast to ContentType, and 0 or any positive value becomes Standard.
                var contentType = content.GetValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57535), 0);
                if (contentType < 0)
                {
                    content.ContentType = (ContentType)contentType;
                }
                else
                {
                    content.ContentType = ContentType.Standard;
                }
                // Reached when neither HSM nor hybrid storage set an identifier. Local storage
                // wins if it is enabled and its path value is non-empty; otherwise Nornenia3
                // storage is used if enabled, else an empty placeholder carrying the content id.
                if (fileInfo.id.IsEmpty())
                {
                    var storagePath = (unitDef.LocalStorageEnabled ? content.GetUserValue<string>(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58026), null) : null);
                    if (!string.IsNullOrEmpty(storagePath))
                    {
                        var userValue = content.GetUserValue<string>(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58057), null);
                        var petrifiedFileID = NorneniaLocalStorage.CreateFromSaved(eid, content.ConId, storagePath, userValue, fileInfo.Name);
                        fileInfo.id.OtherID = petrifiedFileID;
                    }
                    else if (unitDef.Nornenia3StorageEnabled)
                    {
                        var nornenia3File = new Nornenia3File();
                        nornenia3File.Store = content.GetUserValue<string>(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(70958), null);
                        nornenia3File.Path = content.GetUserValue<string>(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(70979), null);
                        nornenia3File.Med = content.GetUserValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(71008), 0);
                        nornenia3File.Crc32 = content.GetUserValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(71025), 0);
                        nornenia3File.FileName = fileInfo.Name;
                        // CenteraID is read only when the unit enables it and is otherwise left
                        // unset.
                        if (unitDef.CenteraEnabled)
                        {
                            nornenia3File.CenteraID = content.GetUserValue<string>(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(87338), null);
                        }
                        fileInfo.id.OtherID = nornenia3File;
                    }
                    else
                    {
                        fileInfo.id.OtherID = new FileIdEmpty(eid, content.ConId, null);
                    }
                }
                // Must follow storage resolution, because a retrieve action captures the final
                // HsmID and OtherID into its wrapper.
                ApplyRetrieveAction(checkOutStatus, content, fileInfo);
                fileInfo.ConfigureFileSync(enableFileSync: false);
                content.File = fileInfo;
                c5c8690082be1a7616736cbb34cfaa3c7.ProcessUserProps(this, content.UserProps, fromesAndCont: true);
                // implicitOrder is the caller's running count, not this row's position in the
                // reader.
                content.implicitOrder = order;
                content.Changed = false;
                return content;
            }

            /// <summary>
            /// Returns at once when the flag field is set. Otherwise, a content whose Action is not
            /// eNone gets its current HSM and other id moved into a RetrieveActionFile, which
            /// replaces OtherID. This happens unless a callback is given and reports a self
            /// checkout. Short-circuiting means the callback is invoked only when there is an
            /// action and the callback is non-null.
            /// </summary>
            private void ApplyRetrieveAction(Func<CheckOutStatus> checkOutStatus, InternalCont content, NorneniaFileInfo fileInfo)
            {
                if (c57f7f97f9f05bae566cdc69adb28fc71)
                {
                    return;
                }
                var action = content.Action;
                if (action != ConRetrieveActions.eNone && (checkOutStatus == null || !Extensions.IsSelfCheckOut(checkOutStatus())))
                {
                    var recallActionFile = new RetrieveActionFile();
                    recallActionFile.Action = action;
                    recallActionFile.Param = content.ActionParam;
                    recallActionFile.FileID.hsmID = fileInfo.id.HsmID;
                    recallActionFile.FileID.otherID = fileInfo.id.OtherID;
                    fileInfo.id.OtherID = recallActionFile;
                    // For thumbnail resizing, the stored name keeps its base name plus a fixed
                    // suffix string. The size read from the row is replaced by -1.
                    if (content.Action == ConRetrieveActions.eResizeThumb)
                    {
                        fileInfo.name = Path.GetFileNameWithoutExtension(fileInfo.name) + A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(87359);
                        fileInfo.size = -1L;
                    }
                }
            }

            /// <summary>
            /// Consumes all remaining rows into a dictionary from content id (column 11) to that
            /// content's extensions in row order. An empty reader yields an empty dictionary. Fixed
            /// data uses positions 0 to 11, but storage-related values are looked up by column name
            /// rather than offset, unlike ReadContent.
            /// </summary>
            internal Dictionary<string, List<IExtension>> ReadExtensions(A.ArchiveSchema.ArchiveDefinition.UnitDefinition unitDef, EID eid, IDataReader reader)
            {
                var dictionary = new Dictionary<string, List<IExtension>>();
                while (reader.Read())
                {
                    var internalExtension = new InternalExtension();
                    internalExtension.ExtId = (reader.GetValue(0) as string);
                    internalExtension.ExType = (ExtensionType)DBAccess.ConvertValue<int>(reader, 1);
                    var fileInfo = new NorneniaFileInfo();
                    fileInfo.Size = DBAccess.ConvertValue<long>(reader, 2);
                    fileInfo.Name = DBAccess.ConvertValue<string>(reader, 3);
                    internalExtension.CreationDate = DBAccess.ConvertValue<DateTime>(reader, 4);
                    internalExtension.LastModifiedDate = DBAccess.ConvertValue<DateTime>(reader, 5);
                    internalExtension.LastModifiedId = DBAccess.ConvertValue<int?>(reader, 6);
                    internalExtension.LastModifiedUser = DBAccess.ConvertValue<string>(reader, 7);
                    internalExtension.LastModifiedMachine = DBAccess.ConvertValue<string>(reader, 8);
                    internalExtension.ExtVer = DBAccess.ConvertValue<int>(reader, 9);
                    fileInfo.id.HsmID = DBAccess.ConvertValue<long>(reader, 10);
                    var contentId = DBAccess.ConvertValue<string>(reader, 11);
                    if (unitDef.HybridStoreEnabled)
                    {
                        // Same rule as for contents: the hybrid id is used only for HSM ids 0 or
                        // -1 and only when it is positive.
                        if (fileInfo.id.HsmID == 0L || fileInfo.id.HsmID == -1L)
                        {
                            var hybridId = DBAccess.ConvertValue(reader, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58090), 0L);
                            if (hybridId > 0)
                            {
                                fileInfo.id.OtherID = new HybridStoreFile(hybridId, eid.Archive);
                            }
                        }
                    }
                    if (fileInfo.id.IsEmpty())
                    {
                        // Storage values here come from named reader columns, whereas ReadContent
                        // takes the equivalents from the content's user properties.
                        var storagePath = (unitDef.LocalStorageEnabled ? DBAccess.ConvertValue<string>(reader, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58026)) : null);
                        if (!string.IsNullOrEmpty(storagePath))
                        {
                            var text = DBAccess.ConvertValue<string>(reader, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58057));
                            var petrifiedFileID = NorneniaLocalStorage.CreateFromSaved(eid, internalExtension.ExtId, storagePath, text, fileInfo.Name);
                            fileInfo.id.OtherID = petrifiedFileID;
                        }
                        else if (unitDef.Nornenia3StorageEnabled)
                        {
                            var nornenia3File = new Nornenia3File();
                            nornenia3File.Crc32 = DBAccess.ConvertValue<int>(reader, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(70392));
                            nornenia3File.Store = DBAccess.ConvertValue<string>(reader, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(70318));
                            nornenia3File.Med = DBAccess.ConvertValue<int>(reader, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(70346));
                            nornenia3File.Path = DBAccess.ConvertValue<string>(reader, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(70363));
                            // The file name is taken from the name already read from the row.
                            nornenia3File.FileName = fileInfo.Name;
                            if (unitDef.CenteraEnabled)
                            {
                                nornenia3File.CenteraID = DBAccess.ConvertValue<string>(reader, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(87338));
                            }
                            fileInfo.id.OtherID = nornenia3File;
                        }
                        else
                        {
                            // The placeholder carries an empty content id and the extension id,
                            // the reverse of the content case.
                            fileInfo.id.OtherID = new FileIdEmpty(eid, "", internalExtension.ExtId);
                        }
                    }
                    fileInfo.ConfigureFileSync(enableFileSync: false);
                    internalExtension.File = fileInfo;
                    // Marks the extension as already stored rather than newly created.
                    internalExtension.IsNew = false;
                    List<IExtension> list = null;
                    // Rows for a content id already seen are appended to its existing list; the
                    // first row for an id creates the list.
                    if (dictionary.TryGetValue(contentId, out list))
                    {
                        list.Add(internalExtension);
                        continue;
                    }
                    list = new List<IExtension>();
                    list.Add(internalExtension);
                    dictionary.Add(contentId, list);
                }
                return dictionary;
            }
        }
    }
}
