using System.Diagnostics;

namespace Nornenia.Audit
{
    internal static class Reflection
    {
        /// <summary>Full name of the class whose code calls this method (for logger names).</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string MyClassTypeName()
        {
            var method = new StackFrame(1, false).GetMethod();
            return method?.DeclaringType?.FullName ?? "Nornenia.Audit";
        }
    }
}
