/// <summary>
/// The game's store. MarketInitializer creates the configured market and initializes it with the
/// game's server settings; the store behind a real market is an outside service.
/// </summary>
public abstract class MarketManager
{
    public abstract void Initialize(ServerConfigData serverConfigData);
}
