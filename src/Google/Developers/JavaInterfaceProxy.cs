using UnityEngine;

namespace Google.Developers
{
    /**
 * Wraps a base JavaObject as a Csharp proxy object.
 *
 * This is auto-generated code, for more information see:
 * https://github.com/playgameservices/play-games-plugin-for-unity
 */
    public abstract class JavaInterfaceProxy : AndroidJavaProxy
    {
        /// <summary>
        /// interfaceName is the slash-separated Java interface path, as in CLASS_NAME of
        /// ResultCallbackProxy.
        /// </summary>
        public JavaInterfaceProxy(string interfaceName) : base(interfaceName)
        {
        }
    }
}
