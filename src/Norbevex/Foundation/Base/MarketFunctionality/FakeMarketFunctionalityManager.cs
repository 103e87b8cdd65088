namespace Norbevex.Foundation.Base.MarketFunctionality
{
    /// <summary>
    /// The functionality manager used when the configured one can't be created: no market is
    /// behind it, it only keeps the developer id.
    /// </summary>
    public class FakeMarketFunctionalityManager : MarketFunctionalityManager
    {
        public FakeMarketFunctionalityManager(string developerId) : base(developerId)
        {
        }
    }
}
