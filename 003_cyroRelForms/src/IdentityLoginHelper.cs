/*
 * Wraps IdentityLogin behind IIdentityLoginHelper and serialises logins through a named system
 * semaphore shared by every process that opens the same name. Login first tries briefly for that
 * semaphore. If another login holds it, the caller polls once a second and finally runs a
 * non-forced login, which can pick up the token the other login stored. Refresh, Logout and
 * IsIdentityAllowed forward to IdentityLogin.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using log4net;

namespace cyroRel.Forms
{
    public class IdentityLoginHelper : IIdentityLoginHelper
    {
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Forms.IdentityLoginHelper");

        /// <summary>
        /// Created with a maximum count of one, so it admits a single login at a time.
        /// </summary>
        private Semaphore semaphore;
        private IHierarchyProvider Provider { get; }
        private IdentityLogin IdentityLogin { get; }

        public IdentityLoginHelper(IHierarchyProvider provider, Window owner)
        {
            // The name includes the user name, so only logins of the same user wait on each other.
            // If the semaphore already exists it is opened, and semaphoreCreated is false.
            var semaphoreName = "IdentityLoginHelper_" + Environment.UserName;
            semaphore = new Semaphore(1, 1, semaphoreName, out var semaphoreCreated);
            _log.Debug($"IdentityLoginHelper Semaphore '{semaphoreName}' isNew: {semaphoreCreated}");

            Provider = provider ?? throw new ArgumentNullException("provider");

            // Other application types get a null prefix, which interpolates as nothing and leaves
            // just the localized title.
            string windowTitlePrefix = System.Windows.Application.Current?.GetType()?.FullName switch
            {
                "cyroRel.Standalone.App" => "cyroRel: ",
                "cyroRel.Sync.App" => "cyroRel.Sync: ",
                _ => null
            };
            var browserInstance = new LoginWebView($"{windowTitlePrefix}{Localization.Identity_Title}");
            this.IdentityLogin = new(Provider, browserInstance, owner);
        }

        public async Task<(IdentityLoginSuccessValues, TokenInfo)> Login(bool forceLogin = false)
        {
            _log.Debug("TryIdentityLogin...");

            // WaitOne blocks the calling thread for up to 100 ms before falling back to the
            // waiting loop.
            if (semaphore.WaitOne(TimeSpan.FromMilliseconds(100)))
            {
                _log.Debug("Login: Opening Login-Window!");
                try
                {
                    var r = await TryIdentityLogin(forceLogin);
                    return (r.Success, r.BearerToken);
                }
                finally
                {
                    // The count is released even when the login throws, so later logins are not
                    // locked out.
                    semaphore.Release();
                    _log.Debug("Login: Closed Login-Window!");
                }
            }
            else
            {
                // tries is tested before each wait, so 60 means up to 60 one-second waits. The
                // exception is thrown on the 61st pass, when tries has reached 0.
                int tries=60;
                do
                {
                    _log.Debug($"Login: Another Login-Window is currently open: Waiting... ({tries})");
                    if (tries < 1)
                    {
                        throw new Exception("Timeout waiting for another IdentityLogin to finish!");
                    }

                    if (semaphore.WaitOne(TimeSpan.FromMilliseconds(1000)))
                    {
                        try
                        {
                            _log.Debug("Delayed Login: Opening Login-Window!");
                            // forceLogin is dropped here because the login that held the semaphore
                            // may have stored a valid token, which this call then reuses.
                            var r = await TryIdentityLogin(false);
                            return (r.Success, r.BearerToken);
                        }
                        finally
                        {
                            semaphore.Release();
                            _log.Debug("Delayed Login: Closed Login-Window!");
                        }
                    }

                    tries--;
                } while (true);
            }

        }

        private async Task<IdentityLoginResult> TryIdentityLogin(bool forceLogin)
        {
            var result = await IdentityLogin.TryIdentityLoginOrRefresh(forceLogin);
            _log.Debug($" login identityResult: {result}");
            return result;
        }

        public async Task<(IdentityLoginSuccessValues, TokenInfo)> Refresh(TokenInfo existingToken)
        {
            var result = await IdentityLogin.Refresh(existingToken);
            _log.Debug($" refresh identityResult: {result}");
            return (result.Success, result.BearerToken);
        }

        public async Task<bool> Logout()
        {
            var result = await IdentityLogin.Logout();
            // Only LoggedOut counts as success; Failed returns false.
            return result.Success == IdentityLoginSuccessValues.LoggedOut;
        }

        public bool IsIdentityAllowed()
        {
            return IdentityLogin.IsIdentityAllowed();
        }
    }
}
