/*
 * Adds a settable CommonName alongside the shell column name.
 */
using LogicNP.EZNamespaceExtensions;

namespace cyroRel.Shell
{
  public class ShellColumnEx : ShellColumn
  {
    public string CommonName { get; set; }

    public ShellColumnEx(string name, string commonName) : base(name)
    {
      CommonName = commonName;
    }
  }
}
