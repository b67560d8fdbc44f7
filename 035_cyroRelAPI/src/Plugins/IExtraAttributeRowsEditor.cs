/*
 * Row editors expose the audit log that holds their row changes.
 */
namespace cyroRel.API.Plugins
{
  public interface IExtraAttributeRowsEditor
  {
    IExtraAttributeDataAuditLog AuditLog { get; set; }
  }
}
