// Stand-in for BepInEx's logging: each log source prints its lines with their level and source.
using System;

namespace BepInEx.Logging;

public static class Logger
{
	public static ManualLogSource CreateLogSource(string sourceName) => new(sourceName);
}

public class ManualLogSource(string sourceName)
{
	public string SourceName { get; } = sourceName;

	public void LogDebug(object data) => Log("Debug", data);
	public void LogInfo(object data) => Log("Info", data);
	public void LogWarning(object data) => Log("Warning", data);
	public void LogError(object data) => Log("Error", data);

	private void Log(string level, object data) => Console.WriteLine($"[{level,-7}:{SourceName,10}] {data}");
}
