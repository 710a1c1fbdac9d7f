// Stand-in for the game's own types that the plug-in uses: plain data, no game logic.
using UnityEngine;

public class Item : ScriptableObject
{
    public string itemName;
    public GameObject spawnPrefab;
}

public class TerminalNode : ScriptableObject
{
    public bool clearPreviousText;
    public string displayText;
}
