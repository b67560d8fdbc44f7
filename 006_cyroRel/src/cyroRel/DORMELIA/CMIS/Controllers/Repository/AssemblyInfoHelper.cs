/*
 * Returns the first attribute of type T found on the assembly, or null when it has none.
 */
using System;
using System.Linq;
using System.Reflection;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

internal static class AssemblyInfoHelper
{
	public static T GetAttribute<T>(this Assembly assembly) where T : Attribute
	{
		return assembly.GetCustomAttributes(typeof(T), inherit: true)?.FirstOrDefault() as T;
	}
}
