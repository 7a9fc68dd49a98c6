// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is ever ready, and Show reports
// ShowResult.Failed to the caller's resultCallback on the main thread.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isShowing => false;
        public static void Initialize(string gameId) { }
        public static bool IsReady() => false;

        public static void Show(string placementId, ShowOptions options)
        {
            Action<ShowResult> callback = options?.resultCallback;
            if (callback != null) StandIn.Engine.Post(() => callback(ShowResult.Failed));
        }
    }
}
