using System;

namespace cyroRel.DORMELIA.CMIS.DB
{
	/// <summary>
	/// Returns name and id of the type of the object.
	/// </summary>
	/// <param name="Name">Type name.</param>
	/// <param name="Id">Type internal ID.</param>
	public record struct TypeInfo(string Name, int Id);
}
