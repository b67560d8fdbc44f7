/*
 * Bindable row for one file in the sync status list. It holds the file's name, status, message and
 * last exception, and derives an error text and a file-type icon from them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using cyroRel.Common;
using cyroRel.Forms;
using Nornenia.Unify.Common;
using Prism.Mvvm;

namespace cyroRel.Sync
{
    public class SyncListItem : BindableBase
    {
        public SyncListItem()
        {
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        private SyncStatus _status;
        public SyncStatus Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value); }
        }

        private string _syncMessage;
        public string SyncMessage
        {
            get { return _syncMessage; }
            set { SetProperty(ref _syncMessage, value); }
        }

        private Exception _exception;
        public Exception Exception
        {
            get { return _exception; }
            set
            {
                // ExceptionMessage is derived from Exception, so bindings to it are told to
                // re-read whenever Exception changes.
                SetProperty(ref _exception, value);
                RaisePropertyChanged(nameof(ExceptionMessage));
            }
        }

        public string ExceptionMessage
        {
            // Null both when there is no exception and when its message is empty, so a view can
            // hide the text in either case.
            get { return Exception == null || string.IsNullOrEmpty(Exception.Message) ? null : Exception.Message; }
        }

        public BitmapSource Image
        {
            get
            {
                // Computed on each read from the extension of the name; for example, report.pdf
                // gives .pdf.
                return IconReader.GetIconFromExtension(Path.GetExtension(_name));
            }
        }

        public override string ToString()
        {
            return $"{nameof(SyncListItem)}: {nameof(Name)}='{Name.ToStringEx()}', {nameof(Status)}='{Status.ToStringEx()}', {nameof(SyncMessage)}='{SyncMessage.ToStringEx()}', {nameof(Exception)}='{Exception.ToStringEx()}'";
        }
    }
}
