/*
 * Replaces the vanilla power crystal in the shop with the three custom tiers, rolls their prices
 * and tops up the run's stored charge when one is bought. The stock, purchase and price patches
 * return early on non-host clients in multiplayer. The price patch forwards each roll to the other
 * clients by RPC. Counting at least two vanilla crystals at run start gives the charging station
 * cap its base of two.
 */
using HarmonyLib;
using UnityEngine;
using Photon.Pun;

namespace DrariTec {
    // Restocks the shop's consumable shelf with 2-3 small, 1-2 medium, and 1-2 large crystals.
    [HarmonyPatch(typeof(ShopManager), "GetAllItemsFromStatsManager")] internal static class CrystalShopStockPatch {
        /// <summary>
        /// Returns early until all three tiers exist, so stock is never filled with null entries.
        /// </summary>
        private static void Postfix(ShopManager __instance){ if(__instance==null||SemiFunc.IsNotMasterClient()||CrystalTierFactory.Small==null||CrystalTierFactory.Medium==null||CrystalTierFactory.Large==null)return;
            // Removes vanilla crystals and earlier copies of the tiers, so repeated calls do not
            // stack extra entries.
            __instance.potentialItemConsumables.RemoveAll(item=>item!=null&&(item.name=="Item Power Crystal"||item.name==CrystalTierFactory.SmallId||item.name==CrystalTierFactory.MediumId||item.name==CrystalTierFactory.LargeId));
            // Random.Range with ints excludes the upper bound, so this gives 2-3 small and 1-2
            // each of medium and large: 4 to 7 in all.
            int small=Random.Range(2,4), medium=Random.Range(1,3), large=Random.Range(1,3);
            for(int i=0;i<small;i++)__instance.potentialItemConsumables.Add(CrystalTierFactory.Small); for(int i=0;i<medium;i++)__instance.potentialItemConsumables.Add(CrystalTierFactory.Medium); for(int i=0;i<large;i++)__instance.potentialItemConsumables.Add(CrystalTierFactory.Large);
            // A Fisher–Yates shuffle over the whole list mixes the crystals with any other
            // consumables still in it.
            __instance.itemConsumablesAmount=small+medium+large; for(int i=__instance.potentialItemConsumables.Count-1;i>0;i--){int j=Random.Range(0,i+1);var target=__instance.potentialItemConsumables[i];__instance.potentialItemConsumables[i]=__instance.potentialItemConsumables[j];__instance.potentialItemConsumables[j]=target;}
        }
    }
    /// <summary>
    /// Both the per-run and total purchase counts are raised to at least 2, while any higher
    /// existing count is kept.
    /// </summary>
    [HarmonyPatch(typeof(StatsManager), "RunStartStats")] internal static class DefaultCrystalCountPatch {
        // Ensures at least two vanilla power crystals are counted at run start.
        private static void Postfix(StatsManager __instance){ if(__instance==null)return; __instance.itemsPurchased["Item Power Crystal"]=Mathf.Max(2,__instance.itemsPurchased.TryGetValue("Item Power Crystal",out int a)?a:0); __instance.itemsPurchasedTotal["Item Power Crystal"]=Mathf.Max(2,__instance.itemsPurchasedTotal.TryGetValue("Item Power Crystal",out int b)?b:0); }
    }
    /// <summary>
    /// Targets the ItemPurchase overload that takes one string.
    /// </summary>
    [HarmonyPatch(typeof(StatsManager), "ItemPurchase", typeof(string))] internal static class CrystalPurchaseEnergyPatch {
        /// <summary>
        /// Example: at level 2 the cap is 70. A stored 65 plus a large crystal's 25 gives 90, which
        /// is clamped to 70. A missing stored charge counts as 0, and items that are not crystals
        /// return before any stat is read.
        /// </summary>
        private static void Postfix(string itemName){ if(StatsManager.instance==null||!SemiFunc.IsMasterClientOrSingleplayer())return; int bonus=itemName==CrystalTierFactory.SmallId?10:itemName==CrystalTierFactory.MediumId?18:itemName==CrystalTierFactory.LargeId?25:0; if(bonus<=0)return; int level=StatsManager.instance.runStats.TryGetValue("lanmezaCrystalStorageUpgrades",out int upgrade)?Mathf.Clamp(upgrade,0,20):0; int max=(5+level)*10; int current=StatsManager.instance.runStats.TryGetValue("chargingStationChargeTotal",out int value)?value:0; PunManager.instance.SetRunStatSet("chargingStationChargeTotal",Mathf.Clamp(current+bonus,0,max)); }
    }
    // Rolls a random shop value for the custom crystals and shares it with the other clients.
    [HarmonyPatch(typeof(ItemAttributes), "GetValue")] internal static class CrystalPricePatch {
        private static void Postfix(ItemAttributes __instance){
            // In single player the roll always runs, while in multiplayer only the host rolls.
            if(__instance==null||__instance.item==null||(GameManager.Multiplayer()&&!PhotonNetwork.IsMasterClient)) return;
            int min,max;
            if(__instance.item.name==CrystalTierFactory.SmallId){min=7;max=10;}
            else if(__instance.item.name==CrystalTierFactory.MediumId){min=12;max=15;}
            else if(__instance.item.name==CrystalTierFactory.LargeId){min=20;max=25;}
            else return;
            // The int Range excludes max, so max+1 makes the small range 7 to 10 inclusive.
            int raw=Random.Range(min,max+1);
            // Overwrites the private value field after GetValue has run, replacing whatever the
            // base method set.
            AccessTools.Field(typeof(ItemAttributes),"value")?.SetValue(__instance,raw);
            var view=AccessTools.Field(typeof(ItemAttributes),"photonView")?.GetValue(__instance) as PhotonView;
            // Only sent when the view has a ViewID other than 0, so the other clients receive the
            // same roll.
            if(GameManager.Multiplayer()&&view!=null&&view.ViewID!=0) view.RPC("GetValueRPC",RpcTarget.Others,raw);
        }
    }
}
