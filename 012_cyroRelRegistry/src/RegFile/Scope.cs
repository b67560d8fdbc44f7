/*
 * Mutable parse position passed between reg-file reading steps: source name, line count, section
 * path and current item.
 */
using System.Diagnostics;

namespace cyroRel.Registry.RegFile
{
	[DebuggerDisplay("{line} {registryPath} {dataItem}")]
	public class Scope
    {
		public string fullName;
		public int line;
		public RegistryPath registryPath;
		public string dataItem;
	}
}
