/*
 * Serializable server settings, nested in ServerConfigSO and handed to a market's Initialize.
 */
using System;

[Serializable]
public class ServerConfigData
{
    public string baseUrl;
}
