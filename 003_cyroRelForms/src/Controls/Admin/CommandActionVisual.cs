/*
 * Immutable holder of a command action's name, description and verb.
 */
namespace cyroRel.Forms.Controls.Admin
{
	public class CommandActionVisual
	{
		public string Name { get; }
		public string Description { get; }
		public string Verb { get; }

		public CommandActionVisual(string name, string description, string verb)
		{
			Name = name;
			Description = description;
			Verb = verb;
		}
	}
}
