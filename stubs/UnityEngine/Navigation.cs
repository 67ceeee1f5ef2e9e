/*
 * A plain stand-in for the Unity engine's navigation, not the engine: an agent walks straight over
 * the ground to its destination at its speed and stops within its stopping distance.
 */
using System;

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public ObstacleAvoidanceType obstacleAvoidanceType;
        public Vector3 velocity { get; private set; }
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        internal void Step(float dt)
        {
            velocity = Vector3.zero;
            if (destination == null)
                return;
            Vector3 way = destination.Value - transform.position;
            way.y = 0;
            float distance = way.magnitude;
            if (distance <= stoppingDistance || distance < 1e-4f)
                return;
            Vector3 step = way / distance * Math.Min(speed * dt, distance);
            transform.position += step;
            velocity = step / dt;
        }

        public override string View() => destination == null ? "agent idle" : $"agent to {destination.Value} speed {speed:0.0} stop {stoppingDistance:0.0}";
    }
}
