// Small working replacement of REPOLib's item module: items registered here join the game's loaded items.
using System.Collections.Generic;

namespace REPOLib.Modules {
    public static class Items {
        public static IReadOnlyList<Item> AllItems => StatsManager.instance != null ? StatsManager.instance.items : new List<Item>();
        public static PrefabRef RegisterItem(ItemAttributes attributes) {
            StatsManager.instance.items.Add(attributes.item);
            return new PrefabRef { Prefab = attributes.gameObject };
        }
    }
}
