/*
 * Keeps the camera's x and y on the target's each frame while keeping its own z, but only once
 * follow is set and a target has been given.
 */
using UnityEngine;

/// <summary>
/// Tiene la camera sul bersaglio.
/// </summary>
public class CameraController : MonoBehaviour
{
    [HideInInspector]
    public bool follow;

    private Transform target;

    public void SetTarget(Transform target)
    {
        this.target = target;
    }

    void Update()
    {
        if (follow && target != null)
        {
            transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
        }
    }
}
