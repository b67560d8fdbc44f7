/*
 * Immutable pair of a template language value and its display name.
 */
namespace cyroRel.Forms.Controls.Admin
{
	public class TemplateLanguageVisual
	{
		public string Language { get; }
		public string Name { get; }

		public TemplateLanguageVisual(string language, string name)
		{
			Language = language;
			Name = name;
		}
	}
}
