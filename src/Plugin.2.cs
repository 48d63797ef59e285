using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using static TeleportationMeads.Patches.PrefabSetup;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using ServerSync;
using TeleportationMeads.Utils;
using UnityEngine;

namespace TeleportationMeads;

/// <summary>
/// The GUID doubles as the Harmony ID, the ConfigSync ID and the config file name, so changing it
/// orphans existing config files and breaks sync with peers on the old value.
/// </summary>
public partial class Plugin : BaseUnityPlugin
{
    public const string modLink = "https://valheim.thunderstore.io/package/seltetor/TeleportationMeads/";

    private static string configFileName = $"{modGUID}.cfg";
    private static string configFileFullPath = BepInEx.Paths.ConfigPath + Path.DirectorySeparatorChar + configFileName;

    public static readonly ManualLogSource TMLogger = BepInEx.Logging.Logger.CreateLogSource(modName);

    private void ConfigWatcher()
    {
        // The watcher filters on the exact file name, so edits to other files in the config folder
        // do not trigger a reload.
        FileSystemWatcher fileSystemWatcher = new(BepInEx.Paths.ConfigPath, configFileName);
        fileSystemWatcher.Changed += OnConfigChanged;
        fileSystemWatcher.Created += OnConfigChanged;
        // Renamed is handled because many editors save by writing a temp file and renaming it over
        // the original.
        fileSystemWatcher.Renamed += OnConfigChanged;
        fileSystemWatcher.IncludeSubdirectories = true;
        // This raises events on Unity's main thread instead of a thread-pool thread, so
        // Config.Reload and the setting-changed handlers run where game objects can be touched.
        fileSystemWatcher.SynchronizingObject = ThreadingHelper.SynchronizingObject;
        fileSystemWatcher.EnableRaisingEvents = true;
    }

    private void OnConfigChanged(object sender, FileSystemEventArgs e)
    {
        // During a save, the file can briefly be missing between the delete and create steps.
        // Reloading then would fail, so the event is ignored and the later Created or Renamed
        // event performs the reload.
        if (!File.Exists(configFileFullPath))
        {
            return;
        }

        // A malformed file must not throw out of the watcher callback. It is logged, and the
        // previously loaded values stay in effect.
        try
        {
            Logging.LogDebug("ReadConfigValues called");
            Config.Reload();
        }
        catch
        {
            Logging.LogError($"There was an issue loading your {configFileName}");
            Logging.LogError("Please check your config entries for spelling and format!");
        }
    }

