/*
 * Packs command argument flags into an object array and tests whether a command argument, either a
 * single string or such an array, contains a given flag.
 */
using System;
using System.Linq;

namespace cyroRel.API.Plugins.CommandHelpers
{
	public static class CommandArguments
	{
		public const String MultipleElements = nameof(MultipleElements);

		public static Object Build(params Object[] commandArgumentFlags)
		{
			return commandArgumentFlags;
		}


		public static Boolean HasArgument(this Object commandArgument, String commandArgumentFlag)
		{
			if (commandArgument is Object[] commandArgumentFlagArray)
			{
				// Non-string entries are skipped, and the comparison is exact and case-sensitive,
				// so "multipleelements" does not match MultipleElements.
				return commandArgumentFlagArray.Any(flag => (flag is String flagText) ? String.Equals(flagText, commandArgumentFlag) : false);
			}
			else
			{
				return (commandArgument is String flagText) ? String.Equals(flagText, commandArgumentFlag) : false;
			}
		}
	}
}
