/*
 * Spins the object about the rotate axis at speed degrees per second.
 */
using UnityEngine;

public class SelfRotation : MonoBehaviour
{
    public Vector3 rotate;
    public int speed;

    private void FixedUpdate()
    {
        transform.Rotate(rotate, speed * Time.deltaTime);
    }
}
