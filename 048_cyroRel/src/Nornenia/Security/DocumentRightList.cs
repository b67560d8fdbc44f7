using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Security
{
    /// <summary>
    /// Document permissions list
    /// </summary>
    [ProtoContract]
    [DataContract(
        Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Security")]
    public class DocumentRightList
    {
        /// <summary>
        /// Flags
        /// </summary>
        [IgnoreDataMember]
        public DocumentRights Rights { get; set; }

        /// <summary>
        /// The flags travel as an int under the name "Rights", so serializers need no knowledge of
        /// the enum.
        /// </summary>
        [DataMember(Name = nameof(Rights))]
        [ProtoMember(1)]
        public int RightsAsInt
        {
            get { return (int) Rights; }
            set { Rights = (DocumentRights) value; }
        }

        private static DocumentRightList FullAccess()
        {
            return new DocumentRightList
            {
                Rights = DocumentRights.FullAccess
            };
        }

        /// <summary>
        /// True sets the flag bits and false clears them; other bits stay unchanged.
        /// </summary>
        private void AddFlag(DocumentRights flag, bool value)
        {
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
            Rights = DocumentRights.FullAccess;
        }

        private void DenyAll()
        {
            Rights = DocumentRights.NoAccess;
        }

        /// <summary>
        /// Document can be viewed
        /// </summary>
        public bool View => (Rights &
                             (DocumentRights.ViewContents | DocumentRights.OcrAllowed | DocumentRights.ViewPdf |
                              DocumentRights.ViewTiff)) != 0;

        /// <summary>
        /// Allowed to view Document Contents
        /// </summary>
        public bool ViewContents
        {
            // HasFlag is true only when every bit of the given value is set.
            get => Rights.HasFlag(DocumentRights.ViewContents);
            set => AddFlag(DocumentRights.ViewContents, value);
        }

        /// <summary>
        /// Allowed to view as PDF
        /// </summary>
        public bool ViewPdf
        {
            get => Rights.HasFlag(DocumentRights.ViewPdf);
            set => AddFlag(DocumentRights.ViewPdf, value);
        }

        /// <summary>
        /// Allowed to modify Document contents
        /// </summary>
        public bool ModifyAllowed
        {
            // Like most rights here, this reads as false unless Read and at least one view right
            // are also set, even when its own flag is set.
            get => View && Read && Rights.HasFlag(DocumentRights.ModifyAllowed);
            set => AddFlag(DocumentRights.ModifyAllowed, value);
        }

        /// <summary>
        /// Allowed to delete Document contents
        /// </summary>
        public bool DeleteContentsAllowed
        {
            get => View && Read && Rights.HasFlag(DocumentRights.DeleteAllowed);
            set => AddFlag(DocumentRights.DeleteAllowed, value);
        }

        /// <summary>
        /// Allowed to print
        /// </summary>
        public bool PrintAllowed
        {
            get => View && Read && Rights.HasFlag(DocumentRights.PrintAllowed);
            set => AddFlag(DocumentRights.PrintAllowed, value);
        }

        /// <summary>
        /// Allowed to Save Document contents to disk
        /// </summary>
        public bool SaveIsAllowed
        {
            get => View && Read && Rights.HasFlag(DocumentRights.SaveIsAllowed);
            set => AddFlag(DocumentRights.SaveIsAllowed, value);
        }

        /// <summary>
        /// Allowed to view as Tiff
        /// </summary>
        public bool ViewTiff
        {
            get => Rights.HasFlag(DocumentRights.ViewTiff);
            set => AddFlag(DocumentRights.ViewTiff, value);
        }

        /// <summary>
        /// Allowed to Apply OCR
        /// </summary>
        public bool OcrAllowed
        {
            // This and the other view rights do not depend on Read, because View is built from
            // them.
            get => Rights.HasFlag(DocumentRights.OcrAllowed);
            set => AddFlag(DocumentRights.OcrAllowed, value);
        }

        /// <summary>
        /// Allowed to view Annotations
        /// </summary>
        public bool ViewAnnotation
        {
            get => View && Read && Rights.HasFlag(DocumentRights.ViewAnnotation);
            set => AddFlag(DocumentRights.ViewAnnotation, value);
        }

        /// <summary>
        /// Allowed to modify Annotations
        /// </summary>
        public bool ModifyAnnotation
        {
            get => View && Read && Rights.HasFlag(DocumentRights.ModifyAnnotation);
            set => AddFlag(DocumentRights.ModifyAnnotation, value);
        }

        /// <summary>
        /// Allowed to Send by email
        /// </summary>
        public bool SendByEmailIsAllowed
        {
            get => View && Read && Rights.HasFlag(DocumentRights.SendByEmailIsAllowed);
            set => AddFlag(DocumentRights.SendByEmailIsAllowed, value);
        }

        /// <summary>
        /// Allowed to create Document
        /// </summary>
        public bool Create
        {
            get => View && Read && Rights.HasFlag(DocumentRights.Create);
            set => AddFlag(DocumentRights.Create, value);
        }

        /// <summary>
        /// Allowed to read
        /// </summary>
        public bool Read
        {
            // Read is independent of View, while most other getters require both.
            get => Rights.HasFlag(DocumentRights.Read);
            set => AddFlag(DocumentRights.Read, value);
        }

        /// <summary>
        /// Allowed to change permissions
        /// </summary>
        public bool ChangePermission
        {
            get => View && Read && Rights.HasFlag(DocumentRights.ChangePermission);
            set => AddFlag(DocumentRights.ChangePermission, value);
        }

        /// <summary>
        /// Allowed to copy
        /// </summary>
        public bool CopyIsAllowed
        {
            get => View && Read && Rights.HasFlag(DocumentRights.CopyIsAllowed);
            set => AddFlag(DocumentRights.CopyIsAllowed, value);
        }

        /// <summary>
        /// Allowed to cut
        /// </summary>
        public bool CutIsAllowed
        {
            get => View && Read && Rights.HasFlag(DocumentRights.CutIsAllowed);
            set => AddFlag(DocumentRights.CutIsAllowed, value);
        }

        /// <summary>
        /// Allowed to start workflow
        /// </summary>
        public bool StartWorkflow
        {
            get => View && Read && Rights.HasFlag(DocumentRights.StartWorkflow);
            set => AddFlag(DocumentRights.StartWorkflow, value);
        }
        /// <summary>
        /// Gets or sets the SetReminder permission
        /// </summary>
        public bool SetReminder
        {
            get => View && Read && Rights.HasFlag(DocumentRights.SetReminder);
            set => AddFlag(DocumentRights.SetReminder, value);
        }
                
        /// <summary>
        /// Gets or sets the ShareDocument permission
        /// </summary>
        public bool Share
        {
            // Setting a flag does not grant its getter; Share still reads false without Read and a
            // view right.
            get => View && Read && Rights.HasFlag(DocumentRights.Share);
            set => AddFlag(DocumentRights.Share, value);
        }

        /// <summary>
        /// All rights are allowed
        /// </summary>
        public static DocumentRightList AllAllowed => new DocumentRightList
        {
                Rights = DocumentRights.FullAccess
        };

        /// <summary>
        /// All rights are denied
        /// </summary>
        public static DocumentRightList AllDenied => new DocumentRightList
        {
                Rights = DocumentRights.NoAccess
        };

        /// <summary>
        /// A <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return Rights.ToString();
        }
    }
}
