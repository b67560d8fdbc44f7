/*
 * Configures admin API accessors and forwards time, weekday and elapsed-time conversions to one
 * shared ServiceJobConverter. Each Set*Config method writes credentials into the accessor's
 * Configuration through GetConfiguration and then calls AddRetryErrorPolicy. That call replaces
 * any retry policy installed earlier. Retry decisions rest on IsTemporaryServerError, and the
 * pause before each retry grows linearly with the attempt number.
 */
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;
using cyroRel.Utils;
using cyroRel.Utils.VirtualDataPresenter;
using Polly;
using RestSharp;
using RestSharp.Authenticators;
using System.ComponentModel;
using System.Net;
using System;
using System.Collections.Generic;

namespace cyroRel.Core.AdminAPI.Extensions
{
    /// <summary>
    /// Расширения для упрощения и устранения дублирования кода тестового API.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Определяет, является ли код ответа сервера временной ошибкой, при которой имеет смысл повторить вызов.
        /// </summary>
        public static bool IsTemporaryServerError(HttpStatusCode errorCode)
        {
            // Request timeout (408), too many requests (429) and internal error (500) are retried.
            // Every code above 501 also counts, so 502, 503 and 504 are retried. 501, any other
            // 4xx and a status of 0 are not retried.
            switch (errorCode)
            {
                case HttpStatusCode.RequestTimeout:
                case HttpStatusCode.TooManyRequests:
                case HttpStatusCode.InternalServerError:
                    return true;
            }
            return (int)errorCode > 501;
        }

        /// <summary>
        /// Позволяет указать политику повторения вызова API в зависимости от кода ответа сервера.
        /// </summary>
        public static IApiAccessor AddRetryErrorPolicy(this IApiAccessor api, 
            int retries = 3, 
            TimeSpan? sleepMultiply = null)
        {
            // Polly runs this on each response; true marks the attempt as failed so it is waited
            // on and repeated, and after the last retry the final response is returned as it is.
            bool OnHandleResult(IRestResponse restResponse)
            {
                var isTemporaryServerError = IsTemporaryServerError(restResponse.StatusCode);

                return isTemporaryServerError;
            }
            // The pause is the step times the retry number: with the 600 ms default and 3 retries
            // the pauses are 600, 1200 and 1800 ms, and the Set*Config values give 100 and 200 ms.
            var sleep = (sleepMultiply ?? RetryDefaultSleep).Ticks;
            TimeSpan Sleep(int retry) => new TimeSpan(sleep * retry);

            // Both the sync and async policies are overwritten, so the last call wins; the direct
            // cast throws if Configuration is not the concrete Configuration type.
            var config = (Configuration)api.Configuration;
            config.RetryPolicy = Policy<IRestResponse>.HandleResult(OnHandleResult).WaitAndRetry(retries, Sleep);
            config.AsyncRetryPolicy = Policy<IRestResponse>.HandleResult(OnHandleResult).WaitAndRetryAsync(retries, Sleep);
            return api;
        }

        /// <summary>
        /// Created once on first use, with no logger, and shared by every conversion helper below.
        /// </summary>
        private static readonly Lazy<IServiceJobConverter> _converter = new Lazy<IServiceJobConverter>(() => new ServiceJobConverter(null));
        public static readonly TimeSpan RetryDefaultSleep = TimeSpan.FromMilliseconds(600);

        public static TimeSpan? ToTimeSpan(this ServiceJobTime time) => _converter.Value.ToTimeSpan(time);
        public static ServiceJobTime ToNorneniaArchiveTime(this TimeSpan? timeSpan) => _converter.Value.ToServiceJobTime(timeSpan);

        public static Model.DayOfWeek? ToApiDayOfWeek(this System.DayOfWeek dayOfWeek) => _converter.Value.ToApiDayOfWeek(dayOfWeek);
        public static System.DayOfWeek? ToDayOfWeek(this Model.DayOfWeek dayOfWeek) => _converter.Value.ToDayOfWeek(dayOfWeek);

        public static TimeSpan ElapsedTime(this ServiceJobDescription self) => TimeSpan.FromSeconds(self?.ElapsedTimeSeconds ?? 0);
        public static ServiceJobDescription SetElapsedTime(this ServiceJobDescription self, TimeSpan elapsedTime)
        {
            if (self != null)
            {
                // Math.Round rounds to even by default, so 90.6 s stores 91 and 2.5 s stores 2.
                self.ElapsedTimeSeconds = (int)Math.Round(elapsedTime.TotalSeconds);
            }
            return self;
        }

        /// <summary>
        /// A null job, description or status reads as not running; otherwise Run or Pending, as
        /// HasAny judges it, means running.
        /// </summary>
        public static bool IsRunning(this ServiceJob self) => self?.Description?.IsRunning() ?? false;
        public static bool IsRunning(this ServiceJobDescription self) => self?.Status?.HasAny(Model.ServiceJobStatus.Run, Model.ServiceJobStatus.Pending) ?? false;
        public static bool IsGeneric(this ServiceJobClassType self) => self.HasAny(ServiceJobClassType.Generic32, ServiceJobClassType.Generic64);
        public static bool IsGeneric(this ServiceJobClassType? self)
        {
            if (self == null) return true; // Если задача не инициализирована, считаем ее generic для упрощения логики на вызывающей стороне.
            return self.Value.IsGeneric();
        }

        /// <summary>
        /// Installs a 2-retry policy with 100 ms steps and replaces any earlier one, like every
        /// Set*Config method; call AddRetryErrorPolicy afterwards to use other values.
        /// </summary>
        public static TApi SetNtlmConfig<TApi>(this TApi api)
            where TApi : IApiAccessor
        {
            GetConfiguration(api).Authenticator = new NtlmAuthenticator(); // Аутентификация.
            api.AddRetryErrorPolicy(retries: 2, sleepMultiply: TimeSpan.FromMilliseconds(100));

            return api;
        }

        public static TApi SetApiKeyConfig<TApi>(this TApi api, string apiKey)
            where TApi : IApiAccessor
        {
            // The whole ApiKey dictionary is replaced, so any keys set before are dropped and only
            // the "key" entry remains.
            GetConfiguration(api).ApiKey = new Dictionary<string, string>() { { "key", apiKey } }; // Аутентификация.
            api.AddRetryErrorPolicy(retries: 2, sleepMultiply: TimeSpan.FromMilliseconds(100));

            return api;
        }

        public static TApi SetBasicConfig<TApi>(this TApi api, string userName, string passWord)
            where TApi : IApiAccessor
        {
            var config = GetConfiguration(api);
            config.Username = userName;
            config.Password = passWord;
            api.AddRetryErrorPolicy(retries: 2, sleepMultiply: TimeSpan.FromMilliseconds(100));

            return api;
        }

        public static TApi SetAccessTokenConfig<TApi>(this TApi api, string accessToken)
            where TApi : IApiAccessor
        {
            GetConfiguration(api).AccessToken = accessToken;
            api.AddRetryErrorPolicy(retries: 2, sleepMultiply: TimeSpan.FromMilliseconds(100));

            return api;
        }

        private static Configuration GetConfiguration<TApi>(TApi api)
            where TApi : IApiAccessor
        {
            // Raises ArgumentNullException for a null accessor and ArgumentException, naming the
            // actual type, when Configuration is another type.
            if (api == null) throw new ArgumentNullException(nameof(api));
            if (!(api.Configuration is Configuration configuration))
                throw new ArgumentException($"{nameof(api.Configuration)} must be of type {typeof(Configuration)} but was {api.Configuration?.GetType()}", nameof(api));
            return configuration;
        }
    }
}
