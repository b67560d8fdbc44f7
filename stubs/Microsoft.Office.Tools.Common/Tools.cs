// Stand-in for VSTO's Microsoft.Office.Tools.Common: the add-in life cycle (Initialize -> FinishInitialization -> Startup ... OnShutdown ->
// Shutdown: the hooks the add-ins override, called through IEntryPoint and IAddInExtension by the VSTO loader, which is not part of this build) and custom task panes (a WinForms control docked in the Office window). The panes keep their
// state and raise their change events; showing them is the Office host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace Microsoft.Office.Tools
{
    public class CustomTaskPane : IDisposable
    {
        private bool _visible;
        private MsoCTPDockPosition _dockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;

        internal CustomTaskPane(UserControl control, string title, object window) { Control = control; Title = title; Window = window; }

        public UserControl Control { get; }
        public string Title { get; }
        public object Window { get; }
        public int Width { get; set; } = 300;
        public int Height { get; set; } = 300;

        public bool Visible
        {
            get => _visible;
            set { if (_visible == value) return; _visible = value; VisibleChanged?.Invoke(this, EventArgs.Empty); }
        }

        public MsoCTPDockPosition DockPosition
        {
            get => _dockPosition;
            set { if (_dockPosition == value) return; _dockPosition = value; DockPositionChanged?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler VisibleChanged;
        public event EventHandler DockPositionChanged;

        public void Dispose() => Control?.Dispose();
    }

    public class CustomTaskPaneCollection : IEnumerable<CustomTaskPane>, IDisposable, ISupportInitialize
    {
        private readonly List<CustomTaskPane> _panes = new List<CustomTaskPane>();

        public int Count => _panes.Count;
        public CustomTaskPane this[int index] => _panes[index];

        public CustomTaskPane Add(UserControl control, string title) => Add(control, title, null);

        public CustomTaskPane Add(UserControl control, string title, object window)
        {
            if (control == null) throw new ArgumentNullException(nameof(control));
            var pane = new CustomTaskPane(control, title, window);
            _panes.Add(pane);
            return pane;
        }

        /// <summary>Removes and disposes the pane; a pane that is not (or no longer) in the collection throws, as in VSTO.</summary>
        public bool Remove(CustomTaskPane pane)
        {
            if (!_panes.Remove(pane)) throw new ArgumentOutOfRangeException(nameof(pane));
            pane.Dispose();
            return true;
        }

        public void BeginInit() { }
        public void EndInit() { }

        public void Dispose()
        {
            foreach (var pane in _panes) pane.Dispose();
            _panes.Clear();
        }

        public IEnumerator<CustomTaskPane> GetEnumerator() => _panes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>What the VSTO runtime asks the add-in for besides the life cycle: the ribbon (IRibbonExtensibility's id).</summary>
    public interface IAddInExtension
    {
        object RequestService(Guid serviceGuid);
    }

    /// <summary>Base of a VSTO add-in: host items come from the service provider the loader passes in.</summary>
    public abstract class AddInBase : ISupportInitialize, IEntryPoint, IAddInExtension
    {
        private readonly IServiceProvider _serviceProvider;

        protected AddInBase(IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            _serviceProvider = serviceProvider;
            PrimaryCookie = primaryCookie;
            Identifier = identifier;
        }

        public string PrimaryCookie { get; }
        public string Identifier { get; }
        protected ICachedDataHost DataHost => _serviceProvider?.GetService(typeof(ICachedDataHost)) as ICachedDataHost;

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected T GetHostItem<T>(Type type, string cookie) => (T)_serviceProvider?.GetService(type);

        protected virtual void Initialize() { }
        protected virtual void FinishInitialization() { }
        protected virtual void InitializeDataBindings() { }
        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject() => null;

        protected virtual void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);
        protected virtual void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);

        public virtual void BeginInit() { }
        public virtual void EndInit() { }

        void IEntryPoint.Initialize(IServiceProvider hostContext) => Initialize();
        void IEntryPoint.InitializeDataBindings() => InitializeDataBindings();
        void IEntryPoint.FinishInitialization() => FinishInitialization();
        void IEntryPoint.OnShutdown() => OnShutdown();

        object IAddInExtension.RequestService(Guid serviceGuid) =>
            serviceGuid == typeof(IRibbonExtensibility).GUID ? CreateRibbonExtensibilityObject() : null;
    }
}
