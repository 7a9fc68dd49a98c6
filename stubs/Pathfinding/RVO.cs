// Stand-in for A* Pathfinding Project 3.8's local avoidance (Pathfinding.RVO): RVOController
// moves its object each frame at the velocity last given to Move (in the XZ plane, as the RVO
// simulation is 2D) unless it is locked. Avoidance between agents is not simulated: radius,
// layer, collidesWith, maxNeighbours and neighbourDist are kept but change nothing.
// RVOSimulator is the scene's simulator component; GetSimulator hands out its Simulator.
using System;
using UnityEngine;

namespace Pathfinding.RVO
{
    [Flags]
    public enum RVOLayer { DefaultAgent = 1 << 0 }

    public class Simulator
    {
        internal Simulator() { }
    }

    public class RVOSimulator : MonoBehaviour
    {
        Simulator m_Simulator;
        public Simulator GetSimulator() => m_Simulator ?? (m_Simulator = new Simulator());
    }

    public class RVOController : MonoBehaviour
    {
        public float radius = 5;
        public bool locked;
        public RVOLayer layer = RVOLayer.DefaultAgent;
        public RVOLayer collidesWith = (RVOLayer)(-1);
        public int maxNeighbours = 10;
        public float neighbourDist = 10;
        Vector3 m_Velocity;

        /// <summary>The velocity (units a second) to move at from now on.</summary>
        public void Move(Vector3 vel) => m_Velocity = new Vector3(vel.x, 0, vel.z);

        void Update()
        {
            if (!locked) transform.position += m_Velocity * Time.deltaTime;
        }
    }
}
