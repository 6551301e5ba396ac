/*
 * Waits for the vanilla power crystal to appear in REPOLib's item list, then builds three Item
 * assets modelled on it. Each asset copies the template's fields, gets its own value range and a
 * cloned prefab that is scaled and tinted. Each is then registered with REPOLib. The Small, Medium
 * and Large properties stay null until registration succeeds, and the shop patch checks them
 * before use. The id constants become the item names, which the shop, price and purchase patches
 * compare against.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace DrariTec {
    // Waits until REPO has loaded its items, then makes three cloned power-crystal item assets.
    internal static class CrystalTierFactory {
        /// <summary>
        /// Used as both Item.name and the prefab name, and as the key passed to
        /// StatGetItemsPurchased.
        /// </summary>
        internal const string SmallId = "LanmezaSmallPowerCrystal";
        internal const string MediumId = "LanmezaMediumPowerCrystal";
        internal const string LargeId = "LanmezaLargePowerCrystal";
        internal const string SmallName = "Lanmeza Small Crystal"; internal const string MediumName = "Lanmeza Medium Crystal"; internal const string LargeName = "Lanmeza Large Crystal";
        /// <summary>
        /// Set only by RegisterWhenReady; it stays null if Register fails for that tier.
        /// </summary>
        internal static Item Small { get; private set; }
        internal static Item Medium { get; private set; }
        internal static Item Large { get; private set; }
        /// <summary>
        /// Parent of every cloned prefab. Register reads it, so it must exist before Register is
        /// called.
        /// </summary>
        private static GameObject prefabRoot;

        /// <summary>
        /// Must run as a coroutine; Plugin.Awake starts it. It polls forever if no matching
        /// template ever loads.
        /// </summary>
        internal static IEnumerator RegisterWhenReady() {
            Item template = null;
            while (template == null) {
                // The template counts only once its prefab reference and inner Prefab are both
                // set, because Register clones that prefab.
                template = REPOLib.Modules.Items.AllItems.FirstOrDefault(item => item != null && item.name == "Item Power Crystal" && item.prefab != null && item.prefab.Prefab != null);
                if (template == null) yield return new WaitForSeconds(0.25f);
            }

            // Keep prefab templates inactive under a DontDestroyOnLoad anchor.
            prefabRoot = new GameObject("DrariTec - Registered Crystal Prefabs");
            prefabRoot.SetActive(false);
            Object.DontDestroyOnLoad(prefabRoot);

            // The small tier keeps scale 1 and white, so TintCrystal is skipped and it looks like
            // the vanilla crystal.
            Small = Register(template, SmallId, SmallName, "A small vanilla crystal. Restores 100% energy.", 1750f, 2500f, 1.0f, Color.white);
            Medium = Register(template, MediumId, MediumName, "A medium orange crystal. Restores 175% energy.", 3000f, 3750f, 1.14f, new Color(1f, .36f, .03f));
            Large = Register(template, LargeId, LargeName, "A large red crystal. Restores 250% energy.", 5000f, 6250f, 1.30f, new Color(1f, .04f, .08f));
            Plugin.Log.LogInfo("Registered small, medium, and large Lanmeza power crystals.");
        }

        private static Item Register(Item template, string id, string displayName, string description, float rawMin, float rawMax, float size, Color tint) {
            // A fresh Item is built rather than a copy, so only the fields set below carry over
            // from the template.
            var item = ScriptableObject.CreateInstance<Item>();
            item.name = id; item.itemName = displayName; item.description = description; item.status = Item.Status.Normal; item.disabled = false;
            item.itemType = SemiFunc.itemType.power_crystal; item.itemVolume = template.itemVolume; item.itemSecretShopType = template.itemSecretShopType;
            item.emojiIcon = template.emojiIcon; item.colorPreset = template.colorPreset; item.spawnRotationOffset = template.spawnRotationOffset;
            item.physicalItem = template.physicalItem; item.maxAmount = template.maxAmount; item.maxAmountInShop = 99; item.minPlayerCount = 1;
            // Each tier gets its own Value instance, so its price range does not change the
            // template's range.
            item.value = ScriptableObject.CreateInstance<Value>(); item.value.valueMin = rawMin; item.value.valueMax = rawMax;

            // Passing false keeps the template's local transform under prefabRoot instead of its
            // world pose.
            var prefab = Object.Instantiate(template.prefab.Prefab, prefabRoot.transform, false);
            prefab.name = id;
            var attributes = prefab.GetComponent<ItemAttributes>();
            // Destroys the half-made clone and returns null, which leaves that tier's property
            // null.
            if (attributes == null) { Object.Destroy(prefab); Plugin.Log.LogError("Vanilla Power Crystal prefab is missing ItemAttributes; could not register " + id + "."); return null; }
            // Rebinds the clone to the new Item, then multiplies the template's scale, for example
            // by 1.14 for medium.
            attributes.item = item; prefab.transform.localScale *= size;
            if (size != 1f || tint != Color.white) TintCrystal(prefab, tint);
            // Stores the prefab reference that REPOLib returns, not the local clone.
            item.prefab = REPOLib.Modules.Items.RegisterItem(attributes);
            return item;
        }

        private static void TintCrystal(GameObject prefab, Color tint) {
            // Passing true also tints renderers on inactive children, which matters because the
            // clone sits under an inactive root.
            foreach (var renderer in prefab.GetComponentsInChildren<Renderer>(true)) {
                // Renderer.materials gives per-renderer copies, so the tint does not change the
                // shared vanilla crystal materials.
                foreach (var material in renderer.materials) {
                    if (material.HasProperty("_BaseColor")) material.SetColor("_BaseColor", tint);
                    if (material.HasProperty("_Color")) material.SetColor("_Color", tint);
                    // Emission is pushed 30% above the tint so the crystal glows brighter than its
                    // base colour.
                    if (material.HasProperty("_EmissionColor")) material.SetColor("_EmissionColor", tint * 1.3f);
                }
            }
        }
    }
}
