// Example host of 052 cyroRel.Shell: does Explorer's part for the namespace root. Explorer creates the root folder object (its COM
// class, served by cyroRel.Shell.comhost.dll) and asks for its folders; the example does the same in process and prints them.
using System;
using LogicNP.EZNamespaceExtensions;

namespace cyroRel.Shell.Example
{
    internal static class Program
    {
        [STAThread]
        private static int Main()
        {
            var root = new Root();
            Console.WriteLine($"{root.GetDisplayName()} ({root.GetDisplayNameEx(DisplayNameFlags.eForParsing)})");
            var children = root.GetChildren(new GetChildrenEventArgs(ChildrenType.eFolders));
            if (children == null)
            {
                Console.WriteLine("no children (see the log: not signed in or no server)");
                return 1;
            }
            foreach (NSEItem child in children)
                Console.WriteLine("  " + child.GetDisplayName());
            return 0;
        }
    }
}
