using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Editors.Primitives;

namespace Infragistics.Controls.Editors
{
    /// <summary>
    /// Manages the AdornmentLayer objects associated with an EditorDocumentViewTextArea object.
    /// </summary>
    internal class AdornmentLayersManager
    {
        #region Member Variables

        private EditorDocumentViewTextArea _viewTextArea;
        private DocumentViewBase _documentView;
        private XamSyntaxEditor _syntaxEditor;

        /// <summary>
        /// Keys are the layer infos, so each AdornmentLayerInfo can own only one layer, and a
        /// second layer with the same info is ignored.
        /// </summary>
        private Dictionary<AdornmentLayerInfo, AdornmentLayer> _layers;

        #endregion // Member Variables

        #region Constructor

        /// <summary>
        /// Creates the AdornmentLayerManager object that manages the AdornmentLayer objects.
        /// </summary>
        internal AdornmentLayersManager(EditorDocumentViewTextArea viewTextArea)
        {
            // The text area, its view and its editor are all checked up front because the fields
            // below cache them and VerifyLayers uses them right away.
            CoreUtilities.ValidateNotNull(viewTextArea, "viewTextArea");
            CoreUtilities.ValidateNotNull(viewTextArea.DocumentView, "viewTextArea.DocumentView");
            CoreUtilities.ValidateNotNull(viewTextArea.DocumentView.SyntaxEditor, "viewTextArea.DocumentView.SyntaxEditor");

            this._viewTextArea = viewTextArea;
            this._documentView = viewTextArea.DocumentView;
            this._syntaxEditor = viewTextArea.DocumentView.SyntaxEditor;

            // By default, add the required layers.
            this.VerifyLayers();
        }

        #endregion // Constructor

        #region Private Methods

        /// <summary>
        /// Created on first use with room for about four layers; VerifyLayers adds five, so the
        /// dictionary grows once.
        /// </summary>
        private Dictionary<AdornmentLayerInfo, AdornmentLayer> Layers
        {
            get
            {
                if (this._layers == null)
                {
                    this._layers = new Dictionary<AdornmentLayerInfo, AdornmentLayer>(4);
                }

                return this._layers;
            }
        }

        #endregion // Private Methods

        #region Internal Methods

        #region AddAdornmentLayer

        internal void AddAdornmentLayer(AdornmentLayer adornmentLayerToAdd)
        {
            // A duplicate info returns without touching the children, so calling this twice with
            // the same info is harmless.
            if (!this.Layers.ContainsKey(adornmentLayerToAdd.AdornmentLayerInfo))
            {
                // Add the layer to our dictionary of layers.
                this.Layers.Add(adornmentLayerToAdd.AdornmentLayerInfo, adornmentLayerToAdd);

                // Fetch all the IAdornmentLayerPositioning objects ...
                List<ISupportPositioning> positionList = new List<ISupportPositioning>(this.Layers.Count);
                foreach (AdornmentLayerInfo li in this.Layers.Keys)
                {
                    positionList.Add(li);
                }

                // ... and sort them.
                bool isInfoValid;
                // All registered layer infos are sorted again on every add, so the insert index
                // shows where the new layer sits among every known layer.
                PositionSorter.Sort(positionList, out isInfoValid, null);
                // When the positioning info conflicts, the layer is still added, but its drawing
                // order against the other layers is not defined.
                if (!isInfoValid)
                {
                    SyntaxEditorUtilities.LogDebuggerError(1, "Layout", "Invalid ISupportPositioning info specified for one or more AdornmentLayers.  AdornmentLayer order will be undefined.");
                }

                // Find the new layer index and the layer index of the adornment layer to add.
                UIElementCollection children = this._viewTextArea.Children;
                int childCount = children.Count;
                // The index in the sorted list is used as a child index, which assumes the text
                // area's children are exactly these layers in the same order.
                int adornmentLayerToAddInsertIndex = positionList.IndexOf(adornmentLayerToAdd.AdornmentLayerInfo);

                // Do we need to add the layer at the end of the text area children collection? Or can we insert it at a given index?
                if (adornmentLayerToAddInsertIndex > -1)
                {
                    // An index past the end of the children is added at the end, since Insert
                    // would throw when the index exceeds the count.
                    if (adornmentLayerToAddInsertIndex >= childCount)
                    {
                        children.Add(adornmentLayerToAdd);
                    }
                    else
                    {
                        children.Insert(adornmentLayerToAddInsertIndex, adornmentLayerToAdd);
                    }
                }
            }
        }

