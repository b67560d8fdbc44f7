/*
 * Four updatability levels; @readonly is 0 and escapes a C# keyword.
 */
namespace cyroRel.DORMELIA.CMIS.Common;

public enum Updatability
{
	@readonly,
	readwrite,
	    whencheckedout,
	    oncreate
}
