/*
 * Creates the market manager and market functionality manager by reflection from types stored on
 * the instance. If creation fails, it falls back to mock or fake implementations. The constructor
 * hands the instance to the located ConfigurationManager, and both Initialize methods rely on the
 * types and developer id already being set. An unset type makes creation throw, which sends
 * control into the fallback.
 */
using Match3;
using Match3.Foundation.Base;
using Match3.Foundation.Base.Configuration;
using Match3.Foundation.Base.ServiceLocating;
using System;

public class MarketInitializer
{
    private Type marketType;
    private Type marketFunctionalityType;
    private string marketDeveloperId;

    public MarketInitializer()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure(this);
    }

    public void SetMarketType(Type type)
    {
        marketType = type;
    }

    public void SetMarketFunctionalityType(Type type)
    {
        marketFunctionalityType = type;
    }

    public void SetDeveloperId(string devId)
    {
        marketDeveloperId = devId;
    }

    public MarketManager InitializeMarket(ServerConfigSO serverConfigSO)
    {
        try
        {
            // A null type, a failing constructor, or a type that is not a MarketManager all end in
            // the catch. In the last case the as cast yields null, so the Initialize call throws.
            var marketManager = Activator.CreateInstance(marketType) as MarketManager;
            marketManager.Initialize(serverConfigSO.serverConfigData);
            UnityEngine.Debug.Log(marketManager);

            return marketManager;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogWarning(e);
            var mockMarketManager = new MockMarketManager();
            mockMarketManager.Initialize(serverConfigSO.serverConfigData);

            return mockMarketManager;
        }
    }

    public MarketFunctionalityManager InitializeMarketFunctionality()
    {
        try
        {
            // The developer id is passed as the only constructor argument, so the type needs a
            // matching single-string constructor. Without one, creation throws.
            var marketFunctionalityManager = Activator.CreateInstance(marketFunctionalityType, marketDeveloperId) as MarketFunctionalityManager;
            UnityEngine.Debug.Log(marketFunctionalityManager);

            return marketFunctionalityManager;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogWarning(e);
        }

        // Reached only after the catch, because a successful creation returns early.
        return new Norbevex.Foundation.Base.MarketFunctionality.FakeMarketFunctionalityManager(marketDeveloperId);
    }
}
