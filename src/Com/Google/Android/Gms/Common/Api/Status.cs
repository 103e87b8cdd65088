using System;
using Google.Developers;

namespace Com.Google.Android.Gms.Common.Api
{
    /**
 * Status error class that has status code
 * (corresponds to framework class android.app.Status).
 *
 * This is auto-generated code, for more information see:
 * https://github.com/playgameservices/play-games-plugin-for-unity
 */
    public class Status : JavaObjWrapper, Result
    {
        /// <summary>
        /// Wraps an existing Java Status object by its raw pointer.
        /// </summary>
        public Status(IntPtr ptr) : base(ptr)
        {
        }

        public int getStatusCode()
        {
            // "()I" is the JNI signature for a method with no arguments that returns an int.
            return InvokeCall<int>("getStatusCode", "()I");
        }
    }
}
