// The start: the game's and the loader's part, then a frame a line, with its key held.
using System;
using System.Linq;
using Photon.Pun;
using SummonStatue;
using UnityEngine;

// The first argument is the count of dead friends; the idol is given unless a second argument is
// exactly "none", so leaving it out also gives the idol.
Island.Set(int.Parse(args[0]), args.ElementAtOrDefault(1) != "none");
Island.Load();
// Each input line is one frame: an empty line holds no key, and any other line must name a KeyCode
// exactly or Enum.Parse throws.
for (string line; (line = Console.ReadLine()) != null;)
    Engine.RunFrame(line == "" ? new KeyCode[0] : new[] { Enum.Parse<KeyCode>(line) });
foreach (var c in Character.AllCharacters)
    Console.WriteLine($"{c.name}: {(c.data.dead ? "dead" : "alive")} at {c.Center}");

/// <summary>The game's and the loader's part, shared with the tests.</summary>
public static class Island
{
    public static void Set(int friends, bool idol)
    {
        GameHandler.IsOnIsland = true;
        // A ground slab 100 wide with its top at y 0; the player's center starts one unit above
        // it.
        Physics.Solids.Add((new Vector3(-50, -1, -50), new Vector3(50, 0, 50)));
        var player = Character.localCharacter = Spawn("Player", false);
        player.Center = Vector3.up;
        if (idol) player.data.currentItem = new Item { itemTags = ItemTags.AncientIdol };
        for (int i = 1; i <= friends; i++) Spawn("Friend " + i, true);
    }

    public static Character Spawn(string name, bool dead)
    {
        var body = new GameObject(name);
        var character = body.AddComponent<Character>();
        character.photonView = body.AddComponent<PhotonView>();
        character.data.dead = dead;
        return character;
    }

    public static void Load(HideFlags flags = HideFlags.None) =>
        new GameObject("BepInEx") { hideFlags = flags }.AddComponent<Plugin>();
}
