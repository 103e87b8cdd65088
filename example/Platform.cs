// The platform commands: the market as configured on launch, a payment through the payment plugin,
// and a games service result handed to a callback. Each prints what reached the stand-in Java side
// and what the game logged.
using System;
using System.Linq;
using Com.Google.Android.Gms.Common.Api;
using Match3.Foundation.Base.Configuration;
using Match3.Foundation.Base.ServiceLocating;
using UnityEngine;

static partial class Program
{
    // A caller of the games service hands in a callback like this one.
    class StatusCallback : ResultCallbackProxy<Status>
    {
        public override void OnResult(Status result)
        {
            Console.WriteLine("OnResult: status code " + result.getStatusCode());
        }
    }

    static partial void RegisterPlatform()
    {
        commands["market"] = words =>
        {
            // The shipped settings, each replaced by an argument if given ("-" keeps it).
            var configuration = Scene.LoadResource<MarketConfiguration>("MarketConfiguration.json");
            string Arg(int i, string shipped) => words.Length > i && words[i] != "-" ? words[i] : shipped;
            configuration.marketType = Arg(1, configuration.marketType);
            configuration.marketFunctionalityType = Arg(2, configuration.marketFunctionalityType);
            configuration.developerId = Arg(3, configuration.developerId);
            var serverConfig = Scene.LoadResource<ServerConfigSO>("ServerConfig.json");
            PlatformLog(() =>
            {
                // The game's own configuration manager is put back afterwards.
                var gameConfigurationManager = ServiceLocator.Find<ConfigurationManager>();
                var configurationManager = new ConfigurationManager();
                ServiceLocator.Register(configurationManager);
                configuration.RegisterSelf(configurationManager);
                var initializer = new MarketInitializer();
                var market = initializer.InitializeMarket(serverConfig);
                var functionality = initializer.InitializeMarketFunctionality();
                ServiceLocator.Register(gameConfigurationManager);
                Console.WriteLine("market: " + market.GetType().Name + (market is MockMarketManager mock ? " (server " + mock.serverConfigData.baseUrl + ")" : ""));
                Console.WriteLine("functionality: " + (functionality == null ? "none" : functionality.GetType().Name + " (developer " + functionality.developerId + ")"));
            });
        };
        commands["pay"] = words =>
        {
            if (words.Length < 3)
            {
                Console.WriteLine("usage: pay AMOUNT ORDER_ID");
                return;
            }

            PlatformLog(() =>
            {
                var model = "ipg-" + words[2];
                IxleLin.payment(new GameObject("ShopButton"), long.Parse(words[1]), "09120000000", long.Parse(words[2]), "coins", "player-1", "{}");
                var paid = IxleLin.isSuccessIpg(model);
                if (!paid)
                {
                    IxleLin.showToast(IxleLin.getErrorType(model) + ": " + IxleLin.getErrorMessage(model));
                }

                Console.WriteLine("paid: " + paid);
            });
        };
        commands["gms-result"] = words =>
        {
            if (words.Length < 2)
            {
                Console.WriteLine("usage: gms-result STATUS_CODE");
                return;
            }

            PlatformLog(() => new StatusCallback().onResult(new AndroidJavaObject("com.google.android.gms.common.api.Status", int.Parse(words[1]))));
        };
    }

    // Runs a platform command, then prints the requests the payment plugin received and the first
    // line of each entry the game logged.
    static void PlatformLog(Action command)
    {
        var logToConsole = UnityEngine.Debug.logToConsole;
        UnityEngine.Debug.logToConsole = false;
        int requests = JavaSide.IxleLin.requests.Count, logged = UnityEngine.Debug.logLines.Count;
        command();
        UnityEngine.Debug.logToConsole = logToConsole;
        foreach (var (method, args) in JavaSide.IxleLin.requests.Skip(requests))
        {
            Console.WriteLine("plugin: " + method + "(" + string.Join(", ", args) + ")");
        }

        foreach (var line in UnityEngine.Debug.logLines.Skip(logged))
        {
            Console.WriteLine("log: " + line.Split('\n')[0]);
        }
    }
}
