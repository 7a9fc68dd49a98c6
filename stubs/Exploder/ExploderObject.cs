// Stand-in for the Exploder asset's ExploderObject. No mesh is broken into fragments here; an
// Explode still runs its course as the asset's does: on a later frame (if the exploder still
// exists) the callback is told the explosion started and then that it finished, with the time
// taken in milliseconds.
using System.Diagnostics;
using UnityEngine;

namespace Exploder
{
    public class ExploderObject : MonoBehaviour
    {
        public enum ExplosionState { ExplosionStarted, ExplosionFinished }

        public delegate void OnExplosion(float timeMS, ExplosionState state);

        public void Explode(OnExplosion callback)
        {
            Stopwatch watch = Stopwatch.StartNew();
            StandIn.Engine.Post(() =>
            {
                if (this == null || callback == null) return;
                callback((float)watch.Elapsed.TotalMilliseconds, ExplosionState.ExplosionStarted);
                callback((float)watch.Elapsed.TotalMilliseconds, ExplosionState.ExplosionFinished);
            });
        }
    }
}
