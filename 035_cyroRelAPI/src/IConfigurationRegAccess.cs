/*
 * Contract for loading or creating the environment settings, and for reading and saving an already
 * encrypted bearer token by environment name.
 */
namespace cyroRel.API;

public interface IConfigurationRegAccess
{
    (Dictionary<string, EnvironmentAddress>, bool b1WafAuth, string defaultEnvironmentName, bool? disableDataAccess) LoadOrCreateCyroRelEnvironment();

    string ReadBearerTokenFromCyroRelEnvironment(string environmentName);

    void SaveBearerTokenInCyroRelEnvironment(string environmentName, string encryptedBearerToken);
}
