using System;
using cyroRel.API.Events;

namespace cyroRel.Forms.Controls.DocumentGrid
{
    /// <summary>
    /// Event wird nach einem wechsel des akitven Elements gefeuert um die im DocumentGrid aktiven Filter und Sortierungen auf das im Tree selektierte Element zu marshallen.
    /// </summary>
    public class DocumentGridIconClickedEvent : MonitorPubSubEvent<HierarchyDocumentVisual>
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public DocumentGridIconClickedEvent()
        {

        }
    }

    /// <summary>
    /// Event wird gefeuert um im EditorView das selektierte HierarchyDocumentVisual zu übergeben
    /// </summary>
    public class SelectedDocumentVisual : MonitorPubSubEvent<HierarchyDocumentVisual>
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public SelectedDocumentVisual()
        {

        }
    }

    /// <summary>
    /// Event wird gefeuert zum setzen der ItemUris an das DocumentGridViewModel wenn Dokumente vorselektiert geöffnet werden sollen
    /// </summary>
    public class DocumentGridAddItemUrisForPreselect : MonitorPubSubEvent<string[]>
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public DocumentGridAddItemUrisForPreselect()
        {

        }
    }

    /// <summary>
    /// Event wird gefeuert um im Dokument eine Zeile zu selektieren anhand einer ItemUri ´nornenia-item://{Hierarchy}@s={PrimaryKeyValue}´
    /// </summary>
    public class JumpToDoc : MonitorPubSubEvent<string>
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public JumpToDoc()
        {
           
        }
    }

    /// <summary>
    /// Aktiviert das aktuell im Dokumentgrid selektierte Object indem die im Preview3DViewModel gecachte URI erneut gepublished wird.
    /// </summary>
    public class DocumentActivateCurrentSelectedDoc : MonitorPubSubEvent<object>
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public DocumentActivateCurrentSelectedDoc()
        {
            
        }
    }

    /// <summary>
    /// Payload is an untyped object; publishers and subscribers must agree on what it holds.
    /// </summary>
    public class LayoutSaveAsDefault : MonitorPubSubEvent<object>
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public LayoutSaveAsDefault()
        {

        }
    }

    /// <summary>
    /// A separate type from LayoutSaveAsDefault, so subscribers tell the two saves apart by event
    /// type alone.
    /// </summary>
    public class LayoutSaveUserAsDefault : MonitorPubSubEvent<object>
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public LayoutSaveUserAsDefault()
        {

        }
    }

    /// <summary>
    /// Also an untyped object payload; the event type alone signals the request.
    /// </summary>
    public class FieldChooserOpenCommandAction : MonitorPubSubEvent<object>
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public FieldChooserOpenCommandAction()
        {

        }
    }
}
