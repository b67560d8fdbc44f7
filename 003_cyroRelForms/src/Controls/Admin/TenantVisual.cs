/*
 * Immutable pair of a tenant ID and its display name.
 */
namespace cyroRel.Forms.Controls.Admin
{
	public class TenantVisual
	{
		public string Name { get; }
		public int Id { get; }

		public TenantVisual(int id, string name)
		{
			Id = id;
			Name = name;
		}
	}
}
