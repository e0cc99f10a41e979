// Stand-in for Unity's navigation (UnityEngine.AI NavMeshAgent, NavMeshPath): the whole ground is
// walkable, so a path is the straight line and the agent walks it at its speed each frame.
using System;

namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float acceleration = 8f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        public float radius = 0.5f;
        public float height = 2f;
        public float baseOffset;
        public bool autoBraking = true;
        public bool autoRepath = true;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public bool isStopped;

        private Vector3 m_Destination;
        private bool m_HasPath;
        private Action m_Tick;

        public Vector3 destination
        {
            get { return m_Destination; }
            set { SetDestination(value); }
        }

        /// <summary>
        /// True whenever the agent is active and enabled; Unity also needs the agent to be placed
        /// on a NavMesh.
        /// </summary>
        public bool isOnNavMesh
        {
            get { return isActiveAndEnabled; }
        }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            if (m_Tick == null)
            {
                m_Tick = Walk;
            }
            if (!EngineLoop.s_Tickers.Contains(m_Tick))
            {
                EngineLoop.s_Tickers.Add(m_Tick);
            }
            // Always true here; Unity returns false when the destination cannot be set.
            return true;
        }

        /// <summary>The straight path from the agent to the target.</summary>
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.corners = new[] { transform.position, targetPosition };
            return true;
        }

        /// <summary>Moves the agent there at once and drops its path.</summary>
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            m_HasPath = false;
            return true;
        }

        private void Walk()
        {
            if (m_Destroyed || !m_HasPath)
            {
                EngineLoop.s_Tickers.Remove(m_Tick);
                return;
            }
            if (isStopped || !updatePosition || !isActiveAndEnabled)
            {
                return;
            }
            Vector3 position = transform.position;
            Vector3 toTarget = m_Destination - position;
            float left = toTarget.magnitude - stoppingDistance;
            if (left <= 0f)
            {
                m_HasPath = false;
                return;
            }
            // The agent moves at full speed from the first frame and turns instantly below,
            // ignoring acceleration, autoBraking and angularSpeed, which Unity uses.
            Vector3 next = position + toTarget.normalized * Mathf.Min(speed * Time.deltaTime, left);
            transform.position = next;
            Vector3 heading = new Vector3(toTarget.x, 0f, toTarget.z);
            if (updateRotation && heading.sqrMagnitude > 0f)
            {
                transform.LookAt(next + heading);
            }
        }
    }
}
