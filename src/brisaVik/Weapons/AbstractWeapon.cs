/*
 * Base for cooldown-gated weapons. Attack stamps the time and calls the overridable DoAttack only
 * when more than cooldown seconds have passed since the last use. isPlayerInRange compares the
 * distance to the player against range, and continueAttack is true while still inside the cooldown
 * window.
 */
using UnityEngine;
using PathologicalGames;

namespace  brisaVik.Weapons 
{
    public class AbstractWeapon : MonoBehaviour
    {
        
        public float range;
        public AudioClip sound;
        public float cooldown;
        /// <summary>
        /// Starts at 0, so the first Attack succeeds only once Time.time exceeds cooldown; e.g.
        /// with cooldown 2, a call at 1.5 does nothing.
        /// </summary>
        protected float lastUseTime;

       

        public void Attack()
        {
            if (isReady)
            {
                // The time is stamped before DoAttack, so the cooldown counts from the start of
                // the attack.
                lastUseTime = Time.time;
                DoAttack();
            }
        }

        protected virtual void DoAttack()
        {
        }

        public virtual bool isReady
        {
            get
            {
                return (Time.time - lastUseTime) > cooldown;
            }
        }

        public virtual bool isPlayerInRange
        {
            get
            {
                float distToPlayer = Vector3.Distance(GameRoot.Player.position, transform.position);
                return distToPlayer <= range;
            }
        }

        public virtual bool continueAttack
        {
            get
            {
                return (Time.time - lastUseTime) < cooldown;
            }
        }


    }
}
