// Hidden string table: decodes nothing. Every call throws NotSupportedException naming the id; no plain
// text stands in for a hidden string.
using System;

namespace A
{
    /// <summary>Integer-indexed string table of the Nornenia assembly (content not in the repo).</summary>
    public static class c5fa62ee6cfe6927ab054052ec9b4745c
    {
        public static string c693ba16b3bc0f773b644f243e543af47(int id)
        {
            throw new NotSupportedException("Hidden string " + id + " (A.c5fa62ee6cfe6927ab054052ec9b4745c) is not available: the string table is not in the repository.");
        }
    }
}
