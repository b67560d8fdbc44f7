namespace cyroRel.WF.Abstractions.Config
{
    /// <summary>
    /// The "ActionableMessages" part of <see cref="MailConfig"/> (missing from the first commit).
    /// Nothing in the repo reads a member of it, so it has none yet.
    /// </summary>
    public class ActionableMessageConfig
    {
    }
}
