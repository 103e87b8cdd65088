/*
 * Asks the server's player/challenge/get-all endpoint for the player's challenges that are neither
 * active nor claimed, sending GetId() as globalUniqueId. The response body is then parsed as JSON.
 */
using System;
using System.Collections.Generic;
using Match3.Network;
using NiceJson;
using UnityEngine;

namespace Match3.Game.NeighborhoodChallenge
{
    public class PlayerNotClaimedChallengeRequestHandler :
        GenericServerRequestHandler<List<string>, Void>
    {
        public void Request()
        {
            // bool.ToString gives capitalised "False", so the query carries isActive=False and
            // isClaimed=False.
            var request = BaseRequestBuilder("player/challenge/get-all")
                .AddParameters("globalUniqueId", GetId())
                .AddParameters("isActive", false.ToString())
                .AddParameters("isClaimed", false.ToString());
            // Build runs only after all three query parameters are added.
            GenericRequestFromServer(request.Build());
        }

        protected override void TryParseBody(string body)
        {
            JsonNode.ParseJsonString(body);
        }
    }
}
