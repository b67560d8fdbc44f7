/*
 * Builds gRPC channels fluently. The factory starts a builder for an address, optional steps
 * change one shared options object, and Build passes address and options to
 * GrpcChannel.ForAddress; the factory's ForAddress is the shortcut with no customisation.
 */
using Grpc.Core;
using Grpc.Net.Client;
using System;

using ThreadingTask = System.Threading.Tasks.Task;

namespace cyroRel.API.GRPC
{
	public static class GrpcChannelFactory
	{
		public static GrpcChannelBuilder CreateChannel(string address)
		{
			return new GrpcChannelBuilder(address);
		}

		public static GrpcChannel ForAddress(string address)
		{
			return CreateChannel(address).Build();
		}
	}

	public class GrpcChannelBuilder
	{
		/// <summary>
		/// Null removes GrpcChannelOptions' per-message size limit, replacing its default receive
		/// limit.
		/// </summary>
		private static readonly int? DefaultMaxReceiveMessageSize = null;
		private static readonly int? DefaultMaxSendMessageSize = null;

		private readonly string _address;
		private readonly GrpcChannelOptions _options = new GrpcChannelOptions()
		{
			MaxReceiveMessageSize = DefaultMaxReceiveMessageSize,
			MaxSendMessageSize = DefaultMaxSendMessageSize
		};

		internal GrpcChannelBuilder(string address)
		{
			_address = address;
		}

		public GrpcChannelBuilder WithOption(Action<GrpcChannelOptions> configure)
		{
			// Runs after the defaults above, so the callback can restore size limits; a later
			// WithCredentials call overwrites any credentials it set.
			configure(_options);
			return this;
		}

		public GrpcChannelBuilder WithCredentials(ChannelCredentials channelCredentials)
		{
			_options.Credentials = channelCredentials;
			return this;
		}

		public GrpcChannel Build()
		{
			return GrpcChannel.ForAddress(_address, _options);
		}
	}
}
