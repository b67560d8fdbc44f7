using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;

using cyroRel.Web.Domain;

namespace cyroRel.Web.Server.Services {
	/// <summary>
	/// Impersonation token username reference type.
	/// </summary>
	public enum ImpersonationTokenUsernameReferenceType {
		/// <summary>
		/// The fully qualified domain name (Windows AD) (<c>'domain\username'</c>).
		/// </summary>
		fqdn = 0,
		/// <summary>
		/// Login by email address (<c>'username@email.example'</c>).
		/// </summary>
		email = 1
	}

	/// <summary>
	/// Impersonation token client.
	/// </summary>
	public interface IImpersonationTokenClientService {
		/// <summary>
		/// Gets the unify user token.
		/// <para>
		/// Since the implementation doesn't know the user's password, 'impersonation' is used instead.
		/// </para>
		/// <para>
		/// Impersonation is typically what a service or proxy does on behalf of its callers:
		/// <example>
		/// User interacts with an app by triggering a user action/event, which client the app uses to call the API/service.
		/// A correctly written service will only return data that the caller is authorised to access, under the principle of least privilege.
		/// For this to happen, the connection between the client and service must authenticate and authorise the user’s identity (client is authorised),
		/// and then the service must pass on the user’s identity (service is authorised). This impersonation is typically provided by the proxy.</example>
		/// </para>
		/// <para>
		/// Be cautious with this approach. Passing users identities without ensuring they are authorised to access that resource should be avoided.
		/// This approach is only used when you want to make downstream calls using identity in place of a primary user authentication system, as seen in Citrix interop requirements.
		/// </para>
		/// </summary>
		/// <param name="username"></param>
		/// <param name="clientId"></param>
		/// <param name="clientSecret"></param>
		/// <param name="usernameRefType"></param>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		Task<TokenResult> GetToken(string username, string clientId, string clientSecret, ImpersonationTokenUsernameReferenceType usernameRefType = ImpersonationTokenUsernameReferenceType.fqdn, CancellationToken cancellationToken = default);
	}
}
