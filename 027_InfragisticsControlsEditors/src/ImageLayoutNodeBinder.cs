/*
 * Keeps a WPF Image and two ImageContainer elements, the outer area and the clipping host, in step
 * with an ImageLayoutNode's sizes, source and transforms. The constructor subscribes to the node's
 * PropertyChanged and then copies every value once. Each later notification copies only the named
 * value, or all of them when the name is null or empty, and then asks the document view to refresh
 * its layer layout. Dispose detaches the handler and clears every reference, so it should run once
 * the elements stop showing this node.
 */
using System.ComponentModel;
using System.Windows.Media;
using Infragistics.Controls.Editors.Primitives;
using Infragistics.Documents.RichText;

namespace Infragistics.Controls.Editors
{
    /// <summary>
    /// Handles propagation of changes of XamRichTextEditor's Image Layout Node to Document View visual components.
    /// </summary>
    internal class ImageLayoutNodeBinder
    {
        private ImageLayoutNode _imageLayoutNode;
        private ImageContainer _imageClippingHost;
        private ImageContainer _imageOuterContainer;
        private System.Windows.Controls.Image _image;
        private RichDocumentView _documentView;

        #region Constructor & Dispose

        internal ImageLayoutNodeBinder(RichDocumentView documentView, ImageLayoutNode imageLayoutNode, 
            ImageContainer imageClippingHost, ImageContainer imageOuterContainer, System.Windows.Controls.Image image)
        {
            _imageLayoutNode = imageLayoutNode;
            // The node's event now holds a delegate to this binder, which keeps the binder
            // reachable from the node until Dispose removes it.
            imageLayoutNode.PropertyChanged += this.imageLayoutNode_PropertyChanged;
            
            _imageClippingHost = imageClippingHost;
            _imageOuterContainer = imageOuterContainer;
            _image = image;
            _documentView = documentView;

            // Without this first full copy, the elements would keep their defaults until the node
            // raised its first change.
            this.InitializeElementProperties();
        }

        internal void Dispose()
        {
            // Unsubscribing comes before the fields are nulled, so a later notification cannot
            // reach a handler that would dereference null fields.
            _imageLayoutNode.PropertyChanged -= imageLayoutNode_PropertyChanged;

            _imageLayoutNode = null;
            _imageClippingHost = null;
            _imageOuterContainer = null;
            _image = null;
            _documentView = null;
        }

        #endregion //Constructor & Dispose

        #region Private Methods

        #region InitializeElementProperties

        /// <summary>
        /// Copies all nine values: four onto the image (width, height, source, transform), two onto
        /// the outer container, and three onto the clipping host. The explicit cast assumes the
        /// node's ImageSource value is an ImageSource.
        /// </summary>
        private void InitializeElementProperties()
        {
            _image.Width = _imageLayoutNode.ImageWidth;
            _image.Height = _imageLayoutNode.ImageHeight;
            _image.Source = (ImageSource)_imageLayoutNode.ImageSource;
            _image.RenderTransform = _imageLayoutNode.RenderTransform;

            _imageOuterContainer.Width = _imageLayoutNode.ImageOuterAreaWidth;
            _imageOuterContainer.Height = _imageLayoutNode.ImageOuterAreaHeight;

            _imageClippingHost.Width = _imageLayoutNode.ImageCropAreaWidth;
            _imageClippingHost.Height = _imageLayoutNode.ImageCropAreaHeight;
            _imageClippingHost.RenderTransform = _imageLayoutNode.ImageCropAreaRenderTransform;
        }

        #endregion //InitializeElementProperties

        #region imageLayoutNode_PropertyChanged

        private void imageLayoutNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // By the INotifyPropertyChanged convention, a null or empty name means every property
            // may have changed, so all values are copied again.
            if (string.IsNullOrEmpty(e.PropertyName))
            {
                this.InitializeElementProperties();
            }
            else
            {
                // Case labels must match the node's property names exactly. An unknown name
                // reaches the default branch and copies nothing.
                switch (e.PropertyName)
                {
                    case "ImageWidth":
                        _image.Width = _imageLayoutNode.ImageWidth;
                        break;
                    case "ImageHeight":
                        _image.Height = _imageLayoutNode.ImageHeight;
                        break;
                    case "ImageSource":
                        _image.Source = (ImageSource)_imageLayoutNode.ImageSource;
                        break;
                    case "RenderTransform":
                        _image.RenderTransform = _imageLayoutNode.RenderTransform;
                        break;
                    case "ImageOuterAreaWidth":
                        _imageOuterContainer.Width = _imageLayoutNode.ImageOuterAreaWidth;
                        break;
                    case "ImageOuterAreaHeight":
                        _imageOuterContainer.Height = _imageLayoutNode.ImageOuterAreaHeight;
                        break;
                    case "ImageCropAreaWidth":
                        _imageClippingHost.Width = _imageLayoutNode.ImageCropAreaWidth;
                        break;
                    case "ImageCropAreaHeight":
                        _imageClippingHost.Height = _imageLayoutNode.ImageCropAreaHeight;
                        break;
                    case "ImageCropAreaRenderTransform":
                        _imageClippingHost.RenderTransform = _imageLayoutNode.ImageCropAreaRenderTransform;
                        break;
                    default:
                        break;
                }
            }

            // Runs after every notification, including the full copy and unknown names, so the
            // view relays out its layers once per event.
            _documentView.RefreshLayersLayout();
        }

        #endregion //imageLayoutNode_PropertyChanged

        #endregion //Private Methods
    }
}
