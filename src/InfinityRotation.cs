/*
 * Spins the object about its local Z axis at the rate set in _speedY, in degrees per second.
 */
using UnityEngine;

public class InfinityRotation : MonoBehaviour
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
            0,
            0,
            _speedY * Time.deltaTime
        );
    }
}
