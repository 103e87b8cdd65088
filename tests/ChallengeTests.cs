/*
 * Runs the neighbourhood challenge flow against a ChallengeServer on a loopback port, stepping
 * engine frames until each asynchronous answer arrives. xUnit builds a new instance per test, so
 * each test gets a fresh server loaded from challenges.json, a scene pointed at that port and the
 * scene's player id. Dispose stops the server afterwards. Tests seed server.players under that id
 * and drive the lobby or the server connection. They then check server.requests, the stored scores
 * and the scene's challenge state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Match3.Game.NeighborhoodChallenge;
using Match3.Network;
using Match3.Presentation.NeighborhoodChallenge;
using UnityEngine;
using Xunit;

// The challenge against the stand-in server, started in-process on a free loopback port.
public class ChallengeTests : IDisposable
{
    private readonly ChallengeServer server;
    private readonly Scene scene;
    private readonly string baseUrl;
    private readonly string playerId;

    public ChallengeTests()
    {
        // Binding port 0 lets the OS pick a free port. The listener is closed again so the server
        // can bind that port.
        var port = FreePort();
        baseUrl = "http://127.0.0.1:" + port;
        server = new ChallengeServer(port, Path.Combine(AppContext.BaseDirectory, "challenges.json"));
        server.Start();
        scene = Scene.Build();
        Engine.Step(0);
        scene.SetServer(port.ToString());
        playerId = scene.GameManager.profiler.GlobalUserId;
    }

    public void Dispose()
    {
        server.Stop();
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // Steps frames of 1/30 s, a few real milliseconds apart, until done holds (at most 10 s real).
    private static void Until(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        // The final assert turns a run that hits the time limit into a test failure rather than a
        // silent pass.
        while (!done() && clock.Elapsed.TotalSeconds < 10)
        {
            Thread.Sleep(5);
            Engine.Step(1 / 30f);
        }

        Assert.True(done());
    }

    private void AddPlayer(string name, int score)
    {
        // The player is stored under the scene's own id, so the scene's player/get finds a
        // username and no registration popup is shown.
        server.players[playerId] = new ChallengeServer.Player { id = playerId, username = name, scores = { ["neighborhood-cup"] = score } };
    }

    /// <summary>
    /// The cast yields null whenever another state is current. Until(() =&gt; Lobby) relies on the
    /// Unity object's conversion to bool.
    /// </summary>
    private LobbyPresentationState Lobby => scene.GameManager.CurrentState as LobbyPresentationState;

    [Fact]
    public void EnteringAsksUserNameThenAllChallengesThenTheActiveOne()
    {
        AddPlayer("Sara", 0);
        scene.EnterChallenge();
        Until(() => Lobby);

        // The first three requests must come in this order: the user, every challenge, then the
        // player's challenges.
        Assert.Equal(new[] { "player/get", "challenge/get-all", "player/challenge/get-all" }, server.requests.Take(3));
        Assert.Equal("Sara", scene.Challenge.UserInfo().Name());
        Assert.Equal("neighborhood-cup", scene.Challenge.UserInfo().CurrentChallenge().name);
    }

    [Fact]
    public void WithNoNameTheRegistrationPopupSendsTheNameAndTheLobbyOpens()
    {
        scene.EnterChallenge();
        // No player is stored for this id, so entering asks for a name through the popup instead
        // of opening the lobby.
        Until(() => scene.GameManager.CurrentPopup is Popup_UsernameRegisteration);

        ((Popup_UsernameRegisteration)scene.GameManager.CurrentPopup).Submit("Sara");
        Until(() => Lobby);

        Assert.Equal("Sara", server.players[playerId].username);
        Assert.Equal("Sara", scene.Challenge.UserInfo().Name());
        Assert.False(scene.GameManager.CurrentPopup);
    }

    [Fact]
    public void TheLobbyShowsLivesAndFetchesRankScoreAndRankings()
    {
        AddPlayer("Sara", 500);
        scene.EnterChallenge();
        Until(() => Lobby && !string.IsNullOrEmpty(Lobby.leaderboardText.text));

        Assert.Equal("5 : 0", Lobby.lifeText.text);
        // After the three entry requests, the lobby makes exactly three more: rank, score and
        // leaderboard, and nothing else.
        Assert.Equal(new[] { "player/get-rank", "player/get-score", "challenge/get-leaderboard" }, server.requests.Skip(3));
        Assert.Equal(2, scene.Challenge.UserInfo().Rank());
        Assert.Equal(500, scene.Challenge.UserInfo().Score());
        Assert.Equal("neighborhood-cup: rank 2, score 500\n1. Azar 900\n2. Sara 500\n3. Bijan 400", Lobby.leaderboardText.text);
    }

    // Swapping (2,2) with (2,3) makes the three reds of the goal at the first move of two. 7 by 7,
    // as the first level's tutorial points at a cell there.
    private static LevelConfig OneMoveLevel()
    {
        // The top-left 5 by 5 is BoardTests.Rows. The two extra rows and columns hold no run of
        // three, in rows or in columns.
        var rows = new[] { "BGYGYBG", "BYGYGYB", "RRGRYGY", "BGYGBYG", "YYGYGBY", "GBYBYGB", "YGBGBYG" };
        return BoardTests.Level(2, rows, (GoalType.RedMatchItem, 3));
    }

    [Fact]
    public void PlayOpensTheFirstLevelSubmitsItsScoreAndReturnsToTheLobbyAndBackLeavesToTheMap()
    {
        AddPlayer("Sara", 100);
        var level = OneMoveLevel();
        // Replacing the first level config makes Play open this one-move board.
        scene.GameManager.levelConfigs[0] = level;
        scene.EnterChallenge();
        Until(() => Lobby && !string.IsNullOrEmpty(Lobby.leaderboardText.text));

        Lobby.Play();
        Assert.Same(level, scene.Game.Level);
        scene.Settle();
        scene.Click(2, 2);
        scene.Click(2, 3);
        // Winning returns to the lobby with no further input; Until keeps stepping frames while
        // the score is sent.
        Until(() => Lobby);

        // The won level scores its one move left; the server's total replaces the stored 100.
        Assert.Equal(101, server.players[playerId].scores["neighborhood-cup"]);
        Assert.Equal(101, scene.Challenge.UserInfo().Score());
        Assert.IsType<InLobbyState>(scene.Challenge.CurrentState());
        Until(() => Lobby.lifeText.text != null);
        // Playing spent one of the five lives. The seconds part keeps counting down, so only the
        // prefix is checked.
        Assert.StartsWith("4 : ", Lobby.lifeText.text);

        Lobby.Back();
        Until(() => scene.GameManager.CurrentState is State_Map);
        // Leaving the lobby puts the challenge back into its logged-out state.
        Assert.IsType<NotLoggedState>(scene.Challenge.CurrentState());
    }

    [Fact]
    public void WithNoActiveChallengeTheLobbyOpensAndItsFailedRequestsAreReported()
    {
        // Only the ended challenge is left: the server answers the rank and the score with an error.
        AddPlayer("Sara", 0);
        // With the cup removed, no challenge is current.
        server.challenges.RemoveAll(challenge => challenge.name == "neighborhood-cup");
        scene.GameManager.levelConfigs[0] = OneMoveLevel();
        scene.EnterChallenge();
        Until(() => Lobby);
        Assert.Null(scene.Challenge.UserInfo().CurrentChallenge());

        var failed = false;
        ((InLobbyState)scene.Challenge.CurrentState()).RequestLeaderBoard((rankings, challenge, user) => { }, () => failed = true);
        Until(() => failed);

        Lobby.Play();
        scene.Settle();
        scene.Click(2, 2);
        scene.Click(2, 3);
        Until(() => Lobby);
        // Even with no current challenge, the won level still ends by sending player/inc-score.
        Assert.Equal("player/inc-score", server.requests.Last());
    }

    [Fact]
    public void LivesAreSpentUntilNoneAndComeBackOneEachRegeneration()
    {
        var life = scene.Challenge.RegenerativeLife();
        for (int i = 0; i < 5; i++)
        {
            Assert.True(life.TryConsume());
        }

        Assert.False(life.TryConsume());
        // After 100 s the count is still 0 with 20 s left, so one life takes 120 s. Each further
        // 120 s returns one life, and once all five are back no countdown remains.
        Engine.Step(100);
        Assert.Equal(0, life.CurrentValue());
        Assert.Equal(20, life.RemainingSecondsToNextRegenation());
        Engine.Step(20);
        Assert.Equal(1, life.CurrentValue());
        Assert.Equal(120, life.RemainingSecondsToNextRegenation());
        Engine.Step(120 * 4);
        Assert.Equal(5, life.CurrentValue());
        Assert.Equal(0, life.RemainingSecondsToNextRegenation());
    }

    private (string success, string failure) Request(HTTPRequest request)
    {
        string success = null, failure = null;
        // The callbacks run once stepped frames see the request finish, and exactly one of the two
        // strings is set.
        scene.ServerConnection.Request(request, body => success = body, body => failure = body);
        Until(() => success != null || failure != null);
        return (success, failure);
    }

    [Fact]
    public void ServerConnectionSendsGetParametersInTheQueryAndPostBodies()
    {
        server.players["x"] = new ChallengeServer.Player { id = "x", username = "Xena" };

        // The GET carries globalUniqueId in the query. The POST carries the JSON body, and the
        // server applies the new name.
        var get = Request(new HTTPRequestBuilder().SetURL(baseUrl + "/player/get").AddParameters("globalUniqueId", "x").Build());
        var post = Request(new HTTPRequestBuilder().SetURL(baseUrl + "/player/set-username").SetBody("{\"globalUniqueId\":\"x\",\"username\":\"Yan\"}").Build());

        Assert.Equal("{\"data\":{\"username\":\"Xena\"}}", get.success);
        Assert.Equal("{\"data\":{\"username\":\"Yan\"}}", post.success);
        Assert.Equal("Yan", server.players["x"].username);
    }

    [Fact]
    public void AServerErrorReportsTheAnswersBody()
    {
        // For an unknown endpoint, the failure callback gets the server's error body, not a status
        // line.
        var result = Request(new HTTPRequestBuilder().SetURL(baseUrl + "/player/none").Build());

        Assert.Null(result.success);
        Assert.Equal("{\"error\":\"no endpoint player/none\"}", result.failure);
    }

    [Fact]
    public void AServerThatDoesNotAnswerInTimeReportsTimeout()
    {
        // This listener accepts connections but never answers, so only the connection's time-out
        // can end the request.
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        scene.ServerConnection.SetTimeOut(1);

        var result = Request(new HTTPRequestBuilder().SetURL("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/player/get").Build());
        silent.Stop();

        Assert.Equal(UnityServerConnection.TIME_OUT_ERROR_MESSAGE, result.failure);
    }
}
