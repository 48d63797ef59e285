/*
 * Adds clones of the seven mead prefabs and their seven base prefabs to the live ObjectDB, and
 * registers each mead's consume status effect once. Init does nothing until Helper.ObjectDBAwake()
 * returns true. It reads prefabs that PrefabSetup.Init must already have loaded.
 */
using TeleportationMeads.Utils;

namespace TeleportationMeads.Patches;

public static class RegisterPrefabsToObjectDB
{
	/// <summary>
	/// Evaluated on each access rather than cached, so it always refers to the current
	/// ObjectDB.instance.
	/// </summary>
	private static ObjectDB _objectDB => ObjectDB.instance;

	public static void Init()
	{
		if (!Helper.ObjectDBAwake()) return;

		DvergrMead();
		HaldorMead();
		HerculesMead();
		HuginMead();
		KnarrMead();
		OdinsMead();
		// Base prefabs are cloned without registering any status effect; only the mead builders
		// call RegisterStatusEffects.
		MeadBase();
		HildirsMead();
	}

	private static void DvergrMead()
	{
		Helper.AddClonedObject(_objectDB, PrefabSetup._dvergrMead, true);
		RegisterStatusEffects(PrefabSetup._dvergrMead.GetComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect);
	}

	private static void HaldorMead()
	{
		Helper.AddClonedObject(_objectDB, PrefabSetup._haldorMead, true);
		RegisterStatusEffects(PrefabSetup._haldorMead.GetComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect);
	}

	private static void HerculesMead()
	{
		Helper.AddClonedObject(_objectDB, PrefabSetup._herculesMead, true);
		RegisterStatusEffects(PrefabSetup._herculesMead.GetComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect);
	}

	private static void HuginMead()
	{
		Helper.AddClonedObject(_objectDB, PrefabSetup._huginMead, true);
		RegisterStatusEffects(PrefabSetup._huginMead.GetComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect);
	}

	private static void KnarrMead()
	{
		Helper.AddClonedObject(_objectDB, PrefabSetup._knarrMead, true);
		RegisterStatusEffects(PrefabSetup._knarrMead.GetComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect);
	}

	private static void OdinsMead()
	{
		Helper.AddClonedObject(_objectDB, PrefabSetup._odinMead, true);
		RegisterStatusEffects(PrefabSetup._odinMead.GetComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect);
	}
	private static void HildirsMead()
	{
		Helper.AddClonedObject(_objectDB, PrefabSetup._hildirsMead, true);
		RegisterStatusEffects(PrefabSetup._hildirsMead.GetComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect);
	}

	private static void MeadBase()
	{
		Helper.AddClonedObject(_objectDB, PrefabSetup._dvergrMeadBase, true);
		Helper.AddClonedObject(_objectDB, PrefabSetup._haldorMeadBase, true);
		Helper.AddClonedObject(_objectDB, PrefabSetup._herculesMeadBase, true);
		Helper.AddClonedObject(_objectDB, PrefabSetup._huginMeadBase, true);
		Helper.AddClonedObject(_objectDB, PrefabSetup._knarrMeadBase, true);
		Helper.AddClonedObject(_objectDB, PrefabSetup._odinMeadBase, true);
		Helper.AddClonedObject(_objectDB, PrefabSetup._hildirsMeadBase, true);
	}

	/// <summary>
	/// Skips null effects, and skips effects whose stable name hash already resolves in ObjectDB.
	/// Repeated Init runs, such as Awake followed by CopyOtherDB, therefore add each effect only
	/// once.
	/// </summary>
	private static void RegisterStatusEffects(StatusEffect statusEffect)
	{
		if (statusEffect == null) return;
		// The returned StatusEffect converts to bool through Unity object truthiness: true when a
		// non-null effect is found.
		bool duplicated = _objectDB.GetStatusEffect(statusEffect.name.GetStableHashCode());
		if (!duplicated)
		{
			_objectDB.m_StatusEffects.Add(statusEffect);
		}
	}
}
