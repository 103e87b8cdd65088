/*
 * Submits a level score for the current challenge and stores the server's reply as the player's
 * total score. LevelScoreController builds a new AddLevelScoreRequestHandler for each submission;
 * the handler posts the challenge name and score as JSON to the increment endpoint.
 */
using System;
using NiceJson;
using Match3.Network;
using UnityEngine;

namespace Match3.Game.NeighborhoodChallenge
{
    public class AddLevelScoreRequestHandler : GenericServerRequestHandler<int, Void>
    {
        public void Request(int score, string challengeName)
        {
            JsonObject challengeScoreJson = new JsonObject();
            challengeScoreJson["challengeName"] = challengeName;
            challengeScoreJson["score"] = score;

            HTTPRequest request =
                BaseRequestBuilder("player/inc-score")
                    .SetBody(challengeScoreJson.ToJsonString())
                    .Build();

            GenericRequestFromServer(request);
        }

        protected override void TryParseBody(string body)
        {
            // The parsed node is discarded; the body is then read as a plain integer, so a body of
            // "1250" gives 1250 to onSuccessAction.
            JsonNode.ParseJsonString(body);

            // A body that is not a plain integer makes int.Parse throw instead of calling
            // onFailureAction.
            onSuccessAction(int.Parse(body));
        }
    }

    public class LevelScoreController : NeighborhoodChallengeController
    {
        public LevelScoreController(NeighborhoodChallengeManager manager) : base(manager)
        {
        }

        public void SubmitLevelScore(int score, Action onSuccess, Action onFailure)
        {
            new AddLevelScoreRequestHandler
            {
                onSuccessAction = (totalScore) =>
                {
                    // The reply is the new total, not the submitted level score, so it replaces
                    // the stored score.
                    manager.UserInfo().SetScore(totalScore);
                    onSuccess();
                },
                onFailureAction = _ => onFailure()
            }.Request(score, manager.UserInfo().CurrentChallenge()?.name);
        }
    }
}
