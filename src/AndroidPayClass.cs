using System;
using UnityEngine;
using BrareRa;

/// <summary>
/// The bridge to the device's billing on Android. It sits on the LoadingOnce object, which lives
/// across scenes, and the Java side answers it as UnitySendMessage does (this object's name, the
/// method, a string): OnAndroidPaySuccess with the order code, OnAndroidPayExit, OnAndroidPayFailed.
/// A success only hands the order to the server (HttpHelper.androidNativeVerify), which credits
/// the goods and then calls buySuccessCallBack itself.
/// </summary>
public class AndroidPayClass : MonoBehaviour
{
    public static AndroidPayClass instance = null;

    /// <summary>
    /// The RMB products by their diamond amount; RMBMoney1d is the one-yuan offer (a medium
    /// supply box). The value is what currentPayNum holds while such a product is bought.
    /// </summary>
    public enum RMBMoney
    {
        RMBMoney1d = 1,
        RMBMoney60d = 60,
        RMBMoney300d = 300,
        RMBMoney980d = 980,
        RMBMoney1980d = 1980,
        RMBMoney3280d = 3280,
        RMBMoney6480d = 6480
    }

    /// <summary>
    /// Pay points 0-6, in RMBMoney's order. Points 7-15 are the gift bags (GiftBagPanel).
    /// </summary>
    private static readonly RMBMoney[] diamondPayPoints = new RMBMoney[] {
        RMBMoney.RMBMoney1d, RMBMoney.RMBMoney60d, RMBMoney.RMBMoney300d, RMBMoney.RMBMoney980d,
        RMBMoney.RMBMoney1980d, RMBMoney.RMBMoney3280d, RMBMoney.RMBMoney6480d };

    /// <summary>
    /// RMB price of each pay point: the diamond packs as in the shop (GamePlayData), the gift bags
    /// as GiftBagPanel.getEachPrice shows them.
    /// </summary>
    private static readonly int[] payPointPrices = new int[] {
        1, 6, 30, 98, 198, 328, 648,
        98, 98, 98, 68, 40, 25, 60, 45, 198 };

    public Action buySuccessCallBack;
    public Action buyExitCallBack;
    public Action buyFaliedCallBack;

    /// <summary>
    /// Diamond amount of the product being bought (an RMBMoney value), 0 for a gift bag. It is
    /// kept until the server has answered, which reads it for the first-purchase flags.
    /// </summary>
    public static int currentPayNum = 0;

    /// <summary>
    /// The pay point handed to the device, -1 when no purchase waits for an answer.
    /// </summary>
    private static int currentPayPoint = -1;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The pay point selling a diamond amount, -1 when none does.
    /// </summary>
    public static int GetAndroidPayPoint(int diamondAmount)
    {
        return Array.IndexOf(diamondPayPoints, (RMBMoney)diamondAmount);
    }

    /// <summary>
    /// The RMB price of a diamond amount, 0 when no product sells it.
    /// </summary>
    public static int GetRMBMoneynumber(int diamondAmount)
    {
        int point = GetAndroidPayPoint(diamondAmount);
        return point < 0 ? 0 : payPointPrices[point];
    }

    /// <summary>
    /// Hands a purchase to the device's billing. Where there is none, the purchase fails at once.
    /// </summary>
    public static void OnAndroidPayClick(int payPointId)
    {
        if (payPointId < 0 || payPointId >= payPointPrices.Length)
        {
            Debug.LogError("AndroidPay: no pay point " + payPointId);
            instance.OnAndroidPayFailed("no pay point");
            return;
        }

        currentPayPoint = payPointId;
        currentPayNum = payPointId < diamondPayPoints.Length ? (int)diamondPayPoints[payPointId] : 0;
        Debug.Log("AndroidPay: pay point " + payPointId + " price " + payPointPrices[payPointId]);

        AndroidJavaObject jo = null;
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.dallero.game.kf.UnityPlayerActivity");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            if (jo != null)
            {
                jo.Call("Pay", payPointId, instance.gameObject.name);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("AndroidPay: " + ex.Message);
            jo = null;
        }

        if (jo == null)
        {
            instance.OnAndroidPayFailed("no billing on this device");
        }
    }

    /// <summary>
    /// From the Java side: paid, with the order code. The server checks the order.
    /// </summary>
    public void OnAndroidPaySuccess(string code)
    {
        Debug.Log("AndroidPaySuccess:" + code);
        if (currentPayPoint < 0)
        {
            return;
        }
        float price = payPointPrices[currentPayPoint];
        currentPayPoint = -1;
        HttpHelper.androidNativeVerify(code, GameUtility.GetPlatformChannelID(), price);
    }

    /// <summary>
    /// From the Java side: the player left the payment.
    /// </summary>
    public void OnAndroidPayExit(string msg)
    {
        Debug.Log("AndroidPayExit:" + msg);
        currentPayPoint = -1;
        if (buyExitCallBack != null)
        {
            buyExitCallBack();
        }
    }

    /// <summary>
    /// From the Java side: the payment failed.
    /// </summary>
    public void OnAndroidPayFailed(string msg)
    {
        Debug.Log("AndroidPayFailed:" + msg);
        currentPayPoint = -1;
        if (buyFaliedCallBack != null)
        {
            buyFaliedCallBack();
        }
    }
}
