/*
 * Runs the host's start with market settings swapped in, then checks the result. The market and
 * market functionality are created from the type names in the MarketConfiguration. If a name does
 * not resolve to the right type, MockMarketManager and FakeMarketFunctionalityManager are used
 * instead. The tests also check that IxleLin calls reach the Java side, recorded in
 * JavaSide.IxleLin.requests, with the current activity and arguments converted to strings.
 * Finally, a ResultCallbackProxy turns a Java Status into a Status for OnResult.
 */
using System.Linq;
using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games.Stats;
using Match3.Foundation.Base.ServiceLocating;
using UnityEngine;
using Xunit;

public class PlatformTests
{
    /// <summary>
    /// Keeps the ServerConfigData that Initialize receives, so the test can check that the start
    /// passed the game manager's server config.
    /// </summary>
    public class TestMarket : MarketManager
    {
        public ServerConfigData initializedWith;

        public override void Initialize(ServerConfigData serverConfigData)
        {
            initializedWith = serverConfigData;
        }
    }

    public class TestFunctionality : MarketFunctionalityManager
    {
        public TestFunctionality(string developerId) : base(developerId)
        {
        }
    }

    /// <summary>
    /// Stores the converted Status in OnResult, so the test can read back what the Java-facing
    /// onResult produced.
    /// </summary>
    class StatusCallback : ResultCallbackProxy<Status>
    {
        public Status result;

        public override void OnResult(Status result)
        {
            this.result = result;
        }
    }

    // The scene as the host builds it, with the market settings replaced; one frame runs the start.
    private static Scene LaunchWithMarket(string marketType, string functionalityType, string developerId)
    {
        var scene = Scene.Build();
        // Single throws unless the scene has exactly one MarketConfiguration.
        var configuration = scene.GameManager.configurations.OfType<MarketConfiguration>().Single();
        configuration.marketType = marketType;
        configuration.marketFunctionalityType = functionalityType;
        configuration.developerId = developerId;
        // The settings must be changed before this step, because the start that reads them runs in
        // this first frame.
        Engine.Step(1 / 30f);
        return scene;
    }

    [Fact]
    public void Launch_CreatesAndInitializesTheConfiguredMarket()
    {
        // The names are assembly-qualified, so they name the test assembly where TestMarket and
        // TestFunctionality live.
        var scene = LaunchWithMarket(typeof(TestMarket).AssemblyQualifiedName, typeof(TestFunctionality).AssemblyQualifiedName, "dev-7");

        var market = Assert.IsType<TestMarket>(ServiceLocator.Find<MarketManager>());
        Assert.Same(scene.GameManager.serverConfig.serverConfigData, market.initializedWith);
        Assert.Equal("dev-7", Assert.IsType<TestFunctionality>(ServiceLocator.Find<MarketFunctionalityManager>()).developerId);
    }

    // An unknown name leaves the type unset; System.Object is created but is no MarketManager.
    [Theory]
    [InlineData("NoSuchMarket")]
    [InlineData("System.Object")]
    public void Launch_FallsBackToMockMarketAndFakeFunctionality(string wrongType)
    {
        // The first case passes a name that resolves to no type, the second a type that is not a
        // MarketManager. Both must end on the mock market, and the functionality name never
        // resolves.
        var scene = LaunchWithMarket(wrongType, "NoSuchFunctionality", "dev-7");

        var market = Assert.IsType<MockMarketManager>(ServiceLocator.Find<MarketManager>());
        Assert.Same(scene.GameManager.serverConfig.serverConfigData, market.serverConfigData);
        var functionality = Assert.IsType<Norbevex.Foundation.Base.MarketFunctionality.FakeMarketFunctionalityManager>(ServiceLocator.Find<MarketFunctionalityManager>());
        Assert.Equal("dev-7", functionality.developerId);
    }

    [Fact]
    public void IxleLin_ReachesThePluginWithTheActivityAndItsArguments_AndIsUnpaidUnlessTheTestSaysPaid()
    {
        var requests = JavaSide.IxleLin.requests;
        // The request list is static and shared, so it is cleared first; that keeps the
        // index-based checks below starting at this test's own calls.
        requests.Clear();
        var activity = JavaSide.UnityPlayer.currentActivity;

        IxleLin.payment(new GameObject("Shop"), 15000, "0912", 42, "coins", "u1", "{}");
        IxleLin.verify(new GameObject("Shop"), "u1", "ipg");
        IxleLin.showToast("hi");
        var answers = new object[]
        {
            IxleLin.isSuccessIpg("ipg"), IxleLin.isSuccessVerify("ver"), IxleLin.isSuccessDirectdebit("dd"),
            IxleLin.getErrorType("err"), IxleLin.getErrorMessage("err")
        };

        Assert.Equal(new[] { "payment", "verify", "showToast", "isSuccessIpg", "isSuccessVerify", "isSuccessDirectdebit", "getErrorType", "getErrorMessage" },
            requests.Select(r => r.method));
        // Every numeric argument arrives as a string (15000 becomes "15000"). The activity comes
        // first and the GameObject's name, "Shop", comes last.
        Assert.Equal(new object[] { activity, "15000", "0912", "42", "coins", "u1", "{}", "Shop" }, requests[0].args);
        Assert.Equal(new object[] { activity, "u1", "ipg", "Shop" }, requests[1].args);
        Assert.Equal(new object[] { activity, "hi" }, requests[2].args);
        // The query calls carry only their own argument, with no activity.
        Assert.Equal(new object[] { "ipg" }, requests[3].args);
        // Unless told otherwise, the Java side answers false for every success check, 1 as the
        // error type and "not paid" as the message.
        Assert.Equal(new object[] { false, false, false, 1, "not paid" }, answers);

        JavaSide.IxleLin.AnswerPaid(true);
        try
        {
            Assert.True(IxleLin.isSuccessVerify("ver"));
        }
        finally
        {
            // Resetting in finally keeps later tests on unpaid answers even if the assert fails.
            JavaSide.IxleLin.AnswerPaid(false);
        }
    }

    [Fact]
    public void ResultCallbackProxy_TurnsAJavaStatusIntoStatusForOnResult()
    {
        // A Java Status built with status code 16, which the proxy must carry through.
        var javaStatus = new AndroidJavaObject("com.google.android.gms.common.api.Status", 16);
        var callback = new StatusCallback();

        // The Java-facing lowercase onResult converts the Java object and calls the overridden
        // OnResult.
        callback.onResult(javaStatus);

        Assert.Equal(16, callback.result.getStatusCode());
        // A wrapper made from the handle reaches the same Java object.
        Assert.Equal(16, new PlayerStatsObject(javaStatus.GetRawObject()).InvokeCall<int>("getStatusCode", "()I"));
    }
}
