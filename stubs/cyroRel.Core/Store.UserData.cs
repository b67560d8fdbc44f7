// Stand-in for the cyroRel.Core server: the settings each user's clients store on the server (UnifyUserData: server
// settings and client settings such as the items kept offline), kept per user for the life of the process.
using Nornenia.Unify.Common;

namespace cyroRel.Core;

public partial class Store
{
    private readonly Dictionary<int, UnifyUserData> userData = new();

    /// <summary>The user's stored settings; null when the user's clients have stored none.</summary>
    public UnifyUserData? FindUserData(int userId)
    {
        lock (sync) return userData.GetValueOrDefault(userId);
    }

    /// <summary>The user's client settings as stored; none stored: the user's language (its Language setting, else the user's own).</summary>
    public ClientSettings ClientSettingsOf(User user)
    {
        lock (sync)
            return userData.GetValueOrDefault(user.Id)?.ClientSettings
                ?? new ClientSettings { Language = FindSetting(nameof(ClientSettings.Language), user.Id, 0, 0, null)?.Value ?? user.Language };
    }

    public void SetUserData(int userId, UnifyUserData data)
    {
        lock (sync) userData[userId] = data;
    }
}
