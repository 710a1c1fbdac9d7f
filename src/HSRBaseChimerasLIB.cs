/*
 * Loads the chimera Item assets from an asset bundle next to the plugin assembly, gives each one a
 * synced rarity setting, and registers them with LethalLib as scrap, with a few named items also
 * sold in the shop. Awake fills the static ItemList first and only then builds ChimerasConfig,
 * because the config constructor reads Plugin.ItemList to create its entries. Awake then walks the
 * config's ItemRarity dictionary to register each item with its rarity. CSync keeps the rarity
 * values in step across clients through SyncedConfig2 and ConfigManager.Register.
 */
using BepInEx;
using CSync.Extensions;
using CSync.Lib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using LethalLib.Modules;
using BepInEx.Configuration;

namespace HSRBaseChimerasLIB
{
    [BepInPlugin(GUID, NAME, VERSION)]
    public class Plugin : BaseUnityPlugin
    {
        private const string GUID = "LorroFen.HSRBaseChimerasLIB";
        private const string NAME = "Honkai Base Chimeras LIB";
        private const string VERSION = "1.0.4";

        public static Plugin Instance;
        public static ChimerasConfig config;
        /// <summary>
        /// This is null until Awake runs, and ChimerasConfig reads it while being constructed.
        /// </summary>
        public static List<Item> ItemList;

        /// <summary>
        /// These are asset paths inside the bundle, not files on disk. A path that fails to load is
        /// logged and skipped, so the list may hold entries that produce no item.
        /// </summary>
        public static List<string> ItemAssets = new List<string>()
        {
            "Assets/Chimeras/chimera names/cyrene/cyrup.asset",
            "Assets/Chimeras/chimera names/anaxa/nanus.asset",
            "Assets/Chimeras/chimera names/phainon/vigethos.asset",
            "Assets/Chimeras/chimera names/danheng/toasty dragon.asset",
            "Assets/Chimeras/chimera names/tribbie/candiedapple.asset",
            "Assets/Chimeras/chimera names/castorice/butterfly cake.asset",
            "Assets/Chimeras/chimera names/hysilens/gurgling fish.asset",
            "Assets/Chimeras/chimera names/mydei/the fig stew.asset",
            "Assets/Chimeras/chimera names/dux beast/dux beast.asset",
            "Assets/Chimeras/chimera names/evernight/gummy roll.asset",
            "Assets/Chimeras/chimera names/hyacine/krenabis.asset",
            "Assets/Chimeras/chimera names/aglaea/oatmeal.asset",
            "Assets/Chimeras/chimera names/cipher/master cat thief.asset",
            "Assets/Chimeras/chimera names/phainon shiny/shinyvigesthos.asset",
            "Assets/Chimeras/chimera names/march/sugarcrystalcamera.asset",
            "Assets/Chimeras/chimera names/danhengil/sateddragon.asset",
            "Assets/Chimeras/chimera names/ruanmei/MeiMei.asset",
            "Assets/Chimeras/chimera names/blade/sesamepaste.asset",
            "Assets/Chimeras/chimera names/jingyuan/generaldoeeyes.asset",
            "Assets/Chimeras/chimera names/kafka/kafkanon.asset",
            "Assets/Chimeras/chimera names/phainonvigesthos/thevigesthos.asset",
            "Assets/Chimeras/chimera names/acheron/lostmera.asset",
            "Assets/Chimeras/chimera names/firefly/firebright.asset",
            "Assets/Chimeras/chimera names/herta/archmage.asset",
        };

        private void Awake()
        {
            Instance = this;

            ItemList = new List<Item>();

            // The bundle is a file named "hsrbasechimeralib" in the same folder as the running
            // plugin DLL.
            string assetDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "hsrbasechimeralib");
            AssetBundle bundle = AssetBundle.LoadFromFile(assetDir);


            foreach (string asset in ItemAssets)
            {
                var item = bundle.LoadAsset<Item>(asset);
                // A missing asset is logged and skipped, so one bad path does not stop the other
                // items from loading.
                if (item == null)
                {
                    UnityEngine.Debug.LogError($"{asset} is not accessible, please check your asset path again");
                    continue;
                }
                ItemList.Add(item);
            }

            // This must come after ItemList is filled. Built earlier, the constructor would see a
            // null or partial list and bind no rarity entries for the missing items.
            config = new ChimerasConfig(Config);

            // Only items that got a config entry are registered here. The SyncedEntry is converted
            // to its int value when passed, so LethalLib gets the rarity as it stands at load
            // time.
            foreach (KeyValuePair<Item, SyncedEntry<int>> kvp in ChimerasConfig.ItemRarity)
            {
                RegisterChimeras(kvp.Key, kvp.Value);
                ValidateShopItem(kvp.Key);
            }


