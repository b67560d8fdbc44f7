// Nullable attribute .NET Framework lacks, used by the ItemURI source compiled in.
namespace System.Diagnostics.CodeAnalysis
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
	internal sealed class MemberNotNullWhenAttribute : Attribute
	{
		public MemberNotNullWhenAttribute(bool returnValue, string member) { ReturnValue = returnValue; Members = new[] { member }; }
		public MemberNotNullWhenAttribute(bool returnValue, params string[] members) { ReturnValue = returnValue; Members = members; }
		public bool ReturnValue { get; }
		public string[] Members { get; }
	}
}
