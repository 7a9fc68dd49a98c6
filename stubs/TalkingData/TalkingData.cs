// Stand-in for the TalkingData game analytics SDK (TalkingDataGA, TDGAAccount, TDGAItem,
// TDGAVirtualCurrency): sessions, accounts, events and purchases are accepted and dropped.
// The SDK's Gender enum is in src.
using System.Collections.Generic;

public static class TalkingDataGA
{
    public static void OnStart(string appId, string channelId) { }
    public static void OnEnd() { }
    public static void OnEvent(string actionId, Dictionary<string, object> parameters) { }
}

public class TDGAAccount
{
    TDGAAccount() { }
    public static TDGAAccount SetAccount(string accountId) => new TDGAAccount();
    public void SetLevel(int level) { }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency) { }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType) { }
}
