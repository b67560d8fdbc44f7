// Stand-in for GTranslate (AggregateTranslator, ITranslationResult, ILanguage): translates through the
// public Google Translate web endpoint the library's GoogleTranslator uses; the base address can be set
// (GTRANSLATE_GOOGLE_BASE environment variable) so a run or test can point it at a local service.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace GTranslate
{
    /// <summary>A language by its ISO 639-1 code.</summary>
    public interface ILanguage
    {
        string Name { get; }
        string ISO6391 { get; }
    }

    public sealed class Language : ILanguage
    {
        /// <summary>
        /// Name is set to the code itself here, where GTranslate's Language gives the language's
        /// English name.
        /// </summary>
        public Language(string code) { ISO6391 = code; Name = code; }
        public string Name { get; }
        public string ISO6391 { get; }
        public override string ToString() => ISO6391;
    }

    /// <summary>Thrown when no translator could translate the text.</summary>
    public class TranslatorException : Exception
    {
        public TranslatorException(string message, Exception inner = null) : base(message, inner) { }
    }
}

namespace GTranslate.Results
{
    public interface ITranslationResult
    {
        string Translation { get; }
        string Source { get; }
        string Service { get; }
        ILanguage SourceLanguage { get; }
        ILanguage TargetLanguage { get; }
    }

    public sealed class GoogleTranslationResult : ITranslationResult
    {
        internal GoogleTranslationResult(string translation, string source, ILanguage sourceLanguage, ILanguage targetLanguage)
        {
            Translation = translation; Source = source; SourceLanguage = sourceLanguage; TargetLanguage = targetLanguage;
        }
        public string Translation { get; }
        public string Source { get; }
        public string Service => "GoogleTranslator";
        public ILanguage SourceLanguage { get; }
        public ILanguage TargetLanguage { get; }
        public override string ToString() => $"{nameof(Translation)}: '{Translation}', {nameof(SourceLanguage)}: '{SourceLanguage}'";
    }
}

namespace GTranslate.Translators
{
    using GTranslate.Results;

    /// <summary>Translates with Google's free "gtx" endpoint.</summary>
    public sealed class GoogleTranslator : IDisposable
    {
        private readonly HttpClient _client;
        private readonly string _baseAddress;

        public GoogleTranslator() : this(new HttpClient()) { }

        public GoogleTranslator(HttpClient client)
        {
            _client = client ?? throw new ArgumentNullException(nameof(client));
            _baseAddress = Environment.GetEnvironmentVariable("GTRANSLATE_GOOGLE_BASE") ?? "https://translate.googleapis.com";
        }

        /// <summary>Translates text into toLanguage; fromLanguage null or empty lets the service detect it.</summary>
        public async Task<ITranslationResult> TranslateAsync(string text, string toLanguage, string fromLanguage = null)
        {
            if (text == null) throw new ArgumentNullException(nameof(text));
            if (string.IsNullOrEmpty(toLanguage)) throw new ArgumentNullException(nameof(toLanguage));
            string from = string.IsNullOrEmpty(fromLanguage) ? "auto" : fromLanguage;
            string url = $"{_baseAddress.TrimEnd('/')}/translate_a/single?client=gtx&dt=t&dj=1&sl={Uri.EscapeDataString(from)}&tl={Uri.EscapeDataString(toLanguage)}&q={Uri.EscapeDataString(text)}";
            using var response = await _client.GetAsync(url).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return Parse(json, text, toLanguage);
        }

        /// <summary>Reads the dj=1 answer: {"sentences":[{"trans":"..."},...],"src":"de"}.</summary>
        internal static ITranslationResult Parse(string json, string source, string toLanguage)
        {
            using var doc = JsonDocument.Parse(json);
            var sb = new StringBuilder();
            if (doc.RootElement.TryGetProperty("sentences", out var sentences) && sentences.ValueKind == JsonValueKind.Array)
            {
                foreach (var s in sentences.EnumerateArray())
                {
                    if (s.TryGetProperty("trans", out var t)) sb.Append(t.GetString());
                }
            }
            string src = doc.RootElement.TryGetProperty("src", out var srcEl) ? srcEl.GetString() : null;
            return new GoogleTranslationResult(sb.ToString(), source, src == null ? null : new Language(src), new Language(toLanguage));
        }

        public void Dispose() => _client.Dispose();
    }

    /// <summary>Tries its translators in turn and returns the first answer; throws when all fail.</summary>
    public sealed class AggregateTranslator : IDisposable
    {
        private readonly List<GoogleTranslator> _translators;

        /// <summary>
        /// Only a GoogleTranslator is tried here, while GTranslate's AggregateTranslator falls back
        /// through several translation services in turn.
        /// </summary>
        public AggregateTranslator() { _translators = new List<GoogleTranslator> { new GoogleTranslator() }; }

        public async Task<ITranslationResult> TranslateAsync(string text, string toLanguage, string fromLanguage = null)
        {
            var errors = new List<Exception>();
            foreach (var translator in _translators)
            {
                try
                {
                    return await translator.TranslateAsync(text, toLanguage, fromLanguage).ConfigureAwait(false);
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is JsonException || ex is TaskCanceledException)
                {
                    errors.Add(ex);
                }
            }
            throw new TranslatorException("No translator was able to translate the text.", new AggregateException(errors));
        }

        public void Dispose() { foreach (var t in _translators) t.Dispose(); }
    }
}
