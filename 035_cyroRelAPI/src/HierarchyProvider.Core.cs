using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API.Cache;
using cyroRel.API.GRPC;
using cyroRel.API.Service;
using cyroRel.API.UnifyWcfService;
using log4net;
using Microsoft.Extensions.Logging.Abstractions;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    public partial class HierarchyProvider
    {
        /// <summary>One logger for the facade; the nested list providers log through it as well.</summary>
        internal static readonly ILog _log = LogManager.GetLogger(typeof(HierarchyProvider));

        private bool _legacyHs4WServer;
        private GrpcApiAuthenticatedClient _grpcClient;
        private IHierarchyProviderState _state;
        private bool _disposed;

        /// <summary>Empty provider: configuration from %APPDATA%\cyroRel\cyroRel.config, WCF proxies created (065, 003).</summary>
        public HierarchyProvider() : this(null) { }

        /// <param name="config">The configuration; null loads it from the config file.</param>
        /// <param name="initializeWcf">Creates the NorneniaWcf/UnifyWcf proxies now.</param>
        /// <param name="legacyHs4WServer">The server only speaks WCF: gRPC is never used.</param>
        /// <param name="impersonationUser">User the WCF calls impersonate (X-Impersonation header).</param>
        /// <param name="bearerToken">Bearer token of the first State.</param>
        /// <param name="allowFactoryCache">WCF proxies reuse cached channel factories.</param>
        public HierarchyProvider(UnifyConfiguration config, bool initializeWcf = true, bool legacyHs4WServer = false,
            string impersonationUser = null, TokenInfo bearerToken = null, bool allowFactoryCache = true)
        {
            Configuration = config ?? UnifyConfiguration.LoadFromFile();
            _legacyHs4WServer = legacyHs4WServer;
            ImpersonationUser = impersonationUser;
            AllowFactoryCache = allowFactoryCache;
            _state = HierarchyProviderState.Create((bearerToken, 0, Configuration?.Language));
            DocList = new DocListProvider(this); // the getter-only DocList of HierarchyProvider.cs
            if (initializeWcf)
                InitializeWcf();
        }

        /// <summary>
        /// Provider for PowerShell: configuration from the config file and the bearer token saved for
        /// the current environment.
        /// </summary>
        public static HierarchyProvider CreateFromPowershell()
        {
            var config = UnifyConfiguration.LoadFromFile();
            return new HierarchyProvider(config, initializeWcf: true, legacyHs4WServer: false, bearerToken: config?.ReadTokenInfo());
        }

        public UnifyConfiguration Configuration { get; }

        /// <summary>File version of cyroRel.API, sent to the server as client/plugin version.</summary>
        public static string FileVersion { get; } =
            System.Diagnostics.FileVersionInfo.GetVersionInfo(typeof(HierarchyProvider).Assembly.Location).FileVersion;
        public string ImpersonationUser { get; private set; }
        public bool AllowFactoryCache { get; }

        internal NorneniaWcf NorneniaWcf { get; private set; }
        internal UnifyWcf UnifyWcf { get; private set; }

        private void InitializeWcf()
        {
            string token = _state?.BearerToken?.Token;
            NorneniaWcf = new NorneniaWcf(Configuration, _log, nameof(HierarchyProvider), AllowFactoryCache, ImpersonationUser, token);
            UnifyWcf = new UnifyWcf(Configuration, _log, nameof(HierarchyProvider), AllowFactoryCache, ImpersonationUser, token);
        }

        /// <summary>The gRPC client of the core API (CoreUrl of the current environment), built on first use.</summary>
        internal GrpcApiAuthenticatedClient Client
        {
            get
            {
                if (_grpcClient == null)
                {
                    string address = Configuration?.CurrentEnvironment?.CoreUrl;
                    if (string.IsNullOrEmpty(address))
                        throw new InvalidOperationException("No gRPC address (CoreUrl) configured for the current environment.");
                    _grpcClient = new GrpcApiAuthenticatedClient(NullLogger.Instance, address);
                }
                return _grpcClient;
            }
        }

        #region State

        public IHierarchyProviderState State
        {
            get => _state;
            private set
            {
                var old = _state;
                _state = value;
                if (!ReferenceEquals(old, value))
                {
                    var args = new PropertyChangedEventArgs<IHierarchyProviderState>(nameof(State), old, value);
                    StateChanged?.Invoke(this, args);
                    PropertyChanged?.Invoke(this, args);
                    _propertyChanged?.Invoke(this, args);
                }
            }
        }

        public event PropertyChangedEventHandler<IHierarchyProviderState> StateChanged;
        public event PropertyChangedEventHandler<IHierarchyProviderState> PropertyChanged;
        private PropertyChangedEventHandler _propertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add => _propertyChanged += value;
            remove => _propertyChanged -= value;
        }

        #endregion

        #region Transport choice

        /// <summary>gRPC can be used: the environment names a core API address (CoreUrl).</summary>
        public bool gRpcAvailable => !string.IsNullOrEmpty(Configuration?.CurrentEnvironment?.CoreUrl);

        public string gRpcAvailableReason => gRpcAvailable ? null
            : $"No CoreUrl configured for environment '{Configuration?.CurrentEnvironment?.Name}'";

        /// <summary>gRPC is switched off: the server is a legacy (WCF-only) server (016's /MessageBoxTest window switches it to compare both transports).</summary>
        public bool gRpcDisabled { get => _legacyHs4WServer; set => _legacyHs4WServer = value; }

        public bool gRpcActive => gRpcAvailable && !gRpcDisabled;

        #endregion

        #region Call wrappers

        /// <summary>Runs a call of the gRPC client with the current State; a thrown exception becomes a failed result.</summary>
        public async Task<TaskResult<TResult>> GrpcAsync<TResult>(Func<GrpcApiAuthenticatedClient, Task<TResult>> taskFunc,
            Func<NameValueCollectionEx> paramsNameValueCollection = null, [CallerMemberName] string methodName = "")
        {
            try
            {
                return TaskResultTools.NewSuccessTaskResult(await taskFunc(Client));
            }
            catch (Exception ex)
            {
                LogError(paramsNameValueCollection, methodName, ex);
                return TaskResultTools.NewFailureTaskResult<TResult>(ex);
            }
        }

        public async Task<TaskResult> GrpcAsync(Func<GrpcApiAuthenticatedClient, Task> taskFunc,
            Func<NameValueCollectionEx> paramsNameValueCollection = null, [CallerMemberName] string methodName = "")
        {
            try
            {
                await taskFunc(Client);
                return TaskResultTools.NewSuccessTaskResult();
            }
            catch (Exception ex)
            {
                LogError(paramsNameValueCollection, methodName, ex);
                return TaskResultTools.NewFailureTaskResult(ex);
            }
        }

        /// <summary>Runs a call on a new NorneniaWCF channel; the channel is closed after the call, aborted on failure.</summary>
        internal Task<TaskResult<TResult>> WcfAsync<TResult>(Func<INorneniaWCF, Task<TResult>> taskFunc,
            Func<NameValueCollectionEx> paramsNameValueCollection = null, [CallerMemberName] string methodName = "",
            string includeTakeValueToLogText = null)
            => WcfCallAsync(() => NorneniaWcf.Channel, taskFunc, paramsNameValueCollection, includeTakeValueToLogText ?? methodName);

        internal async Task<TaskResult> WcfAsync(Func<INorneniaWCF, Task> taskFunc,
            Func<NameValueCollectionEx> paramsNameValueCollection = null, [CallerMemberName] string methodName = "",
            string includeTakeValueToLogText = null)
            => await WcfCallAsync(() => NorneniaWcf.Channel, async c => { await taskFunc(c); return true; }, paramsNameValueCollection, includeTakeValueToLogText ?? methodName);

        /// <summary>Runs a call on a new UnifyWCF channel.</summary>
        internal Task<TaskResult<TResult>> WcfUnifyAsync<TResult>(Func<IUnifyWcf, Task<TResult>> taskFunc,
            Func<NameValueCollectionEx> paramsNameValueCollection = null, [CallerMemberName] string methodTag = "")
            => WcfCallAsync(() => UnifyWcf.Channel, taskFunc, paramsNameValueCollection, methodTag);

        internal async Task<TaskResult> WcfUnifyAsync(Func<IUnifyWcf, Task> taskFunc,
            Func<NameValueCollectionEx> paramsNameValueCollection = null, [CallerMemberName] string methodTag = "")
            => await WcfCallAsync(() => UnifyWcf.Channel, async c => { await taskFunc(c); return true; }, paramsNameValueCollection, methodTag);

        /// <summary>gRPC when active, else the NorneniaWCF call.</summary>
        internal Task<TaskResult<TResult>> WcfGrpcAsync<TResult>(Func<INorneniaWCF, Task<TResult>> wcfFunc,
            Func<GrpcApiAuthenticatedClient, Task<TResult>> grpcFunc,
            Func<NameValueCollectionEx> paramsNameValueCollection = null, [CallerMemberName] string methodName = "")
            => gRpcActive ? GrpcAsync(grpcFunc, paramsNameValueCollection, methodName) : WcfAsync(wcfFunc, paramsNameValueCollection, methodName);

        private async Task<TaskResult<TResult>> WcfCallAsync<TChannel, TResult>(Func<TChannel> channelFactory, Func<TChannel, Task<TResult>> taskFunc,
            Func<NameValueCollectionEx> paramsNameValueCollection, string methodName)
        {
            if (NorneniaWcf == null)
                InitializeWcf();
            TChannel channel = default;
            try
            {
                channel = channelFactory();
                var result = await taskFunc(channel);
                if (channel is ICommunicationObject co)
                    co.Close();
                return TaskResultTools.NewSuccessTaskResult(result);
            }
            catch (Exception ex)
            {
                if (channel is ICommunicationObject co)
                    co.Abort();
                LogError(paramsNameValueCollection, methodName, ex);
                return TaskResultTools.NewFailureTaskResult<TResult>(ex);
            }
        }

        private static void LogError(Func<NameValueCollectionEx> paramsNameValueCollection, string methodName, Exception ex)
            => _log.Error($"{methodName} failed ({paramsNameValueCollection?.Invoke()})", ex);

        #endregion

        #region Stopwatch

        /// <summary>Times the calling member; dispose to log the elapsed time.</summary>
        public global::Nornenia.Unify.Common.NorneniaStopWatch StartStopWatch([CallerMemberName] string methodName = "")
            => new global::Nornenia.Unify.Common.NorneniaStopWatch(nameof(HierarchyProvider), methodName);

        /// <summary>Times a member called on the given provider (PluginManager).</summary>
        public static global::Nornenia.Unify.Common.NorneniaStopWatch StartStopWatch(IHierarchyProvider provider, [CallerMemberName] string methodName = "")
            => new global::Nornenia.Unify.Common.NorneniaStopWatch(nameof(HierarchyProvider), methodName);

        /// <summary>Times the calling member with its arguments in the log entry (GlobalSite_FindArchiveOptionsAsync passes refresh).</summary>
        public global::Nornenia.Unify.Common.NorneniaStopWatch StartStopWatch(string methodName, params object[] arguments)
            => new global::Nornenia.Unify.Common.NorneniaStopWatch(nameof(HierarchyProvider), methodName, arguments);

        #endregion

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            _grpcClient?.Dispose();
            _grpcClient = null;
        }
    }
}
