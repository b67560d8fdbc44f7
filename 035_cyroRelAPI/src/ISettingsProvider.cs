/*
 * Read-only indexer that gives each setting value as a string, keyed by SettingsName.
 */
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    public interface ISettingsProvider
    {
        string this[SettingsName settingsName] { get; }
    }
}
