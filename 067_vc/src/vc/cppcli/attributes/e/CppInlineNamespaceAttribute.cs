/*
 * Assembly attribute that can be applied more than once; the constructor ignores the name it is
 * given.
 */
using System;

namespace vc.cppcli.attributes.e
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	internal class CppInlineNamespaceAttribute : Attribute
	{
		public CppInlineNamespaceAttribute(string name)
		{
		}
	}
}
