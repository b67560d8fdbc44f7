// Nullable attribute .NET Framework lacks, used by the ItemURI source compiled in.
namespace System.Diagnostics.CodeAnalysis
{
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = true, Inherited = false)]
	internal sealed class NotNullIfNotNullAttribute : Attribute
	{
		public NotNullIfNotNullAttribute(string parameterName) { ParameterName = parameterName; }
		public string ParameterName { get; }
	}
}
