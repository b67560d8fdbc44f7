using System;
using System.Collections.Generic;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    /// <summary>
    /// Turns a plugin configuration dictionary into definitions.
    /// </summary>
    public interface IConfigParser
    {
        /// <summary>
        /// Parses all ExtraAttributes  from a IPlugin.
        /// </summary>
        /// <param name="pluginConfig">The configuration.</param>
        /// <param name="extraTypes">extra non-standard types to parse into objects</param>
        /// <returns> A ConfigParserResult containing the attribute definitions and error messages.</returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        ConfigParserResult<ExtraAttributeDefinition> LoadAttributes(Dictionary<string, string> pluginConfig, Type[] extraTypes);

        /// <summary>
        /// Parses all ExtraAttributeDataProviderSources from a IPlugin.
        /// </summary>
        /// <param name="pluginConfig">The configuration.</param>
        /// <param name="extraTypes">extra non-standard types to parse into objects</param>
        /// <returns> A ConfigParserResult containing the datasource definitions and error messages.</returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        ConfigParserResult<ExtraAttributeDataProviderSource> LoadDataProviderSources(Dictionary<string, string> pluginConfig, Type[] extraTypes);
    }
}
