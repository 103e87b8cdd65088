/// <summary>
/// The market used when the configured one can't be created or initialized. No store is behind
/// it: it keeps the server settings it was initialized with, and sells and grants nothing.
/// </summary>
public class MockMarketManager : MarketManager
{
    public ServerConfigData serverConfigData { get; private set; }

    public override void Initialize(ServerConfigData serverConfigData)
    {
        this.serverConfigData = serverConfigData;
    }
}
