/*
 * Holds folder permissions as one FolderRights value combined bitwise, with a bool property per
 * permission that reads or sets one flag. Serializers see only the integer form, RightsAsInt,
 * which the data contract names Rights. Every permission getter other than Read also requires the
 * Read flag, while each setter changes only its own flag. AllAllowed and AllDenied hand out new
 * instances set to FullAccess or NoAccess.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Security
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Security")]
    [ProtoContract]
    public class FolderItemRightList
    {
        [IgnoreDataMember]
        public FolderRights Rights { get; set; }

        /// <summary>
        /// The enum is sent as its integer value; the setter casts back without checking, so bits
        /// with no named flag are kept.
        /// </summary>
        [DataMember(Name = "Rights")]
        [ProtoMember(1)]
        public int RightsAsInt
        {
            get => (int) Rights;
            set => Rights = (FolderRights) value;
        }

        private static FolderItemRightList FullAccess()
        {
            return new FolderItemRightList() {Rights = FolderRights.FullAccess};
        }

        private void AddFlag(FolderRights flag, bool value)
        {
            // true ORs the flag in; false clears just that flag and leaves the others as they are.
            if (value)
            {
                Rights |= flag;
            }
            else
            {
                Rights &= ~flag;
            }
        }

        private void AllowAll()
        {
            Rights = FolderRights.FullAccess;
        }

        private void DenyAll()
        {
            Rights = FolderRights.NoAccess;
        }

        public bool ModifyAllowed
        {
            // Example: Rights holding Modify but not Read reports false here; setting
            // ModifyAllowed = true on NoAccess sets the bit, but the getter stays false until Read
            // is also set.
            get => Read && Rights.HasFlag(FolderRights.Modify);
            set => AddFlag(FolderRights.Modify, value);
        }

        public bool DeleteAllowed
        {
            get => Read && Rights.HasFlag(FolderRights.Delete);
            set => AddFlag(FolderRights.Delete, value);
        }

        public bool Create
        {
            get => Read && Rights.HasFlag(FolderRights.Create);
            set => AddFlag(FolderRights.Create, value);
        }

        public bool Read
        {
            get => Rights.HasFlag(FolderRights.Read);
            // Clearing Read makes every other getter report false while their bits stay stored, so
            // setting Read again brings them back.
            set => AddFlag(FolderRights.Read, value);
        }

        public bool ChangePermission
        {
            get => Read && Rights.HasFlag(FolderRights.ChangePermissions);
            set => AddFlag(FolderRights.ChangePermissions, value);
        }

        public bool ExportAllowed
        {
            get => Read && Rights.HasFlag(FolderRights.Export);
            set => AddFlag(FolderRights.Export, value);
        }

        public bool ChangeFormatAllowed
        {
            get => Read && Rights.HasFlag(FolderRights.ChangeFormat);
            set => AddFlag(FolderRights.ChangeFormat, value);
        }

        public bool SetReminderAllowed
        {
            get => Read && Rights.HasFlag(FolderRights.SetReminder);
            set => AddFlag(FolderRights.SetReminder, value);
        }

        public bool StartWorkflowAllowed
        {
            get => Read && Rights.HasFlag(FolderRights.StartWorkflow);
            set => AddFlag(FolderRights.StartWorkflow, value);
        }

        public bool ShareAllowed
        {
            get => Read && Rights.HasFlag(FolderRights.Share);
            set => AddFlag(FolderRights.Share, value);
        }

        public bool CreateExternalUserAllowed
        {
            get => Read && Rights.HasFlag(FolderRights.CreateExternalUser);
            set => AddFlag(FolderRights.CreateExternalUser, value);
        }

        public static FolderItemRightList AllAllowed
        {
            // Builds a new instance on each access, so a caller can change the result without
            // affecting other callers.
            get
            {
                var rightList = new FolderItemRightList
                {
                    Rights = FolderRights.FullAccess
                };
                return rightList;
            }
        }

        public static FolderItemRightList AllDenied
        {
            get
            {
                var rightList = new FolderItemRightList
                {
                    Rights = FolderRights.NoAccess
                };
                return rightList;
            }
        }

        public override string ToString()
        {
            // Returns the enum's own text for the combined value.
            return Rights.ToString();
        }
    }
}
