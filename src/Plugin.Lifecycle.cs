/*
 * Runs the plugin's startup and shutdown. Awake sets the static instance, binds the server lock
 * and the cooldown entries, and fills the two base-to-mead dictionaries from PrefabSetup. It then
 * binds the recipe entries, applies Harmony patches and starts a watcher on the config file. The
 * watcher reloads the file whenever it changes on disk. OnDestroy saves the config and removes
 * this plugin's patches.
 */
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

public partial class Plugin : BaseUnityPlugin
{
    public const string modLink = "https://valheim.thunderstore.io/package/seltetor/TeleportationMeads/";

    /// <summary>
    /// The watcher filters events by this name, and OnConfigChanged checks the full path built from
    /// it.
    /// </summary>
    private static string configFileName = $"{modGUID}.cfg";
    private static string configFileFullPath = BepInEx.Paths.ConfigPath + Path.DirectorySeparatorChar + configFileName;

    /// <summary>
    /// This is the single log source that every Logging helper writes through.
    /// </summary>
    public static readonly ManualLogSource TMLogger = BepInEx.Logging.Logger.CreateLogSource(modName);

    private void ConfigWatcher()
    {
        // The watcher covers only the config directory, limited to this plugin's file name.
        FileSystemWatcher fileSystemWatcher = new(BepInEx.Paths.ConfigPath, configFileName);
        fileSystemWatcher.Changed += OnConfigChanged;
        fileSystemWatcher.Created += OnConfigChanged;
        fileSystemWatcher.Renamed += OnConfigChanged;
        fileSystemWatcher.IncludeSubdirectories = true;
        // Events are raised through BepInEx's synchronizing object rather than on the watcher's
        // own thread.
        fileSystemWatcher.SynchronizingObject = ThreadingHelper.SynchronizingObject;
        fileSystemWatcher.EnableRaisingEvents = true;
    }

    private void OnConfigChanged(object sender, FileSystemEventArgs e)
    {
        // A rename or delete can fire while the file is absent, so the reload is skipped until the
        // file exists again.
        if (!File.Exists(configFileFullPath))
        {
            return;
        }

        try
        {
            Logging.LogDebug("ReadConfigValues called");
            // A failed reload is caught and logged as two errors, and the plugin keeps running on
            // its current values.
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
        // Gives the game the words of the meads' names.
        LocalizationManager.Localizer.Load();
        // The instance must be set before any config call below. ConfigSetup.Init reads it as
        // well.
        _Instance = this;
        _serverConfigLocked = config("1- ServerSync", "Lock Configuration", Toggle.On,
            new ConfigDescription("If On, the configuration is locked and can be changed by server admins only."));
        // ServerSync uses this entry to decide whether clients may change the synced values.
        _configSync.AddLockingConfigEntry(_serverConfigLocked);

        // PrefabSetup.Init runs before the dictionary adds below, which read its base and mead
        // fields.
        Patches.PrefabSetup.Init();

        // Section names are alike in every language, so a language switch keeps the saved values
        // and peers in other languages sync the same entries.
        // Every cooldown is clamped to 30–420 seconds. A value outside that range in the file is
        // replaced by the nearest bound when loaded.
        _haldorsMeadCD = config("Haldors Mead", "Haldors Mead Cooldown", 60f, new ConfigDescription(
            "Haldor's mead cooldown duration in seconds. (Recommended: 60)",
            new AcceptableValueRange<float>(30f, 420f)));

        _odinsMeadCD = config("Odins Mead", "Odins Mead Cooldown", 120f, new ConfigDescription(
            "Odin's mead cooldown duration in seconds. (Recommended: 120)",
            new AcceptableValueRange<float>(30f, 420f)));

        _knarrsMeadCD = config("Knarrs Mead", "Knarrs Mead Cooldown", 60f, new ConfigDescription(
            "Knarr's mead cooldown duration in seconds. (Recommended: 60)",
            new AcceptableValueRange<float>(30f, 420f)));

        _huginsMeadCD = config("Hugins Mead", "Hugins Mead Cooldown", 120f, new ConfigDescription(
            "Hugin's mead cooldown duration in seconds. (Recommended: 120)",
            new AcceptableValueRange<float>(30f, 420f)));

        string herculesMead = "Hercules Mead";
        _herculesMeadCD = config(herculesMead, "Hercules Mead Cooldown", 420f, new ConfigDescription(
            "Hercules mead cooldown duration in seconds. (Recommended: 420)",
            new AcceptableValueRange<float>(30f, 420f)));
        _herculesMeadEffectDuration = config(herculesMead, "Herculean Buff Duration", 300f,
            new ConfigDescription("Herculean Buff duration in seconds. (Recommended: 300)",
                new AcceptableValueRange<float>(30f, 420f)));

        _dvergersMeadCD = config("Dvergers Mead", "Dvergers Mead Cooldown", 120f, new ConfigDescription(
            "Dvergers mead cooldown duration in seconds. (Recommended: 120)",
            new AcceptableValueRange<float>(30f, 420f)));

        _hildirsMeadCD = config("Hildirs Mead", "Hildirs Mead Cooldown", 120f,
            new ConfigDescription("Hildirs mead cooldown duration in seconds.",
                new AcceptableValueRange<float>(30f, 420f)));


        // The bases are split across two dictionaries. Haldor, Knarr, Hugin and Hercules go into
        // ToBeFermented; Odin, Dvergr and Hildir go into ToBeFermentedOnePerBatch.
        ToBeFermented.Add(Patches.PrefabSetup._haldorMeadBase, Patches.PrefabSetup._haldorMead);
        // Each Add throws if a base key is already present, so Awake must not run twice on the
        // same dictionaries.
        ToBeFermentedOnePerBatch.Add(Patches.PrefabSetup._odinMeadBase, Patches.PrefabSetup._odinMead);
        ToBeFermented.Add(Patches.PrefabSetup._knarrMeadBase, Patches.PrefabSetup._knarrMead);
        ToBeFermented.Add(Patches.PrefabSetup._huginMeadBase, Patches.PrefabSetup._huginMead);
        ToBeFermented.Add(Patches.PrefabSetup._herculesMeadBase, Patches.PrefabSetup._herculesMead);
        ToBeFermentedOnePerBatch.Add(Patches.PrefabSetup._dvergrMeadBase, Patches.PrefabSetup._dvergrMead);
        ToBeFermentedOnePerBatch.Add(Patches.PrefabSetup._hildirsMeadBase, Patches.PrefabSetup._hildirsMead);



        // Recipe entries are bound only after _Instance is set, which ConfigSetup.Init requires.
        Patches.ConfigSetup.Init();
        // Patching comes after every entry and dictionary is filled, so patched methods that run
        // afterwards find them populated.
        _harmony.PatchAll(Assembly.GetExecutingAssembly());
        ConfigWatcher();
    }

    private void OnDestroy()
    {
        Config.Save();
        // Unpatching by this instance's id removes only its own patches.
        _harmony.UnpatchAll(_harmony.Id);
    }
}
