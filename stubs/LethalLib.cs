// Small working replacement for the LethalLib modding library: it keeps what is registered.
// The game's audio mixers are not here, so FixMixerGroups is a plain stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LethalLib.Modules
{
    public static class NetworkPrefabs
    {
        public static readonly List<GameObject> Prefabs = new();

        public static void RegisterNetworkPrefab(GameObject prefab)
        {
            if (!Prefabs.Contains(prefab))
                Prefabs.Add(prefab);
        }
    }

    public static class Utilities
    {
        /// <summary>
        /// Empty here; LethalLib reassigns the prefab's audio mixer groups to the game's.
        /// </summary>
        public static void FixMixerGroups(GameObject prefab) { }
    }

    public static class Levels
    {
        [Flags]
        public enum LevelTypes
        {
            ArtificeLevel = 1,
            EmbrionLevel = 2,
            All = ~0,
        }
    }

    public static class Items
    {
        public static readonly List<(Item item, int rarity, Levels.LevelTypes levels)> scrapItems = new();
        public static readonly List<(Item item, TerminalNode itemInfo, int price)> shopItems = new();

        public static void RegisterScrap(Item spawnItem, int rarity, Levels.LevelTypes levelFlags) => scrapItems.Add((spawnItem, rarity, levelFlags));

        /// <summary>
        /// Ignores buyNode1 and buyNode2, which LethalLib uses for terminal purchase screens.
        /// </summary>
        public static void RegisterShopItem(Item shopItem, TerminalNode buyNode1, TerminalNode buyNode2, TerminalNode itemInfo, int price) => shopItems.Add((shopItem, itemInfo, price));
    }
}
