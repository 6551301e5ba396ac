/*
 * Checks how a newly placed charging station sets up its charge in Start from the saved run stat,
 * the crystals bought and the storage level, and how charge ticks are capped.
 */
using System.Linq;
using HarmonyLib;
using UnityEngine;
using Xunit;

public class StationTests : GameTest {
    static object Field(string name) => Host.Field(ChargingStation.instance, name);
    // maxCrystals, the charge fields, the bar's x scale and the saved run stat, after a new station's Start.
    static string Place() {
        new GameObject("Charging Station").AddComponent<ChargingStation>(); Engine.Frame();
        return string.Join(" ", new[] { "maxCrystals", "chargeTotal", "chargeFloat", "chargeInt", "chargeScale", "chargeScaleTarget", "chargeSegmentCurrent" }.Select(Field))
            + " " + ChargingStation.instance.transform.Find("Charge").localScale.x + " " + Stats.runStats["chargingStationChargeTotal"];
    }
    [Fact] public void StartKeepsTheSavedChargeWithinTheCrystalsBought() {
        Stats.itemsPurchased["LanmezaMediumPowerCrystal"] = 1; Stats.runStats["chargingStationChargeTotal"] = 45;
        // With one medium crystal bought, a saved 45 is cut to 38: chargeFloat 0.38, chargeInt 4,
        // segment 15, and the run stat is rewritten to 38; adding a small crystal lets 45 stand.
        Assert.Equal("5 38 0.38 4 0.38 0.38 15 0.38 38", Place());
        Stats.itemsPurchased["LanmezaSmallPowerCrystal"] = 1; Stats.runStats["chargingStationChargeTotal"] = 45; Assert.StartsWith("5 45 ", Place());
    }
    [Fact] public void StartCapsAtStorageCountsNoSavedChargeAsAHundredAndClampsTheLevel() {
        // With nothing saved or bought the charge starts at 20.
        Assert.StartsWith("5 20 ", Place());
        Stats.itemsPurchased["LanmezaLargePowerCrystal"] = 30; Stats.runStats["chargingStationChargeTotal"] = 90; Assert.StartsWith("5 50 ", Place());
        // Thirty upgrades count as twenty, so storage is 25 crystals and a saved 999 is cut to
        // 250.
        Stats.runStats["lanmezaCrystalStorageUpgrades"] = 30; Stats.runStats["chargingStationChargeTotal"] = 999; Assert.StartsWith("25 250 ", Place());
    }
    [Fact] public void ChargeTicksStayWithinStorage() {
        Place(); var chargeFloat = AccessTools.Field(typeof(ChargingStation), "chargeFloat");
        chargeFloat.SetValue(ChargingStation.instance, .3f); ChargingStation.instance.ChargeItems(); Assert.Equal(30, Field("chargeTotal"));
        chargeFloat.SetValue(ChargingStation.instance, .8f); ChargingStation.instance.ChargeItems(); Assert.Equal(50, Field("chargeTotal"));
    }
}
