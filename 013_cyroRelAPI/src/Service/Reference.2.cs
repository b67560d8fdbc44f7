namespace cyroRel.API.Service {

#if DUPLICATE_OF_059 // repeat of the 059 type (the built copy)
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="DailySchedule", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Archive.Jobs")]
    public class DailySchedule : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Holds members in the service's data that this contract does not declare, so sending the
        /// object back does not drop them. NonSerialized keeps it out of the binary serialization
        /// enabled by SerializableAttribute.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// Lets a binary stream without this field still deserialize. The field then keeps its
        /// default value, for example 0 for RecurSeconds.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RecurSecondsField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private cyroRel.API.Service.Days ScheduleDaysField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private cyroRel.API.Service.Time StartTimeField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private cyroRel.API.Service.Time StopTimeField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int RecurSeconds {
            get {
                return this.RecurSecondsField;
            }
            set {
                // The event fires only on an actual change, so setting the same value again raises
                // nothing.
                if ((this.RecurSecondsField.Equals(value) != true)) {
                    this.RecurSecondsField = value;
                    this.RaisePropertyChanged("RecurSeconds");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public cyroRel.API.Service.Days ScheduleDays {
            get {
                return this.ScheduleDaysField;
            }
            set {
                if ((this.ScheduleDaysField.Equals(value) != true)) {
                    this.ScheduleDaysField = value;
                    this.RaisePropertyChanged("ScheduleDays");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public cyroRel.API.Service.Time StartTime {
            get {
                return this.StartTimeField;
            }
            set {
                // Compares by reference, so assigning a different instance with equal content
                // still raises PropertyChanged, and assigning the same instance again raises
                // nothing.
                if ((object.ReferenceEquals(this.StartTimeField, value) != true)) {
                    this.StartTimeField = value;
                    this.RaisePropertyChanged("StartTime");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public cyroRel.API.Service.Time StopTime {
            get {
                return this.StopTimeField;
            }
            set {
                if ((object.ReferenceEquals(this.StopTimeField, value) != true)) {
                    this.StopTimeField = value;
                    this.RaisePropertyChanged("StopTime");
                }
            }
        }
        
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            // The handler is copied first so that a subscriber removed on another thread between
            // the null check and the call cannot cause a null reference.
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
#endif

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="LocalizationCopy", Namespace="http://schemas.datacontract.org/2004/07/wpcommon")]
    public class LocalizationCopy : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdNewField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdOldField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// An int left unset reads as 0, so 0 cannot be told apart from a missing id.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int IdNew {
            get {
                return this.IdNewField;
            }
            set {
                if ((this.IdNewField.Equals(value) != true)) {
                    this.IdNewField = value;
                    this.RaisePropertyChanged("IdNew");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int IdOld {
            get {
                return this.IdOldField;
            }
            set {
                if ((this.IdOldField.Equals(value) != true)) {
                    this.IdOldField = value;
                    this.RaisePropertyChanged("IdOld");
                }
            }
        }
        
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

#if DUPLICATE_OF_059 // repeat of the 059 type (the built copy)
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="FileDownloadPartAndCheckSum", WrapperNamespace="http://www.storage-vendor.example/webservices/NORNENIA-STORAGE/", IsWrapped=true)]
    public class FileDownloadPartAndCheckSumRequest {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.storage-vendor.example/webservices/NORNENIA-STORAGE/", Order=0)]
        public cyroRel.API.Service.NorneniaFileHandle id;
        
        /// <summary>
        /// A long offset lets a part start beyond the int range, while each part's length stays
        /// limited to int.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.storage-vendor.example/webservices/NORNENIA-STORAGE/", Order=1)]
        public long offset;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.storage-vendor.example/webservices/NORNENIA-STORAGE/", Order=2)]
        public int length;
        
        /// <summary>
        /// Lets the serializer or a caller create an empty message and then set the fields one by
        /// one.
        /// </summary>
        public FileDownloadPartAndCheckSumRequest() {
        }
        
        public FileDownloadPartAndCheckSumRequest(cyroRel.API.Service.NorneniaFileHandle id, long offset, int length) {
            this.id = id;
            this.offset = offset;
            this.length = length;
        }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="FileDownloadPartAndCheckSumResponse", WrapperNamespace="http://www.storage-vendor.example/webservices/NORNENIA-STORAGE/", IsWrapped=true)]
    public class FileDownloadPartAndCheckSumResponse {
        
        /// <summary>
        /// The file bytes and checkSum arrive together in one response, in this element order.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.storage-vendor.example/webservices/NORNENIA-STORAGE/", Order=0)]
        public byte[] FileDownloadPartAndCheckSumResult;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.storage-vendor.example/webservices/NORNENIA-STORAGE/", Order=1)]
        public string checkSum;
        
        public FileDownloadPartAndCheckSumResponse() {
        }
        
        /// <summary>
        /// Stores the given array and string exactly as passed, with no checks on length or null.
        /// </summary>
        public FileDownloadPartAndCheckSumResponse(byte[] FileDownloadPartAndCheckSumResult, string checkSum) {
            this.FileDownloadPartAndCheckSumResult = FileDownloadPartAndCheckSumResult;
            this.checkSum = checkSum;
        }
    }
#endif
}
