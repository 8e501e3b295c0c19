// Stand-in for the game's classes that the plug-in uses.
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

/// <summary>A player's body, in AllCharacters once awake.</summary>
public class Character : MonoBehaviour
{
    public static Character localCharacter;
    public static readonly List<Character> AllCharacters = new();

    public CharacterData data = new();
    public Player player;
    public PhotonView photonView;
    public Vector3 Center;

    private void Awake() => AllCharacters.Add(this);

    /// <summary>
    /// applyStatus and segment are ignored; the game's revive does more than clear these flags and
    /// move the body.
    /// </summary>
    private void RPCA_ReviveAtPosition(Vector3 position, bool applyStatus, int segment)
    {
        data.dead = data.fullyPassedOut = false;
        Center = position;
    }
}

public class CharacterData
{
    public bool dead, fullyPassedOut;
    public Item currentItem;
}

public class Player
{
    public ItemSlot[] itemSlots;
    public ItemSlot tempFullSlot;
}

public class ItemSlot
{
    public Item prefab;
}

public class Item
{
    public ItemTags itemTags;
}

public enum ItemTags { AncientIdol = 1 }

public static class GameHandler
{
    public static bool IsOnIsland;
}

public static class HelperFunctions
{
    public const int AllPhysicalExceptCharacter = ~0;
}
