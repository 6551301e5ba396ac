/*
 * Carries the charging station's saved charge across station starts, limited by two caps: the
 * storage size (5 crystals plus the bought upgrade level) and the energy of the crystals bought
 * this run. The Prefix reads the saved value before Start runs, and the Postfix writes the clamped
 * result into the station's private charge, display and segment fields. The Postfix then stores
 * that result back in run stats. After each ChargeItems call, a second patch rebuilds chargeTotal
 * from chargeFloat under the same storage cap.
 */
using HarmonyLib;
using UnityEngine;

namespace DrariTec {
    // Preserves saved charge only: no bonus energy, free power crystals, or over-full start.
    [HarmonyPatch(typeof(ChargingStation), "Start")] internal static class ChargingStationStartPatch {
        /// <summary>
        /// Static so that the Prefix can hand the value to the Postfix of the same Start call.
        /// </summary>
        private static int savedCharge;
        /// <summary>
        /// Falls back to 100 when the stats manager, the run stats or the key is missing.
        /// </summary>
        private static void Prefix(){ savedCharge = StatsManager.instance!=null && StatsManager.instance.runStats!=null && StatsManager.instance.runStats.TryGetValue("chargingStationChargeTotal",out int c)?c:100; }
        private static void Postfix(ChargingStation __instance){
            // The level is clamped to 0..20, so a stored 3 gives 8 crystals of storage.
            if(__instance==null||StatsManager.instance==null) return; int level=StatsManager.instance.runStats!=null&&StatsManager.instance.runStats.TryGetValue("lanmezaCrystalStorageUpgrades",out int v)?Mathf.Clamp(v,0,20):0; int max=5+level;
            AccessTools.Field(typeof(ChargingStation),"maxCrystals")?.SetValue(__instance,max);
            // Charge is capped by the energy of crystals actually bought, counting at least two
            // vanilla ones. Small counts as 1, medium as 1.75 and large as 2.5 vanilla crystals.
            int baseCrystals=Mathf.Max(2,SemiFunc.StatGetItemsPurchased("Item Power Crystal")); int smallCrystals=SemiFunc.StatGetItemsPurchased(CrystalTierFactory.SmallId); int mediumCrystals=SemiFunc.StatGetItemsPurchased(CrystalTierFactory.MediumId); int largeCrystals=SemiFunc.StatGetItemsPurchased(CrystalTierFactory.LargeId);
            // Example with an energyPerCrystal of 20: 2 base, 1 small and 2 medium crystals give
            // 2+1+3.5=6.5, so purchasedMax is 130. At level 0, storageMax is 5*20=100, so a saved
            // 150 becomes 100.
            float crystalTotal=baseCrystals+smallCrystals+mediumCrystals*1.75f+largeCrystals*2.5f; int multiplier=(int)AccessTools.Field(typeof(ChargingStation),"energyPerCrystal").GetValue(__instance); int storageMax=max*multiplier; int purchasedMax=Mathf.RoundToInt(crystalTotal*multiplier); int charge=Mathf.Clamp(savedCharge,0,Mathf.Min(storageMax,purchasedMax));
            // chargeInt is the count of crystals the charge fills, rounded up, not an energy value.
            AccessTools.Field(typeof(ChargingStation),"chargeTotal")?.SetValue(__instance,charge); AccessTools.Field(typeof(ChargingStation),"chargeFloat")?.SetValue(__instance,charge/100f); AccessTools.Field(typeof(ChargingStation),"chargeInt")?.SetValue(__instance,Mathf.CeilToInt(charge/(float)multiplier));
            // The segment index scales the same fraction, so a charge of 50 with 10 segments gives
            // segment 5.
            AccessTools.Field(typeof(ChargingStation),"chargeScale")?.SetValue(__instance,charge/100f); AccessTools.Field(typeof(ChargingStation),"chargeScaleTarget")?.SetValue(__instance,charge/100f); AccessTools.Field(typeof(ChargingStation),"chargeSegmentCurrent")?.SetValue(__instance,Mathf.RoundToInt(charge/100f*__instance.chargeSegments));
            // Writing the clamped value back means the next Start begins from the capped charge,
            // not from the old saved number.
            var bar=__instance.transform.Find("Charge"); if(bar!=null){ var scale=bar.localScale; scale.x=charge/100f; bar.localScale=scale; } if(StatsManager.instance.runStats!=null) PunManager.instance.SetRunStatSet("chargingStationChargeTotal",charge);
        }
    }
    [HarmonyPatch(typeof(ChargingStation), "ChargeItems")] internal static class ChargingStationCapacityPatch {
        /// <summary>
        /// Rounds chargeFloat back to energy units, so 0.734 becomes 73. Without this clamp,
        /// charging could push chargeTotal above maxCrystals*energyPerCrystal.
        /// </summary>
        private static void Postfix(ChargingStation __instance){ if(__instance==null)return; int max=(int)AccessTools.Field(typeof(ChargingStation),"maxCrystals").GetValue(__instance); int multiplier=(int)AccessTools.Field(typeof(ChargingStation),"energyPerCrystal").GetValue(__instance); var value=(float)AccessTools.Field(typeof(ChargingStation),"chargeFloat").GetValue(__instance); AccessTools.Field(typeof(ChargingStation),"chargeTotal")?.SetValue(__instance,Mathf.Clamp(Mathf.RoundToInt(value*100f),0,max*multiplier)); }
    }
}
