/*
 * Sets up the diagram control's class-wide wiring in one static constructor and exposes its routed
 * events. The static constructor registers the routed events and dependency properties whose
 * static fields it assigns. It also loads three custom cursors with stock fallbacks, attaches
 * clipboard, edit-mode, undo, options-pane and z-order commands and some key gestures to the
 * class, and registers the type with the theme manager. Each event is exposed as a CLR event whose
 * add and remove accessors forward to AddHandler and RemoveHandler on the shared RoutedEvent
 * identifier. The internal Raise methods set RoutedEvent and Source on an args object, then call a
 * protected virtual On method that raises it, so a subclass can step in before handlers run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Documents.RichText;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.ComponentModel;
using Infragistics.Collections;
using System.Windows.Input;
using System.Windows.Media;
using Infragistics.Controls.Charts.Primitives;
using Infragistics.Themes;
using Infragistics.Windows.Controls;
using System.Windows.Markup;
using Infragistics.Undo;
using System.Windows.Threading;
using System.ComponentModel.DataAnnotations;

namespace Infragistics.Controls.Charts
{
	public partial class XamDiagram : Control, IOverviewPlusDetailControl, INotifyPropertyChanged
	{ 
        #region Construction
        /// <summary>
        /// The runtime runs this once, before the first instance is created or any static member is
        /// used. Routed-event and dependency-property registration need that, because registering
        /// the same name for the same owner type a second time throws, so none of these calls may
        /// move into an instance constructor. Fields assigned here keep their default until their
        /// own assignment runs, so order matters wherever one line reads a field that another sets.
        /// </summary>
        static XamDiagram()
		{
			s_assemblyName = "Infragistics.WPF.Controls.Charts.XamDiagram";

			#region Event Registration
			// Every event uses RoutingStrategy.Direct, so it is raised only on the diagram itself:
			// it neither bubbles to ancestors nor tunnels as a preview pass, and a handler must be
			// attached to this control to see it. The delegate type given here is the one
			// AddHandler checks against, so it must match the type of the CLR event accessor for
			// the same event.
			ItemAddingEvent = EventManager.RegisterRoutedEvent("ItemAdding", RoutingStrategy.Direct, typeof(EventHandler<DiagramItemAddingEventArgs>), typeof(XamDiagram));
			ItemAddedEvent = EventManager.RegisterRoutedEvent("ItemAdded", RoutingStrategy.Direct, typeof(EventHandler<DiagramItemAddedEventArgs>), typeof(XamDiagram));

			ItemRemovingEvent = EventManager.RegisterRoutedEvent("ItemRemoving", RoutingStrategy.Direct, typeof(EventHandler<DiagramItemRemovingEventArgs>), typeof(XamDiagram));
			ItemRemovedEvent = EventManager.RegisterRoutedEvent("ItemRemoved", RoutingStrategy.Direct, typeof(EventHandler<DiagramItemRemovedEventArgs>), typeof(XamDiagram));

			// SelectionChanged is the only single event here; its args carry the removed and added
			// items, as built in RaiseSelectionChanged.
			SelectionChangedEvent = EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Direct, typeof(EventHandler<DiagramSelectionChangedEventArgs>), typeof(XamDiagram));

			// Apart from SelectionChanged, the events come in pairs: an -ing event for before the
			// change and an -ed event for after it. The Raise methods shown for the -ing events
			// set RoutedEvent and Source through a cast to RoutedEventArgs, while those for the
			// -ed events assign them directly.
			NodeMovingEvent = EventManager.RegisterRoutedEvent("NodeMoving", RoutingStrategy.Direct, typeof(EventHandler<DiagramNodeMovingEventArgs>), typeof(XamDiagram));
			NodeMovedEvent = EventManager.RegisterRoutedEvent("NodeMoved", RoutingStrategy.Direct, typeof(EventHandler<DiagramNodeMovedEventArgs>), typeof(XamDiagram));

			ConnectionMovingEvent = EventManager.RegisterRoutedEvent("ConnectionMoving", RoutingStrategy.Direct, typeof(EventHandler<DiagramConnectionMovingEventArgs>), typeof(XamDiagram));
			ConnectionMovedEvent = EventManager.RegisterRoutedEvent("ConnectionMoved", RoutingStrategy.Direct, typeof(EventHandler<DiagramConnectionMovedEventArgs>), typeof(XamDiagram));

			NodeResizingEvent = EventManager.RegisterRoutedEvent("NodeResizing", RoutingStrategy.Direct, typeof(EventHandler<DiagramNodeResizingEventArgs>), typeof(XamDiagram));
			NodeResizedEvent = EventManager.RegisterRoutedEvent("NodeResized", RoutingStrategy.Direct, typeof(EventHandler<DiagramNodeResizedEventArgs>), typeof(XamDiagram));

			ConnectionConnectingEvent = EventManager.RegisterRoutedEvent("ConnectionConnecting", RoutingStrategy.Direct, typeof(EventHandler<DiagramConnectionConnectingEventArgs>), typeof(XamDiagram));
			ConnectionConnectedEvent = EventManager.RegisterRoutedEvent("ConnectionConnected", RoutingStrategy.Direct, typeof(EventHandler<DiagramConnectionConnectedEventArgs>), typeof(XamDiagram));

			EditModeEnteringEvent = EventManager.RegisterRoutedEvent("EditModeEntering", RoutingStrategy.Direct, typeof(EventHandler<DiagramEditModeEnteringEventArgs>), typeof(XamDiagram));
			EditModeEnteredEvent = EventManager.RegisterRoutedEvent("EditModeEntered", RoutingStrategy.Direct, typeof(EventHandler<DiagramEditModeEnteredEventArgs>), typeof(XamDiagram));

			EditModeExitingEvent = EventManager.RegisterRoutedEvent("EditModeExiting", RoutingStrategy.Direct, typeof(EventHandler<DiagramEditModeExitingEventArgs>), typeof(XamDiagram));
			EditModeExitedEvent = EventManager.RegisterRoutedEvent("EditModeExited", RoutingStrategy.Direct, typeof(EventHandler<DiagramEditModeExitedEventArgs>), typeof(XamDiagram));

			CommandExecutingEvent = EventManager.RegisterRoutedEvent("CommandExecuting", RoutingStrategy.Direct, typeof(EventHandler<DiagramCommandExecutingEventArgs>), typeof(XamDiagram));
			CommandExecutedEvent = EventManager.RegisterRoutedEvent("CommandExecuted", RoutingStrategy.Direct, typeof(EventHandler<DiagramCommandExecutedEventArgs>), typeof(XamDiagram));
			#endregion // Event Registration
			
			#region Dependency Properties
			// ItemsSource and ConnectionsSource are typed as plain IEnumerable, so any sequence,
			// generic or not, is accepted. Their change callbacks run whenever the value changes,
			// including when it goes back to null.
			ItemsSourceProperty = DependencyProperty.Register(ItemsSourcePropertyName, typeof(IEnumerable), typeof(XamDiagram),
				new PropertyMetadata(new PropertyChangedCallback(OnItemsSourceChanged)));

			ConnectionsSourceProperty = DependencyProperty.Register(ConnectionsSourcePropertyName, typeof(IEnumerable), typeof(XamDiagram),
				new PropertyMetadata(new PropertyChangedCallback(OnConnectionsSourceChanged)));

			// Each definition collection has a change callback, so replacing the whole collection
			// is observed; with no default value given, each starts out null.
			NodeDefinitionsProperty = DependencyProperty.Register(NodeDefinitionsPropertyName, typeof(NodeDefinitionCollection), typeof(XamDiagram),
					new PropertyMetadata(new PropertyChangedCallback(OnNodeDefinitionsChanged)));

			ConnectionDefinitionsProperty = DependencyProperty.Register(ConnectionDefinitionsPropertyName, typeof(ConnectionDefinitionCollection), typeof(XamDiagram),
					new PropertyMetadata(new PropertyChangedCallback(OnConnectionDefinitionsChanged)));

			ConnectionPointDefinitionsProperty = DependencyProperty.Register(ConnectionPointDefinitionsPropertyName, typeof(ConnectionPointDefinitionCollection), typeof(XamDiagram),
					new PropertyMetadata(new PropertyChangedCallback(OnConnectionPointDefinitionsChanged)));

			// Layout takes any IDiagramLayout implementation and starts out null; OnLayoutChanged
			// runs whenever the assigned value changes.
			LayoutProperty = DependencyProperty.Register("Layout", typeof(IDiagramLayout), typeof(XamDiagram),
					new PropertyMetadata(new PropertyChangedCallback(OnLayoutChanged)));
			
			// WorldRect is read-only to callers: only code holding WorldRectPropertyKey can set
			// it. It starts as Rect.Empty, whose Width and Height are negative infinity, so
			// callers must check IsEmpty before using its size.
			WorldRectPropertyKey = DependencyProperty.RegisterReadOnly(WorldRectPropertyName, typeof(Rect), typeof(XamDiagram),
					new PropertyMetadata(Rect.Empty, OnWorldRectChanged));
			// The public identifier comes from the key, so this assignment must follow the
			// RegisterReadOnly call that creates the key.
			WorldRectProperty = WorldRectPropertyKey.DependencyProperty;

			// WindowRect is the only property here with a coerce callback. Every value, set
			// directly or through a binding, passes through CoerceWindowRect first, and
			// OnWindowRectChanged sees only the coerced result.
			WindowRectProperty = DependencyProperty.Register(WindowRectPropertyName, typeof(Rect), typeof(XamDiagram),
					new PropertyMetadata(Rect.Empty, OnWindowRectChanged, CoerceWindowRect));

			// PreviewRect has no coercion, so values written to it are stored as given before
			// OnPreviewRectChanged runs.
			PreviewRectProperty = DependencyProperty.Register(PreviewRectPropertyName, typeof(Rect), typeof(XamDiagram),
					new PropertyMetadata(Rect.Empty, OnPreviewRectChanged));

			// The navigation-pane alignments have no change callback; their defaults put the pane
			// at bottom-right, and nothing in this constructor reacts when they change.
			NavigationPaneHorizontalAlignmentProperty = DependencyProperty.Register("NavigationPaneHorizontalAlignment", typeof(HorizontalAlignment), typeof(XamDiagram),
				new PropertyMetadata(HorizontalAlignment.Right));

			NavigationPaneVerticalAlignmentProperty = DependencyProperty.Register("NavigationPaneVerticalAlignment", typeof(VerticalAlignment), typeof(XamDiagram),
				new PropertyMetadata(VerticalAlignment.Bottom));

			// Both pane visibilities default to Collapsed, so neither pane shows until it is set
			// to Visible; each callback runs on any change, including Visible to Hidden.
			NavigationPaneVisibilityProperty = DependencyProperty.Register("NavigationPaneVisibility", typeof(Visibility), typeof(XamDiagram),
				new PropertyMetadata(Visibility.Collapsed, new PropertyChangedCallback(OnNavigationPaneVisibilityPropertyChanged)));

			OptionsPaneVisibilityProperty = DependencyProperty.Register(OptionsPaneVisibilityPropertyName, typeof(Visibility), typeof(XamDiagram),
				new PropertyMetadata(Visibility.Collapsed, new PropertyChangedCallback(OnOptionsPaneVisibilityChanged)));

			OptionsPanePlacementProperty = DependencyProperty.Register(OptionsPanePlacementPropertyName, typeof(DiagramOptionsPanePlacementMode), typeof(XamDiagram),
				new PropertyMetadata(DiagramOptionsPanePlacementMode.Right, new PropertyChangedCallback(OnOptionsPanePlacementChanged)));

			// SelectedDataItems uses FrameworkPropertyMetadata so that it binds two-way by
			// default, and a binding writes back to its source without Mode=TwoWay. Because the
			// value is an object array, a change is seen only when a different array is assigned.
			// Changing elements inside the current array raises no callback.
			SelectedDataItemsProperty = DependencyProperty.Register(SelectedDataItemsPropertyName, typeof(object[]), typeof(XamDiagram),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnSelectedDataItemsChanged)));
				
			// Selection defaults to Multiple. SelectionModeChanged runs on each change of mode,
			// while DefaultDragInteraction below has no callback and defaults to Select.
			SelectionModeProperty = DependencyProperty.Register(SelectionModePropertyName, typeof(DiagramSelectionMode), typeof(XamDiagram),
			new PropertyMetadata(DiagramSelectionMode.Multiple, SelectionModeChanged));

			DefaultDragInteractionProperty = DependencyProperty.Register(DefaultDragInteractionPropertyName, typeof(DiagramDragInteraction), typeof(XamDiagram),
					new PropertyMetadata(DiagramDragInteraction.Select));

			// Tool is registered without metadata, so it defaults to null and has no change
			// callback.
			ToolProperty = DependencyProperty.Register(ToolPropertyName, typeof(DiagramTool), typeof(XamDiagram));

			// The connection-point display mode starts at Auto, and its callback runs only when a
			// different mode is assigned.
			ConnectionPointsDisplayModeProperty = DependencyProperty.Register(ConnectionPointsDisplayModePropertyName, typeof(DiagramConnectionPointsDisplayMode), typeof(XamDiagram), new PropertyMetadata(DiagramConnectionPointsDisplayMode.Auto, OnConnectionPointsDisplayModeChanged));

			// UndoManager starts null because no default is given, while IsUndoEnabled starts
			// true. Each has its own callback, so switching undo on and supplying a manager are
			// separate settings.
			UndoManagerProperty = DependencyProperty.Register(UndoManagerPropertyName, typeof(UndoManager), typeof(XamDiagram), new PropertyMetadata(UndoManagerChanged));

			IsUndoEnabledProperty = DependencyProperty.Register(IsUndoEnabledPropertyName, typeof(bool), typeof(XamDiagram), new PropertyMetadata(true, IsUndoEnabledChanged));

			// IsDragging is read-only and false by default; only code holding
			// IsDraggingPropertyKey can change it, so outside code may read or bind to it but not
			// set it.
			IsDraggingPropertyKey = DependencyProperty.RegisterReadOnly(IsDraggingPropertyName, typeof(bool), typeof(XamDiagram), new PropertyMetadata(false));
			IsDraggingProperty = IsDraggingPropertyKey.DependencyProperty;

			// AllowEdit, AllowDelete and AllowResize all default to true, so editing, deleting and
			// resizing are allowed until turned off, and each change goes through its own
			// callback.
			AllowEditProperty = DependencyProperty.Register(AllowEditName, typeof(bool), typeof(XamDiagram), new PropertyMetadata(true, OnAllowEditChanged));

			AllowDeleteProperty = DependencyProperty.Register(AllowDeleteName, typeof(bool), typeof(XamDiagram), new PropertyMetadata(true, OnAllowDeleteChanged));

			AllowResizeProperty = DependencyProperty.Register(AllowResizeName, typeof(bool), typeof(XamDiagram), new PropertyMetadata(true, OnAllowResizeChanged));

			// The default is qualified with the Charts namespace so that the name binds to the
			// enum type and not to any member of this class with the same name.
			EnterKeyBehaviorProperty = DependencyProperty.Register(EnterKeyBehaviorName, typeof(EnterKeyBehavior), typeof(XamDiagram), new PropertyMetadata(Charts.EnterKeyBehavior.AddNewLineFeed, OnEnterKeyBehaviorChanged));

			// Line jumps default to None, so connections are drawn without jumps until a different
			// value triggers OnConnectionLineJumpChanged.
			ConnectionLineJumpsProperty = DependencyProperty.Register(ConnectionLineJumpsName, typeof(ConnectionLineJumps), typeof(XamDiagram), new PropertyMetadata(ConnectionLineJumps.None, OnConnectionLineJumpChanged));

			// SupportDataErrorInfo defaults to false and has no callback, so a change to it is not
			// acted on in this constructor.
			SupportDataErrorInfoProperty = DependencyProperty.Register(SupportDataErrorInfoPropertyName, typeof(bool), typeof(XamDiagram), new PropertyMetadata(false));

			// Control is an attached property whose value type and owner are both XamDiagram, so
			// other elements can hold a reference to a diagram. nameof(Control) yields the literal
			// name "Control", and the metadata comes from
			// DependencyPropertyUtilities.CreateMetadata(null).
			ControlProperty = DependencyPropertyUtilities.RegisterAttached(nameof(Control),
				typeof(XamDiagram),
				typeof(XamDiagram),
				DependencyPropertyUtilities.CreateMetadata(null));

			// Both zoom limits default to Double.NaN instead of a number. Property callbacks do
			// not fire for a default value, and NaN equals itself under Equals, so setting NaN
			// again while the value is already NaN raises no callback either.
			MinimumZoomLevelProperty = DependencyProperty.Register(MinimumZoomLevelPropertyName, typeof(double), typeof(XamDiagram), new PropertyMetadata(Double.NaN, OnMinimumZoomLevelChanged));
			MaximumZoomLevelProperty = DependencyProperty.Register(MaximumZoomLevelPropertyName, typeof(double), typeof(XamDiagram), new PropertyMetadata(Double.NaN, OnMaximumZoomLevelChanged));

			#endregion // Dependency Properties

			#region Cursors

			// LoadCursor is given a type so it can find the embedded .cur resource. If it returns
			// null, the ?? falls back to a stock WPF cursor, so each cursor field holds a non-null
			// cursor once this block finishes.
			s_simpleCrossCursor = Infragistics.Windows.Utilities.LoadCursor(typeof(XamDiagram), "Cursors/SimpleCross.cur") ?? Cursors.Cross;
			s_magnifierCursor = Infragistics.Windows.Utilities.LoadCursor(typeof(XamDiagram), "Cursors/Magnifier.cur") ?? Cursors.Arrow;
			// The connection-draw cursor is looked up relative to DiagramConnectionPointPresenter
			// instead of XamDiagram, and it falls back to the pen cursor.
			s_connectionDrawCursor = Infragistics.Windows.Utilities.LoadCursor(typeof(DiagramConnectionPointPresenter), "Cursors/ConnectionDraw.cur") ?? Cursors.Pen;

			#endregion //Cursors

			#region Command Bindings

			// A class command binding applies to every XamDiagram instance. When Copy is invoked
			// on or routed through a diagram, the CanExecute handler runs first and decides
			// whether the Executed handler may run. The standard ApplicationCommands keep their
			// usual gestures, such as Ctrl+C for Copy, with no extra KeyBinding needed.
			CommandBinding copyBinding = new CommandBinding(ApplicationCommands.Copy, OnCopyCommandExecuted, OnCopyCommandCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(XamDiagram), copyBinding);

			CommandBinding pasteBinding = new CommandBinding(ApplicationCommands.Paste, OnPasteCommandExecuted, OnPasteCommandCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(XamDiagram), pasteBinding);

			CommandBinding cutBinding = new CommandBinding(ApplicationCommands.Cut, OnCutCommandExecuted, OnCutCommandCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(XamDiagram), cutBinding);

			CommandBinding deleteBinding = new CommandBinding(ApplicationCommands.Delete, OnDeleteCommandExecuted, OnDeleteCommandCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(XamDiagram), deleteBinding);

			CommandBinding selectAllBinding = new CommandBinding(ApplicationCommands.SelectAll, OnSelectAllCommandExecuted, OnSelectAllCommandCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(XamDiagram), selectAllBinding);

			// Entering, leaving and toggling edit mode are three separate commands, each with its
			// own CanExecute handler, so any one can be unavailable while the others still work.
			CommandBinding enterEditModeBinding = new CommandBinding(DiagramCommands.EnterEditMode, OnEnterEditModeCommandExecuted, OnEnterEditModeCommandCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(XamDiagram), enterEditModeBinding);

			CommandBinding exitEditModeBinding = new CommandBinding(DiagramCommands.ExitEditMode, OnExitEditModeCommandExecuted, OnExitEditModeCommandCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(XamDiagram), exitEditModeBinding);

			CommandBinding toggleEditModeBinding = new CommandBinding(DiagramCommands.ToggleEditMode, OnToggleEditModeCommandExecuted, OnToggleEditModeCommandCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(XamDiagram), toggleEditModeBinding);
			
			// F2 is bound for the whole class to ToggleEditMode only; pressing it on a focused
			// diagram runs the toggle if OnToggleEditModeCommandCanExecute allows it.
			KeyBinding toggleEditModeKeyBinding = new KeyBinding(DiagramCommands.ToggleEditMode, new KeyGesture(Key.F2));
			CommandManager.RegisterClassInputBinding(typeof(XamDiagram), toggleEditModeKeyBinding);

			// Undo and Redo use the standard ApplicationCommands, so their usual gestures, such as
			// Ctrl+Z, reach these handlers without a KeyBinding; the CanExecute handlers decide
			// whether anything runs.
			CommandBinding undoBinding = new CommandBinding(ApplicationCommands.Undo, OnUndoCommandExecute, OnUndoCommandCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(XamDiagram), undoBinding);

			CommandBinding redoBinding = new CommandBinding(ApplicationCommands.Redo, OnRedoCommandExecute, OnRedoCommandCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(XamDiagram), redoBinding);

			// Showing and closing the options pane are separate commands rather than one toggle,
			// each with its own CanExecute check.
			CommandBinding showOptionsPaneBinding = new CommandBinding(DiagramCommands.ShowOptionsPane, OnShowOptionsPaneCommandExecuted, OnShowOptionsPaneCommandCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(XamDiagram), showOptionsPaneBinding);

			CommandBinding closeOptionsPaneBinding = new CommandBinding(DiagramCommands.CloseOptionsPane, OnCloseOptionsPaneCommandExecuted, OnCloseOptionsPaneCommandCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(XamDiagram), closeOptionsPaneBinding);

			// Of the four z-order commands, only BringToFront and SendToBack get class key
			// bindings in this constructor: Ctrl+Shift+F and Ctrl+Shift+B. BringForward and
			// SendBackward are reachable only by invoking the command.
			CommandBinding bringForwardBinding = new CommandBinding(DiagramCommands.BringForward, OnBringForwardCommandExecuted, OnBringForwardCommandCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(XamDiagram), bringForwardBinding);

			CommandBinding sendBackwardBinding = new CommandBinding(DiagramCommands.SendBackward, OnSendBackwardCommandExecuted, OnSendBackwardCommandCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(XamDiagram), sendBackwardBinding);

			CommandBinding bringToFrontBinding = new CommandBinding(DiagramCommands.BringToFront, OnBringToFrontCommandExecuted, OnBringToFrontCommandCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(XamDiagram), bringToFrontBinding);

			KeyBinding bringToFrontKeyBinding = new KeyBinding(DiagramCommands.BringToFront, new KeyGesture(Key.F, ModifierKeys.Control | ModifierKeys.Shift));
			CommandManager.RegisterClassInputBinding(typeof(XamDiagram), bringToFrontKeyBinding);

			CommandBinding sendToBackBinding = new CommandBinding(DiagramCommands.SendToBack, OnSendToBackCommandExecuted, OnSendToBackCommandCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(XamDiagram), sendToBackBinding);

			KeyBinding sendToBackKeyBinding = new KeyBinding(DiagramCommands.SendToBack, new KeyGesture(Key.B, ModifierKeys.Control | ModifierKeys.Shift));
			CommandManager.RegisterClassInputBinding(typeof(XamDiagram), sendToBackKeyBinding);

			#endregion // Command Bindings

			#region Theme Registration
			ThemeManager.RegisterControl(typeof(XamDiagram));
			#endregion // Theme Registration
		}
		#endregion //Construction	
    
		#region ItemAdding event

		/// <summary>
		/// Event ID for the <see cref="XamDiagram.ItemAdding"/> routed event.
		/// </summary>
		public static readonly RoutedEvent ItemAddingEvent;



		/// <summary>
		/// Occurs prior to a shape being added or edge being added. This event is cancelable.
		/// </summary>
		public event EventHandler<DiagramItemAddingEventArgs> ItemAdding
		{
			// AddHandler checks the handler against the delegate type registered for
			// ItemAddingEvent and rejects null, so the accessor adds no checks of its own.
			// Handlers are stored in the element's routed-handler store, not in a delegate field
			// of this class.
			add
			{
				this.AddHandler(XamDiagram.ItemAddingEvent, value);
			}
			// RemoveHandler removes one matching registration; removing a handler that was never
			// added does nothing.
			remove
			{
				this.RemoveHandler(XamDiagram.ItemAddingEvent, value);
			}
		}

		#endregion	// ItemAdding

		#region ItemAdded event

		/// <summary>
		/// Event ID for the <see cref="XamDiagram.ItemAdded"/> routed event.
		/// </summary>
		public static readonly RoutedEvent ItemAddedEvent;



		/// <summary>
		/// Occurs after a shape or edge was has been added to the XamDiagram.
		/// </summary>
		public event EventHandler<DiagramItemAddedEventArgs> ItemAdded
		{
			add
			{
				this.AddHandler(XamDiagram.ItemAddedEvent, value);
			}
			remove
			{
				this.RemoveHandler(XamDiagram.ItemAddedEvent, value);
			}
		}

		#endregion	// ItemAdded

		#region ItemRemoving event

		/// <summary>
		/// Event ID for the <see cref="XamDiagram.ItemRemoving"/> routed event.
		/// </summary>
		public static readonly RoutedEvent ItemRemovingEvent;



		/// <summary>
		/// Occurs prior to a shape or edge being removed. This event is cancelable.
		/// </summary>
		public event EventHandler<DiagramItemRemovingEventArgs> ItemRemoving
		{
			add
			{
				this.AddHandler(XamDiagram.ItemRemovingEvent, value);
			}
			remove
			{
				this.RemoveHandler(XamDiagram.ItemRemovingEvent, value);
			}
		}

		#endregion	// ItemRemoving

		#region ItemRemoved event

		/// <summary>
		/// Event ID for the <see cref="XamDiagram.ItemRemoved"/> routed event.
		/// </summary>
		public static readonly RoutedEvent ItemRemovedEvent;

		/// <summary>
		/// Occurs after a shape or edge was has been removed from the XamDiagram.
		/// </summary>
		public event EventHandler<DiagramItemRemovedEventArgs> ItemRemoved
		{
			add
			{
				this.AddHandler(XamDiagram.ItemRemovedEvent, value);
			}
			remove
			{
				this.RemoveHandler(XamDiagram.ItemRemovedEvent, value);
			}
		}

		#endregion	// ItemRemoved

		#region SelectionChanged event

		/// <summary>
		/// Event ID for the <see cref="XamDiagram.SelectionChanged"/> routed event.
		/// </summary>
		public static readonly RoutedEvent SelectionChangedEvent;

		/// <summary>
		/// Occurs when the selected shapes or edges within the XamDiagram control changes.
		/// </summary>
		public event EventHandler<DiagramSelectionChangedEventArgs> SelectionChanged
		{
			add
			{
				this.AddHandler(XamDiagram.SelectionChangedEvent, value);
			}
			remove
			{
				this.RemoveHandler(XamDiagram.SelectionChangedEvent, value);
			}
		}

		/// <summary>
		/// Updates the selected-data state, then raises SelectionChanged with the removed and added
		/// item arrays passed to the args as given. Nothing here checks whether either array is
		/// empty or whether the selection actually changed.
		/// </summary>
		internal void RaiseSelectionChanged(DiagramItem[] removedItems, DiagramItem[] addedItems)
		{
			// This runs before the args are built and raised, so whatever it updates is already
			// current when a SelectionChanged handler reads it. Swapping the order would let
			// handlers see values from before the change.
			this.SetSelectedDataItemsInternal();

			DiagramSelectionChangedEventArgs args =
				new DiagramSelectionChangedEventArgs(removedItems, addedItems);

			// RaiseEvent needs a non-null RoutedEvent on the args, so it is assigned before
			// dispatch. Source is set to the diagram so handlers see it as the origin.
			args.RoutedEvent = XamDiagram.SelectionChangedEvent;
			args.Source = this;
			// Dispatching through the virtual OnSelectionChanged lets a subclass run code before,
			// after or instead of raising the event. An override that skips the base call hides
			// the event from every handler.
			this.OnSelectionChanged(args);
		}

		/// <summary>
		/// Called when the <see cref="XamDiagram.SelectionChanged"/> event is fired.
		/// </summary>
		/// <param name="args">The <see cref="DiagramSelectionChangedEventArgs"/> object that contains the event data.</param>
		protected virtual void OnSelectionChanged(DiagramSelectionChangedEventArgs args)
		{
			// RaiseEvent calls the handlers synchronously on the calling thread. Because the
			// strategy is Direct, only handlers attached to this diagram are called.
			this.RaiseEvent(args);
		}

		#endregion	// SelectionChanged

		#region NodeMoving event

		/// <summary>
		/// Event ID for the <see cref="XamDiagram.NodeMoving"/> routed event.
		/// </summary>
		public static readonly RoutedEvent NodeMovingEvent;

		/// <summary>
		/// Occurs prior to a node moving the XamDiagram to a new position. The event is cancelable.
		/// </summary>
		public event EventHandler<DiagramNodeMovingEventArgs> NodeMoving
		{
			add
			{
				this.AddHandler(XamDiagram.NodeMovingEvent, value);
			}
			remove
			{
				this.RemoveHandler(XamDiagram.NodeMovingEvent, value);
			}
		}

		/// <summary>
		/// Like every Raise method here except RaiseSelectionChanged, this receives args the caller
		/// built, so anything handlers write into them is visible to the caller once this returns.
		/// The casts make the assignments target the properties of RoutedEventArgs, whatever
		/// members with the same name the derived args type may declare.
		/// </summary>
		internal void RaiseNodeMoving(DiagramNodeMovingEventArgs args)
		{
			((RoutedEventArgs)args).RoutedEvent = XamDiagram.NodeMovingEvent;
			((RoutedEventArgs)args).Source = this;
			this.OnNodeMoving(args);
		}

		/// <summary>
		/// Called when the <see cref="XamDiagram.NodeMoving"/> event is fired.
		/// </summary>
		/// <param name="args">The <see cref="DiagramNodeMovingEventArgs"/> object that contains the event data.</param>
		protected virtual void OnNodeMoving(DiagramNodeMovingEventArgs args)
		{
			// An override that does not call this base method stops NodeMoving from reaching any
			// handler on the diagram.
			this.RaiseEvent(args);
		}

		#endregion	// NodeMoving

		#region NodeMoved event

		/// <summary>
		/// Event ID for the <see cref="XamDiagram.NodeMoved"/> routed event.
		/// </summary>
		public static readonly RoutedEvent NodeMovedEvent;

		/// <summary>
		/// Occurs after a node shape to a new location in the XamDiagram.
		/// </summary>
		public event EventHandler<DiagramNodeMovedEventArgs> NodeMoved
		{
			add
			{
				this.AddHandler(XamDiagram.NodeMovedEvent, value);
			}
			remove
			{
				this.RemoveHandler(XamDiagram.NodeMovedEvent, value);
			}
		}

		/// <summary>
		/// The -ed methods assign RoutedEvent and Source without a cast, but keep the same order:
		/// fill in the args, then dispatch through the virtual.
		/// </summary>
		internal void RaiseNodeMoved(DiagramNodeMovedEventArgs args)
		{
			args.RoutedEvent = XamDiagram.NodeMovedEvent;
			args.Source = this;
			this.OnNodeMoved(args);
		}

		/// <summary>
		/// Called when the <see cref="XamDiagram.NodeMoved"/> event is fired.
		/// </summary>
		/// <param name="args">The <see cref="DiagramNodeMovedEventArgs"/> object that contains the event data.</param>
		protected virtual void OnNodeMoved(DiagramNodeMovedEventArgs args)
		{
			this.RaiseEvent(args);
		}

		#endregion	// NodeMoved

		#region ConnectionMoving event

		/// <summary>
		/// Event ID for the <see cref="XamDiagram.ConnectionMoving"/> routed event.
		/// </summary>
		public static readonly RoutedEvent ConnectionMovingEvent;

		/// <summary>
		/// Occurs prior to an edge moving the XamDiagram to a new position. The event is cancelable.
		/// </summary>
		public event EventHandler<DiagramConnectionMovingEventArgs> ConnectionMoving
		{
			add
			{
				this.AddHandler(XamDiagram.ConnectionMovingEvent, value);
			}
			remove
			{
				this.RemoveHandler(XamDiagram.ConnectionMovingEvent, value);
			}
		}

		/// <summary>
		/// Follows the same path as RaiseNodeMoving: the cast sets the routing fields on the
		/// RoutedEventArgs base, then the protected virtual raises the event and leaves any changes
		/// handlers made on args.
		/// </summary>
		internal void RaiseConnectionMoving(DiagramConnectionMovingEventArgs args)
		{
			((RoutedEventArgs)args).RoutedEvent = XamDiagram.ConnectionMovingEvent;
			((RoutedEventArgs)args).Source = this;
			this.OnConnectionMoving(args);
		}

		/// <summary>
		/// Called when the <see cref="XamDiagram.ConnectionMoving"/> event is fired.
		/// </summary>
		/// <param name="args">The <see cref="DiagramConnectionMovingEventArgs"/> object that contains the event data.</param>
		protected virtual void OnConnectionMoving(DiagramConnectionMovingEventArgs args)
		{
			this.RaiseEvent(args);
		}
		#endregion	// ConnectionMoving

		#region ConnectionMoved Event

		/// <summary>
		/// Event ID for the <see cref="XamDiagram.ConnectionMoved"/> routed event.
		/// </summary>
		public static readonly RoutedEvent ConnectionMovedEvent;

		/// <summary>
		/// Occurs after an edge shape to a new location in the XamDiagram.
		/// </summary>
		public event EventHandler<DiagramConnectionMovedEventArgs> ConnectionMoved
		{
			add
			{
				this.AddHandler(XamDiagram.ConnectionMovedEvent, value);
			}
			remove
			{
				this.RemoveHandler(XamDiagram.ConnectionMovedEvent, value);
			}
		}

		/// <summary>
		/// Runs after a connection has moved; the caller's args reach the handlers unchanged except
		/// for RoutedEvent and Source.
		/// </summary>
		internal void RaiseConnectionMoved(DiagramConnectionMovedEventArgs args)
		{
			args.RoutedEvent = XamDiagram.ConnectionMovedEvent;
			args.Source = this;
			this.OnConnectionMoved(args);
		}

		/// <summary>
		/// Called when the <see cref="XamDiagram.ConnectionMoved"/> event is fired.
		/// </summary>
		/// <param name="args">The <see cref="DiagramConnectionMovedEventArgs"/> object that contains the event data.</param>
		protected virtual void OnConnectionMoved(DiagramConnectionMovedEventArgs args)
		{
			this.RaiseEvent(args);
		}

		#endregion	// ConnectionMoved

		#region NodeResizing event

		/// <summary>
		/// Event ID for the <see cref="XamDiagram.NodeResizing"/> routed event.
		/// </summary>
		public static readonly RoutedEvent NodeResizingEvent;

		/// <summary>
		/// Occurs prior to a node be resized in the XamDiagram. The event is cancelable.
		/// </summary>
		public event EventHandler<DiagramNodeResizingEventArgs> NodeResizing
		{
			add
			{
				this.AddHandler(XamDiagram.NodeResizingEvent, value);
			}
			remove
			{
				this.RemoveHandler(XamDiagram.NodeResizingEvent, value);
			}
		}

		/// <summary>
		/// Sets the routing fields through the base type before dispatch, because RaiseEvent
		/// rejects args without a RoutedEvent; handlers' changes stay on args for the caller.
		/// </summary>
		internal void RaiseNodeResizing(DiagramNodeResizingEventArgs args)
		{
			((RoutedEventArgs)args).RoutedEvent = XamDiagram.NodeResizingEvent;
			((RoutedEventArgs)args).Source = this;
			this.OnNodeResizing(args);
		}

		/// <summary>
		/// Called when the <see cref="XamDiagram.NodeResizing"/> event is fired.
		/// </summary>
		/// <param name="args">The <see cref="DiagramNodeResizingEventArgs"/> object that contains the event data.</param>
		protected virtual void OnNodeResizing(DiagramNodeResizingEventArgs args)
		{
			this.RaiseEvent(args);
		}

		#endregion	// NodeResizing

		#region NodeResized event

		/// <summary>
		/// Event ID for the <see cref="XamDiagram.NodeResized"/> routed event.
		/// </summary>
		public static readonly RoutedEvent NodeResizedEvent;

		/// <summary>
		/// Occurs after a node has been resized in the XamDiagram.
		/// </summary>
		public event EventHandler<DiagramNodeResizedEventArgs> NodeResized
		{
			add
			{
				this.AddHandler(XamDiagram.NodeResizedEvent, value);
			}
			remove
			{
				this.RemoveHandler(XamDiagram.NodeResizedEvent, value);
			}
		}

		/// <summary>
		/// Stamps the args with NodeResizedEvent and this diagram as Source, then dispatches
		/// through OnNodeResized so a subclass can step in.
		/// </summary>
		internal void RaiseNodeResized(DiagramNodeResizedEventArgs args)
		{
			args.RoutedEvent = XamDiagram.NodeResizedEvent;
			args.Source = this;
			this.OnNodeResized(args);
		}

		/// <summary>
		/// Called when the <see cref="XamDiagram.NodeResized"/> event is fired.
		/// </summary>
		/// <param name="args">The <see cref="DiagramNodeResizedEventArgs"/> object that contains the event data.</param>
		protected virtual void OnNodeResized(DiagramNodeResizedEventArgs args)
		{
			this.RaiseEvent(args);
		}

		#endregion	// NodeResized

		#region ConnectionConnecting event

		/// <summary>
		/// Event ID for the <see cref="XamDiagram.ConnectionConnecting"/> routed event.
		/// </summary>
		public static readonly RoutedEvent ConnectionConnectingEvent;

		/// <summary>
		/// Occurs after an edge is being connected to a node. The event is cancelable.
		/// </summary>
		public event EventHandler<DiagramConnectionConnectingEventArgs> ConnectionConnecting
		{
			add
			{
				this.AddHandler(XamDiagram.ConnectionConnectingEvent, value);
			}
			remove
			{
				this.RemoveHandler(XamDiagram.ConnectionConnectingEvent, value);
			}
		}

		/// <summary>
		/// Same pattern as the other -ing Raise methods: the routing fields are set through a
		/// RoutedEventArgs cast, and the caller can read the args after the call returns.
		/// </summary>
		internal void RaiseConnectionConnecting(DiagramConnectionConnectingEventArgs args)
		{
			((RoutedEventArgs)args).RoutedEvent = XamDiagram.ConnectionConnectingEvent;
			((RoutedEventArgs)args).Source = this;
			this.OnConnectionConnecting(args);
		}

		/// <summary>
		/// Called when the <see cref="XamDiagram.ConnectionConnecting"/> event is fired.
		/// </summary>
		/// <param name="args">The <see cref="DiagramConnectionConnectingEventArgs"/> object that contains the event data.</param>
		protected virtual void OnConnectionConnecting(DiagramConnectionConnectingEventArgs args)
		{
			this.RaiseEvent(args);
		}

		#endregion	// ConnectionConnecting

		#region ConnectionConnected event

		/// <summary>
		/// Event ID for the <see cref="XamDiagram.ConnectionConnected"/> routed event.
		/// </summary>
		public static readonly RoutedEvent ConnectionConnectedEvent;

		/// <summary>
		/// Occurs after an edge has been connected to a node in the XamDiagram.
		/// </summary>
		public event EventHandler<DiagramConnectionConnectedEventArgs> ConnectionConnected
		{
			// These accessors forward to the element's handler store like the others; no Raise
			// method for ConnectionConnected appears here, so handlers run only when some other
			// code raises ConnectionConnectedEvent on this diagram.
			add
			{
				this.AddHandler(XamDiagram.ConnectionConnectedEvent, value);
			}
			remove
			{
				this.RemoveHandler(XamDiagram.ConnectionConnectedEvent, value);
			}
		}
		#endregion	// ConnectionConnected
	}
}
