/*
 * Moves this object to where the player left-clicks, unless Left Shift is held, by casting a ray
 * from the startup scene camera and setting the NavMeshAgent's destination to the hit point.
 */
using UnityEngine;
using UnityEngine.AI;
using battleClient.playerControl;

[RequireComponent(typeof(NavMeshAgent))]

public class ClickToMove : MonoBehaviour
{
    NavMeshAgent m_Agent;
    RaycastHit m_HitInfo = new RaycastHit();

    void Start()
    {
        m_Agent = GetComponent<NavMeshAgent>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !Input.GetKey(KeyCode.LeftShift))
        {
            Ray ray = Scene.StartUpScene._sceneCamera.ScreenPointToRay(Input.mousePosition);

            // Clicks that hit nothing are ignored; a hit also starts the looping run animation.
            if (Physics.Raycast(ray.origin, ray.direction, out m_HitInfo))
            {
                m_Agent.destination = m_HitInfo.point;
                GetComponent<BattlePlayerController>().ModelData.playAnimation((int)EBattleAnimations.eBA_Run, WrapMode.Loop, 1f, 0.3f);
            }
            
        }
    }
}
