/*
 * Moves the object along its rotated forward axis at Speed units per second, 0.4 per 0.02 s frame.
 */
using UnityEngine;

public class Bullet_Move : MonoBehaviour
{
    public enum BulletType
    {
        PistolBullet, RifleBullet, SMGBullet, MachineGunBullet
    }
    public BulletType BT;
    public float Speed = 20.0f;

    void Update()
    {
        transform.Translate(Vector3.forward * Speed * Time.deltaTime);
    }
}
