/*
 * Instance is set in Start; each Update clears Target before searching, so Target is null whenever
 * Player_BehaviourController.Instance is null or no enemy is active.
 */
using UnityEngine;

public class Indicator : MonoBehaviour
{
    public static Indicator Instance;
    public GameObject Target;

    void Start()
    {
        Instance = this;
    }

    // The target is the active "Enemy" nearest the player.
    void Update()
    {
        Target = null;
        if (Player_BehaviourController.Instance == null)
        {
            return;
        }
        float D = float.MaxValue;
        foreach (GameObject E in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            float Dist = Vector3.Distance(E.transform.position, Player_BehaviourController.Instance.transform.position);
            // Strict less-than keeps the first one found among equally near enemies.
            if (Dist < D)
            {
                D = Dist;
                Target = E;
            }
        }
    }
}
