/*
 * Stands in for the game and the mod loader so the DrariTec plug-in can be run from text commands.
 * Start builds a game object with the stats, network and shop managers, lists the starting items,
 * adds the plug-in and runs one frame. Main reads standard input line by line and turns each
 * command into calls on the game classes: flags, stats, key presses, clicks, frames and printouts.
 * The static shop and station fields carry the current managers between commands, and a failing
 * command prints its error with the usage line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using Photon.Pun;
using UnityEngine;
using Object = UnityEngine.Object;

// Does the game's and the loader's part for the plug-in, then reads game events from standard input.
public static class Host {
    /// <summary>
    /// Start replaces shop; station stays null until a level command, so a charge command before
    /// one fails and ends in Main's catch.
    /// </summary>
    public static ShopManager shop; public static ChargingStation station;
    const string Usage = "usage: frames N | level shop|NAME | key F7 | click TEXT | stat NAME N | role single|host|client | runstart | restock | buy ITEM | charge F | price ITEM | show";

    // The game's managers and items (the vanilla crystal only when asked), then the plug-in on a new GameObject and one frame.
    public static void Start(bool vanillaCrystal = true) {
        // StatsManager comes first because its Awake sets StatsManager.instance, which the next
        // lines use; station is cleared because a new game has no level.
        var game = new GameObject("Game"); game.AddComponent<StatsManager>(); game.AddComponent<PunManager>(); shop = game.AddComponent<ShopManager>(); station = null;
        if (vanillaCrystal) StatsManager.instance.items.Add(Crystal());
        StatsManager.instance.items.Add(MakeItem("Item Health Pack Small", "Small Health Pack", 1000, 1500));
        // The plug-in wakes inside AddComponent with both items already listed; the frame then
        // gives it Start, Update and OnGUI.
        new GameObject("DrariTec").AddComponent<DrariTec.Plugin>(); Engine.Frame();
    }
    public static Item MakeItem(string id, string displayName, float min, float max) {
        var item = new Item { name = id, itemName = displayName, value = new Value { valueMin = min, valueMax = max }, prefab = new PrefabRef { Prefab = new GameObject(id) } };
        item.prefab.Prefab.AddComponent<ItemAttributes>().item = item; return item;
    }
    // The vanilla crystal: its prefab holds a mesh whose material has a base colour and an emission colour.
    public static Item Crystal() {
        var item = MakeItem("Item Power Crystal", "Power Crystal", 2000, 3000); var mesh = new GameObject("Mesh"); mesh.transform.SetParent(item.prefab.Prefab.transform);
        // Both colour properties start white and only the base colour is set, so the emission
        // stays white.
        var material = new Material("_BaseColor", "_EmissionColor"); material.SetColor("_BaseColor", new Color(.3f, .8f, 1f)); mesh.AddComponent<Renderer>().sharedMaterials = new[] { material }; return item;
    }
    public static object Field(object o, string name) => AccessTools.Field(o.GetType(), name).GetValue(o);
    // Places a copy of the item's prefab (with a network view in multiplayer) and rolls its value.
    public static int Price(string id) {
        var copy = Object.Instantiate(REPOLib.Modules.Items.AllItems.First(i => i.name == id).prefab.Prefab, null, false); var attributes = copy.GetComponent<ItemAttributes>();
        // The network view goes into the private photonView field since nothing else sets it; its
        // ID 1001 is the one a printed RPC line names.
        if (GameManager.Multiplayer()) { var view = copy.AddComponent<PhotonView>(); view.ViewID = 1001; AccessTools.Field(typeof(ItemAttributes), "photonView").SetValue(attributes, view); }
        attributes.GetValue(); return (int)Field(attributes, "value");
    }
    static string Join(Dictionary<string, int> d) => string.Join(", ", d.Select(p => p.Key + "=" + p.Value));
    static void Show() {
        var stats = StatsManager.instance; Console.WriteLine("runStats: " + Join(stats.runStats)); Console.WriteLine("itemsPurchased: " + Join(stats.itemsPurchased));
        if (station != null) Console.WriteLine("station: " + string.Join(", ", new[] { "maxCrystals", "chargeTotal", "chargeFloat", "chargeInt", "chargeSegmentCurrent" }.Select(f => f + "=" + Field(station, f))) + ", bar x=" + station.transform.Find("Charge").localScale.x);
        foreach (var i in REPOLib.Modules.Items.AllItems) Console.WriteLine(i.name + ": " + i.itemName + " $" + i.value.valueMin + "-" + i.value.valueMax + " scale " + i.prefab.Prefab.transform.localScale.x + " "
            + string.Join(" ", i.prefab.Prefab.GetComponentsInChildren<Renderer>(true).SelectMany(r => r.sharedMaterials).SelectMany(m => m.colors.Select(c => c.Key + c.Value))));
    }
    static void Main() {
        Start();
        for (string line; (line = Console.ReadLine()) != null;) {
            line = line.Split('#')[0].Trim(); if (line == "") continue;
            // rest keeps the inner spaces after the first word, so click BUY +100% STORAGE clicks
            // the button with exactly that text.
            Console.WriteLine("> " + line); var word = line.Split(' '); var rest = line.Substring(word[0].Length).Trim();
            try {
                switch (word[0]) {
                    // Only the last frame's drawing prints, since each Frame clears GUI.drawn.
                    case "frames": for (int i = int.Parse(rest); i > 0; i--) Engine.Frame(); Console.WriteLine(string.Join(Environment.NewLine, GUI.drawn)); break;
                    // Any name but shop means a non-shop level; the new station's Start, which
                    // reads the saved charge, runs only on the next frame.
                    case "level": SemiFunc.shopLevel = rest == "shop"; if (station != null) Object.Destroy(station.gameObject); station = new GameObject("Charging Station").AddComponent<ChargingStation>(); break;
                    case "key": Engine.Press(Enum.Parse<KeyCode>(rest)); break;
                    case "click": Engine.Click(rest); break;
                    case "stat": StatsManager.instance.runStats[word[1]] = int.Parse(word[2]); break;
                    // single turns multiplayer off, host turns it on as master, client turns it on
                    // as non-master; any other word acts as host.
                    case "role": GameManager.multiplayer = rest != "single"; PhotonNetwork.IsMasterClient = rest != "client"; break;
                    case "runstart": StatsManager.instance.RunStartStats(); break;
                    case "restock": shop.GetAllItemsFromStatsManager(); Console.WriteLine(string.Join(", ", shop.potentialItemConsumables.Select(i => i.name)) + " | itemConsumablesAmount=" + shop.itemConsumablesAmount); break;
                    case "buy": StatsManager.instance.ItemPurchase(rest); break;
                    case "charge": AccessTools.Field(typeof(ChargingStation), "chargeFloat").SetValue(station, float.Parse(rest)); station.ChargeItems(); Console.WriteLine("chargeTotal=" + Field(station, "chargeTotal")); break;
                    case "price": Console.WriteLine(rest + " value=" + Price(rest)); break;
                    case "show": Show(); break;
                    default: Console.WriteLine(Usage); break;
                }
            } catch (Exception e) { Console.WriteLine(e.Message + " " + Usage); }
        }
    }
}
