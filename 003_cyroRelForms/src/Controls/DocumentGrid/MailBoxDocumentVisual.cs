/*
 * A view model for one row of a mailbox document grid. It carries the mail's metadata as plain
 * auto-properties, along with its extension and status icons. It also exposes an OpenFastViewer
 * command that opens a preview window for a row's ItemUri. The ToString override puts every
 * metadata value into one readable line.
 */
using System;
using System.Windows.Input;
using cyroRel.Common.WPF;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using cyroRel.Forms.ViewModel;
using cyroRel.Forms.Controls.Preview;

namespace cyroRel.Forms.Controls.DocumentGrid
{
    /// <summary>
    /// MailBoxDocumentVisual is a ViewModelBase.
    /// </summary>
    public class MailBoxDocumentVisual : ViewModelBase
    {
        #region Properties

        public string SUBJECT { get; set; }
        public DateTime? RECEIVEDDATE { get; set; }
        public string DOCNAME { get; set; }
        public string TO { get; set; }
        public string FROM { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public ItemURI ItemUri { get; set; }
        public string WEBDAVNAME { get; set; }
        public int ATTACHMENTCOUNT { get; set; }
        public int VERSION { get; set; }
        public DateTime? MODIFIEDDATE { get; set; }
        #region Icon Visual

        /// <summary>
        /// Icon chosen for the document's file extension, bound separately from the metadata
        /// columns.
        /// </summary>
        public ExtensionIconVisual ExtensionIcon { get; set; }

        public ItemStatusIcons IconItemStatus { get; set; }

        #endregion


        /// <summary>
        /// Counts are written directly, while strings, dates and ItemUri go through ToStringEx.
        /// </summary>
        public override string ToString()
        {
            return $"MailBoxDocumentVisual: SUBJECT='{SUBJECT.ToStringEx()}', RECEIVEDDATE='{RECEIVEDDATE.ToStringEx()}', DOCNAME='{DOCNAME.ToStringEx()}', TO='{TO.ToStringEx()}', FROM='{FROM.ToStringEx()}', CC='{CC.ToStringEx()}', BCC='{BCC.ToStringEx()}', ItemUri='{ItemUri.ToStringEx()}', WEBDAVNAME='{WEBDAVNAME.ToStringEx()}', ATTACHMENTCOUNT='{ATTACHMENTCOUNT}', VERSION='{VERSION}', MODIFIEDDATE='{MODIFIEDDATE.ToStringEx()}'";
        }

        #endregion



        public ICommand OpenFastViewer { get; set; }

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public MailBoxDocumentVisual()
        {
            // The command passes its parameter to OpenFastViewer_Execute, so the row to preview
            // comes from the binding and not from this instance.
            OpenFastViewer = new DelegateCommand<object>(new Action<object>(OpenFastViewer_Execute));
        }

        #endregion
        public void OpenFastViewer_Execute(object param)
        {
            // Any parameter that is not a MailBoxDocumentVisual, including null, makes the command
            // do nothing.
            var selectedDocumentVisual = param as MailBoxDocumentVisual;

            if (selectedDocumentVisual != null)
            {
                var winOpenFastViewer = new PreviewWindow(selectedDocumentVisual.ItemUri);

                // The close handler is registered before Show, so it is in place for the window's
                // whole lifetime.
                Helper.SetWindowCloseHandler(winOpenFastViewer);

                // Show opens the preview without blocking the grid.
                winOpenFastViewer.Show();
            }
        }
    }
}
