// Stand-in for VSTO's Microsoft.Office.Tools.Outlook: OutlookAddInBase (form regions per Explorer/Inspector window), the Factory the
// loader passes in (creates the task-pane collection), and the form-region collection base.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Office.Tools.Outlook
{
    public interface IFormRegion
    {
        object OutlookItem { get; }
        object Window { get; }
    }

    public class FormRegionCollectionBase : ReadOnlyCollection<IFormRegion>
    {
        public FormRegionCollectionBase(IList<IFormRegion> list) : base(list) { }
    }

    public interface Factory
    {
        CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object host, string primaryCookie, string identifier, object containerComponent);
    }

    /// <summary>The factory the VSTO loader hands to the add-in.</summary>
    public class DefaultFactory : Factory
    {
        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object host, string primaryCookie, string identifier, object containerComponent)
            => new CustomTaskPaneCollection();
    }

    public abstract class OutlookAddInBase : AddInBase
    {
        private readonly List<IFormRegion> _formRegions = new List<IFormRegion>();

        protected OutlookAddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
            : base(serviceProvider, primaryCookie, identifier)
        {
            Factory = factory;
        }

        public Factory Factory { get; }

        /// <summary>Registers a form region shown by the host for an item window.</summary>
        public void AddFormRegion(IFormRegion region) => _formRegions.Add(region);

        /// <summary>The form regions of one Explorer or Inspector window, wrapped in the requested collection type.</summary>
        public object GetFormRegions(object window, Type formRegionCollectionType)
        {
            var list = _formRegions.FindAll(r => ReferenceEquals(r.Window, window));
            return Activator.CreateInstance(formRegionCollectionType, (IList<IFormRegion>)list);
        }
    }
}
