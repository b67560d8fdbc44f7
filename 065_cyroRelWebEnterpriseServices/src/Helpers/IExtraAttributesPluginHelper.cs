using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;

using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Web.EnterpriseServices.Helpers {
	/// <summary>
	/// A service for initializing and retrieving extra attributes plugin config, rules (expression, sequences), editor, and data source (data rows, lookup, etc).
	/// </summary>
	public interface IExtraAttributesPluginHelper {
		/// <summary>
		/// UI State instance initialized in the Add and Edit Document functions.
		/// </summary>
		IUIStateService UIStateInstance { get; }

		/// <summary>
		/// Validation rules.
		/// </summary>
		ValidationRulesLoader ValidationRules { get; }

		/// <summary>
		/// Gets the config for the extra attributes plugin.
		/// </summary>
		/// <param name="pluginInfo"><see cref="ElementFormatPluginInfo"/>.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"></exception>
		/// <exception cref="InvalidOperationException"></exception>
		Config GetConfig(ElementFormatPluginInfo pluginInfo);

		/// <summary>
		/// Gets the data provider instance by name.
		/// </summary>
		/// <param name="name">name of the class to call.</param>
		/// <returns></returns>
		/// <exception cref="KeyNotFoundException"></exception>
		IExtraAttributeDataProvider GetDataProvider(string name);

		/// <summary>
		/// Gets or initializes the editor instance.
		/// </summary>
		/// <param name="format">The format.</param>
		/// <param name="attributes">List of extra attributes.</param>
		/// <returns></returns>
		IExtraAttributeEditor GetEditorInstance(string format, IList<ExtraAttributeDefinition> attributes);
	}
}
