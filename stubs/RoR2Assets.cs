// Stand-in for the game's skill and projectile classes.
using UnityEngine;

namespace RoR2.Skills
{
    public class SkillDef { public string skillDescriptionToken; }
}

namespace RoR2.Projectile
{
    public class ProjectileDamage : MonoBehaviour { public DamageTypeCombo damageType; }

    public class ProjectileDotZone : MonoBehaviour { public float resetStopwatch; }
}
