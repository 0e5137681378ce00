/*
 * Base for hazard waves that move by a subclass's UpdateMovement and hurt the local player's
 * runner. Each frame it moves, then deals 1 damage and destroys itself if the runner is within
 * damageDistance, then counts lifeTime down and destroys itself once it falls below zero.
 */
using UnityEngine;

public abstract class WaveController : MonoBehaviour
{
        [Header("Properties")]
        [SerializeField] protected float travelSpeed;
        [SerializeField] protected float lifeTime;
        [SerializeField] protected float damageDistance;
        [SerializeField] protected float damageDelt;
        protected RunningBehavior RunNinja;
        protected Transform Trans;

        protected virtual void Start()
        {
                // Caches the local player's runner, so a local player must exist when a wave
                // starts.
                RunNinja = GamePlayerManager.LocalPlayer.RunningBehavior;
                Trans = transform;
        }

        private void Update()
        {
                UpdateMovement();
                CheckDamage();
                CheckLife();
        }

        void CheckDamage()
        {
                if (Vector3.Distance(RunNinja.transform.position, Trans.position) < damageDistance)
                {
                        RunNinja.TakeDamage(1, Trans.position);
                        Destroy(gameObject);
                }
        }

        void CheckLife()
        {
                lifeTime -= Time.deltaTime;

                if (lifeTime < 0)
                        Destroy(gameObject);
        }

        protected abstract void UpdateMovement();
}
