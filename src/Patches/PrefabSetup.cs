/*
 * Loads an asset bundle embedded in the plugin's own assembly and pulls each mead prefab and its
 * matching base prefab out of it by asset name. The prefabs are stored in public static fields
 * that the registration code reads. Init must run before anything reads these fields, which are
 * null until then. A field stays null if the bundle has no asset of that name and type, because
 * LoadAsset returns null rather than throwing.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace TeleportationMeads.Patches
{
    public static class PrefabSetup
    {
        private static AssetBundle _meadBundle;

        public static GameObject _dvergrMead;
        public static GameObject _dvergrMeadBase;
        public static GameObject _haldorMead;
        public static GameObject _haldorMeadBase;
        public static GameObject _herculesMead;
        public static GameObject _herculesMeadBase;
        public static GameObject _huginMead;
        public static GameObject _huginMeadBase;
        public static GameObject _knarrMead;
        public static GameObject _knarrMeadBase;
        public static GameObject _odinMead;
        public static GameObject _odinMeadBase;
        public static Sprite _herculesIcon;

        public static GameObject _hildirsMead;
        public static GameObject _hildirsMeadBase;

        public static void Init()
        {
            _meadBundle = GetAssetBundleFromResources("meadbundle");
            _dvergrMead = _meadBundle.LoadAsset<GameObject>("BTM_DvergrMead");
            _dvergrMeadBase = _meadBundle.LoadAsset<GameObject>("BTM_DvergrMeadBase");
            _haldorMead = _meadBundle.LoadAsset<GameObject>("BTM_HaldorMead");
            _haldorMeadBase = _meadBundle.LoadAsset<GameObject>("BTM_HaldorMeadBase");
            _herculesMead = _meadBundle.LoadAsset<GameObject>("BTM_HerculesMead");
            _herculesMeadBase = _meadBundle.LoadAsset<GameObject>("BTM_HerculesMeadBase");
            // Must come after the Hercules mead prefab is loaded above; it throws if that prefab
            // is missing or has no ItemDrop component.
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
            var execAssembly = Assembly.GetExecutingAssembly();
            // Embedded resource names carry a namespace and folder prefix, so the bundle is
            // matched by suffix; Single throws if no resource, or more than one, ends with the
            // given name.
            var resourceName = execAssembly.GetManifestResourceNames().Single(str => str.EndsWith(filename));

            using var stream = execAssembly.GetManifestResourceStream(resourceName);
            return AssetBundle.LoadFromStream(stream);
        }
    }
}
