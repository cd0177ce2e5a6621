/*
 * Serves as the BepInEx plugin entry point: Awake stores the instance for static access, detaches
 * and hides its GameObject, then applies all Harmony patches in this assembly under the plugin
 * GUID.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using System;
using UnityEngine;

namespace CoasterMod
{
    [BepInPlugin("Belririx.CoasterMod", "CoasterMod", "1.0")]
    public class CoasterMod : BaseUnityPlugin
    {
        internal static CoasterMod Instance { get; private set; }
        /// <summary>
        /// Reads through Instance, so logging before Awake has run throws a NullReferenceException.
        /// </summary>
        internal new static ManualLogSource Logger => Instance._logger;
        private ManualLogSource _logger => base.Logger;
        internal Harmony? Harmony { get; set; }

        private void Awake()
        {
            Instance = this;

            // Prevent the plugin GameObject from being destroyed between scene loads
            gameObject.transform.parent = null;
            gameObject.hideFlags = HideFlags.HideAndDontSave;

            Patch();

            Logger.LogInfo($"{Info.Metadata.GUID} v{Info.Metadata.Version} has loaded!");
        }

        internal void Patch()
        {
            // Reuses an existing Harmony object, so calling Patch after Unpatch reapplies the
            // patches under the same ID.
            Harmony ??= new Harmony(Info.Metadata.GUID);
            Harmony.PatchAll();
        }

        internal void Unpatch()
        {
            Harmony?.UnpatchSelf();
        }

        private void Update()
        {
        }
    }
}
