/*
 * On each enable, snaps the object down onto the first collider in collisionLayers beneath it,
 * casting from castOffset above and placing it resultOffset above the hit point.
 */
using UnityEngine;

public class DropToCollider : MonoBehaviour
{
    public LayerMask collisionLayers;
    public Vector3 castOffset = new Vector3(0.0f, 0.5f, 0.0f);
    public Vector3 resultOffset = new Vector3(0.0f, 0.01f, 0.0f);

    void OnEnable()
    {
        Ray ray = new Ray(transform.position + castOffset, Vector3.down);
        RaycastHit hitInfo = new RaycastHit();

        // If nothing is hit within 1000 units, the position is left unchanged.
        if (Physics.Raycast(ray, out hitInfo, 1000.0f, collisionLayers.value))
        {
            transform.position = hitInfo.point + resultOffset;
        }
    }
}
