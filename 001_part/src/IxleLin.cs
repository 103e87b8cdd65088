using UnityEngine;

public class IxleLin
{
    public static void payment(GameObject gameObject, long amount, string phone, long orderId, string description,
        string uid, string additionalData)
    {
        // Amount and order id are sent as decimal strings, and gameObject must be non-null because
        // only its name is passed.
        getPlugin().CallStatic("payment", getActivity(), amount + "", phone, orderId + "", description, uid, additionalData, gameObject.name);
    }

    public static void verify(GameObject gameObject, string uid, string ipgModel)
    {
        getPlugin().CallStatic("verify", getActivity(), uid, ipgModel, gameObject.name);
    }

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
        getPlugin().CallStatic("showToast", getActivity(), message);
    }

    public static AndroidJavaObject getPlugin()
    {
        // A new Java object is built on every call, and nothing here keeps a reference to it.
        return new AndroidJavaObject("ir.ralbelix.core.sdk.IxleLin");
    }

    public static AndroidJavaObject getActivity()
    {
        // The activity is looked up on every call, so it follows whichever activity Unity
        // currently holds.
        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    }
}
