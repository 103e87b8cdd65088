/*
 * Static wrappers forward payment, verification, result checks and toasts to one Java plugin
 * object through Unity's Android bridge. Calls that need an Android context fetch the current
 * activity, pass it as the first argument and dispose it once the call returns. The check and
 * error helpers pass only a model string and return the Java result as a bool, int or string.
 */
using UnityEngine;

public class IxleLin
{
    public static void payment(GameObject gameObject, long amount, string phone, long orderId, string description,
        string uid, string additionalData)
    {
        // The amount and order id are sent as decimal strings, so 15000 becomes "15000". The
        // GameObject is passed only by its name, as the last argument.
        using (var activity = getActivity())
            getPlugin().CallStatic("payment", activity, amount + "", phone, orderId + "", description, uid, additionalData, gameObject.name);
    }

    public static void verify(GameObject gameObject, string uid, string ipgModel)
    {
        using (var activity = getActivity())
            getPlugin().CallStatic("verify", activity, uid, ipgModel, gameObject.name);
    }

    /// <summary>
    /// Each check hands the model string to Java unchanged and returns that method's answer; no
    /// parsing happens on this side.
    /// </summary>
    public static bool isSuccessIpg(string ipgModel)
    {
        return getPlugin().CallStatic<bool>("isSuccessIpg", ipgModel);
    }

    public static bool isSuccessVerify(string verifyModel)
    {
        return getPlugin().CallStatic<bool>("isSuccessVerify", verifyModel);
    }
    
    public static bool isSuccessDirectdebit(string directdebitModel)
    {
        return getPlugin().CallStatic<bool>("isSuccessDirectdebit", directdebitModel);
    }

    public static int getErrorType(string errorModel)
    {
        return getPlugin().CallStatic<int>("getErrorType", errorModel);
    }
    
    public static string getErrorMessage(string errorModel)
    {
        return getPlugin().CallStatic<string>("getErrorMessage", errorModel);
    }

    public static void showToast(string message)
    {
        using (var activity = getActivity())
            getPlugin().CallStatic("showToast", activity, message);
    }

    /// <summary>
    /// This cached instance is shared by every wrapper, and nothing here releases it.
    /// </summary>
    private static AndroidJavaObject plugin;

    public static AndroidJavaObject getPlugin()
    {
        // The Java object is built on the first call and kept for the later ones.
        return plugin ?? (plugin = new AndroidJavaObject("ir.ralbelix.core.sdk.IxleLin"));
    }

    public static AndroidJavaObject getActivity()
    {
        // The activity is looked up on every call, so it follows whichever activity Unity
        // currently holds. The caller disposes the activity it gets.
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            return unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    }
}
