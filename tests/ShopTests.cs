/*
 * Checks the plug-in's shop changes: what a host restock puts on sale, how much charge each
 * crystal tier adds when bought, and how tier prices roll for single player, host and client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static REPOLib.Modules.Items;

public class ShopTests : GameTest {
    [Fact] public void HostRestocksEveryTierCountShuffledAmongTheConsumables() {
        var counts = new HashSet<string>(); var packAt = new HashSet<int>();
        for (int i = 0; i < 150; i++) {
            Host.shop.GetAllItemsFromStatsManager(); var names = Host.shop.potentialItemConsumables.Select(item => item.name).ToList();
            // The vanilla crystal is taken out of stock and the consumable count is one less than
            // the listed items.
            Assert.DoesNotContain("Item Power Crystal", names); Assert.Equal(names.Count - 1, Host.shop.itemConsumablesAmount);
            counts.Add(string.Join(" ", new[] { "Small", "Medium", "Large" }.Select(tier => names.Count(n => n == "Lanmeza" + tier + "PowerCrystal"))));
            packAt.Add(names.IndexOf("Item Health Pack Small"));
        }
        // Small appears two or three times and medium and large once or twice each; all eight
        // mixes must turn up in 150 restocks, and the health pack must move, so the list is
        // shuffled.
        Assert.Equal(new[] { "2 1 1", "2 1 2", "2 2 1", "2 2 2", "3 1 1", "3 1 2", "3 2 1", "3 2 2" }, counts.OrderBy(c => c)); Assert.True(packAt.Count > 1);
    }
    [Fact] public void AClientKeepsTheGamesStock() { Client(); Host.shop.GetAllItemsFromStatsManager(); Assert.Equal(AllItems, Host.shop.potentialItemConsumables); }

    int Charge => Stats.runStats["chargingStationChargeTotal"];
    [Fact] public void TiersAddTheirEnergyUpToTheStorageCap() {
        // Bought tiers add 10, 18 and 22 to the saved charge, reaching 50 at the default storage.
        Stats.ItemPurchase("LanmezaSmallPowerCrystal"); Assert.Equal(10, Charge);
        Stats.ItemPurchase("LanmezaMediumPowerCrystal"); Assert.Equal(28, Charge);
        Stats.ItemPurchase("LanmezaLargePowerCrystal"); Assert.Equal(50, Charge);
        // With one storage upgrade the cap is 60, so 50 plus 22 stops at 60.
        Stats.runStats["lanmezaCrystalStorageUpgrades"] = 1; Stats.ItemPurchase("LanmezaLargePowerCrystal"); Assert.Equal(60, Charge);
    }
    [Fact] public void OtherItemsAndClientsAddNoEnergy() {
        // The vanilla crystal adds nothing, and nor does a tier bought as a client.
        Stats.ItemPurchase("Item Power Crystal"); Client(); Stats.ItemPurchase("LanmezaLargePowerCrystal");
        Assert.False(Stats.runStats.ContainsKey("chargingStationChargeTotal"));
    }

    [Fact] public void TierPricesRollOverTheirWholeRange() {
        // Each tier's range is its item value range divided by 250, e.g. 5000 to 6250 gives 20 to
        // 25; 300 rolls must hit every integer in it.
        foreach (var (id, min, max) in new[] { ("LanmezaSmallPowerCrystal", 7, 10), ("LanmezaMediumPowerCrystal", 12, 15), ("LanmezaLargePowerCrystal", 20, 25) })
            Assert.Equal(Enumerable.Range(min, max - min + 1), Enumerable.Range(0, 300).Select(_ => Host.Price(id)).Distinct().OrderBy(v => v));
    }
    [Fact] public void OnlyTheMultiplayerHostSharesItsRollAndOthersKeepTheGames() {
        Assert.InRange(Host.Price("Item Health Pack Small"), 1000, 1500); Assert.Equal("", Capture(() => Host.Price("LanmezaSmallPowerCrystal")));
        GameManager.multiplayer = true; int value = 0; var log = Capture(() => value = Host.Price("LanmezaLargePowerCrystal"));
        Assert.Equal("[RPC] view 1001 GetValueRPC to Others: " + value + Environment.NewLine, log); Assert.InRange(value, 20, 25);
        Client(); Assert.InRange(Host.Price("LanmezaLargePowerCrystal"), 5000, 6250);
    }
}
