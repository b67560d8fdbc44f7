using System;

namespace cyroRel.Web.EnterpriseServices.Extensions {
	/// <summary>
	/// Workflow provider values
	/// </summary>
	public enum WorkflowProvider {
		/// <summary>
		/// Unknown provider
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// Axon Ivy workflow provider
		/// </summary>
		AxonIvy = 1,
		/// <summary>
		/// cyroRelWf workflow provider
		/// </summary>
		cyroRelWf = 2,
	}

	/// <summary>
	/// Extensions for Workflow-related operations
	/// </summary>
	public static class WorkflowExtensions {
		/// <summary>
		/// Converts a string value to its corresponding <see cref="WorkflowProvider"/> enum value.
		/// </summary>
		/// <param name="value">The string representation of the workflow provider (case-insensitive).</param>
		/// <returns>The corresponding <see cref="WorkflowProvider"/> enum value, or <see cref="WorkflowProvider.Unknown"/> if parsing fails.</returns>
		public static WorkflowProvider ToWorkflowProvider(this string value) {
			// Enum.TryParse also accepts numeric text and comma-separated names, so "2" gives
			// cyroRelWf and "7" gives an undefined value 7 rather than Unknown. Names match
			// case-insensitively, e.g. "axonivy".
			if (Enum.TryParse<WorkflowProvider>(value, ignoreCase: true, out var result)) {
				return result;
			}

			// Null, empty or unrecognised names all end up here.
			return WorkflowProvider.Unknown;
		}
	}
}
