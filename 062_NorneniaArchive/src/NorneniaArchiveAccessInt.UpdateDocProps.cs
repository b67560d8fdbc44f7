/*
 * Prepares an archive document and its contents for storage. UpdateDocProps stamps the
 * modification data and either starts the document at version 1 or locks it and raises its
 * version. It then mirrors values into user properties and walks every content in ContentsEx: it
 * renames clashing file names, syncs the content type, gives IDs to new items and prunes unchanged
 * non-preview extensions. UpdateFileId pre-uploads each content or extension whose file id is
 * empty or marked as a duplicate, and rolls back the collected ids if any step throws. Helpers
 * rewrite Outlook and EML attachment streams by matching CRC32 checksums against the document's
 * contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using Nornenia.Match;
using Nornenia.Utils;
using Nornenia.Archive.API;

namespace Nornenia.Archive
{
    public sealed partial class NorneniaArchiveAccessInt: NorneniaArchiveAccessServer
    {

        public partial class NorneniaArchiveConnection : System.MarshalByRefObject, INorneniaArchive
        {
            /// <summary>
            /// Runs the stream through OutlookStorage.RemoveAttachments. For each attachment, the
            /// first callback looks up the content whose file id carries a Crc32 equal to the
            /// stream checksum. The second callback installs a NewAttachmentCreated predicate built
            /// on the same checksum lookup.
            /// </summary>
            private System.IO.MemoryStream DeleteAttachmentInMemory(InternalDoc doc, System.IO.MemoryStream outMem)
            {
                
                return Nornenia.Match.OutlookStorage.RemoveAttachments((System.IO.Stream)outMem, (legacy, streamCheckSum, outStr) =>
                {
                    var file = doc.Contents.FirstOrDefault(x => x.File.Id.OtherID is Crc32 crc32 &&
                                                 crc32.Crc == streamCheckSum);

                    // The two checks are mutually exclusive, so at most one Encoding1250Win write
                    // happens per attachment. It carries Version 12 only when
                    // HiddenChangeFirstRemained is false, and no content match means neither
                    // branch runs.
                    if (file != null && file.HiddenChangeFirstRemained == true)
                    {
                        var newEnc1Win = new Encoding1250Win
                        {
                            name = file.File.Name
                        };
                        newEnc1Win.Compress(outStr).CopyTo(outStr);
                    }

                    if (file != null && file.HiddenChangeFirstRemained == false)
                    {
                        var oldEnc1Win = new Encoding1250Win
                        {
                            name = file.File.Name,
                            Version = 12
                        };
                        oldEnc1Win.Compress(outStr).CopyTo(outStr);
                    }
                }, message => message.NewAttachmentCreated = ((attachMessages) =>
                            {
                                var file = doc.Contents.FirstOrDefault(x => x.File.Id.OtherID is Crc32 crc32 &&
                                                             crc32.Crc == attachMessages.Check_sum);
                                // True when no content has this checksum or the matching content's
                                // HiddenChangeFirstRemained is false; only a match flagged true
                                // yields false.
                                return file == null || !file.HiddenChangeFirstRemained;
                            }))
                    ;

            }

            /// <summary>
            /// EML counterpart of the Outlook routine; its per-stream callback does nothing, so
            /// only the NewAttachmentCreated predicate shapes the result.
            /// </summary>
            private MemoryStream DeleteAttachmentsInEmlFile(InternalDoc doc, MemoryStream outMem)
            {

                return Nornenia.Match.EmlFile.RemoveAttachments((System.IO.Stream)outMem, (legacy, streamCheckSum, outStr) =>
                        {
                        }, message => message.NewAttachmentCreated = ((attachMessages) =>
                        {
                            var file = doc.Contents.FirstOrDefault(x => x.File.Id.OtherID is Crc32 crc32 && crc32.Crc == attachMessages.Check_sum);
                            return file == null || !file.HiddenChangeFirstRemained;
                        })
                      );

            }

            /// <summary>
            /// Moves each hidden content into ContentsEx: into its Deleted set when isDelete is
            /// true, otherwise into the live list; a null HiddenContents leaves ContentsEx
            /// untouched.
            /// </summary>
            private void HiddenContentMerge(InternalDoc doc, bool isDelete)
            {
                if (doc.HiddenContents != null)
                {
                    foreach (var file in doc.HiddenContents)
                    {
                        if (isDelete)
                        {
                            doc.ContentsEx.Deleted.Add(file);
                        }
                        else
                        {
                            doc.ContentsEx.Add(file);

                        }
                    }
                }
            }


            /// <summary>
            /// Set this property on the property dictionary, if the property name exists on it.
            /// </summary>
            /// <param name="propertyName">The name of the archive property to look up.</param>
            private void SetPropertyIfExists(IDictionary<string, IDescValue> userProperties, string propertyName, Action<IDescValue> action)
            {
                IDescValue val = null;
                // An absent name is skipped without error, so callers can target properties that
                // only some documents define.
                if (userProperties.TryGetValue(propertyName, out val))
                {
                    action(val);
                }
            }

            private void UpdateDocProps(InternalDoc doc, bool docCreation, AfterContentLoadedInfo canWrite )
            {
               
                // LastModifiedDate uses local time and is reused below, both as a fallback
                // CreationDate and as the value written into the user property.
                doc.LastModifiedDate = DateTime.Now;
                doc.LastModifiedUser = userName;
                doc.LastModifiedMachine = userMachine;
                doc.LastModifiedId = UserIdOrNull;

                if (docCreation == true)
                {
                    doc.CheckOutStatus = CheckOutStatus.ReadWrite;
                    doc.Creator = userName;

                    // A creation date set before this call is kept; only an unset (default) date
                    // takes the modification time.
                    if (doc.CreationDate == default(DateTime))
                        doc.CreationDate = doc.LastModifiedDate;

                    // On creation the document is left ReadWrite with version 1, whatever version
                    // it carried before.
                    doc.Version = 1;
                    doc.DocCreatorId = UserIdOrNull;
                }
                else
                {
                    // An update locks the document to the current user and machine.
                    doc.CheckOutStatus = CheckOutStatus.Lock;
                    doc.CheckOutUser = userName;
                    doc.CheckOutMachine = userMachine;

                    // Shelved versions keep their number; otherwise, for example, version 3
                    // becomes 4.
                    if (doc.IsShelvedVersion == false)
                        doc.Version = doc.Version + 1;

                }
               

                // Mirrors the modification date and user into same-named properties and clears
                // three others; every write passes true, and absent properties are skipped.
                SetPropertyIfExists(doc.UserProps, NorneniaArchiveAccessClient.Translate(47324), val => val.SetValue(doc.LastModifiedDate, true));
                SetPropertyIfExists(doc.UserProps, NorneniaArchiveAccessClient.Translate(70723), val => val.SetValue(doc.LastModifiedUser, true));
                SetPropertyIfExists(doc.UserProps, NorneniaArchiveAccessClient.Translate(70746), val => val.SetValue(null, true));
                SetPropertyIfExists(doc.UserProps, NorneniaArchiveAccessClient.Translate(70759), val => val.SetValue(null, true));
                SetPropertyIfExists(doc.UserProps, NorneniaArchiveAccessClient.Translate(47246), val => val.SetValue(null, true));

                // Document-level properties go through WriteArchivePropsTo with false, while each
                // content's properties below pass true.
                c5c8690082be1a7616736cbb34cfaa3c7.WriteArchivePropsTo(this, doc.UserProps, false);
                // removedCount ends up as ContentCount: the number of non-OCR contents whose
                // ContentType is NotSet. exd records whether any content has a preview extension.
                int removedCount = 0;
                bool exd = false;
                // Starting at -1 makes the first increment yield 0, so currentItem matches the
                // content's position when AttachmentSplit compares against earlier items.
                int currentItem = -1;
                foreach (InternalCont file in doc.ContentsEx)
                {
                    currentItem++;
                    AttachmentSplit(doc.ContentsEx, currentItem, file);

                    // A set ContentType is authoritative and is written to the property only when
                    // the stored value differs. For NotSet, a negative stored value is adopted
                    // back into ContentType, while 0 or positive values leave it NotSet.
                    if (file.ContentType != ContentType.NotSet)
                    {
                        IDescValue val = file.UserProps[NorneniaArchiveAccessClient.Translate(57535)];

                        if (val.GetValue<int>(0) != (int)file.ContentType)
                        {
                            val.SetValue((int)file.ContentType, true);
                        }
                    }
                    else
                    {
                        int value = file.UserProps[NorneniaArchiveAccessClient.Translate(57535)].GetValue<int>(0);

                        if (value < 0)
                        {
                            file.ContentType = (ContentType)value;
                        }

                    }

                    c5c8690082be1a7616736cbb34cfaa3c7.WriteArchivePropsTo(this, file.UserProps, true);

                    // After the first preview extension is found, IsExtensionFull is no longer
                    // called for the remaining contents.
                    if (exd == false)
                        exd = IsExtensionFull(file);

                    if (file.IsOcrContent() == false) { if (file.ContentType == ContentType.NotSet) removedCount ++; }
                       

                    // An empty ConId marks a new content: it gets a fresh ID, loses any creator
                    // data, and each extension without an ExtId gets one and is flagged IsNew.
                    if (   string.IsNullOrEmpty(file.ConId) == true   ) // új content
                    {
                        file.ConId = CreateID();
                        file.Creator = null;
                        file.CreatorId = null;

                        // ELSÓ mintát lásd alább(nagyon hasonló, de nem teljesen ugyanaz):
                        for (int i = file.Extensions.Count - 1; i >= 0; i--)
                        {
                            InternalExtension ex = (InternalExtension)file.Extensions[i];

                            if (string.IsNullOrEmpty(ex.ExtId)  == true   ) // új extension
                            {
                                ex.ExtId = CreateID();
                                ex.IsNew = true;
                            }
                        }
                    }
                    else if ((file.File.Changed == true) || IsContentChanged(file))
                    {
                        // In a shelved document a changed content is bumped at most once.
                        // increasedShelvedVersion blocks repeat bumps, and a file whose CRC is
                        // already on the server is not bumped.
                        if (doc.IsShelvedVersion)
                        {
                            if (!FileIdExtensions.HasCrcOnServer(file.File.Id) && !file.increasedShelvedVersion)
                            {
                                ++file.Version;
                                file.increasedShelvedVersion = true;
                            }
                        }
                        // MÁSODIK KÖZELÍTŐLEG UGYANILYEN mintát lásd feljebb:
                        for (int i = file.Extensions.Count - 1; i >= 0; i--)
                        {
                            InternalExtension ex = (InternalExtension)file.Extensions[i];

                            if (string.IsNullOrEmpty(ex.ExtId) == true)
                            {
                                // új extension
                                ex.ExtId = CreateID();
                                ex.IsNew = true;
                            }

                            // Unlike the new-content loop, this one removes every unchanged
                            // non-preview extension; walking from the end keeps unvisited indexes
                            // valid after RemoveAt.
                            if (ex.ExType != ExtensionType.Preview)
                            {
                                if (!ex.Changed)
                                    file.Extensions.RemoveAt(i);
                            }
                        }

                    }
                }

                doc.ExtensionExists = exd;
                doc.ContentCount = removedCount;



                // Storage-driven archive properties are applied only when no callback is set and
                // the storage enables attachment split.
                if (!canWrite.SetCallBack)
                {
                    if (canWrite.Storages.AttachmentSplitEnabled)
                    {
                        HsmArchiveProps(doc);
                    }
                }
                
                


            }

            /// <summary>
            /// Compares against files.Take(i), meaning only earlier contents, so whichever content
            /// first used a name keeps it. Index 0 is never renamed, and a null file or File is
            /// ignored.
            /// </summary>
            private void AttachmentSplit(Nornenia.Utils.ListWithDelete<IContent> files, int i, InternalCont file)
            {
                if (i > 0)
                {
                    if (file == null || file.File == null)
                        return;


                    // The name is cleaned before the clash check, but ChangeClientFileName is
                    // called only when a rename happened, so a clean-up alone is not stored.
                    string clientFileName = RemoveInvalidFileNameChars(file.File.Name);

                    if (RenameFile(ref clientFileName, files.Take(i)))
                        file.File.ChangeClientFileName(clientFileName);


                }
            }

            /// <summary>
            /// Returns false with orginal unchanged when no item has exactly this name (ordinal
            /// ==). Otherwise it loops to the first unused numbered name, writes it back through
            /// ref and returns true.
            /// </summary>
            private bool RenameFile(ref string orginal, IEnumerable<IContent> items)
            {
                string name = orginal;
                var match = items.FirstOrDefault(x => x.File.Name == name);
                int orderNumber = 1;

                if (match == null)
                    return false;

                string sfile = Path.GetFileNameWithoutExtension(orginal);
                string ext = Path.GetExtension(orginal);

                // Counter start: if the suffix check fails, orderNumber stays 1 and the first
                // candidate uses 2. If the text after the last '(' parses as, say, 4, the base
                // loses that part and the first try uses 5. A failed TryParse resets orderNumber
                // to 0, so the first try uses 1.
                if (sfile.EndsWith(NorneniaArchiveAccessClient.Translate(23532)))
                {
                    int p = sfile.LastIndexOf('(');


                    if (int.TryParse(sfile.Substring(p + 1).TrimEnd(')'), out orderNumber))
                    {
                        sfile = sfile.Substring(0, p);
                    }

                }

                // Each pass increments before formatting and rechecks all earlier items, ending at
                // the first number no earlier content uses.
                while (match != null)
                {
                    name = string.Format(NorneniaArchiveAccessClient.Translate(70821), sfile, ++orderNumber, ext);
                    match = items.FirstOrDefault(x => x.File.Name == name);
                }

                orginal = name;
                return true;

            }

            /// <summary>
            /// True as soon as any extension is a Preview; a content with no extensions yields
            /// false.
            /// </summary>
            private static bool IsExtensionFull(IContent file)
            {
                foreach (IExtension exData in file.Extensions)
                {
                    if (exData.ExType == ExtensionType.Preview)
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Only a preview extension marked Changed counts; changes to other extension types do
            /// not make the content changed here.
            /// </summary>
            private static bool IsContentChanged(IContent file)
            {
                foreach (IExtension exData in file.Extensions)
                {
                    if (exData.ExType == ExtensionType.Preview && exData.Changed == true)
                    {
                        return true;
                    }
                }
                return false;
            }




            /// <summary>
            /// Yields the CRC as an int when the id's other part is a Crc32, otherwise null.
            /// </summary>
            private int? GetCheckSum(FileID fileId)
            {
                Crc32 crc = fileId.otherID as Crc32;

                if (crc != null)
                {
                    return (int)(crc.Crc);
                }

                return null;
            }




            /// <summary>
            /// The stopwatch wraps the whole pass, and the content magic factor is computed once
            /// from filterChartSize. Pre-uploaded ids are appended to the caller's fileIds in
            /// processing order.
            /// </summary>
            private void UpdateFileId(AfterContentLoadedInfo fileDataStorage, EID document, ICollection<IContent> files, int fileNameCodes, DateTime? lastModifiedDate, int filterChartSize, IList<FileID> fileIds)
            {
                using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, NorneniaArchiveAccessClient.Translate(70844), new Object[] { fileDataStorage.Storages, files.Count }))
                {
                    try
                    {
                        int magicFactor = fileDataStorage.Storages.GetMagicFactor(filterChartSize);

                        foreach (IContent file in files)
                        {
                            // Contents whose id is already set and not a FileIdDuplicate are not
                            // uploaded again; their extensions are still checked below.
                            if (file.File.Id.IsEmpty())
                            {
                                // új

                                FileID fileId = PreUploadFile(fileDataStorage, document, file.ConId, file.File, magicFactor, fileNameCodes, lastModifiedDate);

                                AddUserProps(fileDataStorage, file, fileId);

                                fileIds.Add(fileId);

                                ((NorneniaFileInfo)file.File).clientChanges = true;
                            }
                            else if (file.File.Id.OtherID is FileIdDuplicate fileIdDuplicate)
                            {
                                FileID fileId = PreUploadFile(fileDataStorage, document, file.ConId, fileIdDuplicate, file.File, magicFactor, fileNameCodes, lastModifiedDate);

                                AddUserProps(fileDataStorage, file, fileId);

                                fileIds.Add(fileId);

                                ((NorneniaFileInfo)file.File).clientChanges = true;
                            }


                            foreach (IExtension ex in file.Extensions)
                            {
                                // Preview extensions use the preview factor and the caller's
                                // fileNameCodes; all other extensions use the storage default and
                                // 0.
                                int magicFactorExtensions = (ex.ExType == ExtensionType.Preview) ? fileDataStorage.Storages.GetPreviewMagicFactor(filterChartSize) : fileDataStorage.Storages.DefaultMagicFactor;
                                int fileNameCodesExtensions = (ex.ExType == ExtensionType.Preview) ? fileNameCodes : 0;

                                if (ex.File.Id.IsEmpty())
                                {
                                    // új
                                    fileIds.Add(PreUploadFile(fileDataStorage, document, ex.ExtId, ex.File, magicFactorExtensions, fileNameCodesExtensions, lastModifiedDate));
                                    ((NorneniaFileInfo)ex.File).clientChanges = true;
                                }
                                else if (ex.File.Id.OtherID is FileIdDuplicate extensionIdDuplicate)
                                {
                                    fileIds.Add(PreUploadFile(fileDataStorage, document, ex.ExtId, extensionIdDuplicate, ex.File, magicFactorExtensions, fileNameCodesExtensions, lastModifiedDate));
                                    ((NorneniaFileInfo)ex.File).clientChanges = true;
                                }

                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // On any failure the error is logged, every id gathered in fileIds so far
                        // is rolled back, and the exception is rethrown with its original stack.
                        log.Error(string.Format(NorneniaArchiveAccessClient.Translate(70875), document), ex);
                        RollbackPre(fileDataStorage, fileIds);
                        throw;
                    }
                }


            }

            /// <summary>
            /// HSM ids leave the path and checksum properties null; other ids take SavedPath and
            /// CheckSum from the local storage entry for that id.
            /// </summary>
            private void AddUserProps(IContent file, FileID fileId)
            {
                if (fileId.IsHsm())
                {
                    SetUserProp(file.UserProps, NorneniaArchiveAccessClient.Translate(58026), null);

                    SetUserProp(file.UserProps, NorneniaArchiveAccessClient.Translate(58057), null);
                }
                else
                {
                    var norneniaFileInfo = NorneniaLocalStorage.GetObjectOrDefault(fileId);

                    SetUserProp(file.UserProps, NorneniaArchiveAccessClient.Translate(58026), norneniaFileInfo.SavedPath);

                    SetUserProp(file.UserProps, NorneniaArchiveAccessClient.Translate(58057), norneniaFileInfo.CheckSum);

                }




                // With duplicate checking on, one property gets a fixed translated value, two are
                // cleared and one gets the file's CRC, or null when the id has no Crc32.
                if (config.UseDupFileCheck)
                {
                    SetUserProp(file.UserProps, NorneniaArchiveAccessClient.Translate(70958),
                               NorneniaArchiveAccessClient.Translate(70339));

                    SetUserProp(file.UserProps, NorneniaArchiveAccessClient.Translate(70979), null);

                    SetUserProp(file.UserProps, NorneniaArchiveAccessClient.Translate(71008), null);

                    SetUserProp(file.UserProps, NorneniaArchiveAccessClient.Translate(71025), GetCheckSum(fileId));
                }



            }

            /// <summary>
            /// Sets one fixed translated value into the property, if the document defines it.
            /// </summary>
            private void HtmlArchiveProps(InternalDoc doc)
            {
                SetPropertyIfExists(doc.UserProps, NorneniaArchiveAccessClient.Translate(70798),
                         value => value.SetValue(NorneniaArchiveAccessClient.Translate(70803), true));
            }

            private void OutlookArchiveProps(InternalDoc doc, OutlookStorage.Message msgDocObj)
            {
                // Only a document at version 1, which UpdateDocProps assigns on creation, gets the
                // Outlook marker value.
                if (doc.Version == 1)
                {
                    SetPropertyIfExists(doc.UserProps, NorneniaArchiveAccessClient.Translate(70798),
                        value => value.SetValue(NorneniaArchiveAccessClient.Translate(70809), true));
                }
            }

            /// <summary>
            /// EML overload, picked by the static type of the second argument; it writes a
            /// different marker value under the same version-1 rule.
            /// </summary>
            private void OutlookArchiveProps(InternalDoc doc, EmlFile msgDocObj)
            {
                if (doc.Version == 1)
                {
                    SetPropertyIfExists(doc.UserProps, NorneniaArchiveAccessClient.Translate(70798),
                        value => value.SetValue(NorneniaArchiveAccessClient.Translate(70368), true));
                }
            }

            /// <summary>
            /// Sorting is required because the removal routines look characters up with
            /// Array.BinarySearch.
            /// </summary>
            private static char[] InitInvalidFileNameChars()
            {
                char[] invalidPathChars = System.IO.Path.GetInvalidFileNameChars();
                Array.Sort(invalidPathChars);
                return invalidPathChars;
            }

            /// <summary>
            /// Each invalid character is replaced by replaceWith. A call with only a name binds to
            /// the one-parameter overload below, because C# prefers a candidate that needs no
            /// default arguments.
            /// </summary>
            private string RemoveInvalidFileNameChars(string name, string replaceWith = "")
            {
                var txt = new StringBuilder(name.Length);

                // A negative BinarySearch result means the character is not in the sorted invalid
                // set, so it is kept.
                foreach (char _char in name)
                    if (Array.BinarySearch(cf6af2a202e1e892e9301bda2b2592e1c, _char) < 0) txt.Append(_char); else txt.Append(replaceWith);

                return txt.ToString();
            }
            private string RemoveInvalidFileNameChars(string name)
            {
                // Null passes through as null; invalid characters are dropped rather than
                // replaced.
                if (name == null) return null;

                var txt = new StringBuilder(name.Length);

                foreach (char _char in name)
                    if (Array.BinarySearch(cf6af2a202e1e892e9301bda2b2592e1c, _char) < 0) txt.Append(_char);

                return txt.ToString();
            }
        }

    }
}
