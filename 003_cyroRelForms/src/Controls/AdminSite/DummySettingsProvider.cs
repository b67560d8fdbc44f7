using System;
using cyroRel.API;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.AdminSite
{
    /// <summary>
    /// A settings provider with no settings behind it: it never loads (every read gives an empty value, as an
    /// uninitialized SettingsProvider does) and has no provider to save to. GlobalSiteOwnersViewModel sets it while a
    /// new global site is being created: a new site has no stored settings yet, and ModifySite is never reached to save
    /// them.
    /// </summary>
    public class DummySettingsProvider : SettingsProvider
    {
        public DummySettingsProvider()
            : base(null, SettingsLevel.Site, Array.Empty<SettingsName>(), initialize: false)
        {
        }
    }
}
