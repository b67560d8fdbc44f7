using System.ServiceModel;

namespace cyroRel.API;

/// <summary>
/// Context extension of cyroRel WCF sessions.
/// <para>It holds information about bearer token at which client will be authenticated in cyroRel.</para>
/// <para>If user impersonation is enabled, it also holds user name used to subsequently perform queries on resources in cyroRel.</para>
/// </summary>
public class CyroRelUserContext : IExtension<IContextChannel>
{
  /// <summary>
  /// Bearer token to be used to authenticate client toward cyroRel.
  /// </summary>
  public readonly string BearerToken;

  /// <summary>
  /// User name to be used as impersonation of client within cyroRel.
  /// </summary>
  public readonly string ImpersonateUserName;

  /// <summary>
  /// Creates a new instance of context extension with the provided client bearer token.
  /// </summary>
  /// <param name="bearer">Bearer token of client.</param>
  /// <param name="impersonate">User name to be used to impersonate client.</param>
  public CyroRelUserContext(string bearer, string impersonate)
  {
    // Both values are stored exactly as given, with no null or empty check, so a missing token or
    // impersonation name is passed on as null. Because the fields are readonly, a changed token
    // needs a new extension instance, and Attach and Detach leave the owning channel untouched.
    BearerToken = bearer;
    ImpersonateUserName = impersonate;
  }

  /// <inheritdoc/>
  public void Attach(IContextChannel owner)
  {
  }

  /// <inheritdoc/>
  public void Detach(IContextChannel owner)
  {
  }
}
