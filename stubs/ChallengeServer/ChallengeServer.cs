// Stand-in for the game's challenge server: an HttpListener on 127.0.0.1 that answers, from memory,
// the endpoints the game's request handlers build (Match3.Game.NeighborhoodChallenge), each answer
// wrapped as {"data": ...}. The challenges and a few other players come from challenges.json beside it.
// Run: dotnet run --project stubs/ChallengeServer -- PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

public class ChallengeServer
{
    public class Challenge
    {
        public string name { get; set; }
        public long startTime { get; set; }
        public long endTime { get; set; }
    }

    public class Player
    {
        public string id { get; set; }
        public string username { get; set; }
        public Dictionary<string, int> scores { get; set; } = new Dictionary<string, int>();
    }

    class Data
    {
        public List<Challenge> challenges { get; set; }
        public List<Player> players { get; set; }
    }

    /// <summary>The path of each request answered, in order ("player/get", ...).</summary>
    public readonly List<string> requests = new List<string>();
    public readonly List<Challenge> challenges;
    public readonly Dictionary<string, Player> players;

    private readonly HttpListener listener = new HttpListener();
    // player/inc-score names no player (its body is only challengeName and score), so it counts for
    // the player of the last request that named one.
    private string lastPlayerId;

    public ChallengeServer(int port, string dataFile)
    {
        var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile));
        challenges = data.challenges;
        players = data.players.ToDictionary(p => p.id);
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public void Start()
    {
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                lock (this)
                    Answer(context);
            }
        });
    }

    public void Stop()
    {
        listener.Close();
    }

    private void Answer(HttpListenerContext context)
    {
        var path = context.Request.Url.AbsolutePath.Trim('/');
        var query = context.Request.QueryString;
        var body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
        Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + (body.Length > 0 ? " " + body : ""));
        requests.Add(path);
        if (query["playerGlobalUniqueId"] != null)
            lastPlayerId = query["playerGlobalUniqueId"];

        int status = 200;
        JsonNode data;
        try
        {
            data = Handle(path, query, body);
        }
        catch (KeyNotFoundException e)
        {
            status = 404;
            data = e.Message;
        }
        var answer = Encoding.UTF8.GetBytes(status == 200
            ? new JsonObject { ["data"] = data }.ToJsonString()
            : new JsonObject { ["error"] = data }.ToJsonString());
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(answer, 0, answer.Length);
        context.Response.Close();
    }

    private JsonNode Handle(string path, System.Collections.Specialized.NameValueCollection query, string body)
    {
        switch (path)
        {
            case "player/get":
                return new JsonObject { ["username"] = FindPlayer(query["globalUniqueId"]).username ?? "" };
            case "player/set-username":
                {
                    var json = JsonNode.Parse(body);
                    var player = FindPlayer((string)json["globalUniqueId"]);
                    player.username = (string)json["username"];
                    return new JsonObject { ["username"] = player.username };
                }
            case "challenge/get-all":
                return new JsonArray(challenges.Select(c => (JsonNode)new JsonObject
                {
                    ["name"] = c.name, ["startTime"] = c.startTime, ["endTime"] = c.endTime
                }).ToArray());
            case "player/challenge/get-all":
                {
                    // Every player takes part in every challenge and no reward is claimed here.
                    var active = bool.Parse(query["isActive"]);
                    var claimed = bool.Parse(query["isClaimed"]);
                    return new JsonArray(challenges.Where(c => IsRunning(c) == active && !claimed)
                        .Select(c => (JsonNode)c.name).ToArray());
                }
            case "player/get-rank":
                {
                    var challenge = FindChallenge(query["challengeName"]).name;
                    var score = Score(FindPlayer(query["playerGlobalUniqueId"]), challenge);
                    return 1 + players.Values.Count(p => Score(p, challenge) > score);
                }
            case "player/get-score":
                return Score(FindPlayer(query["playerGlobalUniqueId"]), FindChallenge(query["challengeName"]).name);
            case "player/inc-score":
                {
                    var json = JsonNode.Parse(body);
                    var challenge = FindChallenge((string)json["challengeName"]).name;
                    var player = FindPlayer(lastPlayerId);
                    player.scores[challenge] = Score(player, challenge) + (int)json["score"];
                    return player.scores[challenge];
                }
            case "challenge/get-leaderboard":
                {
                    // The rankings of the challenge running now.
                    var challenge = challenges.First(IsRunning).name;
                    var ranked = players.Values.Where(p => p.scores.ContainsKey(challenge))
                        .OrderByDescending(p => p.scores[challenge]).ToList();
                    return new JsonArray(ranked.Select((p, i) => (JsonNode)new JsonObject
                    {
                        ["rank"] = i + 1, ["username"] = p.username, ["score"] = p.scores[challenge]
                    }).ToArray());
                }
        }
        throw new KeyNotFoundException("no endpoint " + path);
    }

    private Player FindPlayer(string id)
    {
        if (!players.TryGetValue(id, out var player))
            players[id] = player = new Player { id = id };
        return player;
    }

    private Challenge FindChallenge(string name)
    {
        return challenges.FirstOrDefault(c => c.name == name) ?? throw new KeyNotFoundException("no challenge " + name);
    }

    private static int Score(Player player, string challenge)
    {
        return player.scores.TryGetValue(challenge, out var score) ? score : 0;
    }

    private static bool IsRunning(Challenge challenge)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return challenge.startTime <= now && now < challenge.endTime;
    }

    public static void Main(string[] args)
    {
        var server = new ChallengeServer(int.Parse(args[0]), Path.Combine(AppContext.BaseDirectory, "challenges.json"));
        server.Start();
        Console.WriteLine("challenge server on http://127.0.0.1:" + args[0] + "/");
        Thread.Sleep(Timeout.Infinite);
    }
}
