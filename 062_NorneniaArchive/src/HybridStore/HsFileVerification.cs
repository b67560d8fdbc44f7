namespace Nornenia.Archive.HybridStore
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public class HsFileVerification : object, System.ComponentModel.INotifyPropertyChanged
    {

        private string errorMessageField;

        private string fullPathField;

        private int locationCounterField;

        private bool locationCounterFieldSpecified;

        private int locationIdField;

        private bool locationIdFieldSpecified;

        private HybridStoreStatus statusCodeField;

        private bool statusCodeFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 0)]
        public string ErrorMessage
        {
            get
            {
                return this.errorMessageField;
            }
            set
            {
                this.errorMessageField = value;
                this.RaisePropertyChanged("ErrorMessage");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 1)]
        public string FullPath
        {
            get
            {
                return this.fullPathField;
            }
            set
            {
                this.fullPathField = value;
                this.RaisePropertyChanged("FullPath");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public int LocationCounter
        {
            get
            {
                return this.locationCounterField;
            }
            set
            {
                this.locationCounterField = value;
                this.RaisePropertyChanged("LocationCounter");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LocationCounterSpecified
        {
            get
            {
                return this.locationCounterFieldSpecified;
            }
            set
            {
                this.locationCounterFieldSpecified = value;
                this.RaisePropertyChanged("LocationCounterSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public int LocationId
        {
            get
            {
                return this.locationIdField;
            }
            set
            {
                this.locationIdField = value;
                this.RaisePropertyChanged("LocationId");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LocationIdSpecified
        {
            get
            {
                return this.locationIdFieldSpecified;
            }
            set
            {
                this.locationIdFieldSpecified = value;
                this.RaisePropertyChanged("LocationIdSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 4)]
        public HybridStoreStatus StatusCode
        {
            get
            {
                return this.statusCodeField;
            }
            set
            {
                this.statusCodeField = value;
                this.RaisePropertyChanged("StatusCode");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StatusCodeSpecified
        {
            get
            {
                return this.statusCodeFieldSpecified;
            }
            set
            {
                this.statusCodeFieldSpecified = value;
                this.RaisePropertyChanged("StatusCodeSpecified");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
