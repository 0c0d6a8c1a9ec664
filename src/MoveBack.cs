/*
 * Moves the object along its rotated back axis at Speed units per second.
 */
using UnityEngine;

public class MoveBack : MonoBehaviour
{
    public float Speed = 1.0f;

    void Update()
    {
        transform.Translate(Vector3.back * Speed * Time.deltaTime);
    }
}
