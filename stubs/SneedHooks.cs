// Stand-in for the SneedHooks mod.
using RoR2;

namespace SneedHooks;

public static class ModifyFinalDamage
{
    public class DamageModifierArgs
    {
        public float damageMultAdd;
        public float damageMultFinal = 1f;
    }

    public delegate void ModifyFinalDamageDelegate(DamageModifierArgs damageModifierArgs, DamageInfo damageInfo, HealthComponent victim, CharacterBody victimBody);

    public static event ModifyFinalDamageDelegate ModifyFinalDamageActions;

    internal static void Apply(DamageInfo damageInfo, HealthComponent victim)
    {
        var damageModifierArgs = new DamageModifierArgs();
        ModifyFinalDamageActions?.Invoke(damageModifierArgs, damageInfo, victim, victim.body);
        damageInfo.damage *= (1 + damageModifierArgs.damageMultAdd) * damageModifierArgs.damageMultFinal;
    }
}
