/*
 * Checks the F7 upgrade panel through what GUI draws each frame: when it opens, what it shows, and
 * how its buy button behaves for cash, role and level.
 */
using UnityEngine;
using Xunit;

public class PanelTests : GameTest {
    static string Frame() { Engine.Frame(); return string.Join("\n", GUI.drawn); }
    static void Open() { SemiFunc.shopLevel = true; Engine.Press(KeyCode.F7); Frame(); }
    [Fact] public void F7TogglesThePanelOnlyInTheShop() {
        Engine.Press(KeyCode.F7); Assert.Equal("", Frame());
        SemiFunc.shopLevel = true; Assert.Equal("", Frame());
        Engine.Press(KeyCode.F7); Assert.Contains("Upgrade: 0 / 20\nCapacity: 500% (no free energy)\nTeam cash: $0 | Next: $10000", Frame());
        SemiFunc.shopLevel = false; Assert.Equal("", Frame());
        // After leaving and re-entering the shop, F7 hides the panel, so its open state outlasted
        // the trip out.
        SemiFunc.shopLevel = true; Engine.Press(KeyCode.F7); Assert.Equal("", Frame());
    }
    [Fact] public void CloseHidesThePanel() { Open(); Engine.Click("Close (F7)"); Frame(); Assert.Equal("", Frame()); }
    [Fact] public void BuyingTakesThePriceAndRaisesStorageLive() {
        var station = new GameObject("Charging Station").AddComponent<ChargingStation>(); Open();
        // 25000 less the first upgrade's 10000 leaves 15000, and the already started station's
        // maxCrystals goes from 5 to 6.
        Stats.runStats["currency"] = 25000; Engine.Click("BUY +100% STORAGE"); Frame();
        Assert.Equal(15000, Stats.GetRunStatCurrency()); Assert.Equal(1, Stats.runStats["lanmezaCrystalStorageUpgrades"]); Assert.Equal(6, Host.Field(station, "maxCrystals"));
        Assert.Contains("Upgrade: 1 / 20\nCapacity: 600% (no free energy)\nTeam cash: $15000 | Next: $15000", Frame());
    }
    [Fact] public void BuyIsOffForAClientWithoutEnoughCashAndAtLevelTwenty() {
        // Exactly 10000 is enough for the first upgrade and 9999 is not.
        Open(); Stats.runStats["currency"] = 10000; Assert.Contains("[BUY +100% STORAGE]\n", Frame());
        Stats.runStats["currency"] = 9999; Assert.Contains("[BUY +100% STORAGE] (off)", Frame());
        // A client's button is off even with the cash, and its click leaves the cash untouched.
        Stats.runStats["currency"] = 10000; Client(); Engine.Click("BUY +100% STORAGE"); Assert.Contains("[BUY +100% STORAGE] (off)", Frame());
        Assert.Equal(10000, Stats.GetRunStatCurrency());
        GameManager.multiplayer = false; Stats.runStats["currency"] = 999999; Stats.runStats["lanmezaCrystalStorageUpgrades"] = 25;
        // A stored level of 25 is shown as 20, the cap, with the button replaced by MAXIMUM LEVEL.
        Assert.Contains("Upgrade: 20 / 20\nCapacity: 2500% (no free energy)\nTeam cash: $999999 | Next: $110000\n[MAXIMUM LEVEL] (off)", Frame());
    }
}
