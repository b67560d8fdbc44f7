namespace cyroRel.API.Plugins.Classification.ExtraAttributes
{
	/// <summary>
	/// Represents the result of the validation of an ExtraAttribute.
	/// </summary>
	public class ExtraAttributesValidationResult
	{
		/// <summary>
		/// Gets or sets a value indicating wheter this validation result is valid or not.
		/// </summary>
		public bool IsValid { get; set; }

		/// <summary>
		/// An error content provided if <see cref="IsValid">IsValid</see> is false.
		/// May be null!
		/// </summary>
		public object ErrorContent { get; set; }

		/// <summary>
		/// Initializes a new instance with default values.
		/// Mind that <see cref="IsValid">IsValid</see> defaults to false.
		/// </summary>
		public ExtraAttributesValidationResult()
		{
		}

		/// <summary>
		/// Initializes a new instance with with the specified values.
		/// </summary>
		/// <param name="isValid">Specifies wheter this validation result is valid or not.</param>
		/// <param name="errorContent">An error content provided if <see param="isValid"/> is false.</param>
		public ExtraAttributesValidationResult(bool isValid, object errorContent = null)
		{
			// Both values are stored as given, with no cross-check. A valid result may carry error
			// content and an invalid one may carry none, so callers should decide by IsValid alone
			// and treat ErrorContent as optional.
			IsValid = isValid;
			ErrorContent = errorContent;
		}

		/// <summary>
		/// A pre-defined <see cref="ExtraAttributesValidationResult">ExtraAttributesValidationResult</see>
		/// result to be used as a value that is meant as a success reply.
		/// </summary>
		public static ExtraAttributesValidationResult ValidResult { get; } = new ExtraAttributesValidationResult(isValid: true, errorContent: null);

		/// <summary>
		/// A pre-defined <see cref="ExtraAttributesValidationResult">ExtraAttributesValidationResult</see>
		/// result to be used as a value that is meant as a failure result.
		/// </summary>
		public static ExtraAttributesValidationResult FailedResult { get; } = new ExtraAttributesValidationResult(isValid: false, errorContent: "Something went wrong.");
	}
}
