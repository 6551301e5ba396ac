// Plain stand-in for the game's own classes that the plug-in patches and calls; no network, one run at a time.
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

public class Value : ScriptableObject { public float valueMin, valueMax; }
public class PrefabRef { public GameObject Prefab; }
public class Item : ScriptableObject {
    public enum Status { Normal }
    public string itemName, description, emojiIcon; public Status status; public bool disabled, physicalItem; public SemiFunc.itemType itemType;
    public int itemVolume, itemSecretShopType, colorPreset, maxAmount, maxAmountInShop, minPlayerCount; public Vector3 spawnRotationOffset;
    public Value value; public PrefabRef prefab;
}
public class ItemAttributes : MonoBehaviour {
    public Item item; private int value; private PhotonView photonView;
    public void GetValue() => value = Random.Range((int)item.value.valueMin, (int)item.value.valueMax + 1);
}
public class StatsManager : MonoBehaviour {
    public static StatsManager instance;
    public Dictionary<string, int> runStats = new Dictionary<string, int>(), itemsPurchased = new Dictionary<string, int>(), itemsPurchasedTotal = new Dictionary<string, int>();
    public readonly List<Item> items = new List<Item>(); // the game's loaded items
    private void Awake() => instance = this;
    public int GetRunStatCurrency() => runStats.TryGetValue("currency", out int c) ? c : 0;
    public void RunStartStats() { runStats.Clear(); itemsPurchased.Clear(); itemsPurchasedTotal.Clear(); }
    public void ItemPurchase(string itemName) { itemsPurchased[itemName] = SemiFunc.StatGetItemsPurchased(itemName) + 1; itemsPurchasedTotal[itemName] = (itemsPurchasedTotal.TryGetValue(itemName, out int t) ? t : 0) + 1; }
}
public class PunManager : MonoBehaviour {
    public static PunManager instance;
    private void Awake() => instance = this;
    public void SetRunStatSet(string statName, int value) => StatsManager.instance.runStats[statName] = value;
}
public class ShopManager : MonoBehaviour {
    public List<Item> potentialItemConsumables = new List<Item>(); public int itemConsumablesAmount;
    public void GetAllItemsFromStatsManager() { potentialItemConsumables = new List<Item>(StatsManager.instance.items); itemConsumablesAmount = potentialItemConsumables.Count; }
}
public class ChargingStation : MonoBehaviour {
    public static ChargingStation instance;
    private int maxCrystals = 5, energyPerCrystal = 10, chargeTotal, chargeInt, chargeSegmentCurrent; private float chargeFloat, chargeScale, chargeScaleTarget;
    public int chargeSegments = 40;
    private void Awake() => new GameObject("Charge").transform.SetParent(transform);
    private void Start() { instance = this; StatsManager.instance.runStats.TryGetValue("chargingStationChargeTotal", out chargeTotal); chargeFloat = chargeTotal / 100f; }
    public void ChargeItems() => chargeTotal = Mathf.RoundToInt(chargeFloat * 100f);
}
public class GameManager { public static bool multiplayer; public static bool Multiplayer() => multiplayer; }
public static class SemiFunc {
    public enum itemType { power_crystal }
    public static bool shopLevel; // set by the host when it loads the shop
    public static bool RunIsShop() => shopLevel;
    public static bool IsMasterClientOrSingleplayer() => !GameManager.Multiplayer() || PhotonNetwork.IsMasterClient;
    public static bool IsNotMasterClient() => GameManager.Multiplayer() && !PhotonNetwork.IsMasterClient;
    public static int StatGetItemsPurchased(string itemName) => StatsManager.instance.itemsPurchased.TryGetValue(itemName, out int c) ? c : 0;
    public static void StatSetRunCurrency(int value) => StatsManager.instance.runStats["currency"] = value;
}