            Logger.LogInfo($"{GUID} is loaded ! ... I will win awoo!");
        }

        /// <summary>
        /// Every material on any child MeshRenderer with a render queue below 3000 is set to 2900.
        /// For example, a queue of 2000 becomes 2900, while 3000 or higher is left unchanged. A
        /// null prefab does nothing.
        /// </summary>
        public static void RemovePostProcessing(GameObject spawnPrefab)
        {
            if (spawnPrefab != null)
            {
                MeshRenderer[] childMeshRenderers = spawnPrefab.GetComponentsInChildren<MeshRenderer>();

                foreach (MeshRenderer meshRenderer in childMeshRenderers)
                {
                    foreach (Material material in meshRenderer.materials)
                    {
                        if (material.renderQueue < 3000)
                            material.renderQueue = 2900;
                    }
                }
            }
        }

        /// <summary>
        /// The prefab's materials are adjusted and the prefab is registered for networking and
        /// mixer fixes before the item is added as scrap with the given rarity weight.
        /// </summary>
        private void RegisterChimeras(Item item, int value)
        {
            GameObject spawnPrefab = item.spawnPrefab;

            RemovePostProcessing(spawnPrefab);
            NetworkPrefabs.RegisterNetworkPrefab(spawnPrefab);
            Utilities.FixMixerGroups(spawnPrefab);

            // Only an item named exactly "testname" is limited to the Artifice and Embrion levels.
            // Every other item can spawn on all levels.
            if (item.itemName == "testname")
                Items.RegisterScrap(item, value, LethalLib.Modules.Levels.LevelTypes.ArtificeLevel | LethalLib.Modules.Levels.LevelTypes.EmbrionLevel);
            else
            {
                Items.RegisterScrap(item, value, LethalLib.Modules.Levels.LevelTypes.All);
            }
        }

        private void ValidateShopItem(Item item)
        {
            // Names are matched exactly and case-sensitively, so only items named "Cyrup" or
            // "lostmera" become shop items. All others return without any change.
            var approvedItems = new List<string>() { "Cyrup", "lostmera" };
            if (approvedItems.Contains(item.itemName))
            {
                // Each approved item gets its own new terminal node, and the text is chosen by the
                // switch below.
                var terminalNode = ScriptableObject.CreateInstance<TerminalNode>();
                terminalNode.clearPreviousText = true;
                string description = "The awoo championship has started! Pick your fighter! Or... find your fighter? It seems that lots of them have run away! ";
                switch (item.itemName)
                {
                    case "Cyrup":
                        terminalNode.displayText = description + "Her fur is so soft and cute! A cute fighter!";
                        break;
                    case "lostmera":
                        terminalNode.displayText = description + "I think she got lost, poor thing...";
                        break;
                }
                // Next with ints excludes the upper bound, so the price is 100 to 149, seeded by
                // the item's name so that every machine picks the same one.
                Items.RegisterShopItem(item, null, null, terminalNode, new System.Random(item.itemName.Sum(c => c)).Next(100, 150));
            }

        }

    }

    public class ChimerasConfig : SyncedConfig2<ChimerasConfig>
    {
        /// <summary>
        /// Keys are the loaded Item assets themselves, not their names. The attribute marks the
        /// entries for CSync syncing.
        /// </summary>
        [field: SyncedEntryField] public static Dictionary<Item, SyncedEntry<int>> ItemRarity { get; private set; }

        public ChimerasConfig(ConfigFile config) : base("LorroFen.HSRBaseChimerasLIB")
        {
            ItemRarity = new Dictionary<Item, SyncedEntry<int>>();


            // Both branches bind the same entry: section "Chimeras rarity", key set to the item
            // name, default 15. So every loaded item, approved or not, gets a rarity entry.
            var approvedItems = new List<string>() { "Cyrup" };
            foreach (Item item in Plugin.ItemList)
            {
                if (approvedItems.Contains(item.itemName) == false)
                {
                    ItemRarity[item] = config.BindSyncedEntry("Chimeras rarity", item.itemName ?? "", 15, $"Changing rarity value for: {item.itemName}.\n\nEnter your desired value.\n\nYou can check the names of the chimeras on my thunderstore wiki page.");
                    continue;
                }
                switch (item.itemName)
                {
                    case "Cyrup":
                        ItemRarity[item] = config.BindSyncedEntry("Chimeras rarity", item.itemName ?? "", 15, $"Changing rarity value for: {item.itemName}.\n\nEnter your desired value.\n\nYou can check the names of the chimeras on my thunderstore wiki page.");
                        break;
                }
            }
            // Registration comes after every entry is bound, so all items in ItemRarity take part
            // in syncing.
            ConfigManager.Register(this);
        }

        public static void AssetLoader(List<string> list)
        {

        }
    }

}
