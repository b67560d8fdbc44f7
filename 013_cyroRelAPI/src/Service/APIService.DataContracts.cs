using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

using cyroRel.Common.Data;


namespace cyroRel.API.Service
{
    #region "PrincipalInfo"
    [Serializable]
    [DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "PrincipalInfo", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    [KnownType(typeof(UserDetails))]
    [KnownType(typeof(GroupDetails))]
    public class PrincipalInfo : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;

        [OptionalField]
        private UserDeletionState deletedField;

        [OptionalField]
        private string displayNameField;

        [OptionalField]
        private bool hiddenField;

        [OptionalField]
        private int idField;

        [OptionalField]
        private string logonNameField;

        [OptionalField]
        private string nameField;

        [OptionalField]
        private PrincipalSource principalSourceField;

        [OptionalField]
        private PrincipalType principalTypeField;

        [OptionalField]
        private Nullable<int> tenantIdField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }

        [DataMember(EmitDefaultValue = false)]
        public UserDeletionState Deleted
        {
            get { return this.deletedField; }
            set
            {
                if (!this.deletedField.Equals(value))
                {
                    this.deletedField = value;
                    this.RaisePropertyChanged("Deleted");
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string DisplayName
        {
            get { return this.displayNameField; }
            set
            {
                if ((object.ReferenceEquals(this.displayNameField, value) != true))
                {
                    this.displayNameField = value;
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public bool Hidden
        {
            get { return this.hiddenField; }
            set
            {
                if ((this.hiddenField.Equals(value) != true))
                {
                    this.hiddenField = value;
                    this.RaisePropertyChanged("Hidden");
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public int Id
        {
            get { return this.idField; }
            set
            {
                if ((this.idField.Equals(value) != true))
                {
                    this.idField = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string LogonName
        {
            get { return this.logonNameField; }
            set
            {
                if ((object.ReferenceEquals(this.logonNameField, value) != true))
                {
                    this.logonNameField = value;
                    this.RaisePropertyChanged("LogonName");
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string Name
        {
            get { return this.nameField; }
            set
            {
                if ((object.ReferenceEquals(this.nameField, value) != true))
                {
                    this.nameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public PrincipalSource PrincipalSource
        {
            get { return this.principalSourceField; }
            set
            {
                if ((this.principalSourceField.Equals(value) != true))
                {
                    this.principalSourceField = value;
                    this.RaisePropertyChanged("PrincipalSource");
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public PrincipalType PrincipalType
        {
            get { return this.principalTypeField; }
            set
            {
                if ((this.principalTypeField.Equals(value) != true))
                {
                    this.principalTypeField = value;
                    this.RaisePropertyChanged("PrincipalType");
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public Nullable<int> TenantId
        {
            get { return this.tenantIdField; }
            set
            {
                if ((this.tenantIdField.Equals(value) != true))
                {
                    this.tenantIdField = value;
                    this.RaisePropertyChanged("TenantId");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    #endregion
}
