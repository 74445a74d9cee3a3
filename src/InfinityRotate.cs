/*
 * Spins the object about its local X, Y and Z axes at the set degrees per second, independent of
 * frame rate.
 */
using UnityEngine;

public class InfinityRotate : MonoBehaviour
{
    [SerializeField]
    private float _speedX;

    [SerializeField]
    private float _speedY;

    [SerializeField]
    private float _speedZ;

    private void Update()
    {
        transform.Rotate(
            _speedX * Time.deltaTime,
            _speedY * Time.deltaTime,
            _speedZ * Time.deltaTime
        );
    }
}
