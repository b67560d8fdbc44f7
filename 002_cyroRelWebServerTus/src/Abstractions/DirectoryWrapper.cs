/*
 * Forwards directory existence checks and creation directly to System.IO.Directory.
 */
namespace cyroRel.Web.Server.Tus.Abstractions;

public class DirectoryWrapper : IDirectory
{
  public bool Exists(string path) => Directory.Exists(path);
  public void CreateDirectory(string path) => Directory.CreateDirectory(path);
}
