/*
 * Loads the asset bundle embedded in the assembly's manifest resources. It caches each mead
 * prefab, its base prefab and the Hercules icon in static fields that the registration classes
 * read. Init must run before those classes touch the fields: until then they hold null despite the
 * null-forgiving initialisers. All seven meads are read from the same bundle.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace TeleportationMeads.Patches;

public static class PrefabSetup
{
	public static AssetBundle _meadBundle = null!;

	public static GameObject _dvergrMead = null!;
	public static GameObject _dvergrMeadBase = null!;
	public static GameObject _haldorMead = null!;
	public static GameObject _haldorMeadBase = null!;
	public static GameObject _herculesMead = null!;
	public static GameObject _herculesMeadBase = null!;
	public static GameObject _huginMead = null!;
	public static GameObject _huginMeadBase = null!;
	public static GameObject _knarrMead = null!;
	public static GameObject _knarrMeadBase = null!;
	public static GameObject _odinMead = null!;
	public static GameObject _odinMeadBase = null!;
	public static Sprite _herculesIcon = null!;
	public static GameObject _hildirsMead = null!;
	public static GameObject _hildirsMeadBase = null!;

	public static void Init()
	{
		// LoadAsset returns null for a name the bundle lacks, which would only show up later as a
		// null reference where the field is used.
		_meadBundle = GetAssetBundleFromResources("meadbundle");

		_dvergrMead = _meadBundle.LoadAsset<GameObject>("BTM_DvergrMead");
		_dvergrMeadBase = _meadBundle.LoadAsset<GameObject>("BTM_DvergrMeadBase");

		_haldorMead = _meadBundle.LoadAsset<GameObject>("BTM_HaldorMead");
		_haldorMeadBase = _meadBundle.LoadAsset<GameObject>("BTM_HaldorMeadBase");

		_herculesMead = _meadBundle.LoadAsset<GameObject>("BTM_HerculesMead");
		_herculesMeadBase = _meadBundle.LoadAsset<GameObject>("BTM_HerculesMeadBase");
		// The icon is taken from the loaded Hercules prefab's item data, so this must follow
		// loading that prefab.
		_herculesIcon = _herculesMead.GetComponent<ItemDrop>().m_itemData.GetIcon();

		_huginMead = _meadBundle.LoadAsset<GameObject>("BTM_HuginMead");
		_huginMeadBase = _meadBundle.LoadAsset<GameObject>("BTM_HuginMeadBase");

		_knarrMead = _meadBundle.LoadAsset<GameObject>("BTM_KnarrMead");
		_knarrMeadBase = _meadBundle.LoadAsset<GameObject>("BTM_KnarrMeadBase");

		_odinMead = _meadBundle.LoadAsset<GameObject>("BTM_OdinMead");
		_odinMeadBase = _meadBundle.LoadAsset<GameObject>("BTM_OdinMeadBase");

		_hildirsMead = _meadBundle.LoadAsset<GameObject>("BTM_HildirsMead");
		_hildirsMeadBase = _meadBundle.LoadAsset<GameObject>("BTM_HildirsMeadBase");
	}

	private static AssetBundle GetAssetBundleFromResources(string filename)
	{
		Assembly execAssembly = Assembly.GetExecutingAssembly();
		// Single throws unless exactly one resource name ends with the filename, for example when
		// none or two names end in "meadbundle".
		string resourceName = execAssembly.GetManifestResourceNames().Single(x => x.EndsWith(filename));
		using (Stream stream = execAssembly.GetManifestResourceStream(resourceName)!)
			return AssetBundle.LoadFromStream(stream);
	}
}
