/*
 * Registers a banner classification plugin that hands view and configuration-window requests to a
 * lazily loaded WPF implementation; both methods return null whenever the WPF property yields
 * null.
 */
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Plugins.Classification.Banner
{
	[ExportClassification("Banner", "Plugin that shows one image stretched as a banner.")]
	public class ViewModel : ClassificationBase
	{
		#region WPF

		private IClassificationWpf WPF => Helpers.Stuff.LoadWpf(this, ref _wpf, ref _wpfLoaded, log);
		private IClassificationWpf _wpf;
		private bool _wpfLoaded;
		internal static readonly ILogger log = Log.ForContext<ViewModel>();

		public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
		{
			return WPF?.GetViewControl(elementFormat, hierarchyItem);
		}

		public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
		{
			return WPF?.GetConfigWindow(elementFormat, pluginInfo);
		}

		#endregion
	}
}