    public void Awake()
    {
        // The localizer must load before any Localize call below, because the config section names
        // are localized strings. Otherwise the raw tokens would become section names.
        LocalizationManager.Localizer.Load();
        _Instance = this;
        // The locking entry is registered before any other synced entry so the lock applies to all
        // of them.
        _serverConfigLocked = config("1- ServerSync", "Lock Configuration", Toggle.On,
            new ConfigDescription("If On, the configuration is locked and can be changed by server admins only."));
        _configSync.AddLockingConfigEntry(_serverConfigLocked);

        // Init must run before the ToBeFermented adds below, because those read the prefab fields
        // that PrefabSetup exposes.
        Patches.PrefabSetup.Init();

        // Section names come from the active language, so switching language produces new sections
        // in the file and the old values are no longer read.
        string localizedHaldorsMead = Localization.instance.Localize("$btm_haldormead").Trim();
        // Every cooldown is clamped to 30–420 seconds. A value outside that range in the file is
        // replaced by the nearest bound when loaded.
        _haldorsMeadCD = config(localizedHaldorsMead, "Haldors Mead Cooldown", 60f, new ConfigDescription(
            "Haldor's mead cooldown duration in seconds. (Recommended: 60)",
            new AcceptableValueRange<float>(30f, 420f)));

        string localizedOdinsMead = Localization.instance.Localize("$btm_odinmead").Trim();
        _odinsMeadCD = config(localizedOdinsMead, "Odins Mead Cooldown", 120f, new ConfigDescription(
            "Odin's mead cooldown duration in seconds. (Recommended: 120)",
            new AcceptableValueRange<float>(30f, 420f)));

        string localizedKnarrsMead = Localization.instance.Localize("$btm_knarrmead").Trim();
        _knarrsMeadCD = config(localizedKnarrsMead, "Knarrs Mead Cooldown", 60f, new ConfigDescription(
            "Knarr's mead cooldown duration in seconds. (Recommended: 60)",
            new AcceptableValueRange<float>(30f, 420f)));

        string localizedHuginsMead = Localization.instance.Localize("$btm_huginmead").Trim();
        _huginsMeadCD = config(localizedHuginsMead, "Hugins Mead Cooldown", 120f, new ConfigDescription(
            "Hugin's mead cooldown duration in seconds. (Recommended: 120)",
            new AcceptableValueRange<float>(30f, 420f)));

        string localizedHerculesMead = Localization.instance.Localize("$btm_herculesmead").Trim();
        _herculesMeadCD = config(localizedHerculesMead, "Hercules Mead Cooldown", 420f, new ConfigDescription(
            "Hercules mead cooldown duration in seconds. (Recommended: 420)",
            new AcceptableValueRange<float>(30f, 420f)));
        // The buff duration shares the Hercules section and has the same 30–420 second range as
        // the cooldowns.
        _herculesMeadEffectDuration = config(localizedHerculesMead, "Herculean Buff Duration", 300f,
            new ConfigDescription("Herculean Buff duration in seconds. (Recommended: 300)",
                new AcceptableValueRange<float>(30f, 420f)));

        string localizedDvergersMead = Localization.instance.Localize("$btm_dvergrmead").Trim();
        _dvergersMeadCD = config(localizedDvergersMead, "Dvergers Mead Cooldown", 120f, new ConfigDescription(
            "Dvergers mead cooldown duration in seconds. (Recommended: 120)",
            new AcceptableValueRange<float>(30f, 420f)));

        string localizedHildirsMead = Localization.instance.Localize("$btm_hildirsmead").Trim();
        _hildirsMeadCD = config(localizedHildirsMead, "Hildirs Mead Cooldown", 120f,
            new ConfigDescription("Hildirs mead cooldown duration in seconds.",
                new AcceptableValueRange<float>(30f, 420f)));


        // The bases are split across two dictionaries. Haldor, Knarr, Hugin and Hercules go into
        // ToBeFermented; Odin, Dvergr and Hildir go into ToBeFermented2.
        ToBeFermented.Add(Patches.PrefabSetup._haldorMeadBase, Patches.PrefabSetup._haldorMead);
        ToBeFermented2.Add(Patches.PrefabSetup._odinMeadBase, Patches.PrefabSetup._odinMead);
        ToBeFermented.Add(Patches.PrefabSetup._knarrMeadBase, Patches.PrefabSetup._knarrMead);
        ToBeFermented.Add(Patches.PrefabSetup._huginMeadBase, Patches.PrefabSetup._huginMead);
        ToBeFermented.Add(Patches.PrefabSetup._herculesMeadBase, Patches.PrefabSetup._herculesMead);
        ToBeFermented2.Add(Patches.PrefabSetup._dvergrMeadBase, Patches.PrefabSetup._dvergrMead);
        ToBeFermented2.Add(Patches.PrefabSetup._hildirsMeadBase, Patches.PrefabSetup._hildirsMead);



        // This must run after _Instance is set, because ConfigSetup.Init calls
        // Plugin._Instance.config.
        Patches.ConfigSetup.Init();
        Assembly assembly = Assembly.GetExecutingAssembly();
        // Patches are applied only after every config entry exists, so patched code never sees an
        // unbound entry.
        _harmony.PatchAll(assembly);
        ConfigWatcher();
    }

    private void OnDestroy()
    {
        // Saving first persists in-memory values before the patches are removed.
        Config.Save();
        _harmony.UnpatchAll(_harmony.Id);
    }
}
