// Added for the build (issue 20, cyroRel.Standalone): the token members 016's diagnostic window (/MessageBoxTest)
// calls on the concrete provider: read and store the saved TokenInfo of the current environment through the
// configuration (registry, protected by the configuration's token serializer).
namespace cyroRel.API
{
    public partial class HierarchyProvider
    {
        /// <summary>The TokenInfo saved for the current environment (<see cref="TokenInfo.Empty"/> if none).</summary>
        public TokenInfo GetSavedBearerToken() => Configuration.ReadTokenInfo();

        /// <summary>Saves the TokenInfo for the current environment; false if it could not be stored.</summary>
        public bool SetSavedBearerToken(TokenInfo tokenInfo) => Configuration.SaveTokenInfo(tokenInfo);
    }
}
