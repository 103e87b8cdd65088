// Replacement for the parts of the play games plugin that the game's generated wrappers build on:
// JavaObjWrapper reaches the stand-in Java side (stubs/UnityEngine/AndroidJava.cs) through the
// object's handle; Result, ResultCallback<R> and PlayerStats are the interfaces they implement.
using System;
using JavaSide;

namespace Google.Developers
{
    /// <summary>Wraps a Java object by its raw handle.</summary>
    public class JavaObjWrapper
    {
        private readonly IntPtr raw;

        public JavaObjWrapper(IntPtr rawObject)
        {
            raw = rawObject;
        }

        /// <summary>
        /// Calls the Java method on the wrapped object. sig is the JNI signature; the stand-in Java
        /// side finds the method by its name and argument count.
        /// </summary>
        public T InvokeCall<T>(string name, string sig, params object[] args)
        {
            var javaObject = JavaVM.ObjectOf(raw);
            return JavaVM.ToCSharp<T>(JavaVM.Call(javaObject.GetType(), javaObject, name, args));
        }
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
    }

    public interface ResultCallback<R> where R : Result
    {
        void onResult(R result);
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
    }
}
