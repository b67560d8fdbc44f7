using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.Services;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Web.Server.Services
{
	/// <summary>
	/// Chooses one text from a language-keyed dictionary for the current user's language.
	/// </summary>
	public class LocalizationService : ILocalizationService
	{
		private readonly IPrincipalService principalService;

		public LocalizationService(IPrincipalService principalService)
		{
			this.principalService = principalService;
		}

		/// <summary>
		/// Return the localized text for the current user (from HTTP context). If a matching language was not found: uses the two-letter language, else the "default" key, else "en", else "no localization"
		/// </summary>
		/// <param name="texts">Dictionary with languages as keys and text as values</param>
		/// <param name="cancellationToken">For async operations</param>
		/// <returns></returns>
		public async Task<string> Get(IDictionary<string, string> texts, CancellationToken cancellationToken = default)
		{
			if(texts == null) return null;
			var language = await principalService.GetCurrentUserLanguage(cancellationToken: cancellationToken);
			// Exact key match first, so a "de-AT" entry wins over "de".
			if(texts.TryGetValue(language, out var text)) return text;

			// safety: only two letters
			if(language.Contains('-'))
			{
				var twoLetterLanguage = language.Split('-')[0];
				if(texts.TryGetValue(twoLetterLanguage, out var textTwoLetter)) return textTwoLetter;
			}

			// default
			if(texts.TryGetValue("default", out var textDefault)) return textDefault;

			// english is really our default, so let's check that as a fallback
			if(texts.TryGetValue("en", out var textEnglish)) return textEnglish;

			// give up
			return "no localization";
		}

		/// <summary>
		/// The cast treats LocalizedConfig as a language-to-text dictionary, reusing the same
		/// fallback chain.
		/// </summary>
		public Task<string> Get(LocalizedConfig localizedConfig, CancellationToken cancellationToken = default) => Get((IDictionary<string, string>)localizedConfig, cancellationToken);
	}
}
