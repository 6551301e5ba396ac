using System.Linq;
using Xunit;

public class CrystalPurchaseEnergyTests : GameTest {
    int Charge => Stats.runStats["chargingStationChargeTotal"];
    [Fact] public void TiersAddTheirEnergyUpToTheStorageCap() {
        Stats.ItemPurchase("LanmezaSmallPowerCrystal"); Assert.Equal(10, Charge);
        Stats.ItemPurchase("LanmezaMediumPowerCrystal"); Assert.Equal(28, Charge);
        Stats.ItemPurchase("LanmezaLargePowerCrystal"); Assert.Equal(50, Charge);
        Stats.runStats["lanmezaCrystalStorageUpgrades"] = 1; Stats.ItemPurchase("LanmezaLargePowerCrystal"); Assert.Equal(60, Charge);
    }
}
