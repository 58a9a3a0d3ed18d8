/*
 * Applies one impulse explosion on the first Update after each enable. Every overlapping rigidbody
 * is woken and pushed away from the centre with an upward modifier of 1, and resetting the flag in
 * OnEnable lets a re-enabled instance explode again.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    bool activated;
    public float radius = 3;
    public float force = 1000;

    void OnEnable()
    {
        activated = false;
    }

    void Update()
    {
        if (!activated)
        {
            Collider[] colliders = Physics.OverlapSphere(transform.position, radius);
            Debug.Log("Explosion > explode " + colliders.Length + " colliders");
            foreach (Collider c in colliders)
            {
                if (c.rigidbody != null)
                {
                    c.rigidbody.WakeUp();
                    c.rigidbody.AddExplosionForce(force, transform.position, radius, 1f, ForceMode.Impulse);
                }
            }

            activated = true;
        }
    }
}
