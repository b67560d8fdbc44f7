using cyroRel.API;
using Nornenia.Unify.Common;
using System.Linq;

namespace cyroRel.Shell.Common
{
    public abstract partial class Worker
    {
        /// <summary>
        /// (Re)creates MainSettingsProvider: the settings of the signed-in user (SettingsLevel.User) for every setting
        /// that has a default, read through the current HierarchyProvider. The previous provider is disposed after
        /// the property already holds the new one. Without a provider the property is left as it is.
        /// </summary>
        protected void InitMainSettingsProvider()
        {
            if (_hierarchyProvider == null)
            {
                Log.Warning("InitMainSettingsProvider: no HierarchyProvider, MainSettingsProvider stays unchanged");
                return;
            }

            var oldValue = MainSettingsProvider;
            MainSettingsProvider = new SettingsProvider(_hierarchyProvider, SettingsLevel.User, SettingsDefaults.Settings.Keys.ToArray());
            oldValue?.Dispose();
        }
    }
}
