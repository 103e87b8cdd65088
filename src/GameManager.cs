using System.Collections.Generic;
using Match3.Foundation.Base.Configuration;
using Match3.Foundation.Base.ServiceLocating;
using Match3.Foundation.Unity.Configuration;
using Match3.Game.NeighborhoodChallenge;
using Match3.Network;
using Match3.Presentation.NeighborhoodChallenge;
using SeganX;
using UnityEngine;

/// <summary>
/// The game's root: the canvas, the shared presenters and services, the level list, and the open
/// state and popups, each made from the prefabs it is given.
/// </summary>
public class GameManager : Base
{
    public Canvas canvas;
    public GameFactory factory;
    public FxPresenter fxPresenter;
    public Profiler profiler = new Profiler();
    public TutorialManager tutorialManager;
    public StateLoader stateLoader;
    public List<LevelConfig> levelConfigs = new List<LevelConfig>();
    public ServerConfigSO serverConfig;
    public List<ScriptableConfiguration> configurations = new List<ScriptableConfiguration>();

    [SerializeField] private List<GameState> statePrefabs = new List<GameState>();
    [SerializeField] private List<GameState> popupPrefabs = new List<GameState>();
    [SerializeField] private UnityServerConnection serverConnection;
    [SerializeField] private NeighborhoodChallengePresentationManager challengePresentationManager;

    private readonly List<GameState> states = new List<GameState>();
    private readonly List<GameState> popups = new List<GameState>();

    public GameState CurrentState
    {
        get { return states.Count > 0 ? states[states.Count - 1] : null; }
    }

    public GameState CurrentPopup
    {
        get { return popups.Count > 0 ? popups[popups.Count - 1] : null; }
    }

    public State_Game state_Game
    {
        get { return CurrentState as State_Game; }
    }

    private void Awake()
    {
        gameManager = this;
    }

    /// <summary>
    /// On launch: registers the configurations, the server settings and connection, the profile and
    /// the neighborhood challenge, creates and initializes the market, then starts the challenge's
    /// presentation.
    /// </summary>
    private void Start()
    {
        var configurationManager = new ConfigurationManager();
        ServiceLocator.Register(configurationManager);
        foreach (var configuration in configurations)
        {
            configuration.RegisterSelf(configurationManager);
        }

        ServiceLocator.Register(serverConfig);
        ServiceLocator.Register<ServerConnection>(serverConnection);
        ServiceLocator.Register<IUserProfile>(profiler);
        ServiceLocator.Register(new NeighborhoodChallengeManager());
        var marketInitializer = new MarketInitializer();
        ServiceLocator.Register(marketInitializer.InitializeMarket(serverConfig));
        ServiceLocator.Register(marketInitializer.InitializeMarketFunctionality());
        challengePresentationManager.Init();
    }

    /// <summary>
    /// Opens a new state of type T over the current one, which is hidden until this one closes.
    /// With resetStack the states below are closed instead.
    /// </summary>
    public T OpenState<T>(bool resetStack = false) where T : GameState
    {
        if (resetStack)
        {
            foreach (var state in states)
            {
                Destroy(state.gameObject);
            }

            states.Clear();
        }
        else if (CurrentState)
        {
            CurrentState.gameObject.SetActive(false);
        }

        var newState = (T)Instantiate(statePrefabs.Find(prefab => prefab is T), canvas.transform, false);
        states.Add(newState);
        return newState;
    }

    /// <summary>
    /// Starts a level on a new level screen over the current state; confirming the end-of-level
    /// popup closes that screen again.
    /// </summary>
    public State_Game OpenLevel(LevelConfig level, int levelIndex)
    {
        return OpenState<State_Game>().Setup(level, levelIndex);
    }

    /// <summary>
    /// Closes the current state and shows the one below it again.
    /// </summary>
    public void CloseState()
    {
        Destroy(CurrentState.gameObject);
        states.RemoveAt(states.Count - 1);
        if (CurrentState)
        {
            CurrentState.gameObject.SetActive(true);
        }
    }

    public T OpenPopup<T>() where T : GameState
    {
        var popup = (T)Instantiate(popupPrefabs.Find(prefab => prefab is T), canvas.transform, false);
        popups.Add(popup);
        return popup;
    }

    /// <summary>
    /// Closes the top popup, or every popup with closeAll, and returns how many stay open.
    /// </summary>
    public int ClosePopup(bool closeAll = false)
    {
        while (popups.Count > 0)
        {
            Destroy(CurrentPopup.gameObject);
            popups.RemoveAt(popups.Count - 1);
            if (!closeAll)
            {
                break;
            }
        }

        return popups.Count;
    }
}
