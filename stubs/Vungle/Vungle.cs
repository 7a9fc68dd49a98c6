// Stand-in for the Vungle Unity plug-in: no advert is ever available, and playing one ends at
// once, unwatched: onAdFinishedEvent is raised on the main thread with nothing watched and no
// completed view.
using System;
using System.Collections.Generic;

public class AdFinishedEventArgs : EventArgs
{
    public double TimeWatched { get; set; }
    public double TotalDuration { get; set; }
    public bool IsCompletedView { get; set; }
}

public static class Vungle
{
    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    public static void init(string androidAppId, string iosAppId, string winAppId) { }
    public static bool isAdvertAvailable() => false;

    public static void playAdWithOptions(Dictionary<string, object> options) =>
        StandIn.Engine.Post(() => onAdFinishedEvent?.Invoke(new AdFinishedEventArgs()));
}
