namespace cyroRel.WF.Abstractions.Config
{
    /// <summary>
    /// The "ActionableMessages" part of <see cref="MailConfig"/>. Nothing reads a member of it, so
    /// it has none.
    /// </summary>
    public class ActionableMessageConfig
    {
    }
}
