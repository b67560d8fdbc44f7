/*
 * Connects a data fetcher to a WPF front end: progress text and log entries go to optional
 * delegates given at construction, and a failed page fetch is turned into a choice the user makes
 * through the shared message box helper. Each failure query asks up to two yes/no questions in
 * order: first whether to retry, and only if declined, whether to abort (yes) or continue (no).
 */
using System;
using cyroRel.API.ItemsFetcher;
using Nornenia.Unify.Common;

namespace cyroRel.Common.WPF.ItemsFetcher
{
	public class ItemsFetcherBackend : IItemsFetcherBackend
	{
		public Action<string> SetProgressAction { get; }
		public Action<string, bool, Exception> InternalLogAction { get; }

		public ItemsFetcherBackend(
			Action<string> setProgressAction = null,
			Action<string, bool, Exception> internalLog = null)
		{
			SetProgressAction = setProgressAction;
			InternalLogAction = internalLog;
		}
		
		/// <summary>
		/// The figure shown is the count through the failed page, e.g. pageNum 2 and pageSize 50
		/// give "below #150"; the exception text is appended after a blank line only when it is
		/// non-empty.
		/// </summary>
		public QueryAbortResult QueryAbortDocument(int pageNum, int pageSize, Exception exception)
		{
			var query = $"Failed to failed to fetch documents below #{(pageNum+1) * pageSize}{Environment.NewLine}";
			query += "Retry the download?";
			if (!String.IsNullOrEmpty(exception?.Message))
			{
				query += $"{Environment.NewLine}{Environment.NewLine}{exception?.Message}";
			}

			if (MessageBoxHelper.QueryYesNo(query))
			{
				return QueryAbortResult.Retry;
			}
			// The question is rebuilt from scratch rather than extended, so the second dialog does
			// not repeat the retry prompt.
			query = $"Failed to failed to fetch documents below #{(pageNum+1) * pageSize}{Environment.NewLine}";
			query += "Abort export (=Yes) or just continue (=No)?";
			if (!String.IsNullOrEmpty(exception?.Message))
			{
				query += $"{Environment.NewLine}{Environment.NewLine}{exception?.Message}";
			}

			return (MessageBoxHelper.QueryYesNo(query))
				? QueryAbortResult.Abort
				: QueryAbortResult.Continue;
		}

		/// <summary>
		/// Follows the same two-question flow and number formula as QueryAbortDocument; only the
		/// wording of the messages differs.
		/// </summary>
		public QueryAbortResult QueryAbortElement(int pageNum, int pageSize, Exception exception)
		{
			var query = $"Failed to failed to fetch elements #{(pageNum+1) * pageSize}{Environment.NewLine}";
			query += "Retry the download?";
			if (!String.IsNullOrEmpty(exception?.Message))
			{
				query += $"{Environment.NewLine}{Environment.NewLine}{exception?.Message}";
			}

			if (MessageBoxHelper.QueryYesNo(query))
			{
				return QueryAbortResult.Retry;
			}
			query = $"Failed to failed to fetch elements #{(pageNum+1) * pageSize}{Environment.NewLine}";
			query += "Abort export (=Yes) or just continue (=No)?";
			if (!String.IsNullOrEmpty(exception?.Message))
			{
				query += $"{Environment.NewLine}{Environment.NewLine}{exception?.Message}";
			}

			return (MessageBoxHelper.QueryYesNo(query))
				? QueryAbortResult.Abort
				: QueryAbortResult.Continue;
		}

		/// <summary>
		/// Resolved on every access from CommonServices.CommonService rather than stored, so it
		/// follows whatever helper is registered there when the query runs.
		/// </summary>
		private CommonServices.IMessageBoxHelper MessageBoxHelper =>
			CommonServices.CommonService.MessageBoxHelper;

		public void SetProgressStatus(FetchedInfo fetched)
		{
			// With no delegate the status is dropped; a null fetched passes null to the delegate
			// instead of throwing.
			SetProgressAction?.Invoke(fetched?.ToString());
		}

		public void InternalLog(string message, bool isError = false, Exception ex = null)
		{
			// Without a delegate supplied at construction, log calls do nothing.
			InternalLogAction?.Invoke(message, isError, ex);
		}
	}
}
