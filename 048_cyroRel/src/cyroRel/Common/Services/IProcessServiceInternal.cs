using System.Collections.Generic;
using cyroRel.Registry;

namespace cyroRel.Common.Services;

public interface IProcessServiceInternal
{
    /// <summary>
    /// Find the sync.exe
    /// </summary>
    string FindSync(string executableDirectory);
    /// <summary>
    /// Find the stand alone client exe
    /// </summary>
    string FindStandalone(string executableDirectory);
    public string FindApplication(string executableDirectory, string appFolder, string appFile);
    /// <summary>
    /// excludeInstallationFolder defaults to false, so the installation folder is enumerated unless
    /// a caller opts out.
    /// </summary>
    public IEnumerable<ProcessLocations> EnumerateApplicationFolders(
        string executableDirectory,
        string appFolder,
        string appFile,
        bool excludeInstallationFolder = false);
    /// <summary>
    /// Find the default registry path
    /// </summary>
    RegistryPath GetDefaultCyroRelEnvironment();
}
