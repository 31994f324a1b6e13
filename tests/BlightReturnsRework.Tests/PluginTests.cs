/*
 * Tests the plug-in through one shared load: the static constructor adds the plug-in component and
 * fires onLoad once, and each test then drives one entry point (language loading, AddDot,
 * TakeDamage, ProcessHitEnemy, the pool's Start and FixedUpdate) and checks what the hooks made of
 * it. No test removes a hook, so later tests run on top of every hook added before them, including
 * those from the extra plug-in instances loaded with a RiskyMod or LinearDamage GUID registered.
 * Hit builds a body with a chosen number of Blight buffs and returns the damage and colour left
 * after a 100-damage hit.
 */
using System;
using System.Linq;
using BepInEx.Bootstrap;
using MonoMod.Cil;
using RoR2;
using RoR2.Projectile;
using static RoR2.DotController;
using SneedHooks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;
using static RoR2.DamageType;

namespace BlightReturnsRework.Tests;

// The plug-in's hooks are static and stay, so all tests share one load in this one class.
public class PluginTests
{
    /// <summary>
    /// Runs once before any test in the class first uses it, so the plug-in's Awake and the onLoad
    /// work happen a single time however many tests run.
    /// </summary>
    static PluginTests()
    {
        new GameObject().AddComponent<BlightReturnsReworkPlugin>();
        // Called without a null check, so the class cannot initialise unless the plug-in has
        // subscribed to onLoad.
        RoR2Application.onLoad();
    }

    [Fact]
    public void PassiveDescriptionResolvesToShippedText()
    {
        var language = new Language { name = "en" };
        // LoadFolders over an empty list reads nothing, so the expected text can only come from a
        // hook on SetFolders.
        language.SetFolders(new string[0]);
        // Addressables here returns one cached SkillDef per key and the test never sets its token,
        // so the token is whatever the load assigned.
        string token = Addressables.LoadAssetAsync<RoR2.Skills.SkillDef>("RoR2/Base/Croco/CrocoPassiveBlight.asset").WaitForCompletion().skillDescriptionToken;
        Assert.StartsWith("Attacks that apply Poison apply Blight", language.GetLocalizedStringByToken(token));
    }

    [Fact]
    public void BlightKeepsOneStackPerAttackerAndNeverLowersTimers()
    {
        var dotController = new DotController();
        GameObject firstAttacker = new(), secondAttacker = new();
        foreach ((GameObject attacker, float duration) in new[] { (firstAttacker, 3f), (secondAttacker, 5f), (firstAttacker, 4f) })
            dotController.AddDot(attacker, duration, null, DotIndex.Blight, 1f, default, null, null, null);
        // Expected result of adding 3 s and 4 s stacks for the first attacker and a 5 s stack for
        // the second between them: two entries at timer 5 with multiplier 1 and a third at timer 4
        // with multiplier 0.
        Assert.Equal(new[] { (5f, 1f), (5f, 1f), (4f, 0f) }, dotController.dotStackList.Select(stack => (stack.timer, stack.damageMultiplier)));
    }

    [Fact]
    public void BlightRaisesDamageThenFurtherLoadsTakeTheirBranches()
    {
        ModifyFinalDamage.DamageModifierArgs seen = null;
        // Every handler gets the same args object, so after a hit seen holds the combined
        // multipliers of all hooks; the subscription stays for the rest of the run.
        ModifyFinalDamage.ModifyFinalDamageActions += (damageModifierArgs, damageInfo, victim, victimBody) => seen = damageModifierArgs;
        // 100 damage on four stacks ends at 120, and only a hit whose dotIndex is not Blight turns
        // Void; no stacks leaves 100 and the default colour.
        Assert.Equal((120f, DamageColorIndex.Void), Hit(4, DotIndex.None));
        Assert.Equal((120f, DamageColorIndex.Default), Hit(4, DotIndex.Blight));
        Assert.Equal((100f, DamageColorIndex.Default), Hit(0, DotIndex.None));

        foreach ((string guid, float damageMultAdd) in new[] { ("com.FenveTor.RiskyMod", 0f), ("com.FenveTor.LinearDamage", 0.2f) })
        {
            // The GUID is present only while AddComponent runs the new instance's Awake, then
            // removed so later loads do not see it.
            Chainloader.PluginInfos[guid] = new BepInEx.PluginInfo();
            new GameObject().AddComponent<BlightReturnsReworkPlugin>();
            Chainloader.PluginInfos.Remove(guid);
            Hit(4, DotIndex.None);
            // RiskyMod leaves damageMultAdd at 0 while LinearDamage gives 0.2, and both end with
            // damageMultFinal 1.2; the damage returned by Hit is not checked here.
            Assert.Equal((damageMultAdd, 1.2f), (seen.damageMultAdd, seen.damageMultFinal));
        }
    }

    [Fact]
    public void OnHitBlightDurationBecomesTen()
    {
        object afterFive = null;
        IL.RoR2.GlobalEventManager.ProcessHitEnemy += il =>
            afterFive = il.Instrs[il.Instrs.IndexOf(il.Instrs.First(instr => instr.MatchLdcR4(5f))) + 1].Operand;
        Assert.Equal(10f, ((Func<float, float>)afterFive)(5f));
    }

    [Fact]
    public void PoolBlightsEveryThirdTickOnlyWhenBlightOnHit()
    {
        GameObject pool = Addressables.LoadAssetAsync<GameObject>("5954b24e8404c1e4695488397f07fd14").WaitForCompletion();
        // The asset begins empty, so the test relies on the load having given the pool its
        // ProjectileDamage and ProjectileDotZone.
        var projectileDamage = pool.GetComponent<ProjectileDamage>();
        projectileDamage.damageType.damageType = BlightOnHit;
        pool.SendMessage("Start");
        // Each tick sends FixedUpdate after resetStopwatch 0.2, 0.4 and 0; the type reads Generic
        // after ticks one and two, BlightOnHit after tick three, Generic after tick four.
        Assert.Equal(new[] { Generic, Generic, BlightOnHit, Generic }, Enumerable.Range(0, 4).Select(tick =>
        {
            foreach (float resetStopwatch in new[] { 0.2f, 0.4f, 0f })
            {
                pool.GetComponent<ProjectileDotZone>().resetStopwatch = resetStopwatch;
                pool.SendMessage("FixedUpdate");
            }
            return projectileDamage.damageType.damageType;
        }));

        var genericPool = new GameObject();
        genericPool.AddComponent<SuppressBlightComponent>();
        genericPool.SendMessage("Start");
        // Null right after Start holds only because Object.Destroy here removes a component from
        // the list at once.
        Assert.Null(genericPool.GetComponent<SuppressBlightComponent>());
    }

    private static (float, DamageColorIndex) Hit(int blightStacks, DotIndex dotIndex)
    {
        var body = new CharacterBody();
        for (int i = 0; i < blightStacks; i++) body.AddBuff(RoR2Content.Buffs.Blight);
        var damageInfo = new DamageInfo { damage = 100f, dotIndex = dotIndex };
        new HealthComponent { body = body }.TakeDamage(damageInfo);
        // Rounding to three places absorbs float error, as 100 × 1.2 in float lands a few
        // millionths off 120.
        return (MathF.Round(damageInfo.damage, 3), damageInfo.damageColorIndex);
    }
}
