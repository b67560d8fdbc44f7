/*
 * Base for IPC messages that carry an encrypted parameter string SP. On first access, SecureParams
 * decrypts SP, deserializes the JSON into SecureParams and caches the result. DecodeItemURI uses
 * whether that result exists to decide how strictly to treat item URIs. Failures are logged to
 * Serilog and the console before an InvalidSecureParamsException is thrown.
 */
using System;
using Serilog;
using Newtonsoft.Json;
using cyroRel.Web.Secure;

namespace cyroRel.Forms.IPC
{

    public class IPCMessageBase
    {
        private static readonly ILogger _log = Serilog.Log.ForContext<IPCMessageBase>();
        private (bool, SecureParams) _secureParams;
        private ILogger Log { get; }


        public string SP { get; }
        public IPCMessageBase(string sP, ILogger log = null)
        {
            // Falls back to the class-wide logger when none is passed.
            Log = log ?? _log;
            SP = sP;
        }
        internal SecureParams SecureParams
        {
            get
            {
                // Item1 is set only after SP is found empty, or after decryption and
                // deserialization both succeed, so after an exception the next access tries again.
                if (!_secureParams.Item1)
                {
                    if (string.IsNullOrEmpty(SP))
                    {
                        _secureParams.Item2 = null;
                    }
                    else
                    {
                        string json = null;
                        try
                        {
                            json = Crypto.Decrypt(SP);
                        }
                        catch (Exception e)
                        {
                            Log.Error(e, "While decrypting SecureParams!");
                            Console.WriteLine($"Error while decrypting SecureParams: Aborting!{Environment.NewLine}{e}");
                            throw new InvalidSecureParamsException($"Cannot decrypt SecureParams {SP}! Aborting", e);
                        }

                        try
                        {
                            _secureParams.Item2 = JsonConvert.DeserializeObject<SecureParams>(json);
                        }
                        catch (Exception e)
                        {
                            Log.Error(e, "While deserializing SecureParams!");
                            Console.WriteLine($"Error while deserializing SecureParams: Aborting!{Environment.NewLine}{e}");
                            throw new InvalidSecureParamsException("Cannot deserialize SecureParams! Aborting", e);
                        }
                    }
                    _secureParams.Item1 = true;
                }
                return _secureParams.Item2;
            }
        }
        internal bool HasSecureParams
        {
            get
            {
                return SecureParams != null;
            }
        }

        /// <summary>
        /// Null stays null. Without secure params, a URI that already starts with the plain
        /// hierarchy scheme is returned unchanged; otherwise decryption is tried. A decryption
        /// failure throws only when secure params exist; without them the input is returned as is.
        /// Reading HasSecureParams can itself throw if SP cannot be decrypted.
        /// </summary>
        internal string DecodeItemURI(string encodedUri)
        {
            if (encodedUri == null)
                return null;
            if (!HasSecureParams && encodedUri.StartsWith("nornenia-item://hierarchy=", StringComparison.InvariantCultureIgnoreCase))
                return encodedUri;
            try
            {
                return Crypto.DecryptItemUri(encodedUri);
            }
            catch (Exception e)
            {
                Log.Error(e, "While decrypting ItemUri: {Uri}!", encodedUri);
                Console.WriteLine($"Error while decrypting ItemUri: {encodedUri}: Aborting!{Environment.NewLine}{e}");
                if (HasSecureParams)
                    throw new InvalidSecureParamsException($"Cannot parse encrypted URI {encodedUri}! Abortingg", e);
                else
                    return encodedUri;
            }
        }
    }
}
