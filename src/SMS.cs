/*
 * Requests and checks SMS verification codes by calling methods on the current Android activity.
 * Each request stores the caller's callback in one shared static field and raises the global HTTP
 * UI shield. The matching response handler, which MessageReceiver forwards to, lowers the shield
 * and invokes that callback. Only one callback is kept, so a second request before the first reply
 * replaces it.
 */
using System;
using System.Collections;
using UnityEngine;

public class SMS
{
  /// <summary>
  /// Unlisted codes give a generic prefix followed by the number itself, e.g. 999 ends in "999".
  /// </summary>
  public static string GetDescriptionWithSMSCode(int smsCode)
  {
    switch (smsCode)
    {
      case 457:
        return "手机号码格式错误";

      case 458:
        return "手机号码在黑名单中";

      case 460:
        return "无权限发送短信";

      case 461:
        return "不支持该地区发送短信";

      case 462:
        return "每分钟发送次数超限";

      case 463:
        return "手机号码每天发送次数超限";

      case 464:
        return "每台手机每天发送次数超限";

      case 466:
        return "校验的验证码为空";

      case 467:
        return "5分钟内校验错误超过3次，验证码失效";

      case 468:
        return "提交的验证码错误";

      case 470:
        return "账号短信余额不足";

      case 477:
        return "当前手机号发送短信的数量超过当天限额";
    }
    return "未知错误" + smsCode.ToString();
  }

  private static Action<int> callback;
  public static void GetSMSVerificationCode(string phoneNum, Action<int> cb)
  {
    Debug.Log("点击获取");
    AndroidJavaClass jc = new AndroidJavaClass("com.dallero.game.kf.UnityPlayerActivity");
    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
    jo.Call("GetSMSVerificationCode",phoneNum);
    callback = cb;
    GlobalHttpUIShield.GetInstance().ShieldStart(false);
  }

  public static void OnSMSCodeGetResponse(string retStr)
  {
    Debug.Log("SMSCodeGet:" + retStr);
    // The literal "true" becomes 1 and anything else is parsed as a numeric error code; a
    // non-numeric string makes int.Parse throw before the shield is lowered or the callback runs.
    var ret = retStr == "true" ? 1 : int.Parse(retStr);
    var data = new BrareRa.ResponseData(new Hashtable());
    data.code = 500;
    GlobalHttpUIShield.GetInstance().ShieldEndWithStatusCode(data);
    callback(ret);
  }

  public static void PostSMSVerificationCode(string code, string phoneNum,Action<int> cb)
  {
    Debug.Log("点击提交");
    AndroidJavaClass jc = new AndroidJavaClass("com.dallero.game.kf.UnityPlayerActivity");
    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
    jo.Call("PostSMSVerificationCode", code, phoneNum);
    callback = cb;
    GlobalHttpUIShield.GetInstance().ShieldStart(false);
  }

  public static void OnSMSCodePostResponse(string retStr)
  {
    Debug.Log("SMSCodePost:" + retStr);
    // Same as the get handler except that success maps to 2, which keeps a successful submit
    // distinct from a successful request.
    var ret = retStr == "true" ? 2 : int.Parse(retStr);
    var data = new BrareRa.ResponseData(new Hashtable());
    data.code = 500;
    GlobalHttpUIShield.GetInstance().ShieldEndWithStatusCode(data);
    callback(ret);
  }
}
