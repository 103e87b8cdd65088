using System.Collections.Generic;
using NiceJson;
using UnityEngine;

namespace Match3.Game.NeighborhoodChallenge
{
    /// <summary>
    /// Fetches the leaderboard of the running challenge; the body is a JSON array of rankings.
    /// </summary>
    public class LeaderboardRankingsRequestHandler : GenericServerRequestHandler<LeaderboardRanking[], Void>
    {
        public void Request()
        {
            GenericRequestFromServer(BaseRequestBuilder("challenge/get-leaderboard").Build());
        }

        protected override void TryParseBody(string body)
        {
            var rankings = new List<LeaderboardRanking>();
            foreach (var node in JsonNode.ParseJsonString(body).As<JsonArray>())
                rankings.Add(JsonUtility.FromJson<LeaderboardRanking>(node.ToJsonString()));
            onSuccessAction(rankings.ToArray());
        }
    }
}
