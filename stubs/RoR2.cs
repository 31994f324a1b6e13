// Stand-in for the game's classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace RoR2;

public enum DamageType { Generic = 0, BlightOnHit = 1048576 }

public struct DamageTypeCombo { public DamageType damageType; }

public enum DamageColorIndex { Default, Void }

public class DamageInfo
{
    public float damage;
    public GameObject attacker;
    public DamageType damageType;
    public DotController.DotIndex dotIndex;
    public DamageColorIndex damageColorIndex;
}

public class BuffDef { }

public static class RoR2Content
{
    public static class Buffs { public static readonly BuffDef Blight = new(); }
}

public class CharacterBody
{
    private readonly List<BuffDef> buffs = new();
    public void AddBuff(BuffDef buffDef) => buffs.Add(buffDef);
    public int GetBuffCount(BuffDef buffDef) => buffs.Count(buff => buff == buffDef);
}

public class HealthComponent
{
    public CharacterBody body;

    /// <summary>
    /// Only scales the damage through the SneedHooks chain; the game's TakeDamage also takes it
    /// from health.
    /// </summary>
    public void TakeDamage(DamageInfo damageInfo) => SneedHooks.ModifyFinalDamage.Apply(damageInfo, this);
}

public class HurtBox { }

public struct ProcChainMask { }

public class RoR2Application { public static Action onLoad; }

public class Language
{
    public string name;
    private readonly Dictionary<string, string> strings = new();

    public void SetFolders(IEnumerable<string> newFolders) => On.RoR2.Language.setFolders(this, newFolders);

    internal void LoadFolders(IEnumerable<string> folders)
    {
        foreach (string file in folders.SelectMany(folder => Directory.EnumerateFiles(folder, "*.json")))
            foreach (JProperty token in JObject.Parse(File.ReadAllText(file))["strings"].Children<JProperty>())
                strings[token.Name] = (string)token.Value;
    }

    public string GetLocalizedStringByToken(string token) => strings.TryGetValue(token, out string text) ? text : token;
}

public class DotController : MonoBehaviour
{
    public enum DotIndex { None, Blight }

    public class DotStack
    {
        public DotIndex dotIndex;
        public GameObject attackerObject;
        public float timer;
        public float damageMultiplier;
    }

    public readonly List<DotStack> dotStackList = new();

    /// <summary>
    /// Ignores the hurt box, proc mask, stack cap, total damage and pre-upgrade index, which the
    /// game's AddDot acts on, and just appends a stack.
    /// </summary>
    public void AddDot(GameObject attackerObject, float duration, HurtBox hitHurtBox, DotIndex dotIndex, float damageMultiplier, ProcChainMask procChainMask, uint? maxStacksFromAttacker, float? totalDamage, DotIndex? preUpgradeDotIndex) =>
        On.RoR2.DotController.addDot(this, attackerObject, duration, hitHurtBox, dotIndex, damageMultiplier, procChainMask, maxStacksFromAttacker, totalDamage, preUpgradeDotIndex);
}

public class GlobalEventManager
{
    /// <summary>
    /// Handles only BlightOnHit with a fixed 5 s Blight; the game's ProcessHitEnemy runs every
    /// on-hit effect.
    /// </summary>
    public void ProcessHitEnemy(DamageInfo damageInfo, GameObject victim)
    {
        if ((damageInfo.damageType & DamageType.BlightOnHit) != 0)
            victim.GetComponent<DotController>().AddDot(damageInfo.attacker, 5f, null, DotController.DotIndex.Blight, 1f, default, null, null, null);
    }
}
