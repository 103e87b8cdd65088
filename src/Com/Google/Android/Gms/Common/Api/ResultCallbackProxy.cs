using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Google.Developers;
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
    /**
 * Manages communication to non-UI-thread
 * result callback.
 *
 * The result code will be invoked on
 * whatever thread invokes onResult.
 *
 * This is typically used by the buffer, which is
 * handed a 'release buffer' callback
 * on construction, and called when the internal
 * buffer is being torn down.
 *
 * This is auto-generated code, for more information see:
 * https://github.com/playgameservices/play-games-plugin-for-unity
 */
    public abstract class ResultCallbackProxy<R> : JavaInterfaceProxy, ResultCallback<R> where R : Result
    {
        private const string CLASS_NAME = "com/google/android/gms/common/api/ResultCallback";

        /// <summary>
        /// Registers this object as an implementation of the Java ResultCallback interface named by
        /// CLASS_NAME.
        /// </summary>
        public ResultCallbackProxy() : base(CLASS_NAME)
        {
        }

        public void onResult(R result)
        {
            OnResult(result);
        }

        public abstract void OnResult(R result);

        /// <summary>
        /// Overload for results that arrive as a Java object; it converts the object to R and then
        /// hands it to OnResult.
        /// </summary>
        public void onResult(AndroidJavaObject javaResult)
        {
            IntPtr resultPtr = javaResult.GetRawObject();
            R result;
            // resultPtr.GetType() is IntPtr, so this finds wrapper constructors such as Status(IntPtr).
            ConstructorInfo constructor = typeof(R).GetConstructor(new Type[] {resultPtr.GetType()});
            if (constructor != null)
            {
                result = (R) constructor.Invoke(new object[] {resultPtr});
            }
            else
            {
                // Fallback: R must have a public parameterless constructor, and its fields are
                // then filled from native memory at the pointer.
                result = (R) typeof(R).GetConstructor(Type.EmptyTypes).Invoke(new object[0]);
                Marshal.PtrToStructure(resultPtr, result);
            }

            OnResult(result);
        }
    }
}
