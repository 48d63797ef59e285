/*
 * Inserts the prefabs loaded by PrefabSetup into the game's item database and its networked prefab
 * scene, and adds each mead's consume status effect to the database's status effect list. Both
 * Init methods return without doing anything until their target singleton is filled, so hooks that
 * fire before the game has loaded its own content can call them again later. PrefabSetup.Init must
 * have run first; otherwise the null fields make AddGameObject throw when it reads the prefab
 * name. AddGameObject overwrites by default, so a repeat call replaces same-named entries instead
 * of adding duplicates.
 */
using HarmonyLib;
using TeleportationMeads.Utils;
using UnityEngine;

namespace TeleportationMeads.Patches
{
    public static class RegisterPrefabsToObjectDB
    {
        /// <summary>
        /// Reads ObjectDB.instance on every access instead of caching it, so a database rebuilt for
        /// a new scene is the one that gets filled.
        /// </summary>
        private static ObjectDB _objectDB => ObjectDB.instance;

        public static void Init()
        {
            if (!Helper.ObjectDBAwake())
                return;

            DvergrMead();
            HaldorMead();
            HerculesMead();
            HuginMead();
            KnarrMead();
            OdinsMead();
            MeadBase();
            HildirsMead();
        }

        private static void DvergrMead()
        {
            _objectDB.AddGameObject(PrefabSetup._dvergrMead);
            // A mead whose item data has no consume status effect passes null here, and
            // RegisterStatusEffects ignores null.
            RegisterStatusEffects(PrefabSetup._dvergrMead.GetComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect);
        }

        private static void HaldorMead()
        {
            _objectDB.AddGameObject(PrefabSetup._haldorMead);
            RegisterStatusEffects(PrefabSetup._haldorMead.GetComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect);
        }

        private static void HerculesMead()
        {
            _objectDB.AddGameObject(PrefabSetup._herculesMead);
            RegisterStatusEffects(PrefabSetup._herculesMead.GetComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect);
        }

        private static void HuginMead()
        {
            _objectDB.AddGameObject(PrefabSetup._huginMead);
            RegisterStatusEffects(PrefabSetup._huginMead.GetComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect);
        }

        private static void KnarrMead()
        {
            _objectDB.AddGameObject(PrefabSetup._knarrMead);
            RegisterStatusEffects(PrefabSetup._knarrMead.GetComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect);
        }

        private static void OdinsMead()
        {
            _objectDB.AddGameObject(PrefabSetup._odinMead);
            RegisterStatusEffects(PrefabSetup._odinMead.GetComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect);
        }

        private static void HildirsMead()
        {
            _objectDB.AddGameObject(PrefabSetup._hildirsMead);
            RegisterStatusEffects(PrefabSetup._hildirsMead.GetComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect);
        }

        /// <summary>
        /// Base prefabs are added as items only; no status effect is read from them.
        /// </summary>
        private static void MeadBase()
        {
            _objectDB.AddGameObject(PrefabSetup._dvergrMeadBase);
            _objectDB.AddGameObject(PrefabSetup._haldorMeadBase);
            _objectDB.AddGameObject(PrefabSetup._herculesMeadBase);
            _objectDB.AddGameObject(PrefabSetup._huginMeadBase);
            _objectDB.AddGameObject(PrefabSetup._knarrMeadBase);
            _objectDB.AddGameObject(PrefabSetup._odinMeadBase);
            _objectDB.AddGameObject(PrefabSetup._hildirsMeadBase);
        }

        private static void RegisterStatusEffects(StatusEffect statusEffect)
        {
            // The lookup uses the stable hash of the effect's name, so an effect already listed
            // under that name is not added a second time, for example on a repeat Init.
            // GetStatusEffect's result is tested through Unity's object-to-bool conversion.
            if (statusEffect is not null && !_objectDB.GetStatusEffect(statusEffect.name.GetStableHashCode()))
            {
                _objectDB.m_StatusEffects.Add(statusEffect);
            }
        }
    }

    public static class RegisterPrefabsToZNetScene
    {
        private static ZNetScene _zNetScene => ZNetScene.instance;

        public static void Init()
        {
            // This readiness check differs from the ObjectDB one, so either registration can run
            // while the other still returns early.
            if(!Helper.ZNetSceneAwake())
                return;

            _zNetScene.AddGameObject(PrefabSetup._dvergrMead);
            _zNetScene.AddGameObject(PrefabSetup._dvergrMeadBase);
            _zNetScene.AddGameObject(PrefabSetup._haldorMead);
            _zNetScene.AddGameObject(PrefabSetup._haldorMeadBase);
            _zNetScene.AddGameObject(PrefabSetup._herculesMead);
            _zNetScene.AddGameObject(PrefabSetup._herculesMeadBase);
            _zNetScene.AddGameObject(PrefabSetup._huginMead);
            _zNetScene.AddGameObject(PrefabSetup._huginMeadBase);
            _zNetScene.AddGameObject(PrefabSetup._knarrMead);
            _zNetScene.AddGameObject(PrefabSetup._knarrMeadBase);
            _zNetScene.AddGameObject(PrefabSetup._odinMead);
            _zNetScene.AddGameObject(PrefabSetup._odinMeadBase);
            _zNetScene.AddGameObject(PrefabSetup._hildirsMead);
            _zNetScene.AddGameObject(PrefabSetup._hildirsMeadBase);
        }
    }
}
