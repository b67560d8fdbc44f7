/*
 * Dialog for choosing the element format that the plugin settings point to. The constructor loads
 * the candidate formats from the hierarchy provider before InitializeComponent, so the bindings
 * start with a filled list. The host then sets PluginConfig, which builds a Config and preselects
 * the matching format. Saving copies the selection into that Config and closes with DialogResult
 * true, and PluginConfig then reads the dictionary back out.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace cyroRel.Forms.Classification.Plugins.DocInNewFolder
{
	public partial class ConfigWindow : System.Windows.Window, IPluginConfigWindow, System.ComponentModel.INotifyPropertyChanged
	{
		private readonly ElementFormatInfoRetriever _retriever;
		private Config currentConfig;
		private ObservableCollection<ElementFormatInfoWithIconVisual> _elementFormats;
		private ElementFormatInfoWithIconVisual _selectedElementFormat;

		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		public ConfigWindow(IHierarchyProvider _hierarchyProvider, ElementFormat elementFormat)
		{
			_retriever = new ElementFormatInfoRetriever(_hierarchyProvider);
			_elementFormats = new ObservableCollection<ElementFormatInfoWithIconVisual>();
			// RunSync blocks until Retrieve completes, and each returned format is wrapped in its
			// icon visual.
			foreach (var elementFormatInfoVisual in AsyncHelpers.RunSync(() => _retriever.Retrieve(elementFormat)))
			{
				_elementFormats.Add(new ElementFormatInfoWithIconVisual(elementFormatInfoVisual));
			}

			InitializeComponent();
		}

		public Config ConfigData
		{
			get
			{
				return this.currentConfig;
			}

			set
			{
				this.currentConfig = value;

				// For Docs the id alone is matched; for other types the id and the type must both
				// match, because the retriever adds one default entry per allowed child type, all
				// under the same id.
				if (ConfigData.ElementType == ElementType.Docs)
				{
					this.SelectedElementFormat = this.ElementFormats.FirstOrDefault(ef => ef.ElementFormatInfo.FormatId == this.ConfigData.ElementFormatId);
				}
				else
				{
					this.SelectedElementFormat = this.ElementFormats.FirstOrDefault(ef => ef.ElementFormatInfo.FormatId == this.ConfigData.ElementFormatId && ef.ElementFormatInfo.ElementType == this.ConfigData.ElementType);
				}

				// Falls back to the first format, or to null when the list is empty.
				if (this.SelectedElementFormat == null)
				{
					this.SelectedElementFormat = this.ElementFormats.FirstOrDefault();
				}
			}
		}

		public Dictionary<string, string> PluginConfig
		{
			// Reading this before PluginConfig or ConfigData has been set throws, because
			// currentConfig starts as null.
			get => this.ConfigData.ConvertToPluginConfig();

			set => this.ConfigData = new Config(value);
		}

		public ICommand btnSaveConfig
		{
			get
			{
				return new DelegateCommand(() =>
				{
					// With no selection the config keeps the values it was loaded with; a new
					// command object is created on every get.
					if (this.SelectedElementFormat != null)
					{
						this.ConfigData.ElementFormatId = this.SelectedElementFormat.ElementFormatInfo.FormatId;
						this.ConfigData.ElementType = this.SelectedElementFormat.ElementFormatInfo.ElementType;
					}
					this.DialogResult = true;
					this.Close();
				}, () => true);
			}
		}
		public ICommand btnCancelConfig
		{
			get
			{
				return new DelegateCommand(() =>
				{
					this.DialogResult = false;
					this.Close();
				});
			}
		}

		public ObservableCollection<ElementFormatInfoWithIconVisual> ElementFormats
		{
			get
			{
				return this._elementFormats;
			}
			set
			{
				this._elementFormats = value;
				this.OnPropertyChanged("ElementFormats");
			}
		}

		public ElementFormatInfoWithIconVisual SelectedElementFormat
		{
			get { return _selectedElementFormat; }
			set
			{
				this._selectedElementFormat = value;
				this.OnPropertyChanged("SelectedElementFormat");
			}
		}
	}
}
