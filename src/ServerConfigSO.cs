using System;

/// <summary>
/// The game's server settings, shipped as Resources/ServerConfig.json.
/// </summary>
[Serializable]
public class ServerConfigSO
{
    public ServerConfigData serverConfigData;
}
