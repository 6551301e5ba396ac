using System;
using System.IO;
using HarmonyLib;
using Photon.Pun;
using UnityEngine;
using Xunit;

// Harmony patches and the game's singletons are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a new game and loads the plug-in as the host program does.
public abstract class GameTest {
    protected string Log;
    protected GameTest() => Begin();
    protected void Begin(bool vanillaCrystal = true) {
        // The loader loads the plug-in once per process; each test loads it anew, so its patches go first.
        new Harmony("tests").UnpatchAll("LanmezaStudios.DrariTec"); Engine.Reset(); GameManager.multiplayer = false; PhotonNetwork.IsMasterClient = true; SemiFunc.shopLevel = false;
        Log = Capture(() => Host.Start(vanillaCrystal));
    }
    protected static StatsManager Stats => StatsManager.instance;
    protected static void Frames(int n) { for (; n > 0; n--) Engine.Frame(); }
    protected static void Client() { GameManager.multiplayer = true; PhotonNetwork.IsMasterClient = false; }
    protected static string Capture(Action action) {
        var old = Console.Out; var writer = new StringWriter(); Console.SetOut(writer);
        try { action(); } finally { Console.SetOut(old); }
        return writer.ToString();
    }
}
public class PluginTests : GameTest {
    [Fact] public void LoadsItsPatchesSoARunStartsWithTwoVanillaCrystals() {
        Assert.Contains("[Info   :DrariTec] DrariTec loaded. Press F7", Log);
        Stats.RunStartStats();
        Assert.Equal(2, Stats.itemsPurchased["Item Power Crystal"]); Assert.Equal(2, Stats.itemsPurchasedTotal["Item Power Crystal"]);
    }
}
