/*
 * Tracks hit points for a physics object and reports damage through two events. Damage arrives
 * either through direct ApplyDamage calls or from collisions when damageByForce is set. Each hit
 * subtracts from hp and clamps it at zero, spawns a hit effect and raises onObjectHit for amounts
 * of at least 1, and calls Die once hp reaches zero. The destroyed flag turns later damage and a
 * second death into no-ops until Resurrect restores the hp captured in Start.
 */
using UnityEngine;
using PathologicalGames;

public class DestroyableObject : MonoBehaviour
{
    
    

    public float hp = 1f;
    public GameObject hitEffectPrefab;
    public Vector3 hitEffectOffset = Vector3.zero;
    /// <summary>
    /// Starting hp, captured in Start; Resurrect restores hp to this value.
    /// </summary>
    float totalHp;
    bool destroyed;
    public bool damageByForce;

    public event SimpleDelegate onObjectDestroyed;
    public event SimpleDelegate onObjectHit;

    

    void Start()
    {
        destroyed = false;
        totalHp = hp;
        destroyed = false;
    }

    public void Resurrect()
    {
        hp = totalHp;
        destroyed = false;
    }

    public void ApplyDamage(float amount, GameObject source)
    {
        if (destroyed) return;

        hp -= amount;
        // Clamping lets the exact-zero test below detect death; e.g. hp 0.5 hit for 2 becomes 0,
        // not -1.5.
        hp = hp < 0 ? 0 : hp;
        // Damage below 1, such as a light bump, still lowers hp but shows no effect and raises no
        // hit event.
        if (amount >= 1)
        {
            if (hitEffectPrefab != null)
            {
                // Pooled spawning is preferred; Instantiate is the fallback when the game has no
                // default pool.
                SpawnPool pool = GameRoot.Game.defaultSpawnPool;
                if (pool != null)
                {
                    // The offset is rotated by the object's rotation, so it is measured along the
                    // object's local axes.
                    pool.Spawn(hitEffectPrefab.transform, transform.position + transform.rotation * hitEffectOffset, hitEffectPrefab.transform.rotation);
                }
                else
                {
                    Instantiate(hitEffectPrefab, transform.position + transform.rotation * hitEffectOffset, hitEffectPrefab.transform.rotation);
                }
            }

            if (onObjectHit != null)
                onObjectHit(this, source);
        }



        if (hp == 0)
            Die(source);
    }

    void Die(GameObject source)
    {
        if (destroyed) return;

        destroyed = true;

        if (onObjectDestroyed != null)
            onObjectDestroyed(this, source);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!damageByForce) return;

        // The first contact point is where the collision sound is generated.
        Vector3 origin = collision.contacts[0].point;
        // Player and vehicle hits scale by PlayerDamagePower with no minimum; other impacts must
        // exceed 0.1 after scaling by NaturalDamagePower.
        if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Vehicle")
        {
            ApplyDamage(collision.relativeVelocity.magnitude * Config.PlayerDamagePower, collision.gameObject);
            GameRoot.Sound.GenerateSoundForCollider(collider, origin, true);
        }
        else if ((collision.relativeVelocity.magnitude * Config.NaturalDamagePower) > 0.1f)
        {
            ApplyDamage(collision.relativeVelocity.magnitude * Config.NaturalDamagePower, collision.gameObject);
            GameRoot.Sound.GenerateSoundForCollider(collider, origin, false);
        }
    }

    public delegate void SimpleDelegate(DestroyableObject obj, GameObject source);

}
