/*
 * Runs an action expected to throw and stores what it throws; a null or non-throwing action stores
 * "Unknown error".
 */
using System;
using System.Collections.Generic;

namespace cyroRel.FileParsers.FileParsers
{
	public static class ErrorListExtensions
	{
		public static void AddError(this IList<Exception> errors, Action throwsError)
		{
			try
			{
				if (throwsError != null)
					throwsError();
				throw new Exception("Unknown error");
			}
			catch (Exception error)
			{
				errors.Add(error);
				return;
			}
		}
	}
}
