// Stand-in for the LocalizationManager library: it gives the game the English words that the
// calling plug-in embeds as translations/English.yml, one "key: value" a line.
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace LocalizationManager;

public static class Localizer
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Load()
	{
		Assembly assembly = Assembly.GetCallingAssembly();
		string resourceName = assembly.GetManifestResourceNames().Single(name => name.EndsWith("translations.English.yml"));
		using StreamReader reader = new(assembly.GetManifestResourceStream(resourceName)!);
		while (reader.ReadLine() is { } line)
		{
			int split = line.IndexOf(':');
			if (split > 0 && !line.TrimStart().StartsWith('#'))
				Localization.instance.AddWord(line[..split].Trim(), line[(split + 1)..].Trim().Trim('"'));
		}
	}
}
