/*
 * Runs the plug-in through simulated frames and checks who is revived, where, and what is logged.
 * The constructor clears the shared static lists, deletes the settings file and captures console
 * output. It then rebuilds the example island with one dead friend and the idol, and each test
 * calls Island.Load and presses keys.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Each test starts from a reset game, set up as in the example.</summary>
public class PluginTests
{
    /// <summary>
    /// Must match the GUID in the plug-in's BepInPlugin attribute, since the base class names the
    /// config file after it.
    /// </summary>
    private const string Settings = "BepInEx/config/quadero.peak.summonstatue.cfg";
    private readonly StringWriter log = new();
    private readonly Character player, friend;

    public PluginTests()
    {
        GameObject.All.Clear();
        Character.AllCharacters.Clear();
        Physics.Solids.Clear();
        Engine.RunFrame();
        Directory.CreateDirectory("BepInEx/config");
        File.Delete(Settings);
        Console.SetOut(log);
        Island.Set(1, true);
        (player, friend) = (Character.localCharacter, Character.AllCharacters[1]);
    }

    private static void Press(KeyCode key = KeyCode.F9) => Engine.RunFrame(key);

    // A held key summons once.
    [Fact]
    public void LoadOnAHiddenObjectReadsTheKeyOnAPersistentOne()
    {
        Island.Load(HideFlags.HideAndDontSave);
        Press();
        Assert.False(friend.data.dead);
        friend.data.dead = true;
        Press();
        Assert.True(friend.data.dead);
        Assert.Contains(GameObject.All, o => o.name == "SummonStatue key");
    }

    // Blocked: no ground under the first spot, a wall before the second, a ceiling.
    [Theory]
    [InlineData(false, "(0.75, 2.50, 0.00)(-0.75, 2.50, -0.00)")]
    [InlineData(true, "(0.00, 1.00, 0.00)(0.00, 1.00, 0.00)")]
    public void SummonRevivesEachDeadFriendOnTheCircle(bool blocked, string spots)
    {
        var passedOut = Island.Spawn("Passed out", false);
        passedOut.data.fullyPassedOut = true;
        Island.Spawn("Living", false);
        // A dead character without a PhotonView is left out of the count, which stays at 2.
        new GameObject("No view").AddComponent<Character>().data.dead = true;
        if (blocked)
        {
            // The ground now ends at x 0.5, leaving nothing under the spot at x 0.75, and a wall
            // at x -0.5 blocks the spot at x -0.75. The slab from y 2 to 3 covers their height of
            // 2.5, so both fall back to the player's center.
            Physics.Solids[0] = (new Vector3(-50, -1, -50), new Vector3(0.5f, 0, 50));
            Physics.Solids.Add((new Vector3(-0.5f, 0, -0.1f), new Vector3(-0.4f, 5, 0.1f)));
            Physics.Solids.Add((new Vector3(-50, 2, -50), new Vector3(50, 3, 50)));
        }
        Island.Load();
        Press();
        Assert.Equal(spots, $"{friend.Center}{passedOut.Center}");
        Assert.Contains("sent the revive to 2 of 2", log.ToString());
    }

    [Theory]
    [InlineData("Enabled = false", false)]
    [InlineData("SummonKey = F8", true)]
    public void SettingsFileSetsTheKey(string setting, bool f8Revives)
    {
        File.WriteAllText(Settings, "[General]\n" + setting);
        Island.Load();
        Press();
        Assert.True(friend.data.dead);
        Press(KeyCode.F8);
        Assert.Equal(f8Revives, !friend.data.dead);
    }

    // The idol in an item slot (1), the temporary full slot (2), nowhere (0); off the island (3), dead (4).
    [Theory]
    [InlineData(1, true)]
    [InlineData(2, true)]
    [InlineData(0, false)]
    [InlineData(3, false)]
    [InlineData(4, false)]
    public void SummonNeedsTheIdolTheIslandAndLife(int state, bool revives)
    {
        // States 1 and 2 move the held idol into a slot and empty the hand; 3 and 4 keep it in
        // hand, so only the island or death can stop the summon.
        var slot = new ItemSlot { prefab = player.data.currentItem };
        player.data.currentItem = state > 2 ? slot.prefab : null;
        // The null first slot means empty slots have to be skipped.
        player.player = state == 1
            ? new Player { itemSlots = new[] { null, slot } }
            : new Player { tempFullSlot = state == 2 ? slot : null };
        GameHandler.IsOnIsland = state != 3;
        player.data.dead = state == 4;
        Island.Load();
        Press();
        Assert.Equal(revives, !friend.data.dead);
    }
}
