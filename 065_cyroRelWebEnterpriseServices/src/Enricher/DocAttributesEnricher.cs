using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Enricher;
using cyroRel.Web.EnterpriseServices.Extensions;
using cyroRel.Web.EnterpriseServices.Helpers;

using Nornenia.Unify.Common;

using Prism.Events;

using Serilog;

using ClassificationPlugin = cyroRel.API.Plugins.IClassification;

namespace cyroRel.Web.EnterpriseServices.Enricher {
	/// <summary>
	/// An <see cref="IFormEnricher"/> that populates missing classification (extra attribute) fields
	/// on a new form using the cyroRel assigned document content.
	/// </summary>
	public class DocAttributesEnricher : IFormEnricher {
		private static readonly ILogger logger = Log.ForContext<DocAttributesEnricher>();

		private readonly IProvider provider;
		private readonly IPlugins plugins;
		private readonly ClassificationPlugin plugin;

		/// <summary>
		/// Enricher processing priority.
		/// </summary>
		public int Priority => 10;

		/// <summary>
		/// Enricher type.
		/// </summary>
		public FormEnricherType Type { get; } = FormEnricherType.Any;

		/// <summary>
		/// Initializes a new instance of the <see cref="DocAttributesEnricher"/> class.
		/// </summary>
		/// <param name="provider"><see cref="IProvider"/>.</param>
		/// <param name="plugins"><see cref="IPlugins"/>.</param>
		/// <exception cref="ArgumentNullException"></exception>
		public DocAttributesEnricher(IProvider provider, IPlugins plugins) {
			this.provider = provider ?? throw new ArgumentNullException(nameof(provider));
			this.plugins = plugins ?? throw new ArgumentNullException(nameof(plugins));

			try {
				// Null-conditional access leaves the plugin null when the plugin manager or its
				// classification list is missing, and any exception during lookup is caught and
				// also leaves it null. A null plugin makes every Enrich call return the form
				// unchanged.
				this.plugin = plugins.PluginManager?.classificationPlugins?.GetPluginByName("DocAttributes");
				logger.LogTrace("Registered IFormEnricher {name}", nameof(DocAttributesEnricher));
			} catch {
				this.plugin = null;
			}
		}

		/// <summary>
		/// Enrich.
		/// </summary>
		/// <param name="form"><see cref="IFormResultDTO"/>.</param>
		/// <param name="context"><see cref="IDictionary{string, object}"/>.</param>
		/// <param name="cancellationToken"><see cref="CancellationToken"/>.</param>
		/// <returns></returns>
		public async Task<IFormResultDTO> Enrich(IFormResultDTO form, IDictionary<string, object> context, CancellationToken cancellationToken = default) {
			// Enrichment needs a FormResultDTO flagged as a document plus three context entries:
			// "Data" as a Stream, "itemUri" as a string and "visibility" as a DocumentVisibility.
			// If any one is absent or of another type, the incoming form is returned as is.
			if (form is not FormResultDTO dto || !dto.IsDoc || plugin is null
			// Check for Data and itemUri
			|| context is null
			|| !context.TryGetValue("Data", out var dataValue) || dataValue is not Stream data
			|| !context.TryGetValue("itemUri", out var itemUri) || itemUri is null || itemUri is not string
			|| !context.TryGetValue("visibility", out var visibility) || visibility is null || visibility is not DocumentVisibility) {
				return form;
			}

			var itemUriStr = itemUri.ToString();
			var elementFormat = await provider.U.GetFormat(itemUriStr);
			// The element format must carry plugin info for "DocAttributes"; otherwise the form is
			// returned without calling the plugin.
			if (!ItemFields.TryGetPluginInfo("DocAttributes", elementFormat, out var pluginInfo)) {
				return form;
			}

			logger.LogTrace("{ns}.{method} Apply DocAttributes", nameof(DocAttributesEnricher), nameof(Enrich));
			var parentHierarchyElementResult = await provider.U.Element_GetAsync(itemUriStr);
			var parentHierarchyElement = parentHierarchyElementResult.Result;
			var fakeUiState = new FakeUiState {
				PluginManagerInstance = plugins.PluginManager,
				SelectedElementFormat = elementFormat,
				SelectedHierarchyElement = parentHierarchyElement,
				SelectedDocuments = [],
				SelectedDocumentsItemUris = [],
				SelectedDocumentFormat = elementFormat,
				SelectedHierarchySiteType = HierarchySiteType.All,
				SelectedHierarchyElementItemURI = new Nornenia.Unify.CommonItemURI.ItemURI(parentHierarchyElement.ItemUri),
				SelectedHierarchyElementStringItemUri = parentHierarchyElement.ItemUri
			};

			var userInfo = await provider.U.GetCurrentUser();
			var document = new HierarchyDocument {
				WebDavName = string.Empty,
				FileSize = 0,
				CreationDate = DateTime.Now,
				ModifiedDate = DateTime.Now,
				CreatorId = userInfo.ID,
				CreatorName = userInfo.DisplayName,
				ModifiedId = userInfo.ID,
				ModifiedName = userInfo.DisplayName,
			};

			string targetPath = null;
			DirectoryInfo tempDir = null;

			try {
				plugin.Initialize(provider.U, fakeUiState, new EventAggregator());

				// The upper-case hex SHA-256 of the parent ItemUri becomes the temp directory
				// prefix. CreateTempSubdirectory adds random characters, so each call gets its own
				// new directory.
				var hashOfParent = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(parentHierarchyElement.ItemUri)));
				tempDir = Directory.CreateTempSubdirectory(hashOfParent);
				// Path.GetFileName strips any directory part from the form's name, so the file
				// stays inside the temp directory.
				targetPath = Path.Combine(tempDir.FullName, Path.GetFileName(dto.Name));

				document.WebDavName = dto.Name;
				document.ItemUri = targetPath;

				// CreateNew throws if the file already exists.
				using (var fileStream = new FileStream(targetPath, FileMode.CreateNew, FileAccess.Write, FileShare.None)) {
					// A seekable stream is rewound so the whole content is copied; a non-seekable
					// one is copied from its current position.
					if (data.CanSeek) {
						data.Position = 0;
					}
					await data.CopyToAsync(fileStream, cancellationToken);
				}

				plugin.GetCreateNewControl(parentHierarchyElement, elementFormat, document);

				// The plugin call works on this same document object, and the classification
				// fields are read from it afterwards.
				var fields = document.GetClassificationFields(elementFormat, (DocumentVisibility)visibility, logger);
				foreach (var field in fields) {
					// The file-size field is skipped, so the form keeps its own value for it.
					if (field.Format == "System_Number_FileSize") {
						continue;
					}

					// Only fields already present on the form are updated, matched by name
					// ignoring case, and only the first match is changed. Classification fields
					// with no match are dropped.
					var existingField = dto.Fields.FirstOrDefault(f => f.Name.Equals(field.Name, StringComparison.OrdinalIgnoreCase));
					if (existingField is not null) {
						existingField.Value = field.Value;
					}
				}
			} finally {
				// These deletions run whether enrichment succeeded or threw. Both checks are
				// needed because the directory or the path may not exist if an earlier step
				// failed.
				if (!string.IsNullOrEmpty(targetPath)) {
					File.Delete(targetPath);
				}
				if (!string.IsNullOrEmpty(tempDir?.FullName)) {
					Directory.Delete(tempDir.FullName, recursive: true);
				}
			}

			// The same dto instance is returned after its fields have been changed in place.
			return dto;
		}
	}
}
