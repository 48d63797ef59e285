using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using LocalizationManager;
using ServerSync;
using System.Collections.Generic;
using System.Reflection;
using TeleportationMeads.Functions;
using TeleportationMeads.Patches;
using TeleportationMeads.Utils;
using UnityEngine;
using static TeleportationMeads.Utils.Logging;

namespace TeleportationMeads
{
    [BepInPlugin(modGUID, modName, modVersion)]

    public class Plugin : BaseUnityPlugin
    {
        #region GLOBALS
        // general plugin info
        private const string modGUID = "seltetor.TeleportationMeads";
        public const string modName = "TeleportationMeads";
        public const string modAuthor = "seltetor";
        public const string modVersion = "1.3.0";

        // config sync info
        private static readonly Harmony _harmony = new(modGUID);
        /// <summary>
        /// Current and minimum version are equal, so a peer running an older version than this one
        /// fails the ServerSync version check.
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
        public static readonly Dictionary<GameObject, GameObject> ToBeFermented2 = [];
        public static Plugin _Instance;
        #endregion

        #region FUNCTIONS
        // plugin config setup function
        public ConfigEntry<T> config<T>(string group, string name, T value, ConfigDescription description, bool synchronizedConfig = true)
        {
            // Acceptable values and tags are carried over, so range limits still apply after the
            // sync note is appended to the description.
            ConfigDescription extendedDescription = new(description.Description + (synchronizedConfig ? " [Synced with Server]" : " [Not Synced with Server]"), description.AcceptableValues, description.Tags);
            ConfigEntry<T> configEntry = Config.Bind(group, name, value, extendedDescription);

            // Every entry goes through ServerSync; with synchronizedConfig false it is registered
            // but keeps its local value.
            SyncedConfigEntry<T> syncedConfigEntry = _configSync.AddConfigEntry(configEntry);
            syncedConfigEntry.SynchronizedConfig = synchronizedConfig;

            return configEntry;
        }

        public void Awake()
        {
            _Instance = this;

            // Each Bind below would otherwise write the file; saving is switched back on and done
            // once at the end of Awake.
            Config.SaveOnConfigSet = false;

            Localizer.Load(); // Use this to load the localizations

            // While this toggle is On, ServerSync lets only server admins change the synced
            // entries.
            _serverConfigLocked = config("1- ServerSync", "Lock Configuration", Toggle.On, new ConfigDescription("If On, the configuration is locked and can be changed by server admins only."));
            _configSync.AddLockingConfigEntry(_serverConfigLocked);

            // Must run before the fermenting tables are filled, because their keys and values are
            // the prefabs loaded here.
            PrefabSetup.Init();

            string haldorsMead = "Haldors Mead";
            // BepInEx clamps values outside 30–420 seconds into the range; every cooldown here
            // uses the same bounds.
            _haldorsMeadCD = config(haldorsMead, "Haldors Mead Cooldown", 60f, new ConfigDescription("Haldor's mead cooldown duration in seconds. (Recommended: 60)", new AcceptableValueRange<float>(30f, 420f)));
            string odinsMead = "Odins Mead";
            _odinsMeadCD = config(odinsMead, "Odins Mead Cooldown", 120f, new ConfigDescription("Odin's mead cooldown duration in seconds. (Recommended: 120)", new AcceptableValueRange<float>(30f, 420f)));
            string knarrsMead = "Knarrs Mead";
            _knarrsMeadCD = config(knarrsMead, "Knarrs Mead Cooldown", 60f, new ConfigDescription("Knarr's mead cooldown duration in seconds. (Recommended: 60)", new AcceptableValueRange<float>(30f, 420f)));
            string huginsMead = "Hugins Mead";
            _huginsMeadCD = config(huginsMead, "Hugins Mead Cooldown", 120f, new ConfigDescription("Hugin's Mead cooldown duration in seconds. (Recommended: 120)", new AcceptableValueRange<float>(30f, 420f)));
            string herculesMead = "Hercules Mead";
            _herculesMeadCD = config(herculesMead, "Hercules Mead Cooldown", 420f, new ConfigDescription("Hercules mead cooldown duration in seconds. (Recommended: 420)", new AcceptableValueRange<float>(30f, 420f)));
            // The buff duration shares the 30–420 second range, so at the defaults it ends 120
            // seconds before the 420 second cooldown does.
            _herculesMeadEffectDuration = config(herculesMead, "Herculean Buff Duration", 300f, new ConfigDescription("Herculean Buff duration in seconds. (Recommended: 300)", new AcceptableValueRange<float>(30f, 420f)));
            string dvergersMead = "Dvergers Mead";
            _dvergersMeadCD = config(dvergersMead, "Dvergers Mead Cooldown", 120f, new ConfigDescription("Dvergers mead cooldown duration in seconds. (Recommended: 120)", new AcceptableValueRange<float>(30f, 420f)));
            string hildirsMead = "Hildirs Mead";
            _hildirsMeadCD = config(hildirsMead, "Hildirs Mead Cooldown", 120f, new ConfigDescription("Hildirs mead cooldown duration in seconds.", new AcceptableValueRange<float>(30f, 420f)));

            // Each base prefab can be a key only once per table; Dictionary.Add throws on a
            // duplicate or null key.
            ToBeFermented.Add(PrefabSetup._haldorMeadBase, PrefabSetup._haldorMead);
            ToBeFermented2.Add(PrefabSetup._odinMeadBase, PrefabSetup._odinMead);
            ToBeFermented.Add(PrefabSetup._knarrMeadBase, PrefabSetup._knarrMead);
            ToBeFermented.Add(PrefabSetup._huginMeadBase, PrefabSetup._huginMead);
            ToBeFermented.Add(PrefabSetup._herculesMeadBase, PrefabSetup._herculesMead);
            ToBeFermented2.Add(PrefabSetup._dvergrMeadBase, PrefabSetup._dvergrMead);
            ToBeFermented2.Add(PrefabSetup._hildirsMeadBase, PrefabSetup._hildirsMead);

            // Harmony patching comes last, so no patch runs before the prefabs, config entries and
            // fermenting tables above exist.
            ConfigSetup.Init();
            Assembly assembly = Assembly.GetExecutingAssembly();
            _harmony.PatchAll(assembly);

            Config.SaveOnConfigSet = true;
            Config.Save();
        }

        private void OnDestroy()
        {
            // Persists values changed during the session.
            Config.Save();
        }
        #endregion
    }
}
