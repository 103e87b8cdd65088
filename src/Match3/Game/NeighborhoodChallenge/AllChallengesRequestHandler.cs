/*
 * Fetches every challenge from the server and turns each JSON entry into a ChallengeData. Request
 * builds the call on the shared base request, and the inherited plumbing passes only the
 * response's "data" member to TryParseBody. Times come from the server; rewards are built locally
 * and are the same for every challenge.
 */
using System.Collections.Generic;
using Match3.Network;
using NiceJson;
using UnityEngine;

namespace Match3.Game.NeighborhoodChallenge {
    public class AllChallengesRequestHandler : GenericServerRequestHandler<List<ChallengeData>, Void> {
        /// <summary>
        /// Uses the shared query parameters from BaseRequestBuilder with no extra ones added.
        /// </summary>
        public void Request() {
            HTTPRequest request = BaseRequestBuilder("challenge/get-all").Build();
            GenericRequestFromServer(request);
        }


        /// <summary>
        /// body is the JSON text of the response's "data" member, expected to be an array with one
        /// object per challenge.
        /// </summary>
        protected override void TryParseBody(string body) {
            var result = new List<ChallengeData>();
            
            foreach (var node in NiceJson.JsonNode.ParseJsonString(body).As<JsonArray>()) {
                // Each node is re-serialized and read with JsonUtility, so only JSON keys that
                // match the struct's field names are filled.
                ServerChallengeDataFormant serverFormat= JsonUtility.FromJson<ServerChallengeDataFormant>(node.ToJsonString());
                ChallengeData serverResult= new ChallengeData();
                serverResult.name = serverFormat.name;
                // Server times are Unix seconds, added to the epoch in UTC; for example, 3600
                // becomes one hour after the epoch.
                serverResult.startTime = new System.DateTime (1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds (serverFormat.startTime);
                serverResult.endTime = new System.DateTime (1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds (serverFormat.endTime);
                // The server's rewards field is not read; every challenge gets these fixed counts.
                CoinReward coinReward = new CoinReward(500);
                RainbowBoosterReward rainbowBoosterReward = new RainbowBoosterReward(3);
                DoubleBombBoosterReward doubleBombBoosterReward = new DoubleBombBoosterReward(5);
                TntRainbowBoosterReward tntRainbowBoosterReward = new TntRainbowBoosterReward(1);
                List<Reward> rewards = new List<Reward>();
                rewards.Add(coinReward);
                rewards.Add(rainbowBoosterReward);
                rewards.Add(doubleBombBoosterReward);
                rewards.Add(tntRainbowBoosterReward);
                // All four tiers share one rewards list instance, so changing it through one tier
                // changes all of them. Tiers run 1–1, 2–2, 3–3 and 4–50 by start and end.
                var rewardLevel1 = new ChallengeReward(rewards, 1, 1);
                var rewardLevel2 = new ChallengeReward(rewards, 2, 2);
                var rewardLevel3 = new ChallengeReward(rewards, 3, 3);
                var rewardLevel4 = new ChallengeReward(rewards, 4, 50);
                serverResult.rewards = new ChallengeReward[4];
                serverResult.rewards[0] = rewardLevel1;
                serverResult.rewards[1] = rewardLevel2;
                serverResult.rewards[2] = rewardLevel3;
                serverResult.rewards[3] = rewardLevel4;
                result.Add(serverResult);
            }
            
            // Called once, after every entry is converted; an empty array reports an empty list.
            onSuccessAction(result);
        }

        /// <summary>
        /// Field names must match the server's JSON keys for JsonUtility to fill them; it needs the
        /// Serializable attribute to do so.
        /// </summary>
        [System.Serializable]
        private struct ServerChallengeDataFormant {
            public string name;
            public long startTime;
            public long endTime;
            public string  rewards;
        }
    }
}
