/*
 * Describes the folder and document rights granted to one principal, either a user or a group, and
 * offers static helpers to build and check them. The factories fill in either a single FullAccess
 * value or a fixed read-only set. Validate requires exactly one principal id, and
 * AddOrUpdatePrincipalRights runs it before keeping at most one entry per (GroupId, UserId) pair
 * in a caller's list. ExtendedPrincipalRights is registered as a protobuf subtype, so both types
 * share these fields and helpers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Diagnostics;
using ProtoBuf;
using System;


namespace Nornenia.Security
{
    [Serializable]
    [ProtoContract]
    [DataContract(
        Name = "AssignedRights",
        Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Security")]
    [DebuggerDisplay("UserId={UserId} UserDisplayName={UserDisplayName}, GroupId={GroupId} GroupDisplayName={GroupDisplayName}")]
    [ProtoInclude(100, typeof(ExtendedPrincipalRights))]
    public class AssignedRights
    {
        public AssignedRights()
        {
            // Both sets start empty rather than null, so Validate and the duplicate checks can
            // enumerate them at once.
            this.FolderRights = new HashSet<FolderRights>();
            this.DocumentRights = new HashSet<DocumentRights>();
        }

        [DataMember(Name = "UserId")]
        [ProtoMember(1)]
        public int UserId { get; set; }

        [DataMember(Name = "GroupId")]
        [ProtoMember(2)]
        public int GroupId { get; set; }

        [DataMember(Name = "UserDisplayName")]
        [ProtoMember(3)]
        public string UserDisplayName { get; set; }

        [DataMember(Name = "GroupDisplayName")]
        [ProtoMember(4)]
        public string GroupDisplayName { get; set; }

        [DataMember(Name = "FolderRights")]
        [ProtoMember(5)]
        public HashSet<FolderRights> FolderRights { get; set; }

        [DataMember(Name = "DocumentRights")]
        [ProtoMember(6)]
        public HashSet<DocumentRights> DocumentRights { get; set; }

        /// <summary>
        /// Restores empty sets after deserialization when the payload left them null, because the
        /// constructor may not have run; without this, ValidateFolderRights would throw on a null
        /// source.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            if (this.FolderRights == null)
            {
                this.FolderRights = new HashSet<FolderRights>();
            }
            if (this.DocumentRights == null)
            {
                this.DocumentRights = new HashSet<DocumentRights>();
            }
        }

        /// <summary>
        /// A new set is built on each call, so callers can change the result without affecting
        /// later calls.
        /// </summary>
        protected static HashSet<FolderRights> GetReadOnlyFolderRights()
        {
            return new HashSet<FolderRights>()
            {
                Nornenia.Security.FolderRights.Read,
                Nornenia.Security.FolderRights.Export,
                Nornenia.Security.FolderRights.SetReminder,
                Nornenia.Security.FolderRights.Share,
            };
        }

        protected static HashSet<DocumentRights> GetReadOnlyDocumentRights()
        {
            return new HashSet<DocumentRights>()
            {
                Nornenia.Security.DocumentRights.OcrAllowed,
                Nornenia.Security.DocumentRights.PrintAllowed,
                Nornenia.Security.DocumentRights.Read,
                Nornenia.Security.DocumentRights.SaveIsAllowed,
                Nornenia.Security.DocumentRights.SendByEmailIsAllowed,
                Nornenia.Security.DocumentRights.StartWorkflow,
                Nornenia.Security.DocumentRights.ViewAnnotation,
                Nornenia.Security.DocumentRights.ViewContents,
                Nornenia.Security.DocumentRights.ViewPdf,
                Nornenia.Security.DocumentRights.ViewTiff,
                Nornenia.Security.DocumentRights.SetReminder,
                Nornenia.Security.DocumentRights.Share,
                Nornenia.Security.DocumentRights.CopyIsAllowed,
            };
        }

        /// <summary>
        /// A zero id means "not set": UserId 5 with GroupId 0 passes, 0 and 0 fails, and 5 and 3
        /// fails. Only once the principal check passes are the rights sets checked.
        /// </summary>
        public virtual void Validate()
        {
            if (this.UserId == 0 && this.GroupId == 0)
            {
                throw new ArgumentException("The rights must be assigned for users or groups.");
            }

            if (this.UserId != 0 && this.GroupId != 0)
            {
                throw new ArgumentException("The rights can be assigned for users or groups but not to both of them.");
            }

            ValidateFolderRights(this.FolderRights);

            ValidateDocumentRights(this.DocumentRights);
        }

        /// <summary>
        /// With neither id given, both ids become 0 and the result fails Validate. readOnly swaps
        /// the single FullAccess flag for the fixed read-only sets.
        /// </summary>
        public static AssignedRights GetPrincipalFullRights(int? userId = null, int? groupId = null, bool readOnly = false)
        {
            return new AssignedRights()
            {
                UserId = userId ?? 0,
                GroupId = groupId ?? 0,
                FolderRights = !readOnly ? new HashSet<FolderRights>() { Nornenia.Security.FolderRights.FullAccess } : GetReadOnlyFolderRights(),
                DocumentRights = !readOnly ? new HashSet<DocumentRights>() { Nornenia.Security.DocumentRights.FullAccess } : GetReadOnlyDocumentRights(),
            };
        }

        /// <summary>
        /// Users come first, then groups. For example, userIds [5, 7] and groupIds [3] give three
        /// entries: user 5, user 7, then group 3. Passing both as null returns an empty list.
        /// </summary>
        public static List<AssignedRights> GetPrincipalFullRightList(List<int> userIds = null, List<int> groupIds = null, bool readOnly = false)
        {
            var result = new List<AssignedRights>();

            if (userIds != null)
	        {               
                // This replaces the empty list made above with a new list, which is safe because
                // nothing has been added yet.
                result = userIds.Select(id => GetPrincipalFullRights(userId: id, readOnly: readOnly)).ToList();
	        }

            if (groupIds != null)
	        {
                result.AddRange(groupIds.Select(id => GetPrincipalFullRights(groupId: id, readOnly: readOnly)).ToList());
            }

            return result;
        }

        /// <summary>
        /// Lists every declared FolderRights value except the NoAccess and FullAccess markers.
        /// Except also drops repeated values, and the result is evaluated lazily on each
        /// enumeration.
        /// </summary>
        public static IEnumerable<FolderRights> GetAllFolderRights()
        {
            var rights = Enum.GetValues(typeof(FolderRights)).Cast<FolderRights>()
                .Except(new[] { Nornenia.Security.FolderRights.NoAccess, Nornenia.Security.FolderRights.FullAccess });
            return rights;
        }
    
        public static IEnumerable<DocumentRights> GetAllDocumentRights()
        {
            var rights = Enum.GetValues(typeof(DocumentRights)).Cast<DocumentRights>()
                .Except(new[] { Nornenia.Security.DocumentRights.NoAccess, Nornenia.Security.DocumentRights.FullAccess });
            return rights;
        }

        /// <summary>
        /// Groups the set by value and throws if any value appears more than once. A null set makes
        /// the LINQ query throw ArgumentNullException.
        /// </summary>
        public static void ValidateFolderRights(HashSet<FolderRights> rights)
        {
            var duplicatedRights = from a in rights
                       group a by a into tRights
                       where tRights.Count() > 1
                       select tRights.Key;
            if (duplicatedRights.Any())
            {
                throw new ArgumentException("Duplicate folder rights found in the assigned rights of the ACL.");
            }
        }

        public static void ValidateDocumentRights(HashSet<DocumentRights> rights)
        {
            var duplicatedRights = from a in rights
                                   group a by a into tRights
                                   where tRights.Count() > 1
                                   select tRights.Key;
            if (duplicatedRights.Any())
            {
                throw new ArgumentException("Duplicate document rights found in the assigned rights of the ACL.");
            }
        }

        /// <summary>
        /// Mutates and returns the list it is given, which must not be null. The new entry is
        /// validated first, so an invalid one throws before the list changes. An entry with the
        /// same (GroupId, UserId) pair is replaced, not merged.
        /// </summary>
        public static List<AssignedRights> AddOrUpdatePrincipalRights(List<AssignedRights> assignedRightsList, AssignedRights assignedRights)
        {
            assignedRights.Validate();

            var existing = assignedRightsList.Find(a => a.GroupId == assignedRights.GroupId && a.UserId == assignedRights.UserId);

            if (existing == null)
            {
                assignedRightsList.Add(assignedRights);
            }
            else
            {
                // Removing and then appending moves the replaced principal to the end: [user 5,
                // group 3] plus a new user 5 becomes [group 3, user 5]. Any earlier duplicates of
                // the pair are removed as well.
                assignedRightsList.RemoveAll(a => a.GroupId == assignedRights.GroupId && a.UserId.Equals(assignedRights.UserId));
                assignedRightsList.Add(assignedRights);
            }

            return assignedRightsList;
        }
    }
}
