/*
 * Plug-in contract: a plug-in is started with the archive access server and later shut down, and
 * IPlugIn2 adds a start overload that also receives a configuration file path and a list of
 * additional files.
 */
using System.Collections.Generic;
using Nornenia.Archive.API;

namespace Nornenia.Archive.API
{
    /// <summary>
    /// Holds one document basket column as a column name, a display caption and an untyped value.
    /// </summary>
    public struct DocBasketItemProp
    {
        public string columnName;

        public string caption;

        public object value;
    }

    public interface IPlugIn
    {
        /// <summary>
        /// Called to initialize the PlugIn.
        /// </summary>
        /// <param name="norneniaArchive">NORNENIA Archive interface.</param>
        void Start(NorneniaArchiveAccessServer norneniaArchive);

        void Shutdown();
    }

    public interface IPlugIn2 : IPlugIn
    {
        void Start(NorneniaArchiveAccessServer norneniaArchive, string configFile, List<string> additionalFiles);
    }
}
