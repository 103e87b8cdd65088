using System;
using Google.Developers;
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
    /**
 * Implementation of the PlayerStats interface.
 * Returned as a data buffer from Stats.loadPlayerStats.
 *
 * This is auto-generated code, for more information see:
 * https://github.com/playgameservices/play-games-plugin-for-unity
 */
    public class PlayerStatsObject : JavaObjWrapper, PlayerStats
    {
        /// <summary>
        /// Wraps an existing Java PlayerStats object by its raw JNI pointer; construction makes no
        /// Java call.
        /// </summary>
        public PlayerStatsObject(IntPtr ptr) : base(ptr)
        {
        }
    }
}
