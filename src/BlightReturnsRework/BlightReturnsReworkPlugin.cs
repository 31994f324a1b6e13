/*
 * Reworks the Blight damage-over-time. While a victim carries Blight stacks, every hit on it gets
 * a damage bonus that grows with the stack count. Each attacker keeps at most one damaging Blight
 * stack, and applying Blight refreshes the duration of all Blight stacks instead of adding to it.
 * Awake wires everything up once, unless a particular other plugin is loaded, in which case
 * nothing is hooked. An IL patch lengthens the on-hit Blight duration, and a component added to a
 * prefab spaces out Blight from its damage zone.
 */
using Mono.Cecil.Cil;
using MonoMod.Cil;
using RoR2;
using RoR2.Projectile;
using SneedHooks;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BlightReturnsRework
{
    [BepInEx.BepInDependency("com.FenveTor.SneedHooks", BepInEx.BepInDependency.DependencyFlags.HardDependency)]
    [BepInEx.BepInDependency("com.FenveTor.LinearDamage", BepInEx.BepInDependency.DependencyFlags.SoftDependency)]
    [BepInEx.BepInPlugin(MODUID, "BlightReturnsRework", VERSION)]
    public class BlightReturnsReworkPlugin : BepInEx.BaseUnityPlugin
    {
        public const string MODUID = "com.Torrovio.BlightReturnsRework";
        public const string VERSION = "1.0.3";

        /// <summary>
        /// Bonus per Blight stack, read by both damage handlers; with 4 stacks this gives 4 × 0.05
        /// = +20%.
        /// </summary>
        public static float damageMultPerBuff = 0.05f;
        public static BepInEx.PluginInfo pluginInfo;

        private void Awake()
        {
            // LoadLanguage reads this to find the folder the plugin's assembly sits in.
            pluginInfo = Info;
            // If that plugin is present, return before any hook or event is registered, so this
            // plugin changes nothing.
            if (BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("com.FenveTor.RiskyMod"))
            {
                UnityEngine.Debug.LogWarning("BlightReturnsRework: RiskyMod is loaded, disabling mod. RiskyMod's version of the tweak will be used instead.");
                return;
            }

            On.RoR2.Language.SetFolders += LoadLanguage.Language_SetFolders;

            //Dot changes
            if (BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("com.FenveTor.LinearDamage"))
            {
                // Only one of the two handlers is ever registered, so the bonus is never applied
                // twice.
                SneedHooks.ModifyFinalDamage.ModifyFinalDamageActions += ModifyFinalDamage_Additive;
            }
            else
            {
                SneedHooks.ModifyFinalDamage.ModifyFinalDamageActions += ModifyFinalDamage;
            }
            On.RoR2.DotController.AddDot_GameObject_float_HurtBox_DotIndex_float_ProcChainMask_Nullable1_Nullable1_Nullable1 += ModifyBlight;

            IL.RoR2.GlobalEventManager.ProcessHitEnemy += GlobalEventManager_ProcessHitEnemy;

            RoR2Application.onLoad += OnLoadActions;

            // Blocking load of a prefab by its addressable key at startup; SuppressBlightComponent
            // then decides per instance whether to act.
            Addressables.LoadAssetAsync<GameObject>("5954b24e8404c1e4695488397f07fd14").WaitForCompletion().AddComponent<SuppressBlightComponent>();
        }

        private void OnLoadActions()
        {
            Addressables.LoadAssetAsync<RoR2.Skills.SkillDef>("RoR2/Base/Croco/CrocoPassiveBlight.asset").WaitForCompletion().skillDescriptionToken = "CROCO_PASSIVE_ALT_DESCRIPTION_RETURNSREWORK";
        }
        private void GlobalEventManager_ProcessHitEnemy(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            // Anchor on the BlightOnHit check, then patch the first 5.0 constant after it; if
            // either match fails, the method is left unmodified.
            if (c.TryGotoNext(
                x => x.MatchLdfld("RoR2.DamageInfo", "damageType"),
                x => x.MatchLdcI4((int)DamageType.BlightOnHit)))
            {
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdcR4(5.0f)))
                {
                    // The delegate takes the 5.0 just pushed and returns 10.0, so the code after
                    // it sees 10 instead of 5.
                    c.EmitDelegate<System.Func<float, float>>((originalDuration) =>
                    {
                        return 10.0f;
                    });
                }
            }
        }
        /// <summary>
        /// Multiplicative form: 3 Blight stacks multiply final damage by 1 + 0.05 × 3 = 1.15. Hits
        /// that are not Blight ticks are recolored Void.
        /// </summary>
        private void ModifyFinalDamage(SneedHooks.ModifyFinalDamage.DamageModifierArgs damageModifierArgs, DamageInfo damageInfo, HealthComponent victim, CharacterBody victimBody)
        {
            int buffCount = victimBody.GetBuffCount(RoR2.RoR2Content.Buffs.Blight);
            if (buffCount <= 0) return;

            damageModifierArgs.damageMultFinal *= (1 + (damageMultPerBuff * buffCount));
            if (damageInfo.dotIndex != DotController.DotIndex.Blight)
            {
                damageInfo.damageColorIndex = DamageColorIndex.Void;
            }
        }
        /// <summary>
        /// Additive form, used when the soft-dependency plugin is loaded: 3 stacks add 0.15 to
        /// damageMultAdd instead of multiplying.
        /// </summary>
        private void ModifyFinalDamage_Additive(SneedHooks.ModifyFinalDamage.DamageModifierArgs damageModifierArgs, DamageInfo damageInfo, HealthComponent victim, CharacterBody victimBody)
        {
            int buffCount = victimBody.GetBuffCount(RoR2.RoR2Content.Buffs.Blight);
            if (buffCount <= 0) return;

            damageModifierArgs.damageMultAdd += (damageMultPerBuff * buffCount);
            if (damageInfo.dotIndex != DotController.DotIndex.Blight)
            {
                damageInfo.damageColorIndex = DamageColorIndex.Void;
            }
        }
        /// <summary>
        /// Wraps AddDot. If the attacker already has a Blight stack on this victim, the new Blight
        /// is passed on with a zero damage multiplier. After the original runs, every Blight
        /// stack's timer is raised to at least the new duration.
        /// </summary>
        private void ModifyBlight(On.RoR2.DotController.orig_AddDot_GameObject_float_HurtBox_DotIndex_float_ProcChainMask_Nullable1_Nullable1_Nullable1 orig, DotController self, GameObject attackerObject, float duration, HurtBox hitHurtBox, DotController.DotIndex dotIndex, float damageMultiplier, ProcChainMask procChainMask, uint? maxStacksFromAttacker, float? totalDamage, DotController.DotIndex? preUpgradeDotIndex)
        {
            //Only 1 stack of blight from each attacker
            if (dotIndex == DotController.DotIndex.Blight)
            {
                foreach (DotController.DotStack dotStack in self.dotStackList)
                {
                    if (dotStack.attackerObject == attackerObject && dotStack.dotIndex == dotIndex)
                    {
                        damageMultiplier = 0.0f;
                        break;
                    }
                }
            }
            // The original runs for every call, including the zeroed duplicate.
            orig(self, attackerObject, duration, hitHurtBox, dotIndex, damageMultiplier, procChainMask, maxStacksFromAttacker, totalDamage, preUpgradeDotIndex);

            //Blight duration overwrites, doesn't stack.
            if (dotIndex == DotController.DotIndex.Blight)
            {
                for (int i = 0; i < self.dotStackList.Count; i++)
                {
                    if (self.dotStackList[i].dotIndex == DotController.DotIndex.Blight)
                    {
                        // Mathf.Max keeps longer timers: with duration 10, a stack at 4 becomes 10
                        // and one at 12 stays 12. This applies to Blight stacks from all
                        // attackers.
                        self.dotStackList[i].timer = Mathf.Max(self.dotStackList[i].timer, duration);
                    }
                }
            }
        }
    }
}
