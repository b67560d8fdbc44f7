/*
 * Attribute whose string constructor argument is accepted but never stored.
 */
using System;

namespace Database
{
    class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str) { }
    }
}
