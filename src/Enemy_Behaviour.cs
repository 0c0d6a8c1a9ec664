/*
 * Alert reads Player_BehaviourController.Instance, which must already be set, and steers the agent
 * to the player's current position.
 */
using UnityEngine;

public class Enemy_Behaviour : EnemyCommonBehaviour
{
    public bool Alert_Chk;
    public bool Victim;
    public GameObject Canvas, Enemy_E;

    public void Alert()
    {
        Alert_Chk = true;
        GetComponent<NavMeshAgent>().SetDestination(Player_BehaviourController.Instance.transform.position);
    }
}
