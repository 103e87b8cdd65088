// Stand-in for the engine's Android Java bridge (device, plain stand-in). AndroidJavaObject,
// AndroidJavaClass and AndroidJavaProxy reach a small Java side written in C# (namespace JavaSide
// below): its classes are registered by their Java name, each object is reachable by the handle
// that GetRawObject() returns, and a call runs the C# member of the same name. It holds exactly the
// Java classes the game names: UnityPlayer, the payment plugin IxleLin and the games service Status.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JavaSide;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly Type javaClass;
        internal readonly object javaObject;
        private readonly IntPtr handle;

        public AndroidJavaObject(string className, params object[] args)
        {
            javaClass = JavaVM.FindClass(className);
            javaObject = JavaVM.New(javaClass, args);
            handle = JavaVM.HandleOf(javaObject);
        }

        protected AndroidJavaObject(Type javaClass)
        {
            this.javaClass = javaClass;
        }

        internal AndroidJavaObject(object javaObject)
        {
            javaClass = javaObject.GetType();
            this.javaObject = javaObject;
            handle = JavaVM.HandleOf(javaObject);
        }

        public IntPtr GetRawObject()
        {
            return handle;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            JavaVM.Call(javaClass, null, methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return JavaVM.ToCSharp<ReturnType>(JavaVM.Call(javaClass, null, methodName, args));
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            var field = javaClass.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (field == null)
                throw new InvalidOperationException("java.lang.NoSuchFieldError: " + fieldName);
            return JavaVM.ToCSharp<FieldType>(field.GetValue(null));
        }

        /// <summary>Releases the wrapper; the stand-in's Java side holds no native reference to free.</summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(JavaVM.FindClass(className))
        {
        }
    }

    /// <summary>A C# object standing for an implementation of the Java interface it names.</summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }
    }
}

namespace JavaSide
{
    /// <summary>The stand-in Java side: its classes by Java name, its objects by handle.</summary>
    internal static class JavaVM
    {
        private static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
        {
            { "com.unity3d.player.UnityPlayer", typeof(UnityPlayer) },
            { "ir.ralbelix.core.sdk.IxleLin", typeof(IxleLin) },
            { "com.google.android.gms.common.api.Status", typeof(Status) },
        };
        private static readonly Dictionary<IntPtr, object> objects = new Dictionary<IntPtr, object>();
        private static readonly Dictionary<object, IntPtr> handles = new Dictionary<object, IntPtr>(ReferenceEqualityComparer.Instance);

        internal static Type FindClass(string className)
        {
            if (!classes.TryGetValue(className.Replace('/', '.'), out var type))
                throw new InvalidOperationException("java.lang.ClassNotFoundException: " + className);
            return type;
        }

        internal static object New(Type javaClass, object[] args)
        {
            var javaArgs = ToJava(args);
            var constructor = javaClass.GetConstructors().First(c => c.GetParameters().Length == javaArgs.Length);
            return constructor.Invoke(javaArgs);
        }

        internal static IntPtr HandleOf(object javaObject)
        {
            if (!handles.TryGetValue(javaObject, out var handle))
            {
                handle = new IntPtr(objects.Count + 1);
                objects[handle] = javaObject;
                handles[javaObject] = handle;
            }
            return handle;
        }

        internal static object ObjectOf(IntPtr handle)
        {
            return objects[handle];
        }

        /// <summary>Runs the method of that name and argument count: static when target is null.</summary>
        internal static object Call(Type javaClass, object target, string methodName, object[] args)
        {
            var javaArgs = ToJava(args);
            var flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            var method = javaClass.GetMethods(flags).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == javaArgs.Length);
            if (method == null)
                throw new InvalidOperationException("java.lang.NoSuchMethodError: " + methodName);
            return method.Invoke(target, javaArgs);
        }

        internal static T ToCSharp<T>(object value)
        {
            if (typeof(T) == typeof(UnityEngine.AndroidJavaObject))
                return value == null ? default(T) : (T)(object)new UnityEngine.AndroidJavaObject(value);
            return (T)value;
        }

        private static object[] ToJava(object[] args)
        {
            return args.Select(a => a is UnityEngine.AndroidJavaObject o ? o.javaObject : a).ToArray();
        }
    }

    /// <summary>android.app.Activity: only its name, to tell activities apart.</summary>
    public class Activity
    {
        public readonly string name;

        public Activity(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>com.unity3d.player.UnityPlayer: the activity the player currently runs in.</summary>
    public class UnityPlayer
    {
        public static Activity currentActivity = new Activity("UnityPlayerActivity");
    }

    /// <summary>
    /// ir.ralbelix.core.sdk.IxleLin, the payment plugin (billing stand-in): it records each request
    /// with its arguments and answers unpaid; only a test's own call to AnswerPaid sets a paid answer.
    /// </summary>
    public class IxleLin
    {
        public static readonly List<(string method, object[] args)> requests = new List<(string, object[])>();
        private static bool paid;

        public static void AnswerPaid(bool answer)
        {
            paid = answer;
        }

        public static void payment(Activity activity, string amount, string phone, string orderId, string description,
            string uid, string additionalData, string gameObjectName)
        {
            Record("payment", activity, amount, phone, orderId, description, uid, additionalData, gameObjectName);
        }

        public static void verify(Activity activity, string uid, string ipgModel, string gameObjectName)
        {
            Record("verify", activity, uid, ipgModel, gameObjectName);
        }

        public static bool isSuccessIpg(string ipgModel)
        {
            Record("isSuccessIpg", ipgModel);
            return paid;
        }

        public static bool isSuccessVerify(string verifyModel)
        {
            Record("isSuccessVerify", verifyModel);
            return paid;
        }

        public static bool isSuccessDirectdebit(string directdebitModel)
        {
            Record("isSuccessDirectdebit", directdebitModel);
            return paid;
        }

        public static int getErrorType(string errorModel)
        {
            Record("getErrorType", errorModel);
            return paid ? 0 : 1;
        }

        public static string getErrorMessage(string errorModel)
        {
            Record("getErrorMessage", errorModel);
            return paid ? "" : "not paid";
        }

        public static void showToast(Activity activity, string message)
        {
            Record("showToast", activity, message);
        }

        private static void Record(string method, params object[] args)
        {
            requests.Add((method, args));
        }
    }

    /// <summary>com.google.android.gms.common.api.Status: a status code.</summary>
    public class Status
    {
        private readonly int statusCode;

        public Status(int statusCode)
        {
            this.statusCode = statusCode;
        }

        public int getStatusCode()
        {
            return statusCode;
        }
    }
}
