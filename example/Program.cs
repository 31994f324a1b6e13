// Plays the loader's and the game's part for the plug-in, each once, and prints what came of each job.
using System;
using System.Linq;
using BlightReturnsRework;
using MonoMod.Cil;
using RoR2;
using RoR2.Projectile;
using static RoR2.DotController;
using UnityEngine;
using UnityEngine.AddressableAssets;

// LoadAssetAsync here caches one new instance per key, so this SkillDef starts with a null token
// and every later load of this key gets the same object.
var passive = Addressables.LoadAssetAsync<RoR2.Skills.SkillDef>("RoR2/Base/Croco/CrocoPassiveBlight.asset").WaitForCompletion();
passive.skillDescriptionToken = "CROCO_PASSIVE_ALT_DESCRIPTION";
// The pool asset begins as an empty GameObject, so its damage and dot-zone components are added
// here for Start and FixedUpdate to act on.
var pool = Addressables.LoadAssetAsync<GameObject>("5954b24e8404c1e4695488397f07fd14").WaitForCompletion();
var projectileDamage = pool.AddComponent<ProjectileDamage>();
var dotZone = pool.AddComponent<ProjectileDotZone>();
// Each command-line argument is registered as a loaded plug-in GUID before the plug-in exists, so
// its load sees those mods as present.
foreach (string guid in args) BepInEx.Bootstrap.Chainloader.PluginInfos[guid] = new BepInEx.PluginInfo();
// AddComponent invokes Awake before returning.
new GameObject().AddComponent<BlightReturnsReworkPlugin>();

// The null-conditional call lets the run go on when nothing subscribed to onLoad.
RoR2Application.onLoad?.Invoke();
var language = new Language { name = "en" };
// An empty folder list loads no files by itself, so any text printed comes from hooks on
// SetFolders.
language.SetFolders(new string[0]);
Console.WriteLine($"Passive: {passive.skillDescriptionToken}: {language.GetLocalizedStringByToken(passive.skillDescriptionToken)}");

var dotController = new DotController();
GameObject firstAttacker = new(), secondAttacker = new();
// Same order the tests check: attacker one for 3 s, attacker two for 5 s, attacker one for 4 s;
// they expect timers 5, 5, 4 with multipliers 1, 1, 0.
foreach ((GameObject attacker, float duration) in new[] { (firstAttacker, 3f), (secondAttacker, 5f), (firstAttacker, 4f) })
    dotController.AddDot(attacker, duration, null, DotIndex.Blight, 1f, default, null, null, null);
foreach (DotStack stack in dotController.dotStackList)
    Console.WriteLine($"Blight stack: timer {stack.timer}, damage multiplier {stack.damageMultiplier}");

var body = new CharacterBody();
for (int i = 0; i < 4; i++) body.AddBuff(RoR2Content.Buffs.Blight);
var hit = new DamageInfo { damage = 100f };
// With four Blight buffs and dotIndex at None the tests expect 120 damage and the Void colour.
new HealthComponent { body = body }.TakeDamage(hit);
// The format trims the float error of 100 × 1.2.
Console.WriteLine($"Hit for 100 on 4 Blight stacks: {hit.damage:0.###}, colour {hit.damageColorIndex}");

// Adding the manipulator runs it at once on ProcessHitEnemy as already changed by the plug-in;
// when the instruction after ldc.r4 5 holds no Func<float, float>, 5 is printed unchanged.
IL.RoR2.GlobalEventManager.ProcessHitEnemy += il =>
{
    var afterFive = il.Instrs[il.Instrs.IndexOf(il.Instrs.First(instr => instr.MatchLdcR4(5f))) + 1].Operand as Func<float, float>;
    Console.WriteLine($"On-hit Blight duration: 5 -> {afterFive?.Invoke(5f) ?? 5f}");
};

projectileDamage.damageType.damageType = DamageType.BlightOnHit;
pool.SendMessage("Start");
// Each tick raises resetStopwatch, then zeroes it, sending FixedUpdate to every component after
// each step.
for (int tick = 1; tick <= 6; tick++)
{
    dotZone.resetStopwatch = 0.5f;
    pool.SendMessage("FixedUpdate");
    dotZone.resetStopwatch = 0f;
    pool.SendMessage("FixedUpdate");
    Console.WriteLine($"Pool tick {tick}: {projectileDamage.damageType.damageType}");
}
