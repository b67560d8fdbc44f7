/*
 * Backs an options pane that edits a whole selection of diagram items at once. Assigning Items
 * splits the selection into nodes, connections and all items. It then picks a Mode from which
 * kinds are present and reduces each editable property to one value shared by every item, or to
 * null when the items differ. Each property setter writes the new value back to the relevant items
 * (all items, only nodes, or only connections) and raises PropertyChanged, so Items must be
 * assigned before any editing setter runs. Opening the color picker starts an undo transaction
 * that closing it commits, and font size is validated through IDataErrorInfo.
 */
using Infragistics.Undo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace Infragistics.Controls.Charts.Primitives
{
    /// <summary>
    /// A view model for the XamDiagram options pane.
    /// </summary>
    public class DiagramOptionsPaneDataContext : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Inclusive bounds for FontSize. A value outside them is stored and reported by Error and
        /// the indexer, but it is not written to the items.
        /// </summary>
        const int MinFontSize = 1;
        const int MaxFontSize = 3700;
        /// <summary>
        /// The three lists below are rebuilt by ResolveInitialValues each time Items changes. They
        /// are null until Items is first set, and the setters iterate them without a null check.
        /// </summary>
        private List<DiagramNode> _nodes;
        private List<DiagramConnection> _connections;
        /// <summary>
        /// Every item in the selection, nodes and connections alike. Properties common to all item
        /// kinds are applied through this list.
        /// </summary>
        private List<DiagramItem> _diagramItems;
        private DiagramOptionsPaneMode _mode;
        private IEnumerable<DiagramItem> _items;
        /// <summary>
        /// From here on, each property field holds the value shared by the whole selection, or null
        /// when the selected items disagree.
        /// </summary>
        private Brush _fill;
        private Brush _stroke;
        private double? _strokeThickness;
        private DoubleCollection _strokeDashArray;
        private Object _text;
        private double? _width;
        private double? _height;
        private double? _x;
        private double? _y;
        private double? _startX;
        private double? _startY;
        private double? _endX;
        private double? _endY;
        private double? _opacity;
        private FontFamily _fontFamily;
        private bool? _isBold;
        private bool? _isItalic;
        private double? _fontSize;
        private DiagramConnectionCapType? _startCapType;
        private double? _startCapSize;
        private DiagramConnectionCapType? _endCapType;
        private double? _endCapSize;
        private DiagramConnectionType? _connectionType;
        private FontWeight? _fontWeight;
        private FontStyle? _fontStyle;
        private Brush _fontBrush;
        private bool? _maintainAspectRatio;
        /// <summary>
        /// Backing flag for the picker state. Because its setter ignores repeated values,
        /// _transaction is started once on open and committed once on close.
        /// </summary>
        private bool _isColorPickerDropDownOpened;
        /// <summary>
        /// Undo transaction that stays open while the color picker is open. It is null otherwise.
        /// </summary>
        private UndoTransaction _transaction;
        /// <summary>
        /// Starts from the first selected item, and ResolveInitialValues ORs in the rest, so it is
        /// true as soon as one item allows resizing.
        /// </summary>
        private bool allowResizeResolved = false;
        /// <summary>
        /// Computed like allowResizeResolved: true as soon as any selected item allows editing.
        /// </summary>
        private bool allowEditResolved = false;
        /// <summary>
        /// True when the first item's content is neither a string, a value type nor null.
        /// </summary>
        private bool _isContentReadOnly = false;

        /// <summary>
        /// Gets or sets the mode of this options pane.
        /// </summary>
        public DiagramOptionsPaneMode Mode
        {
            get { return _mode; }
            set
            {
                if (value != _mode)
                {
                    _mode = value;
                    NotifyPropertyChanged("Mode");
                }
            }
        }

        /// <summary>
        /// Gets or sets the view model items.
        /// </summary>
        public IEnumerable<DiagramItem> Items
        {
            get { return _items; }
            set
            {
                if (value != _items)
                {
                    _items = value;
                    // Resolution runs before the notification, so listeners that read the other
                    // properties in response to the Items change see values for the new selection.
                    // The comparison is by reference, so assigning the same collection again does
                    // not re-resolve. The value must not be null, because ResolveInitialValues
                    // enumerates it with OfType and ToList.
                    ResolveInitialValues();
                    NotifyPropertyChanged("Items");
                }
            }
        }

        /// <summary>
        /// Gets or sets the fill of the diagram items.
        /// </summary>
        public Brush Fill
        {
            get { return _fill; }
            set
            {
                if (value != _fill)
                {
                    _fill = value;
                    // The brush is written to every item even when it is null, so a null Fill is
                    // pushed to each item's Fill rather than treated as mixed.
                    foreach (DiagramItem item in this._diagramItems)
                    {
                        item.Fill = _fill;
                    }
                    NotifyPropertyChanged("Fill");
                }
            }
        }

        /// <summary>
        /// Gets or sets the stroke of diagram items.
        /// </summary>
        public Brush Stroke
        {
            get { return _stroke; }
            set
            {
                if (value != _stroke)
                {
                    _stroke = value;
                    foreach (DiagramItem item in this._diagramItems)
                    {
                        item.Stroke = _stroke;
                    }
                    NotifyPropertyChanged("Stroke");
                }
            }
        }

        /// <summary>
        /// Gets or sets the stroke thickness of diagram items.
        /// </summary>
        public double? StrokeThickness
        {
            get { return _strokeThickness; }
            set
            {
                if (value != _strokeThickness)
                {
                    _strokeThickness = value;
                    // A null thickness means the items differ. It is stored and announced, but
                    // nothing is written, so every item keeps its own thickness. The other
                    // nullable setters below follow the same rule.
                    if (_strokeThickness.HasValue)
                    {
                        foreach (DiagramItem item in _diagramItems)
                        {
                            item.StrokeThickness = _strokeThickness.Value;
                        }
                    }
                    NotifyPropertyChanged("StrokeThickness");
                }
            }
        }

        /// <summary>
        /// Gets or sets the stroke dash array of diagram items.
        /// </summary>
        public DoubleCollection StrokeDashArray
        {
            get { return _strokeDashArray; }
            set
            {
                if (value != _strokeDashArray)
                {
                    _strokeDashArray = value;
                    // The same DoubleCollection instance is assigned to every item.
                    foreach (DiagramItem item in this._diagramItems)
                    {
                        item.StrokeDashArray = _strokeDashArray;
                    }
                    NotifyPropertyChanged("StrokeDashArray");
                }
            }
        }

        /// <summary>
        /// Gets or sets the text of diagram items.
        /// </summary>
        public Object Text
        {
            get { return _text; }
            set
            {
                if (value != _text)
                {
                    _text = value;
                    foreach (DiagramItem item in this._diagramItems)
                    {
                        // Content is replaced only on items whose AllowEditResolved is true. The
                        // other items keep their content even though Text now reports the new
                        // value.
                        if (item.AllowEditResolved)
                            item.Content = _text;
                    }
                    NotifyPropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of diagram nodes.
        /// </summary>
        public double? Width
        {
            get { return _width; }
            set
            {
                if (value != _width)
                {
                    _width = value;

                    if (_width.HasValue)
                    {
                        // Only nodes whose AllowResizeResolved is true are resized; the others
                        // keep their width.
                        foreach (DiagramNode node in _nodes)
                        {
                            if (node.AllowResizeResolved)
                                node.Width = _width.Value;
                        }
                    }

                    // After resizing, the shared height is re-derived from the nodes' current
                    // Height values. If the nodes now report differing heights, Height becomes
                    // null, which is why both notifications are raised. This also runs when the
                    // new width is null.
                    ResolveHeight();
                    NotifyPropertyChanged("Height");
                    NotifyPropertyChanged("Width");
                }
            }
        }

        private void ResolveHeight()
        {
            // Takes the first node's Height as the candidate and clears it at the first node that
            // differs. For example, heights 40, 40, 55 give null, while 40, 40 give 40. At least
            // one node is needed, because _nodes[0] throws on an empty list. This reads Height,
            // whereas ResolveInitialValues starts from ActualHeight.
            _height = _nodes[0].Height;

            for (int i = 1; i < _nodes.Count; i++)
            {
                if (_height != _nodes[i].Height)
                {
                    _height = null;
                    break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of diagram nodes.
        /// </summary>
        public double? Height
        {
            get { return _height; }
            set
            {
                if (value != _height)
                {
                    _height = value;

                    // Only resizable nodes receive the new height; the shared width is then
                    // recomputed the same way ResolveHeight recomputes height.
                    if (_height.HasValue)
                    {
                        foreach (DiagramNode node in _nodes)
                        {
                            if (node.AllowResizeResolved)
                                node.Height = _height.Value;
                        }
                    }

                    ResolveWidth();
                    NotifyPropertyChanged("Width");
                    NotifyPropertyChanged("Height");
                }
            }
        }

        private void ResolveWidth()
        {
            // Mirror of ResolveHeight for Width: the first node's Width is kept only if every
            // later node has the same Width. For example, 100, 100 gives 100, and 100, 120 gives
            // null. It also needs at least one node.
            _width = _nodes[0].Width;

            for (int i = 1; i < _nodes.Count; i++)
            {
                if (_width != _nodes[i].Width)
                {
                    _width = null;
                    break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the X position of diagram nodes.
        /// </summary>
        public double? X
        {
            get { return _x; }
            set
            {
                if (value != _x)
                {
                    _x = value;

                    if (_x.HasValue)
                    {
                        // Unlike Width and Height, moving is not gated by AllowResizeResolved, so
                        // every node moves.
                        foreach (DiagramNode node in _nodes)
                        {
                            // Only X is replaced; each node keeps its own Y, so nodes stacked at
                            // different heights stay stacked.
                            node.Position = new Point(_x.Value, node.Position.Y);
                        }
                    }
                    NotifyPropertyChanged("X");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Y position of diagram nodes.
        /// </summary>
        public double? Y
        {
            get { return _y; }
            set
            {
                if (value != _y)
                {
                    _y = value;

                    if (_y.HasValue)
                    {
                        foreach (DiagramNode node in _nodes)
                        {
                            // Only Y is replaced, and each node keeps its own X.
                            node.Position = new Point(node.Position.X, _y.Value);
                        }
                    }
                    NotifyPropertyChanged("Y");
                }
            }
        }

        /// <summary>
        /// Gets or sets the X position of the start of the diagram connections.
        /// </summary>
        public double? StartX
        {
            get { return _startX; }
            set
            {
                if (value != _startX)
                {
                    _startX = value;

                    if (_startX.HasValue)
                    {
                        foreach (DiagramConnection connection in _connections)
                        {
                            // Replaces only the start X. Each connection keeps its start Y and its
                            // whole end point.
                            connection.StartPosition = new Point(_startX.Value, connection.StartPosition.Y);
                        }
                    }
                    NotifyPropertyChanged("StartX");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Y position of the start of the diagram connections.
        /// </summary>
        public double? StartY
        {
            get { return _startY; }
            set
            {
                if (value != _startY)
                {
                    _startY = value;

                    if (_startY.HasValue)
                    {
                        foreach (DiagramConnection connection in _connections)
                        {
                            // Replaces only the start Y. Each connection keeps its start X.
                            connection.StartPosition = new Point(connection.StartPosition.X, _startY.Value);
                        }
                    }
                    NotifyPropertyChanged("StartY");
                }
            }
        }

        /// <summary>
        /// Gets or sets the X position of the end of the diagram connections.
        /// </summary>
        public double? EndX
        {
            get { return _endX; }
            set
            {
                if (value != _endX)
                {
                    _endX = value;

                    if (_endX.HasValue)
                    {
                        foreach (DiagramConnection connection in _connections)
                        {
                            // Replaces only the end X. Each connection keeps its end Y and its
                            // start point.
                            connection.EndPosition = new Point(_endX.Value, connection.EndPosition.Y);
                        }
                    }
                    NotifyPropertyChanged("EndX");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Y position of the end of the diagram connections.
        /// </summary>
        public double? EndY
        {
            get { return _endY; }
            set
            {
                if (value != _endY)
                {
                    _endY = value;

                    if (_endY.HasValue)
                    {
                        foreach (DiagramConnection connection in _connections)
                        {
                            // Replaces only the end Y, leaving the end X and the start point as
                            // they were.
                            connection.EndPosition = new Point(connection.EndPosition.X, _endY.Value);
                        }
                    }
                    NotifyPropertyChanged("EndY");
                }
            }
        }

        /// <summary>
        /// Gets or sets the opacity of the diagram items.
        /// </summary>
        public double? Opacity
        {
            get { return _opacity; }
            set
            {
                if (value != _opacity)
                {
                    _opacity = value;

                    if (_opacity.HasValue)
                    {
                        // Opacity applies to every selected item, nodes and connections alike, and
                        // is skipped when null.
                        foreach (DiagramItem item in this._diagramItems)
                        {
                            item.Opacity = _opacity.Value;
                        }
                    }
                    NotifyPropertyChanged("Opacity");
                }
            }
        }

        /// <summary>
        /// Gets or sets the font family of the diagram items.
        /// </summary>
        public FontFamily FontFamily
        {
            get { return _fontFamily; }
            set
            {
                if (value != _fontFamily)
                {
                    _fontFamily = value;
                    // The family is written to every item without a null check, so a null
                    // FontFamily is pushed to the items as well.
                    foreach (DiagramItem item in this._diagramItems)
                    {
                        item.FontFamily = _fontFamily;
                    }
                    NotifyPropertyChanged("FontFamily");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the diagram items content should be bold.
        /// </summary>
        public bool? IsBold
        {
            get { return _isBold; }
            set
            {
                if (value != _isBold)
                {
                    _isBold = value;
                    foreach (DiagramItem item in this._diagramItems)
                    {
                        // A null or false IsBold sets every item to Normal weight, so clearing the
                        // value removes bold from all items. The _fontWeight field is not touched
                        // here, so FontWeight can still report the weight resolved earlier.
                        if (_isBold.HasValue && ((bool)_isBold) == true)
                            item.FontWeight = FontWeights.Bold;
                        else
                            item.FontWeight = FontWeights.Normal;
                    }
                    NotifyPropertyChanged("IsBold");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the diagram items content should be italic.
        /// </summary>
        public bool? IsItalic
        {
            get { return _isItalic; }
            set
            {
                if (value != _isItalic)
                {
                    _isItalic = value;
                    foreach (DiagramItem item in this._diagramItems)
                    {
                        // As with IsBold, null or false resets every item to Normal style, and
                        // _fontStyle is left as it was.
                        if (_isItalic.HasValue && ((bool)_isItalic) == true)
                            item.FontStyle = FontStyles.Italic;
                        else
                            item.FontStyle = FontStyles.Normal;
                    }
                    NotifyPropertyChanged("IsItalic");
                }
            }
        }

        /// <summary>
        /// Gets or sets the font size of the diagram items content.
        /// </summary>
        public double? FontSize
        {
            get { return _fontSize; }
            set
            {
                if (value != _fontSize)
                {
                    _fontSize = value;

                    // Out-of-range values are still stored and announced, so Error and the indexer
                    // can report them, but they are not pushed to the items. For example, 5000 is
                    // kept in the pane while each item retains its previous size. A null size also
                    // leaves the items unchanged.
                    if (_fontSize.HasValue && _fontSize >= MinFontSize && _fontSize <= MaxFontSize)
                    {
                        foreach (DiagramItem item in this._diagramItems)
                        {
                            item.FontSize = _fontSize.Value;
                        }
                    }
                    NotifyPropertyChanged("FontSize");
                }
            }
        }

        /// <summary>
        /// Gets or sets the start cap type of the diagram connections.
        /// </summary>
        public DiagramConnectionCapType? StartCapType
        {
            get { return _startCapType; }
            set
            {
                if (value != _startCapType)
                {
                    _startCapType = value;

                    if (_startCapType.HasValue)
                    {
                        foreach (DiagramConnection connection in this._connections)
                        {
                            // The old cap type is captured before the assignment, because
                            // ResolveCapSize rescales according to the type being replaced. The
                            // size passed in is read after the new type is set.
                            DiagramConnectionCapType oldCapType = connection.StartCapType;
                            connection.StartCapType = _startCapType.Value;
                            // Writes the adjusted Size back, so switching cap type keeps the cap
                            // proportionate without the user setting a size.
                            connection.StartCapSize = ResolveCapSize(connection.StartCapSize, connection.StartCapType, oldCapType);
                        }
                    }
                    NotifyPropertyChanged("StartCapType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the start cap size of diagram connections.
        /// </summary>
        public double? StartCapSize
        {
            get { return _startCapSize; }
            set
            {
                if (value != _startCapSize)
                {
                    _startCapSize = value;

                    if (_startCapSize.HasValue)
                    {
                        foreach (DiagramConnection connection in _connections)
                        {
                            // The pane keeps a single number, taken from the cap Size's Height in
                            // ResolveInitialValues. DiagramCapSizeHelper.CalculateNewSize turns
                            // that number into a Size for each connection, using the connection's
                            // current size and cap type.
                            connection.StartCapSize = DiagramCapSizeHelper.CalculateNewSize(connection.StartCapSize, _startCapSize.Value, connection.StartCapType);
                        }
                    }
                    NotifyPropertyChanged("StartCapSize");
                }
            }
        }

        /// <summary>
        /// Gets or sets the end cap type of the diagram connections.
        /// </summary>
        public DiagramConnectionCapType? EndCapType
        {
            get { return _endCapType; }
            set
            {
                if (value != _endCapType)
                {
                    _endCapType = value;
                    if (_endCapType.HasValue)
                    {
                        foreach (DiagramConnection connection in _connections)
                        {
                            // Same sequence as StartCapType: capture the old end cap type, assign
                            // the new one, then rescale EndCapSize from the old type.
                            DiagramConnectionCapType oldCapType = connection.EndCapType;
                            connection.EndCapType = _endCapType.Value;
                            connection.EndCapSize = ResolveCapSize(connection.EndCapSize, connection.EndCapType, oldCapType);
                        }
                    }
                    NotifyPropertyChanged("EndCapType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the end cap size of diagram connections.
        /// </summary>
        public double? EndCapSize
        {
            get { return _endCapSize; }
            set
            {
                if (value != _endCapSize)
                {
                    _endCapSize = value;

                    if (_endCapSize.HasValue)
                    {
                        foreach (DiagramConnection connection in _connections)
                        {
                            // Each connection's end cap is resized from its own current size and
                            // end cap type, so connections with different cap types can end up
                            // with different Size shapes for the same number.
                            connection.EndCapSize = DiagramCapSizeHelper.CalculateNewSize(connection.EndCapSize, _endCapSize.Value, connection.EndCapType);
                        }
                    }
                    NotifyPropertyChanged("EndCapSize");
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the diagram connections.
        /// </summary>
        public DiagramConnectionType? ConnectionType
        {
            get { return _connectionType; }
            set
            {
                if (value != _connectionType)
                {
                    _connectionType = value;

                    if (_connectionType.HasValue)
                    {
                        foreach (DiagramConnection connection in this._connections)
                        {
                            // Applied only to connections; nodes in a mixed selection are not
                            // affected.
                            connection.ConnectionType = _connectionType.Value;
                        }
                    }
                    NotifyPropertyChanged("ConnectionType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the font weight of the diagram items.
        /// </summary>
        public FontWeight? FontWeight
        {
            get { return _fontWeight; }
            set
            {
                if (value != _fontWeight)
                {
                    _fontWeight = value;
                    if (_fontWeight.HasValue)
                    {
                        foreach (DiagramItem item in this._diagramItems)
                        {
                            // Writes the weight directly to every item without updating IsBold, so
                            // IsBold may stop matching the items' actual weight.
                            item.FontWeight = _fontWeight.Value;
                        }
                    }
                    NotifyPropertyChanged("FontWeight");
                }
            }
        }

        /// <summary>
        /// Gets or sets the font style of the diagram items.
        /// </summary>
        public FontStyle? FontStyle
        {
            get { return _fontStyle; }
            set
            {
                if (value != _fontStyle)
                {
                    _fontStyle = value;

                    if (_fontStyle.HasValue)
                    {
                        foreach (DiagramItem item in _diagramItems)
                        {
                            // Writes the style directly to every item without updating IsItalic.
                            item.FontStyle = _fontStyle.Value;
                        }
                    }
                    NotifyPropertyChanged("FontStyle");
                }
            }
        }

        /// <summary>
        /// Gets or sets the font brush of the diagram items.
        /// </summary>
        public Brush FontBrush
        {
            get { return _fontBrush; }
            set
            {
                if (value != _fontBrush)
                {
                    _fontBrush = value;
                    foreach (DiagramItem item in _diagramItems)
                    {
                        // The font brush maps to each item's Foreground and is written even when
                        // null.
                        item.Foreground = _fontBrush;
                    }
                    NotifyPropertyChanged("FontBrush");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the diagram nodes should resize respecting the aspect ratio.
        /// </summary>
        public bool? MaintainAspectRatio
        {
            get { return _maintainAspectRatio; }
            set
            {
                if (value != _maintainAspectRatio)
                {
                    _maintainAspectRatio = value;
                    if (_maintainAspectRatio.HasValue)
                    {
                        foreach (DiagramNode node in _nodes)
                        {
                            // Applied to nodes only, and skipped when the nodes disagree (null).
                            node.MaintainAspectRatio = _maintainAspectRatio.Value;
                        }
                    }

                    NotifyPropertyChanged("MaintainAspectRatio");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the color picker drop down is open.
        /// </summary>
        public bool IsColorPickerDropDownOpened
        {
            get
            {
                return this._isColorPickerDropDownOpened;
            }
            set
            {
                if(value != _isColorPickerDropDownOpened)
                {
                    _isColorPickerDropDownOpened = value;
                    if(_isColorPickerDropDownOpened)
                    {
                        // Opening starts an undo transaction on the diagram of the first selected
                        // item, so the color changes made while the picker is open can be
                        // committed together when it closes. Items therefore needs at least one
                        // element, since _diagramItems[0] is read.
                        this._transaction = this._diagramItems[0].Diagram.StartUndoTransaction("Color Picker", "Pick Color");
                    }
                    else if(this._transaction != null)
                    {
                        // Closing commits and clears the transaction. When none was started,
                        // closing only raises the notification.
                        this._transaction.Commit();
                        this._transaction = null;
                    }
                    NotifyPropertyChanged("IsColorPickerDropDownOpened");
                }
            }
        }

        /// <summary>
        /// Gets whether diagram nodes should be resizeable.
        /// </summary>
        public bool AllowResizeResolved
        {
            get { return this.allowResizeResolved; }
        }

        /// <summary>
        /// Gets whether content of the diagram node should be editable.
        /// </summary>
        public bool AllowEditResolved
        {
            // True when any selected item allows editing, as computed in ResolveInitialValues.
            get { return this.allowEditResolved; }
        }

        /// <summary>
        /// Gets or sets whether the content of the diagram item is readonly.
        /// </summary>
        public bool IsContentReadOnly
        {
            get { return this._isContentReadOnly; }
            set
            {
                if (value != _isContentReadOnly)
                {
                    // Only stores and announces the flag; no item is changed.
                    _isContentReadOnly = value;
                    NotifyPropertyChanged("IsContentReadOnly");
                }
            }
        }
        /// <summary>
        /// Rebuilds the selection lists and computes the shared value of every property from the
        /// current Items. It writes the backing fields directly, so no value is pushed back to the
        /// items and no per-property notification is raised. Only Mode goes through its setter.
        /// Shared values start from the first item and are cleared to null, or flagged as
        /// differing, as later items disagree.
        /// </summary>
        private void ResolveInitialValues()
        {
            // All three lists are rebuilt on each call, so the setters always act on the current
            // selection.
            this._nodes = Items.OfType<DiagramNode>().ToList();

            this._connections = Items.OfType<DiagramConnection>().ToList();

            this._diagramItems = Items.ToList();

            // When the selection has neither nodes nor connections, Mode is not assigned and keeps
            // its previous value.
            if (this._nodes.Count > 0 && this._connections.Count > 0)
            {
                this.Mode = DiagramOptionsPaneMode.All;
            }
            else if (this._nodes.Count > 0)
            {
                this.Mode = DiagramOptionsPaneMode.Nodes;
            }
            else if (this._connections.Count > 0)
            {
                this.Mode = DiagramOptionsPaneMode.Connections;
            }

            // With an empty selection nothing below runs, and every resolved field keeps the value
            // from the previous selection.
            if (this._diagramItems.Count > 0)
            {
                _strokeThickness = _diagramItems[0].StrokeThickness;
                _opacity = _diagramItems[0].Opacity;
                _fontFamily = _diagramItems[0].FontFamily;
                _fontSize = _diagramItems[0].FontSize;
                _fontWeight = _diagramItems[0].FontWeight;
                _fontStyle = _diagramItems[0].FontStyle;
                _fontBrush = _diagramItems[0].Foreground;
                // Bold and italic start false and become true only at the end, when the resolved
                // weight or style is exactly Bold or Italic. A mixed weight leaves IsBold false.
                _isBold = false;
                _isItalic = false;
                this.allowResizeResolved = _diagramItems[0].AllowResizeResolved;
                this.allowEditResolved = _diagramItems[0].AllowEditResolved;

                // Dash array, fill, stroke and content are compared against the first item's value
                // kept in a local, with a flag that stays true only while every item matches.
                // Their fields are assigned after the loop only when the flag survives.
                bool isDashArrayResolved = true;
                DoubleCollection firstShapeDashArray = _diagramItems[0].StrokeDashArray;

                bool isFillResolved = true;
                Brush firstShapeFill = _diagramItems[0].Fill;

                bool isStrokeResolved = true;
                Brush firstShapeStroke = _diagramItems[0].Stroke;

                bool isTextResolved = true;
                Object firstShapeText = _diagramItems[0].Content;

                // Only the first item decides this: a string, a value type or null counts as
                // editable text, and any other content object makes the content read-only.
                if (firstShapeText is string || firstShapeText is ValueType || firstShapeText == null)
                    this._isContentReadOnly = false;
                else
                    this._isContentReadOnly = true;

                // Node geometry is cleared first and resolved only in Nodes mode, so a selection
                // that also holds connections (All) leaves width, height, position and aspect
                // ratio null.
                _width = null;
                _height = null;
                _x = null;
                _y = null;
                _maintainAspectRatio = null;

                if (Mode == DiagramOptionsPaneMode.Nodes)
                {
                    // Resolution reads ActualWidth and ActualHeight, whereas the Width and Height
                    // setters write Width and Height.
                    _width = _nodes[0].ActualWidth;
                    _height = _nodes[0].ActualHeight;
                    _x = _nodes[0].Position.X;
                    _y = _nodes[0].Position.Y;
                    _maintainAspectRatio = _nodes[0].MaintainAspectRatio;
                }

                // Connection values are cleared first and resolved only in Connections mode, so a
                // selection that also holds nodes leaves them null.
                _startX = null;
                _startY = null;
                _endX = null;
                _endY = null;
                _startCapType = null;
                _endCapType = null;
                _startCapSize = null;
                _endCapSize = null;
                _connectionType = null;
                if (Mode == DiagramOptionsPaneMode.Connections)
                {
                    _startX = _connections[0].StartPosition.X;
                    _startY = _connections[0].StartPosition.Y;
                    _endX = _connections[0].EndPosition.X;
                    _endY = _connections[0].EndPosition.Y;
                    _startCapType = _connections[0].StartCapType;
                    _endCapType = _connections[0].EndCapType;
                    // A cap size is represented in the pane by the Height of the cap's Size.
                    _startCapSize = _connections[0].StartCapSize.Height;
                    _endCapSize = _connections[0].EndCapSize.Height;
                    _connectionType = _connections[0].ConnectionType;
                }

                // Starts at the second item, since the first one seeded every candidate above.
                for (int i = 1; i < _diagramItems.Count; i++)
                {
                    DiagramItem item = _diagramItems[i];
                    // Nullable comparisons are lifted: once a field is null, it compares unequal
                    // to any value and stays null. For example, thicknesses 1, 2, 1 give null
                    // after the second item.
                    if (_strokeThickness != item.StrokeThickness)
                        _strokeThickness = null;
                    if (_opacity != item.Opacity)
                        _opacity = null;
                    if (_fontFamily != item.FontFamily)
                        _fontFamily = null;
                    if (_fontSize != item.FontSize)
                        _fontSize = null;
                    if (_fontWeight != item.FontWeight)
                        _fontWeight = null;
                    if (_fontStyle != item.FontStyle)
                        _fontStyle = null;
                    if (_fontBrush != item.Foreground)
                        _fontBrush = null;
                    if (isDashArrayResolved && firstShapeDashArray != item.StrokeDashArray)
                        isDashArrayResolved = false;
                    if (isFillResolved && firstShapeFill != item.Fill)
                        isFillResolved = false;
                    if (isStrokeResolved && firstShapeStroke != item.Stroke)
                        isStrokeResolved = false;
                    if (isTextResolved && firstShapeText != item.Content)
                        isTextResolved = false;
                    // Once a flag is true it is never reset, which gives the OR across items.
                    if (!this.allowResizeResolved)
                        this.allowResizeResolved = item.AllowResizeResolved;
                    if (!this.allowEditResolved)
                        this.allowEditResolved = item.AllowEditResolved;

                    if (Mode == DiagramOptionsPaneMode.Nodes)
                    {
                        // In Nodes mode, the same index i is used into _nodes as into
                        // _diagramItems.
                        DiagramNode node = _nodes[i];
                        if (_width != node.ActualWidth)
                            _width = null;
                        if (_height != node.ActualHeight)
                            _height = null;
                        if (_x != node.Position.X)
                            _x = null;
                        if (_y != node.Position.Y)
                            _y = null;
                        if (_maintainAspectRatio != node.MaintainAspectRatio)
                            _maintainAspectRatio = null;
                    }

                    if (Mode == DiagramOptionsPaneMode.Connections)
                    {
                        // In Connections mode, the same index i is used into _connections as into
                        // _diagramItems.
                        DiagramConnection connection = _connections[i];
                        if (_startX != connection.StartPosition.X)
                            _startX = null;
                        if (_startY != connection.StartPosition.Y)
                            _startY = null;
                        if (_endX != connection.EndPosition.X)
                            _endX = null;
                        if (_endY != connection.EndPosition.Y)
                            _endY = null;
                        if (_startCapType != connection.StartCapType)
                            _startCapType = null;
                        if (_endCapType != connection.EndCapType)
                            _endCapType = null;
                        if (_startCapSize != connection.StartCapSize.Height)
                            _startCapSize = null;
                        if (_endCapSize != connection.EndCapSize.Height)
                            _endCapSize = null;
                        if (_connectionType != connection.ConnectionType)
                            _connectionType = null;
                    }

                    // Stops early once every value is already mixed and both flags are true,
                    // because later items cannot change any result.
                    if (!_strokeThickness.HasValue && !_opacity.HasValue && _fontFamily == null && !_fontSize.HasValue &&
                        !_fontWeight.HasValue && !_fontStyle.HasValue && _fontBrush == null && !isDashArrayResolved &&
                        !isFillResolved && !isStrokeResolved && !isTextResolved && !_width.HasValue && !_maintainAspectRatio.HasValue &&
                        !_height.HasValue && !_x.HasValue && !_y.HasValue && !_startX.HasValue && !_startY.HasValue && !_endX.HasValue &&
                        !_endY.HasValue && !_startCapType.HasValue && !_endCapType.HasValue && !_startCapSize.HasValue && !_endCapSize.HasValue &&
                        !_connectionType.HasValue && this.allowResizeResolved && this.allowEditResolved)
                    {
                        break;
                    }
                }
             
                // The four reference values are copied from the first item only when every scanned
                // item matched it.
                if (isDashArrayResolved)
                    _strokeDashArray = firstShapeDashArray;

                if (isFillResolved)
                    _fill = firstShapeFill;

                if (isStrokeResolved)
                    _stroke = firstShapeStroke;

                if (isTextResolved)
                    _text = firstShapeText;

                // The bold and italic flags follow the resolved weight and style. Both remain
                // false when that value became null.
                if (_fontWeight == FontWeights.Bold)
                    _isBold = true;

                if (_fontStyle == FontStyles.Italic)
                    _isItalic = true;
            }
        }

        /// <summary>
        /// Rescales a cap size when a connection's cap type changes, treating width equal to height
        /// as the single-cap shape and width twice the height as the doubled shape. For example, an
        /// old single-type cap at 10x10 that becomes a non-single type returns 20x10, and a 20x10
        /// size that becomes a single type returns 10x10. Sizes matching neither pattern are
        /// returned unchanged.
        /// </summary>
        private static Size ResolveCapSize(Size currentSize, DiagramConnectionCapType newCapType, DiagramConnectionCapType oldCapType)
        {
            if (DiagramCapSizeHelper.IsSingleCapType(oldCapType) && currentSize.Width == currentSize.Height)
            {
                if (DiagramCapSizeHelper.IsSingleCapType(newCapType))
                    return new Size(currentSize.Width, currentSize.Height);
                else
                    return new Size(2 * currentSize.Width, currentSize.Height);
            }
            else if (currentSize.Width == 2 * currentSize.Height)
            {
                if (DiagramCapSizeHelper.IsSingleCapType(newCapType))
                    return new Size(currentSize.Width / 2, currentSize.Height);
                else
                    return new Size(currentSize.Width, currentSize.Height);
            }

            return currentSize;
        }

        /// <summary>
        /// Occurs when property values are changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            // Raises PropertyChanged only when a handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Gets an error message indicating what is wrong with this instance, or a null.
        /// </summary>
        public string Error
        {
            get
            {
                // When FontSize is null, both lifted comparisons are false, so a mixed font size
                // is never an error. The message text comes from XamDiagram.GetString.
                if (FontSize < MinFontSize || FontSize > MaxFontSize)
                    return XamDiagram.GetString("ContextMenuFontSizeValidationMessage");

                return null;
            }
        }

        /// <summary>
        /// Gets an error message indicating what is wrong with the specified column in this instance, or a null.
        /// </summary>
        /// <params>
        /// <param name="columnName">A column name.</param>
        /// </params>
        public string this[string columnName]
        {
            get
            {
                // Only the FontSize column is validated, with the same range check as Error; every
                // other name returns null.
                if (columnName == "FontSize")
                {
                    if (FontSize < MinFontSize || FontSize > MaxFontSize)
                        return XamDiagram.GetString("ContextMenuFontSizeValidationMessage");
                }

                return null;
            }
        }
    }
}
