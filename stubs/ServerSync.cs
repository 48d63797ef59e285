// Stand-in for the ServerSync library: there is no game server to sync with, so it only holds the
// entries handed to it and which of them locks the rest.
using System;
using System.Collections.Generic;
using BepInEx.Configuration;

namespace ServerSync;

public class ConfigSync(string name)
{
	public string Name { get; } = name;
	public string DisplayName { get; set; }
	public string CurrentVersion { get; set; }
	public string MinimumRequiredVersion { get; set; }
	public List<SyncedConfigEntryBase> Entries { get; } = new();
	public ConfigEntryBase LockingEntry { get; private set; }

	public SyncedConfigEntry<T> AddConfigEntry<T>(ConfigEntry<T> configEntry)
	{
		SyncedConfigEntry<T> syncedEntry = new(configEntry);
		Entries.Add(syncedEntry);
		return syncedEntry;
	}

	public void AddLockingConfigEntry<T>(ConfigEntry<T> lockingConfig) where T : IConvertible => LockingEntry = lockingConfig;
}

public abstract class SyncedConfigEntryBase(ConfigEntryBase baseConfig)
{
	public ConfigEntryBase BaseConfig { get; } = baseConfig;

	/// <summary>
	/// True: the server's value would be taken; false: the entry keeps its local value.
	/// </summary>
	public bool SynchronizedConfig { get; set; } = true;
}

public class SyncedConfigEntry<T>(ConfigEntry<T> sourceConfig) : SyncedConfigEntryBase(sourceConfig);
