using System;
using Match3.Foundation.Base.Configuration;
using Match3.Foundation.Unity.Configuration;

/// <summary>
/// Which market and market functionality the game uses, and its developer id; shipped as
/// Resources/MarketConfiguration.json. Types are given by name (assembly-qualified for a type
/// outside the game); an empty or unknown name leaves the type unset.
/// </summary>
[Serializable]
public class MarketConfiguration : ScriptableConfiguration, Configurer<MarketInitializer>
{
    public string marketType = "";
    public string marketFunctionalityType = "";
    public string developerId = "";

    public void Configure(MarketInitializer entity)
    {
        entity.SetMarketType(Type.GetType(marketType));
        entity.SetMarketFunctionalityType(Type.GetType(marketFunctionalityType));
        entity.SetDeveloperId(developerId);
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<MarketInitializer>(this);
    }
}
