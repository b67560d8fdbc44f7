/*
 * Resolves an SVG fill or stroke setting into a WPF brush: None yields null, an explicit type
 * returns the stored Brush, and Inherits looks up the node's inherited brush or falls back to the
 * caller's parent brush. Every non-null result passes through ApplyOpacity, which applies the
 * presentation node's fill or stroke opacity when one is set.
 */
namespace Infragistics.Controls
{
    using Brush = System.Windows.Media.Brush;

    internal class SVGBrush
    {
        public SVGBrushType  BrushType { get; internal set; }
        public SVGNode       Node      { get; internal set; }
        public SVGAttributeType AttributeType { get; internal set; }

        public Brush GetBrush(Brush parentBrush)
        {
            switch (BrushType)
            {
                case SVGBrushType.None:
                    return null;
                case SVGBrushType.Inherits:
                    if (Node != null)
                    {
                        var brush = Node.GetInheritedBrush(AttributeType);
                        if (brush != null)
                        {
                            switch (brush.BrushType)
                            {
                                case SVGBrushType.None:
                                    return null;
                                // An inherited setting that itself says Inherits resolves to the
                                // parent brush passed in by the caller.
                                case SVGBrushType.Inherits:
                                    return this.ApplyOpacity(parentBrush);
                                default:
                                    return this.ApplyOpacity(brush.Brush);
                            }

                        }
                    }
                    // With no node, or no inherited brush found, the caller's parent brush is
                    // used.
                    return this.ApplyOpacity(parentBrush);
                default:
                    return this.ApplyOpacity(this.Brush);
            }
        }

        private Brush ApplyOpacity(Brush brushToModify)
        {
            if (Node != null && Node.IsPresentationNode())
            {
                var node = (SVGPresentationNode)Node;
                // NaN marks an unset opacity, so the brush comes back unchanged; other attribute
                // types are never modified.
                if (AttributeType == SVGAttributeType.Fill && !double.IsNaN(node.FillOpacity))
                    return Infragistics.BrushUtil.ModifyOpacity(brushToModify, node.FillOpacity);
                else if (AttributeType == SVGAttributeType.Stroke && !double.IsNaN(node.StrokeOpacity))
                    return Infragistics.BrushUtil.ModifyOpacity(brushToModify, node.StrokeOpacity);
            }
            return brushToModify;
        }

        public Brush Brush { get; internal set; }
    }
}
