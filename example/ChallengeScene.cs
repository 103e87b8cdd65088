// The host's scene for the neighborhood challenge (the engine's part, shared by the example and the
// tests): the server connection, the challenge's presentation manager, the map, lobby and
// registration prefabs, the server and life settings loaded from Resources, and the challenge's
// screen as text.
using System;
using System.Collections.Generic;
using System.IO;
using Match3.Data.Configuration;
using Match3.Foundation.Base.ServiceLocating;
using Match3.Game.NeighborhoodChallenge;
using Match3.Network;
using Match3.Presentation.NeighborhoodChallenge;
using SeganX;
using UnityEngine;
using UnityEngine.UI;

public partial class Scene
{
    public NeighborhoodChallengeManager Challenge => ServiceLocator.Find<NeighborhoodChallengeManager>();
    public UnityServerConnection ServerConnection { get; private set; }

    private void BuildChallenge()
    {
        Engine.PrefabMode = true;
        var lobby = Prefab<LobbyPresentationState>("State_NeighborhoodChallengeLobby");
        lobby.lifeText = Make<Text>("Lives", lobby.transform);
        lobby.leaderboardText = Make<Text>("Leaderboard", lobby.transform);
        var map = Prefab<State_Map>("State_Map");
        var registration = Prefab<Popup_UsernameRegisteration>("Popup_UsernameRegisteration");
        Engine.PrefabMode = false;

        ((List<GameState>)Get(GameManager, "statePrefabs")).AddRange(new GameState[] { lobby, map });
        ((List<GameState>)Get(GameManager, "popupPrefabs")).Add(registration);
        ServerConnection = Make<UnityServerConnection>("ServerConnection", GameManager.transform);
        Set(ServerConnection, "timeOut", 10f);
        Set(GameManager, "serverConnection", ServerConnection);
        Set(GameManager, "challengePresentationManager", Make<NeighborhoodChallengePresentationManager>("NeighborhoodChallenge", GameManager.transform));
        GameManager.configurations.Add(LoadResource<NeighborhoodChallengeLifeRegenerationConfigurer>("NeighborhoodChallengeLifeRegeneration.json"));
    }

    private static object Get(object target, string field)
    {
        return target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
    }

    // Points the server setting at a server: a port means 127.0.0.1 on that port.
    public void SetServer(string server)
    {
        ServiceLocator.Find<ServerConfigSO>().serverConfigData.baseUrl = int.TryParse(server, out _) ? "http://127.0.0.1:" + server : server;
    }

    // The challenge button of the map, opened in place of any other state.
    public void EnterChallenge()
    {
        var map = GameManager.CurrentState as State_Map ?? GameManager.OpenState<State_Map>(true);
        map.OpenNeighborhoodChallenge();
    }

    // The challenge as the screen shows it: the user info, then the lobby's lives and leaderboard
    // when the lobby is open.
    public string ChallengeScreen()
    {
        var user = Challenge.UserInfo();
        var text = "challenge: " + Challenge.CurrentState().GetType().Name + "   user: " + (string.IsNullOrEmpty(user.Name()) ? "-" : user.Name())
            + "   challenge: " + (user.CurrentChallenge() != null ? user.CurrentChallenge().name : "-")
            + "   rank: " + user.Rank() + "   score: " + user.Score() + "\n";
        if (GameManager.CurrentState is LobbyPresentationState lobby)
        {
            text += "lives (lives : seconds to the next): " + lobby.lifeText.text + "\n" + lobby.leaderboardText.text + "\n";
        }

        return text;
    }
}
