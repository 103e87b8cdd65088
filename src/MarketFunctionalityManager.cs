/// <summary>
/// The market's functions for the game (its pages in the store), created by MarketInitializer
/// for the configured developer id.
/// </summary>
public abstract class MarketFunctionalityManager
{
    public readonly string developerId;

    protected MarketFunctionalityManager(string developerId)
    {
        this.developerId = developerId;
    }
}
