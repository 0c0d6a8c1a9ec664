/*
 * Stealth_Assasinaiton needs a NavMeshAgent and an Animator on the same object: it stops the agent
 * and fires Death.
 */
using UnityEngine;

public class EnemyCommonBehaviour : MonoBehaviour
{
    public GameObject Stealth_Pos;

    public void Stealth_Assasinaiton()
    {
        GetComponent<NavMeshAgent>().enabled = false;
        GetComponent<Animator>().SetTrigger("Death");
    }
}
