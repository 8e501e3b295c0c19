using BepInEx;
using BepInEx.Configuration;
using Photon.Pun;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SummonStatue
{
    /// <summary>
    /// Press the summon key to call on the ancient statue and revive every dead friend
    /// next to you.
    ///
    /// It acts only while the local player carries an Ancient Idol
    /// (<see cref="ItemTags.AncientIdol"/>). The revive uses Character.RPCA_ReviveAtPosition,
    /// sent to all clients.
    /// </summary>
    [BepInPlugin(Guid, "SummonStatue", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        internal const string Guid = "quadero.peak.summonstatue";

        private const float LiftAbovePlayer = 1.5f;
        private const float SpreadRadius = 0.75f;
        private const float GroundSearch = 4.0f;

        private ConfigEntry<bool> summonEnabled = null!;
        private ConfigEntry<KeyCode> summonKey = null!;

        private void Awake()
        {
            summonEnabled = Config.Bind(
                "General", "Enabled", true,
                "Revive dead friends next to you with the summon key while you carry an Ancient Idol.");

            summonKey = Config.Bind(
                "General", "SummonKey", KeyCode.F9,
                "Key that calls on the ancient statue and revives every dead friend next to you. " +
                "Works only while you carry an Ancient Idol.");

            if ((gameObject.hideFlags & HideFlags.HideAndDontSave) == HideFlags.HideAndDontSave)
            {
                // When the plugin object is hidden and not saved, the key is read on a
                // separate persistent object instead.
                var carrier = new GameObject("SummonStatue key");
                // The carrier survives scene loads, so the key keeps working after a level change.
                DontDestroyOnLoad(carrier);
                carrier.AddComponent<KeyReader>().Owner = this;
                Logger.LogInfo("SummonStatue: the key is read on a persistent GameObject.");
            }
            else
            {
                gameObject.AddComponent<KeyReader>().Owner = this;
                Logger.LogInfo("SummonStatue: the key is read on the plugin GameObject.");
            }

            Logger.LogInfo($"SummonStatue 1.0.0 loaded. Key: {summonKey.Value}");
        }

        internal void OnFrame()
        {
            // GetKeyDown is true only on the frame the key goes down, so holding the key summons
            // once.
            if (!summonEnabled.Value || !Input.GetKeyDown(summonKey.Value)) return;
            // Exceptions are logged here so the reader's Update keeps running on later frames.
            try { Summon(); }
            catch (Exception e) { Logger.LogError($"SummonStatue: {e}"); }
        }

        /// <summary>True when the character is holding an Ancient Idol, in its hands or
        /// carried in a slot.</summary>
        private static bool CarriesIdol(Character self)
        {
            if (IsIdol(self.data.currentItem)) return true;

            var player = self.player;
            if (player == null) return false;
            if (player.itemSlots != null)
                foreach (var slot in player.itemSlots)
                    if (slot != null && IsIdol(slot.prefab)) return true;

            return player.tempFullSlot != null && IsIdol(player.tempFullSlot.prefab);
        }

        private static bool IsIdol(Item item) =>
            item != null && item.itemTags.HasFlag(ItemTags.AncientIdol);

        private void Summon()
        {
            if (!GameHandler.IsOnIsland) return;
            var self = Character.localCharacter;
            if (self == null || self.data.dead || self.data.fullyPassedOut) return;

            if (!CarriesIdol(self))
            {
                Logger.LogInfo("SummonStatue: carry an Ancient Idol to call on the statue.");
                return;
            }

            // The whole list is gathered before any revive is sent, so the count used for the
            // angles stays fixed during the loop.
            var dead = new List<Character>();
            foreach (var c in Character.AllCharacters)
            {
                // A character without a photonView cannot receive the RPC, so it is left out.
                if (c == null || c == self || c.photonView == null) continue;
                if (c.data.dead || c.data.fullyPassedOut) dead.Add(c);
            }
            if (dead.Count == 0)
            {
                Logger.LogInfo("SummonStatue: nobody to revive.");
                return;
            }

            // Over the caller, clear of the floor, or on the caller when there is no room.
            var mask = HelperFunctions.AllPhysicalExceptCharacter;
            var origin = self.Center + Vector3.up * LiftAbovePlayer;
            // When something solid lies between the caller's center and the lifted point, for
            // example under a low ceiling, the circle is centered on the caller instead.
            if (Physics.Linecast(self.Center, origin, mask)) origin = self.Center;

            int revived = 0;
            for (int i = 0; i < dead.Count; i++)
            {
                // Spread them around the caller, each on solid ground at that spot.
                float angle = 2f * Mathf.PI * i / dead.Count;
                var spot = origin + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * SpreadRadius;

                // A spot is dropped back to the circle's center when a wall stands between them or
                // no ground lies within GroundSearch (4 units) below it, so nobody is placed
                // inside geometry or over a drop.
                if (Physics.Linecast(origin, spot, mask) ||
                    !Physics.Raycast(spot, Vector3.down, GroundSearch, mask))
                    spot = origin;

                // Each revive has its own try, so one failure does not stop the rest. The count
                // covers RPCs sent, not revives confirmed.
                try
                {
                    dead[i].photonView.RPC("RPCA_ReviveAtPosition", RpcTarget.All, spot, true, -1);
                    revived++;
                }
                catch (Exception e)
                {
                    Logger.LogError($"SummonStatue: could not revive {dead[i].name}: {e}");
                }
            }

            Logger.LogInfo($"SummonStatue: sent the revive to {revived} of {dead.Count} dead friends.");
        }
    }

    /// <summary>Scene object that forwards Update to the plugin.</summary>
    internal class KeyReader : MonoBehaviour
    {
        internal Plugin Owner = null!;
        private void Update() { if (Owner != null) Owner.OnFrame(); }
    }
}
