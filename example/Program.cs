// The loader's part: add the plug-in to a GameObject, whose Awake then runs; print the registers.
using System;
using HSRBaseChimerasLIB;
using LethalLib.Modules;
using UnityEngine;

new GameObject().AddComponent<Plugin>();

foreach (var (item, rarity, levels) in Items.scrapItems)
    Console.WriteLine($"scrap {item.itemName}: rarity {rarity}, levels {levels}, render queue {item.spawnPrefab.GetComponentsInChildren<MeshRenderer>()[0].materials[0].renderQueue}");
foreach (var (item, itemInfo, price) in Items.shopItems)
    Console.WriteLine($"shop {item.itemName}: {price} credits, \"{itemInfo.displayText}\"");