        #endregion // AddAdornmentLayer

        #region GetAdornmentLayer

        /// <summary>
        /// Returns null when no layer is registered for the given info.
        /// </summary>
        internal AdornmentLayer GetAdornmentLayer(AdornmentLayerInfo adornmentLayerInfo)
        {
            if (this.Layers.ContainsKey(adornmentLayerInfo))
            {
                return this.Layers[adornmentLayerInfo];
            }

            return null;
        }

        #endregion // GetAdornmentLayer

        #region InvalidateAllLayers

        internal void InvalidateAllLayers()
        {
            foreach (AdornmentLayer al in this.Layers.Values)
            {
                al.InvalidateMeasure();
            }
        }

        #endregion // InvalidateAllLayers

        #region InvalidateLayer

        internal void InvalidateLayer(AdornmentLayerInfo layerInfo)
        {
            if (this.Layers.ContainsKey(layerInfo))
            {
                this.Layers[layerInfo].InvalidateMeasure();
            }
        }

        #endregion // InvalidateLayer

        #region RemoveAdornmentLayer

        /// <summary>
        /// The visual child and its dictionary entry are removed, so a later add with the same
        /// info, or VerifyLayers, can put it back.
        /// </summary>
        internal void RemoveAdornmentLayer(AdornmentLayer adornmentLayerToRemove)
        {
            AdornmentLayer registeredLayer;
            if (this.Layers.TryGetValue(adornmentLayerToRemove.AdornmentLayerInfo, out registeredLayer) && registeredLayer == adornmentLayerToRemove)
            {
                this.Layers.Remove(adornmentLayerToRemove.AdornmentLayerInfo);
            }

            if (this._viewTextArea.Children.Contains(adornmentLayerToRemove))
            {
                this._viewTextArea.Children.Remove(adornmentLayerToRemove);
            }
        }

        #endregion // RemoveAdornmentLayer

        #region RemoveAllAdornmentLayers

        /// <summary>
        /// Clears every child of the text area and the dictionary, so VerifyLayers can add the
        /// default layers again afterwards.
        /// </summary>
        internal void RemoveAllAdornmentLayers()
        {
            this._viewTextArea.Children.Clear();
            this.Layers.Clear();
        }

        #endregion // RemoveAllAdornmentLayers

        #region VerifyLayers

        /// <summary>
        /// Each check adds only a missing layer, so this can run again without making duplicates;
        /// the final stacking comes from sorting, not from this call order.
        /// </summary>
        internal void VerifyLayers()
        {
            // Add the text background rendering layer.
            if (!this.Layers.ContainsKey(AdornmentLayerInfo.TextBackground))
            {
                this.AddLayerPrivate(AdornmentLayerInfo.TextBackground);
            }

            // Add the selection adornment layer.
            if (!this.Layers.ContainsKey(AdornmentLayerInfo.Selection))
            {
                this.AddLayerPrivate(AdornmentLayerInfo.Selection);
            }

            // Add the visual validation error layer.
            if (!this.Layers.ContainsKey(AdornmentLayerInfo.SyntaxError))
            {
                this.AddLayerPrivate(AdornmentLayerInfo.SyntaxError);
            }

            // Add the text-foreground adornment layer.
            if (!this.Layers.ContainsKey(AdornmentLayerInfo.TextForeground))
            {
                this.AddLayerPrivate(AdornmentLayerInfo.TextForeground);
            }

            // Add the Caret adornment layer.
            if (!this.Layers.ContainsKey(AdornmentLayerInfo.Caret))
            {
                this.AddLayerPrivate(AdornmentLayerInfo.Caret);
            }
        }

        #endregion // VerifyLayers

        #endregion // Internal Methods

        #region Private Methods

        #region AddLayer

        private void AddLayerPrivate(AdornmentLayerInfo layerInfo)
        {
            AdornmentLayer adornmentLayer;
            // Only the layer whose key is "TextForeground" gets the text-drawing subclass; every
            // other key gets a plain AdornmentLayer.
            if (layerInfo.Key == "TextForeground")
            {
                adornmentLayer = new TextAdornmentLayer(this._documentView, layerInfo);
            }
            else
            {
                adornmentLayer = new AdornmentLayer(this._documentView, layerInfo);
            }

            this.AddAdornmentLayer(adornmentLayer);
        }

        #endregion // AddLayer

        #endregion // Private Methods
    }
}
