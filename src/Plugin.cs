/*
 * Applies every Harmony patch in the assembly on Awake and starts the crystal registration
 * coroutine. While a shop level is active, F7 toggles an immediate-mode panel for the crystal
 * storage upgrade. The upgrade level lives in the run stat "lanmezaCrystalStorageUpgrades". The
 * charging station and purchase-energy patches read the same stat. A purchase takes team currency,
 * raises the level by one and updates the live station's maxCrystals at once.
 */
using BepInEx;
using BepInEx.Logging;
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace DrariTec {
    // Main plugin entry point. Registers crystal items and wires up Harmony patches.
    [BepInPlugin("LanmezaStudios.DrariTec", "DrariTec", "1.0.1")]
    [BepInDependency("REPOLib", BepInDependency.DependencyFlags.HardDependency)] public sealed class Plugin : BaseUnityPlugin {
        /// <summary>
        /// Assigned in Awake. Other classes log through it, so they must not log before Awake runs.
        /// </summary>
        internal static ManualLogSource Log;
        private Harmony harmony; private bool showShop;
        /// <summary>
        /// The coroutine runs on this plugin's MonoBehaviour, so it stops if the plugin object is
        /// destroyed.
        /// </summary>
        private void Awake(){Log=Logger; harmony=new Harmony("LanmezaStudios.DrariTec"); harmony.PatchAll(typeof(Plugin).Assembly); StartCoroutine(CrystalTierFactory.RegisterWhenReady()); Logger.LogInfo("DrariTec loaded. Press F7 in the truck shop to open the storage upgrade panel.");}
        private void Update(){ if(Input.GetKeyDown(KeyCode.F7)&&SemiFunc.RunIsShop()) showShop=!showShop; }
        /// <summary>
        /// Shop state is rechecked every frame, so the panel hides on leaving the shop even when
        /// showShop is still true.
        /// </summary>
        private void OnGUI(){ if(!showShop||!SemiFunc.RunIsShop()) return; var stats=StatsManager.instance; if(stats==null) return; int level=GetUpgradeLevel(stats.runStats); int price=PriceForNext(level); int cash=stats.GetRunStatCurrency();
            GUI.Box(new Rect(Screen.width-390,Screen.height-240,360,205),"DRARITEC");
            GUI.Label(new Rect(Screen.width-370,Screen.height-205,320,24),"Crystal storage upgrade");
            GUI.Label(new Rect(Screen.width-370,Screen.height-180,320,24),"Upgrade: "+level+" / 20");
            // Each level adds one crystal at 100%, so level 3 shows 800%, matching 5+level
            // crystals.
            GUI.Label(new Rect(Screen.width-370,Screen.height-155,320,24),"Capacity: "+(500+level*100)+"% (no free energy)");
            GUI.Label(new Rect(Screen.width-370,Screen.height-130,320,24),"Team cash: $"+cash+" | Next: $"+price);
            // GUI.enabled is reset after the button so the Close button stays clickable. The
            // button is disabled for clients that are not the host.
            GUI.enabled=level<20&&cash>=price&&SemiFunc.IsMasterClientOrSingleplayer(); if(GUI.Button(new Rect(Screen.width-370,Screen.height-95,320,38), level>=20?"MAXIMUM LEVEL":"BUY +100% STORAGE")) Purchase(stats,level,price); GUI.enabled=true;
            if(GUI.Button(new Rect(Screen.width-370,Screen.height-51,320,25),"Close (F7)")) showShop=false; }

        /// <summary>
        /// A missing dictionary or key counts as level 0. Stored values are clamped to 0..20.
        /// </summary>
        private static int GetUpgradeLevel(Dictionary<string,int> stats) => stats!=null && stats.TryGetValue("lanmezaCrystalStorageUpgrades",out int level)?Mathf.Clamp(level,0,20):0;
        /// <summary>
        /// Level 0 costs 10000, and level 19 (the last purchase) costs 105000.
        /// </summary>
        private static int PriceForNext(int level)=>10000+level*5000;
        /// <summary>
        /// Repeats the button checks, since the currency or host state may have changed since the
        /// panel was drawn. The live station gets 5 plus the new level.
        /// </summary>
        private static void Purchase(StatsManager stats,int level,int price){ if(stats==null||level>=20||stats.GetRunStatCurrency()<price||!SemiFunc.IsMasterClientOrSingleplayer()) return; SemiFunc.StatSetRunCurrency(stats.GetRunStatCurrency()-price); PunManager.instance.SetRunStatSet("lanmezaCrystalStorageUpgrades",level+1); if(ChargingStation.instance!=null) AccessTools.Field(typeof(ChargingStation),"maxCrystals")?.SetValue(ChargingStation.instance,5+level+1); Log.LogInfo("Purchased crystal storage upgrade "+(level+1)+" for $"+price+"."); }
    }
}
