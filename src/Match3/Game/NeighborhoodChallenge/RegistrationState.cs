/*
 * Registration state that sends a chosen user name to the server; on success the manager stores
 * the name the server returned, and the caller's callback then gets that same name.
 */
using UnityEngine;
using System;

namespace Match3.Game.NeighborhoodChallenge
{
    public class RegistrationState : ChallengeState
    {
        public RegistrationState(NeighborhoodChallengeManager manager) : base(manager)
        {
        }


        public override void OnEntered()
        {
        }

        public void SubmitName(string name, Action<string> onSuccessSubmit)
        {
            new UserNameUpdatingRequestHandler().Request(name, (string submittedName) =>
            {
                manager.SetUserName(submittedName);
                onSuccessSubmit.Invoke(submittedName);
            });
        }
    }
}
