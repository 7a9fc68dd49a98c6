// Stand-in for the DataEye analytics SDK (DCAgent, DCAccount, DCEvent, DCItem,
// DCVirtualCurrency, DCConfigParams). Reports are accepted and dropped; no online parameters
// ever arrive, so each one reads as the default the caller passes and no update callback comes.
// The SDK's enums (DCAccountType, DCGender, ...) are in src.
using System.Collections.Generic;

public class DCAgent
{
    static readonly DCAgent s_Instance = new DCAgent();
    public static DCAgent getInstance() => s_Instance;
    public void initWithAppIdAndChannelId(string appId, string channelId) { }
}

public static class DCAccount
{
    public static void login(string accountId, string gameServer) { }
    public static void logout() { }
    public static void setLevel(int level) { }
}

public static class DCEvent
{
    public static void onEvent(string eventId, Dictionary<string, string> map) { }
}

public static class DCItem
{
    public static void buy(string itemId, string itemType, int itemCount, int virtualCurrency, string currencyType, string consumePoint) { }
}

public static class DCVirtualCurrency
{
    public static void paymentSuccess(string orderId, string iapId, double currencyAmount, string currencyType, string paymentType) { }
}

public static class DCConfigParams
{
    public static void setUpdateCallBack(string gameObjectName, string functionName) { }
    public static void update() { }
    public static int getParameterInt(string key, int defaultValue) => defaultValue;
    public static string getParameterString(string key, string defaultValue) => defaultValue;
    public static bool getParameterBoolean(string key, bool defaultValue) => defaultValue;
}
