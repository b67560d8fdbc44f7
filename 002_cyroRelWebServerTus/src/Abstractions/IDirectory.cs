namespace cyroRel.Web.Server.Tus.Abstractions;

/// <summary>
/// Defines a directory property to enable File IO Mocking in Unit tests
/// </summary>
public interface IDirectory
{
  bool Exists(string path);
  void CreateDirectory(string path);
}
