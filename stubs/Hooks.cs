// Stand-in for the game's generated On and IL hook classes.
using System.Collections.Generic;
using System.Linq;
using Mono.Cecil;
using MonoMod.Cil;
using RoR2;
using UnityEngine;
using DotIndex = RoR2.DotController.DotIndex;

namespace On.RoR2
{
    public static class Language
    {
        public delegate void orig_SetFolders(global::RoR2.Language self, IEnumerable<string> newFolders);
        public delegate void hook_SetFolders(orig_SetFolders orig, global::RoR2.Language self, IEnumerable<string> newFolders);

        internal static orig_SetFolders setFolders = (self, newFolders) => self.LoadFolders(newFolders);

        public static event hook_SetFolders SetFolders
        {
            add { var next = setFolders; setFolders = (self, newFolders) => value(next, self, newFolders); }
            // Removing does nothing here, while MonoMod's generated hook events undo the hook on
            // removal.
            remove { }
        }
    }

    public static class DotController
    {
        public delegate void orig_AddDot_GameObject_float_HurtBox_DotIndex_float_ProcChainMask_Nullable1_Nullable1_Nullable1(global::RoR2.DotController self, GameObject attackerObject, float duration, HurtBox hitHurtBox, DotIndex dotIndex, float damageMultiplier, ProcChainMask procChainMask, uint? maxStacksFromAttacker, float? totalDamage, DotIndex? preUpgradeDotIndex);
        public delegate void hook_AddDot_GameObject_float_HurtBox_DotIndex_float_ProcChainMask_Nullable1_Nullable1_Nullable1(orig_AddDot_GameObject_float_HurtBox_DotIndex_float_ProcChainMask_Nullable1_Nullable1_Nullable1 orig, global::RoR2.DotController self, GameObject attackerObject, float duration, HurtBox hitHurtBox, DotIndex dotIndex, float damageMultiplier, ProcChainMask procChainMask, uint? maxStacksFromAttacker, float? totalDamage, DotIndex? preUpgradeDotIndex);

        internal static orig_AddDot_GameObject_float_HurtBox_DotIndex_float_ProcChainMask_Nullable1_Nullable1_Nullable1 addDot = (self, attackerObject, duration, _, dotIndex, damageMultiplier, _, _, _, _) =>
            self.dotStackList.Add(new global::RoR2.DotController.DotStack { dotIndex = dotIndex, attackerObject = attackerObject, timer = duration, damageMultiplier = damageMultiplier });

        public static event hook_AddDot_GameObject_float_HurtBox_DotIndex_float_ProcChainMask_Nullable1_Nullable1_Nullable1 AddDot_GameObject_float_HurtBox_DotIndex_float_ProcChainMask_Nullable1_Nullable1_Nullable1
        {
            add
            {
                var next = addDot;
                addDot = (self, attackerObject, duration, hitHurtBox, dotIndex, damageMultiplier, procChainMask, maxStacksFromAttacker, totalDamage, preUpgradeDotIndex) =>
                    value(next, self, attackerObject, duration, hitHurtBox, dotIndex, damageMultiplier, procChainMask, maxStacksFromAttacker, totalDamage, preUpgradeDotIndex);
            }
            remove { }
        }
    }
}

namespace IL.RoR2
{
    public static class GlobalEventManager
    {
        private static readonly ILContext processHitEnemy = new(ModuleDefinition.ReadModule(typeof(global::RoR2.GlobalEventManager).Assembly.Location)
            .GetType("RoR2.GlobalEventManager").Methods.Single(method => method.Name == "ProcessHitEnemy"));

        /// <summary>
        /// Adding runs the manipulator at once on a Mono.Cecil copy of the method read from the
        /// assembly file, so the running method never changes; MonoMod's IL hooks rewrite the live
        /// method.
        /// </summary>
        public static event ILContext.Manipulator ProcessHitEnemy { add => value(processHitEnemy); remove { } }
    }
}
