/*
 * Declares the plugin's identity, creates its Harmony instance and ServerSync object, and holds
 * static state shared across the mod. That state covers config entries for mead cooldowns and the
 * Hercules effect duration, saved world positions, per-mead usage flags and fermentation maps. The
 * config helper binds each entry to the BepInEx config file and registers it with ServerSync, so
 * entries marked as synchronized take the server's value on clients.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using LocalizationManager;
using ServerSync;
using System.Collections.Generic;
using System.Reflection;
using TeleportationMeads.Patches;
using TeleportationMeads.Utils;
using UnityEngine;
using static TeleportationMeads.Utils.Logging;

namespace TeleportationMeads
{
    [BepInPlugin(modGUID, modName, modVersion)]

    public partial class Plugin : BaseUnityPlugin
    {
        #region GLOBALS
        /// <summary>
        /// The explicit values keep On and Off tied to 1 and 0 even if the members are reordered.
        /// </summary>
        public enum Toggle { On = 1, Off = 0 }

        // general plugin info
        private const string modGUID = "seltetor.TeleportationMeads";
        public const string modName = "TeleportationMeads";
        public const string modAuthor = "seltetor";
        public const string modVersion = "1.3.0";

        // config sync info
        private static readonly Harmony _harmony = new(modGUID);
        /// <summary>
        /// The current and minimum required versions are the same constant, so ServerSync treats
        /// peers below this version as incompatible.
        /// </summary>
        private static readonly ConfigSync _configSync = new(modGUID) { DisplayName = modName, CurrentVersion = modVersion, MinimumRequiredVersion = modVersion };
        private static ConfigEntry<Toggle> _serverConfigLocked;

        // plugin config setup
        public static ConfigEntry<float> _huginsMeadCD, _haldorsMeadCD, _odinsMeadCD, _knarrsMeadCD, _herculesMeadCD, _herculesMeadEffectDuration, _dvergersMeadCD, _hildirsMeadCD;
        
        public static Vector3 _savedPosition, _spawnPoint, _startPoint, _traderPoint, _hildirPoint;
        public static bool _portalActivated, _haldorsMeadUsed, _odinsMeadUsed, _huginsMeadUsed, _dvergersMeadUsed, _hildirsMeadUsed, _countBegan;
        #endregion

        #region OBJECTS
        // items dictionary
        public static readonly Dictionary<GameObject, GameObject> ToBeFermented = [];
        public static readonly Dictionary<GameObject, GameObject> ToBeFermentedOnePerBatch = [];
        public static Plugin _Instance;
        #endregion

        #region FUNCTIONS
        // plugin config setup function
        public ConfigEntry<T> config<T>(string group, string name, T value, ConfigDescription description, bool synchronizedConfig = true)
        {
            // The sync state is appended to the description shown in the config file. For example,
            // a description of Cooldown with synchronizedConfig true becomes "Cooldown [Synced
            // with Server]". Acceptable values and tags carry over unchanged.
            ConfigDescription extendedDescription = new(description.Description + (synchronizedConfig ? " [Synced with Server]" : " [Not Synced with Server]"), description.AcceptableValues, description.Tags);
            ConfigEntry<T> configEntry = Config.Bind(group, name, value, extendedDescription);

            // The entry is registered with ServerSync in every case; only the flag set next
            // decides whether the server's value replaces the local one.
            SyncedConfigEntry<T> syncedConfigEntry = _configSync.AddConfigEntry(configEntry);
            syncedConfigEntry.SynchronizedConfig = synchronizedConfig;

            return configEntry;
        }
        #endregion
    }
}
