/*
 * Three choices with implicit values; delete is 0, the default value.
 */
namespace cyroRel.DORMELIA.CMIS.Common;

public enum UnfileObject
{
	delete,
    unfile,
    deletesinglefiled,
}
