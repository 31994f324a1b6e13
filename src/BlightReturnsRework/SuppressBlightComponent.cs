/*
 * Makes a projectile's Blight-on-hit damage zone apply Blight only every few ticks. Start removes
 * the component unless the damage type is exactly BlightOnHit, and otherwise sets it to Generic.
 * FixedUpdate watches the dot zone's reset stopwatch and restores BlightOnHit for one tick out of
 * every ticksPerBlight.
 */
using UnityEngine;

namespace BlightReturnsRework
{
    [RequireComponent(typeof(RoR2.Projectile.ProjectileDamage),typeof(RoR2.Projectile.ProjectileDotZone))]
    public class SuppressBlightComponent : MonoBehaviour
    {
        private RoR2.Projectile.ProjectileDamage projectileDamage;
        private RoR2.Projectile.ProjectileDotZone dotZone;

        /// <summary>
        /// With 3, resets 1 and 2 deal Generic damage, and the third restores BlightOnHit and sets
        /// the count back to 0.
        /// </summary>
        public int ticksPerBlight = 3;
        private float previousResetStopwatch;
        private int tickCount = 0;

        private void Awake()
        {
            projectileDamage = base.GetComponent<RoR2.Projectile.ProjectileDamage>();
        }
        private void Start()
        {
            bool reformatOnTick = (projectileDamage.damageType.damageType == RoR2.DamageType.BlightOnHit);
            if (!reformatOnTick)
            {
                GameObject.Destroy(this);
                return;
            }
            //Remove on-hit Blight
            projectileDamage.damageType.damageType = RoR2.DamageType.Generic;

            dotZone = base.GetComponent<RoR2.Projectile.ProjectileDotZone>();
            // Seeded here so the first FixedUpdate compares against the zone's real value.
            this.previousResetStopwatch = dotZone.resetStopwatch;
        }

        private void FixedUpdate()
        {
            //2.1.12 Dot Zone code fires a Tick every frame, so need to manually check for a Tick Reset and then increment appropriately.
            //This works in single-player but might fail on MP clients.
            if (dotZone.resetStopwatch < previousResetStopwatch)
            {
                tickCount++;
                if (tickCount >= ticksPerBlight)
                {
                    projectileDamage.damageType.damageType = RoR2.DamageType.BlightOnHit;
                    tickCount = 0;
                }
                else
                {
                    projectileDamage.damageType.damageType = RoR2.DamageType.Generic;
                }
            }
            this.previousResetStopwatch = dotZone.resetStopwatch;
        }
    }
}
