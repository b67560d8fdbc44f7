/*
 * Assembly attribute that can be applied more than once; the constructor ignores the name it is
 * given.
 */
using System;

namespace vc.cppcli.attributes.l
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	internal class CppInlineNamespaceAttribute : Attribute
	{
		public CppInlineNamespaceAttribute(string name)
		{
		}
	}
}
