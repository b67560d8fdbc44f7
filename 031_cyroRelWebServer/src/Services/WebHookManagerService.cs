/*
 * Hosted background service that subscribes every registered IWebHookClientProvider when the host
 * starts and disables those subscriptions when it stops. Subscription ids are kept per provider in
 * a dictionary shared between ExecuteAsync and StopAsync. A provider that fails to subscribe is
 * logged and gets no entry, so it is not disabled later.
 */
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.Services;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Web.Server.Services
{
	public class WebHookManagerService : BackgroundService
	{
		private static readonly Serilog.ILogger _logger = Serilog.Log.ForContext<WebHookManagerService>();

		private readonly IServiceScopeFactory serviceScopeFactory;

		private readonly Dictionary<IWebHookClientProvider, Guid> _subscriptions = new Dictionary<IWebHookClientProvider, Guid>();

		public WebHookManagerService(IServiceScopeFactory serviceScopeFactory)
		{
			this.serviceScopeFactory = serviceScopeFactory ?? throw new ArgumentNullException(nameof(serviceScopeFactory));
		}

		public override async Task StartAsync(CancellationToken cancellationToken)
		{
			// Forces the rest of StartAsync to continue asynchronously, so the caller gets control
			// back before base.StartAsync begins ExecuteAsync.
			await Task.Yield();

			await base.StartAsync(cancellationToken);
		}

		protected override async Task ExecuteAsync(CancellationToken stoppingToken)
		{
			// https://github.com/aspnet/Extensions/issues/1044
			// background service does not expose scoped IServiceScopeFactory
			using var serviceScope = serviceScopeFactory.CreateScope();

			// Resolving the providers from the created scope lets scoped registrations be used.
			// The scope is disposed when ExecuteAsync returns.
			var webHookClientProviders = serviceScope.ServiceProvider.GetRequiredService<IEnumerable<IWebHookClientProvider>>();

			foreach (var client in webHookClientProviders)
			{
				try
				{
					var subscriptionId = await client.Subscribe(stoppingToken);
					_subscriptions.Add(client, subscriptionId);

					_logger.LogInformation("{webHookClientName} subscription {webHookSubscriptionId} registered", client.WebHookClientName, subscriptionId);
				}
				catch (Exception ex)
				{
					_logger.LogError(ex, "Could not subscribe {webHookClientName}", client.WebHookClientName);
				}
			}
		}

		public override async Task StopAsync(CancellationToken cancellationToken)
		{
			// base.StopAsync signals the stopping token and waits for ExecuteAsync or the given
			// token, so subscriptions are disabled only after that.
			await base.StopAsync(cancellationToken);

			foreach (var clientSub in _subscriptions)
			{
				try
				{
					await clientSub.Key.DisableSubscription(clientSub.Value, cancellationToken);
					_subscriptions.Remove(clientSub.Key);

					_logger.LogInformation("{webHookClientName} subscription {webHookSubscriptionId} removed", clientSub.Key.WebHookClientName, clientSub.Value);
				}
				catch (Exception ex)
				{
					_logger.LogError(ex, "Could not disable subscription {webHookSubscriptionId} for {webHookClientName}", clientSub.Value, clientSub.Key.WebHookClientName);
				}
			}
		}
	}
}
