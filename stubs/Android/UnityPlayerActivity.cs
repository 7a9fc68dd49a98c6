// Stand-in for the device's Java side of the game: the activity
// com.dallero.game.kf.UnityPlayerActivity that the game reaches through AndroidJavaClass
// ("currentActivity"). It answers as the native side does, with UnitySendMessage to a named
// object on the next frame:
// - the SMS code service: GetSMSVerificationCode prints the code it would send and answers
//   "true"; PostSMSVerificationCode accepts only that code for that number ("true"), else 468
//   (the code is wrong) or 466 (no code given);
// - billing: Pay answers unpaid (the device's store is not here). Only a test switches it, for
//   its own run: a file paid-order.txt that the test writes in the game's data folder names an order
//   code the servers' stand-in holds as paid (AccountStore.PaidOrder), and Pay answers paid with it.
using System;
using System.IO;
using StandIn;
using UnityEngine;

namespace StandIn.Android
{
    [JavaClass("com.dallero.game.kf.UnityPlayerActivity")]
    public sealed class UnityPlayerActivity
    {
        public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();
        const string SmsReceiver = "MessageReceiver";
        static readonly System.Random s_Random = new System.Random();
        string m_Phone, m_Code;

        public void GetSMSVerificationCode(string phone)
        {
            m_Phone = phone;
            m_Code = s_Random.Next(1000, 10000).ToString();
            Engine.Note("[SMS] verification code for " + phone + ": " + m_Code);
            SendMessage(SmsReceiver, "OnSMSCodeGetResponse", "true");
        }

        public void PostSMSVerificationCode(string code, string phone)
        {
            string answer = string.IsNullOrEmpty(code) ? "466" : code == m_Code && phone == m_Phone ? "true" : "468";
            SendMessage(SmsReceiver, "OnSMSCodePostResponse", answer);
        }

        public void Pay(int payPointId, string receiver)
        {
            string paid = Path.Combine(Application.persistentDataPath, "paid-order.txt");
            string order = File.Exists(paid) ? File.ReadAllText(paid).Trim() : "";
            if (order.Length > 0)
            {
                Engine.Note("[billing] pay point " + payPointId + ": paid, order " + order + " (the test's switch)");
                SendMessage(receiver, "OnAndroidPaySuccess", order);
                return;
            }
            Engine.Note("[billing] pay point " + payPointId + ": not paid (no store on this device)");
            SendMessage(receiver, "OnAndroidPayFailed", "not paid");
        }

        /// <summary>UnitySendMessage: the method of that name on the active object of that name, next frame.</summary>
        static void SendMessage(string objectName, string method, string message)
        {
            Engine.Post(() =>
            {
                GameObject go = GameObject.Find(objectName);
                if (go == null) Debug.LogError("UnitySendMessage: no object named " + objectName);
                else go.SendMessage(method, message);
            });
        }
    }
}
