/*
 * SystemException subtype with only a parameterless constructor and no added data.
 */
using System;

namespace Nornenia.Archive.Annotation
{

	public class VersionException : System.SystemException {
    	public VersionException() {
		}
	}
}
