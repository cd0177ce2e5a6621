/*
 * Loads the plug-in onto a parented GameObject and checks its load log line, its detachment and
 * DontSave flags, that it outlives a scene load, that unpatching leaves another Harmony owner's
 * patch in place, and that its Start prefix and postfix log around the original Start. Console
 * output is captured for each test.
 */
using System;
using System.IO;
using System.Linq;
using HarmonyLib;
using UnityEngine;
using Xunit;
using Plugin = CoasterMod.CoasterMod;

// The engine's and Harmony's state is global: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PluginTests
{
    private readonly StringWriter output = new StringWriter();
    private readonly GameObject host = new GameObject("Plugin");

    public PluginTests() => Console.SetOut(output);

    [Fact]
    public void LoadLogsDetachesSurvivesSceneChangeAndUnpatchesOnlyItself()
    {
        var start = AccessTools.Method(typeof(PlayerController), "Start");
        var other = new Harmony("other");
        other.Patch(start, postfix: new HarmonyMethod(typeof(PluginTests), nameof(OtherPostfix)));
        host.transform.parent = new GameObject("Manager").transform;

        var plugin = host.AddComponent<Plugin>();
        // Level's constructor loads a scene, which drops any object whose hideFlags lack the
        // DontSave bits, so the plug-in is still found afterwards only because its object carries
        // HideAndDontSave.
        new Level();

        Assert.StartsWith("[Info : CoasterMod] Belririx.CoasterMod v1.0 has loaded!", output.ToString());
        Assert.Null(host.transform.parent);
        Assert.Equal(HideFlags.HideAndDontSave, host.hideFlags);
        Assert.Contains(plugin, Engine.FindAll<Plugin>());
        plugin.Unpatch();
        Assert.Equal(new[] { "other" }, Harmony.GetPatchInfo(start).Owners);
        other.UnpatchSelf();
        Engine.Frame();
        Assert.DoesNotContain("Start Prefix", output.ToString());
    }

    private static void OtherPostfix()
    {
    }

    [Fact]
    public void OriginalStartRunsBetweenPrefixAndPostfixLines()
    {
        var plugin = host.AddComponent<Plugin>();
        new Level();

        Engine.Frame();
        plugin.Unpatch();

        // Skip(1) passes over the load line written when the plug-in woke.
        Assert.Equal(new[]
        {
            "[Debug: CoasterMod] Player (PlayerController) Start Prefix",
            "Player (PlayerController) Start",
            "[Debug: CoasterMod] Player (PlayerController) Start Postfix",
        }, output.ToString().Split(Environment.NewLine).Skip(1).Take(3));
    }
}
