// Stand-in for BepInEx's config files: entries bound by section and key, written to and read from
// a plain text file of [sections], ## descriptions and "key = value" lines.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;

namespace BepInEx.Configuration;

public class ConfigFile
{
	private readonly List<ConfigEntryBase> _entries = new();
	private Dictionary<(string Section, string Key), string> _fileValues;
	private bool _reloading;

	/// <summary>
	/// Reads the values already in the file, if there is one; saveOnInit writes a new one.
	/// </summary>
	public ConfigFile(string configPath, bool saveOnInit)
	{
		ConfigFilePath = configPath;
		if (File.Exists(configPath))
			_fileValues = Read(configPath);
		else
		{
			_fileValues = new Dictionary<(string, string), string>();
			if (saveOnInit)
				Save();
		}
	}

	public string ConfigFilePath { get; }

	/// <summary>
	/// The entry takes the value already in the file, else its default.
	/// </summary>
	public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription = null)
	{
		if (_entries.FirstOrDefault(e => e.Section == section && e.Key == key) is ConfigEntry<T> bound)
			return bound;
		ConfigEntry<T> entry = new(this, section, key, defaultValue, configDescription);
		if (_fileValues.TryGetValue((section, key), out string text))
			entry.BoxedValue = entry.Parse(text);
		_entries.Add(entry);
		OnSettingChanged();
		return entry;
	}

	public void Save()
	{
		StringBuilder text = new();
		foreach (IGrouping<string, ConfigEntryBase> section in _entries.GroupBy(e => e.Section))
		{
			text.Append('[').Append(section.Key).Append("]\n\n");
			foreach (ConfigEntryBase entry in section)
			{
				if (!string.IsNullOrEmpty(entry.Description?.Description))
					text.Append("## ").Append(entry.Description.Description).Append('\n');
				text.Append(entry.Key).Append(" = ").Append(entry.GetSerializedValue()).Append("\n\n");
			}
		}

		// Written whole and then moved over the file, so no reader sees it half written.
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ConfigFilePath))!);
		File.WriteAllText(ConfigFilePath + ".tmp", text.ToString());
		File.Move(ConfigFilePath + ".tmp", ConfigFilePath, true);
	}

	/// <summary>
	/// Reads the file again and sets every entry it names, without writing the file. A file that
	/// can't be read throws before any entry changes.
	/// </summary>
	public void Reload()
	{
		Dictionary<(string Section, string Key), string> fileValues = Read(ConfigFilePath);
		List<(ConfigEntryBase Entry, object Value)> changes = new();
		foreach (ConfigEntryBase entry in _entries)
			if (fileValues.TryGetValue((entry.Section, entry.Key), out string text))
				changes.Add((entry, entry.Parse(text)));

		_fileValues = fileValues;
		_reloading = true;
		try
		{
			foreach ((ConfigEntryBase entry, object value) in changes)
				entry.BoxedValue = value;
		}
		finally
		{
			_reloading = false;
		}
	}

	/// <summary>
	/// Binding an entry or setting its value saves the file, except during a reload.
	/// </summary>
	internal void OnSettingChanged()
	{
		if (!_reloading)
			Save();
	}

	private static Dictionary<(string, string), string> Read(string path)
	{
		Dictionary<(string, string), string> values = new();
		string section = "";
		foreach (string rawLine in File.ReadAllLines(path))
		{
			string line = rawLine.Trim();
			if (line.Length == 0 || line.StartsWith('#'))
				continue;
			if (line.StartsWith('[') && line.EndsWith(']'))
				section = line[1..^1].Trim();
			else if (line.IndexOf('=') is var split and > 0)
				values[(section, line[..split].Trim())] = line[(split + 1)..].Trim();
			else
				throw new FormatException($"{path}: can't read the line \"{line}\"");
		}

		return values;
	}
}

public abstract class ConfigEntryBase(ConfigFile configFile, string section, string key, ConfigDescription description)
{
	public ConfigFile ConfigFile { get; } = configFile;
	public string Section { get; } = section;
	public string Key { get; } = key;
	public ConfigDescription Description { get; } = description;
	public abstract Type SettingType { get; }
	public abstract object BoxedValue { get; set; }

	public string GetSerializedValue() =>
		TypeDescriptor.GetConverter(SettingType).ConvertToInvariantString(BoxedValue);

	/// <summary>
	/// The value that the text stands for; throws where it stands for none.
	/// </summary>
	internal object Parse(string text) =>
		TypeDescriptor.GetConverter(SettingType).ConvertFromInvariantString(text);
}

public class ConfigEntry<T> : ConfigEntryBase
{
	private T _value;

	internal ConfigEntry(ConfigFile configFile, string section, string key, T defaultValue, ConfigDescription description)
		: base(configFile, section, key, description)
	{
		_value = Clamp(defaultValue);
	}

	public override Type SettingType => typeof(T);

	/// <summary>
	/// Held within the description's acceptable values.
	/// </summary>
	public T Value
	{
		get => _value;
		set
		{
			T clamped = Clamp(value);
			if (EqualityComparer<T>.Default.Equals(clamped, _value))
				return;
			_value = clamped;
			ConfigFile.OnSettingChanged();
		}
	}

	public override object BoxedValue
	{
		get => Value;
		set => Value = (T)value;
	}

	private T Clamp(T value) =>
		Description?.AcceptableValues is { } acceptable ? (T)acceptable.Clamp(value) : value;
}

public class ConfigDescription(string description, AcceptableValueBase acceptableValues = null, params object[] tags)
{
	public string Description { get; } = description;
	public AcceptableValueBase AcceptableValues { get; } = acceptableValues;
	public object[] Tags { get; } = tags;
}

public abstract class AcceptableValueBase
{
	public abstract object Clamp(object value);
}

public class AcceptableValueRange<T>(T minValue, T maxValue) : AcceptableValueBase where T : IComparable
{
	public T MinValue { get; } = minValue;
	public T MaxValue { get; } = maxValue;

	public override object Clamp(object value)
	{
		if (MinValue.CompareTo(value) > 0)
			return MinValue;
		if (MaxValue.CompareTo(value) < 0)
			return MaxValue;
		return value;
	}
}
