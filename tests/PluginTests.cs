/*
 * These tests run the plug-in's Awake through the GameObject stub and check what it leaves in the
 * static LethalLib registers, in its config file and on the error stream. The registers and the
 * BepInEx folder persist between tests, so the constructor clears both before each test. Dispose
 * writes back the bundle lines read at construction, because one test overwrites the bundle file
 * in the build output, which later tests and runs read.
 */
using System;
using System.IO;
using System.Linq;
using HSRBaseChimerasLIB;
using LethalLib.Modules;
using UnityEngine;
using Xunit;
using static LethalLib.Modules.Levels;

// One class, so tests sharing the registers, bundle and config file run one at a time.
public class PluginTests : IDisposable
{
    /// <summary>
    /// The bundle sits beside the plug-in assembly, and the AssetBundle stub reads it as one asset
    /// per line.
    /// </summary>
    private static readonly string BundlePath = Path.Combine(Path.GetDirectoryName(typeof(Plugin).Assembly.Location), "hsrbasechimeralib");
    /// <summary>
    /// This is read in a field initializer, so it holds the unedited file before any test changes
    /// it; Dispose restores exactly these lines.
    /// </summary>
    private readonly string[] shipped = File.ReadAllLines(BundlePath);

    public PluginTests()
    {
        // The registers are static, so without clearing them the counts below would add up across
        // tests.
        Items.scrapItems.Clear();
        Items.shopItems.Clear();
        NetworkPrefabs.Prefabs.Clear();
        // Deleting the folder drops any config file an earlier test wrote, so its edited rarities
        // cannot carry over.
        if (Directory.Exists("BepInEx"))
            Directory.Delete("BepInEx", true);
    }

    public void Dispose() => File.WriteAllLines(BundlePath, shipped);

    // As the loader does: the engine runs Awake when the plug-in is added.
    private static void StartPlugin() => new GameObject().AddComponent<Plugin>();

    [Fact]
    public void RegistersEveryChimeraAsScrapAndTwoInTheShop()
    {
        StartPlugin();

        // The bundle yields 24 chimeras, and each is registered as scrap.
        Assert.Equal(24, Items.scrapItems.Count);
        // Each entry has rarity 15 and all levels, and its prefab is a network prefab; its
        // material's queue has moved from the stub's 2000 to 2900.
        Assert.All(Items.scrapItems, scrap => Assert.Equal((15, LevelTypes.All, 2900, true),
            (scrap.rarity, scrap.levels, scrap.item.spawnPrefab.GetComponentsInChildren<MeshRenderer>()[0].materials[0].renderQueue, NetworkPrefabs.Prefabs.Contains(scrap.item.spawnPrefab))));
        const string description = "The awoo championship has started! Pick your fighter! Or... find your fighter? It seems that lots of them have run away! ";
        Assert.Equal(new[] { ("Cyrup", description + "Her fur is so soft and cute! A cute fighter!"), ("lostmera", description + "I think she got lost, poor thing...") },
            Items.shopItems.Select(shop => (shop.item.itemName, shop.itemInfo.displayText)));
        // The generated prices fall between 100 and 149 inclusive.
        Assert.All(Items.shopItems, shop => Assert.InRange(shop.price, 100, 149));
        int[] prices = Items.shopItems.Select(shop => shop.price).ToArray();
        Items.shopItems.Clear();
        StartPlugin(); // as on another player's machine: the same prices
        Assert.Equal(prices, Items.shopItems.Select(shop => shop.price));
    }

    [Fact]
    public void SkipsAMissingAssetAndKeepsTestnameToArtificeAndEmbrion()
    {
        // Skip(1) drops the bundle's first line, so its asset cannot load, and the replacement
        // renames one asset to testname, which is restricted to two levels. That leaves 24 - 1 - 1
        // = 22 entries on all levels.
        File.WriteAllLines(BundlePath, shipped.Skip(1).Select(line => line.Replace("=nanus", "=testname")));
        var errors = new StringWriter();
        Console.SetError(errors);

        StartPlugin();

        Assert.Contains("cyrene/cyrup.asset is not accessible", errors.ToString());
        Assert.Equal(22, Items.scrapItems.Count(scrap => scrap.levels == LevelTypes.All));
        Assert.Equal(LevelTypes.ArtificeLevel | LevelTypes.EmbrionLevel, Items.scrapItems.Single(scrap => scrap.item.itemName == "testname").levels);
    }

    [Fact]
    public void EditedRaritiesInTheConfigFileAreRegisteredAndKept()
    {
        string configPath = Path.Combine("BepInEx", "config", "LorroFen.HSRBaseChimerasLIB.cfg");
        Directory.CreateDirectory(Path.GetDirectoryName(configPath));
        // Rarities of 40 and 0 are written in before the plug-in binds, so they replace the
        // default of 15 for those two items and the other 24 - 2 = 22 keep it.
        File.WriteAllText(configPath, "[Chimeras rarity]\nCyrup = 40\nlostmera = 0\n");

        StartPlugin();

        Assert.Equal(new[] { ("Cyrup", 40), ("lostmera", 0) }, Items.scrapItems.Where(scrap => scrap.rarity != 15).Select(scrap => (scrap.item.itemName, scrap.rarity)));
        Assert.Equal(22, Items.scrapItems.Count(scrap => scrap.rarity == 15));
        // Binding rewrites the file, and the edited value must survive that rewrite.
        Assert.Contains("\nCyrup = 40\n", File.ReadAllText(configPath));
    }

    [Fact]
    public void RemovePostProcessingMovesOnlyOpaqueQueuesTo2900()
    {
        // Queues 2000 and 2999 count as opaque and move to 2900, while 3000 and above are left
        // alone.
        Material[] materials = new[] { 2000, 2999, 3000, 4000 }.Select(queue => new Material { renderQueue = queue }).ToArray();
        var prefab = new GameObject();
        prefab.AddComponent<MeshRenderer>().materials = materials;

        Plugin.RemovePostProcessing(prefab);
        // A null prefab must be ignored: the test fails if this call throws.
        Plugin.RemovePostProcessing(null);

        Assert.Equal(new[] { 2900, 2900, 3000, 4000 }, materials.Select(material => material.renderQueue));
    }
}
