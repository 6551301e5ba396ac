/*
 * Checks the three crystal tiers the plug-in clones from the vanilla crystal: their ids, names,
 * prices, scales and colours, that registering waits for the vanilla crystal to load, and what
 * happens when its prefab has no ItemAttributes.
 */
using System.Linq;
using DrariTec;
using UnityEngine;
using Xunit;
using static REPOLib.Modules.Items;

public class TierTests : GameTest {
    /// <summary>
    /// Expects exactly one renderer holding exactly one material, else Single throws.
    /// </summary>
    static Material Material(Item item) => item.prefab.Prefab.GetComponentsInChildren<Renderer>(true).Single().sharedMaterials.Single();
    static (Color, Color) Colors(Item item) => (Material(item).colors["_BaseColor"], Material(item).colors["_EmissionColor"]);
    [Fact] public void ClonesThreeTiersFromTheUntouchedVanillaCrystal() {
        Assert.Contains("Registered small, medium, and large Lanmeza power crystals.", Log);
        foreach (var (tier, id, name, min, max, scale) in new[] { (CrystalTierFactory.Small, "LanmezaSmallPowerCrystal", "Lanmeza Small Crystal", 1750f, 2500f, 1f), (CrystalTierFactory.Medium, "LanmezaMediumPowerCrystal", "Lanmeza Medium Crystal", 3000f, 3750f, 1.14f), (CrystalTierFactory.Large, "LanmezaLargePowerCrystal", "Lanmeza Large Crystal", 5000f, 6250f, 1.30f) }) {
            Assert.Contains(tier, AllItems); Assert.Same(tier, tier.prefab.Prefab.GetComponent<ItemAttributes>().item);
            Assert.Equal((id, name, min, max, scale), (tier.name, tier.itemName, tier.value.valueMin, tier.value.valueMax, tier.prefab.Prefab.transform.localScale.x));
        }
        // The small tier shares the vanilla crystal's material object, while medium and large get
        // their own, with emission 1.3 times the base colour and the vanilla colours left as they
        // were.
        var vanilla = AllItems.First(i => i.name == "Item Power Crystal"); Assert.Same(Material(vanilla), Material(CrystalTierFactory.Small));
        Color orange = new Color(1f, .36f, .03f), red = new Color(1f, .04f, .08f);
        Assert.Equal((orange, orange * 1.3f), Colors(CrystalTierFactory.Medium)); Assert.Equal((red, red * 1.3f), Colors(CrystalTierFactory.Large));
        Assert.Equal((new Color(.3f, .8f, 1f), Color.white), Colors(vanilla)); Assert.Equal(1f, vanilla.prefab.Prefab.transform.localScale.x);
    }
    [Fact] public void WaitsUntilTheVanillaCrystalIsLoaded() {
        // Ten frames without the vanilla crystal register nothing; once it is added, three frames
        // bring the count from two to five.
        Begin(vanillaCrystal: false); Frames(10); Assert.Single(AllItems);
        Stats.items.Add(Host.Crystal()); Frames(3); Assert.Equal(5, AllItems.Count);
    }
    [Fact] public void TemplateWithoutItemAttributesLeavesTheTiersNullAndTheStockAlone() {
        Begin(vanillaCrystal: false); var crystal = Host.Crystal(); Object.Destroy(crystal.prefab.Prefab.GetComponent<ItemAttributes>());
        var log = Capture(() => { Stats.items.Add(crystal); Frames(3); });
        // The error is logged three times over those three frames.
        Assert.Equal(3, log.Split("[Error  :DrariTec] Vanilla Power Crystal prefab is missing ItemAttributes; could not register Lanmeza").Length - 1);
        Assert.Equal(new Item[3], new[] { CrystalTierFactory.Small, CrystalTierFactory.Medium, CrystalTierFactory.Large });
        // The restock then leaves the stock as the game had it.
        Host.shop.GetAllItemsFromStatsManager(); Assert.Equal(AllItems, Host.shop.potentialItemConsumables);
    }
}
