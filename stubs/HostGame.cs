// Stand-in for the host game's own classes, which are not rebuilt: only the members that the
// plug-in and the host example call, doing plain work. There is no world, network or UI.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

// The methods that the plug-in patches are kept out of inlining, so a patch always runs.

public static class StringExtensionMethods
{
	/// <summary>
	/// FNV-1a: a fixed, deterministic hash, the same in every run.
	/// </summary>
	public static int GetStableHashCode(this string str)
	{
		uint hash = 2166136261;
		foreach (char c in str)
			hash = unchecked((hash ^ c) * 16777619);
		return unchecked((int)hash);
	}
}

public class ObjectDB : MonoBehaviour
{
	public static ObjectDB instance;

	public List<GameObject> m_items = new();
	public List<Recipe> m_recipes = new();
	public List<StatusEffect> m_StatusEffects = new();
	public Dictionary<int, GameObject> m_itemByHash = new();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		instance = this;
		UpdateRegisters();
	}

	/// <summary>
	/// Takes over the other database's items, recipes and status effects, as when a world loads.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyOtherDB(ObjectDB other)
	{
		m_items = new List<GameObject>(other.m_items);
		m_recipes = new List<Recipe>(other.m_recipes);
		m_StatusEffects = new List<StatusEffect>(other.m_StatusEffects);
		UpdateRegisters();
	}

	public void UpdateRegisters()
	{
		m_itemByHash.Clear();
		foreach (GameObject item in m_items)
			m_itemByHash[item.name.GetStableHashCode()] = item;
	}

	public GameObject GetItemPrefab(string name) => m_itemByHash.GetValueOrDefault(name.GetStableHashCode());

	public StatusEffect GetStatusEffect(int nameHash) =>
		m_StatusEffects.FirstOrDefault(effect => effect.name.GetStableHashCode() == nameHash);
}

public class ZNetScene : MonoBehaviour
{
	public static ZNetScene instance;

	public List<GameObject> m_prefabs = new();
	public Dictionary<int, GameObject> m_namedPrefabs = new();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		instance = this;
		foreach (GameObject prefab in m_prefabs)
			m_namedPrefabs[prefab.name.GetStableHashCode()] = prefab;
	}

	public GameObject GetPrefab(string name) => m_namedPrefabs.GetValueOrDefault(name.GetStableHashCode());
}

public class ItemDrop : MonoBehaviour
{
	public ItemData m_itemData = new();

	public class ItemData
	{
		public SharedData m_shared = new();
		public GameObject m_dropPrefab;

		/// <summary>
		/// Missing art gives a blank icon.
		/// </summary>
		public Sprite GetIcon() => m_shared.m_icons.FirstOrDefault() ?? new Sprite();
	}

	public class SharedData
	{
		public bool m_teleportable = true;
		public StatusEffect m_consumeStatusEffect;
		public Sprite[] m_icons = [];
	}
}

public class StatusEffect : ScriptableObject
{
	public string m_name = "";
	public string m_tooltip = "";
	public Sprite m_icon;
	/// <summary>
	/// Seconds of game time the effect lasts; 0 lasts until removed.
	/// </summary>
	public float m_ttl;
	/// <summary>
	/// Seconds of game time the effect has run.
	/// </summary>
	public float m_time;
	public string m_startMessage = "";
	public MessageHud.MessageType m_startMessageType = MessageHud.MessageType.TopLeft;
	public string m_stopMessage = "";
	public MessageHud.MessageType m_stopMessageType = MessageHud.MessageType.TopLeft;
}

public class SE_Stats : StatusEffect
{
}

public class SEMan
{
	private readonly List<StatusEffect> m_statusEffects = new();

	public List<StatusEffect> GetStatusEffects() => m_statusEffects;

	/// <summary>
	/// Runs a copy of the effect, so the database's own one is left as it is. An effect of the same
	/// name starts again.
	/// </summary>
	public void AddStatusEffect(StatusEffect statusEffect)
	{
		m_statusEffects.RemoveAll(effect => effect.name == statusEffect.name);
		StatusEffect running = UnityEngine.Object.Instantiate(statusEffect);
		running.m_time = 0f;
		m_statusEffects.Add(running);
		ShowMessage(running.m_startMessageType, running.m_startMessage);
	}

	public bool HaveStatusEffect(int nameHash) =>
		m_statusEffects.Any(effect => effect.name.GetStableHashCode() == nameHash);

	/// <summary>
	/// Lets dt seconds of game time pass: an effect runs out once it has run m_ttl seconds.
	/// </summary>
	public void Update(float dt)
	{
		foreach (StatusEffect effect in m_statusEffects.ToList())
		{
			effect.m_time += dt;
			if (effect.m_ttl <= 0f || effect.m_time < effect.m_ttl)
				continue;
			m_statusEffects.Remove(effect);
			ShowMessage(effect.m_stopMessageType, effect.m_stopMessage);
		}
	}

	private static void ShowMessage(MessageHud.MessageType type, string text)
	{
		if (!string.IsNullOrEmpty(text) && MessageHud.instance)
			MessageHud.instance.ShowMessage(type, text);
	}
}

public class Player : MonoBehaviour
{
	/// <summary>
	/// The player this game plays; the others are other players' characters.
	/// </summary>
	public static Player m_localPlayer;

	public float m_maxCarryWeight = 300f;
	/// <summary>
	/// The items carried, one entry each.
	/// </summary>
	public List<ItemDrop.ItemData> m_inventory = new();
	private readonly SEMan m_seman = new();

	public SEMan GetSEMan() => m_seman;

	/// <summary>
	/// Answers from the items carried: a player carrying anything not teleportable can't teleport.
	/// The flag is taken and not used.
	/// </summary>
	public bool IsTeleportable(bool flag) => m_inventory.All(item => item.m_shared.m_teleportable);

	public void TeleportTo(Vector3 pos, Quaternion rot, bool distantTeleport)
	{
		transform.position = pos;
		transform.rotation = rot;
	}

	/// <summary>
	/// Uses the item up and starts its consume effect, if it has one.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ConsumeItem(ItemDrop.ItemData item)
	{
		if (m_inventory.Remove(item) && item.m_shared.m_consumeStatusEffect)
			m_seman.AddStatusEffect(item.m_shared.m_consumeStatusEffect);
	}

	/// <summary>
	/// One physics step: Time.fixedDeltaTime seconds of game time pass for the player's effects.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void FixedUpdate() => m_seman.Update(Time.fixedDeltaTime);
}

public class PlayerProfile
{
	private Vector3 m_customSpawnPoint;

	public Vector3 GetCustomSpawnPoint() => m_customSpawnPoint;

	public void SetCustomSpawnPoint(Vector3 point) => m_customSpawnPoint = point;
}

public class Game : MonoBehaviour
{
	public static Game instance;

	public string m_StartLocation = "";
	private PlayerProfile m_playerProfile;

	public void Awake()
	{
		instance = this;
		m_playerProfile = new PlayerProfile();
	}

	public PlayerProfile GetPlayerProfile() => m_playerProfile;

	/// <summary>
	/// One frame. The game's own work in it is not rebuilt.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Update()
	{
	}
}

public enum GlobalKeys
{
	NoMap
}

public class ZoneSystem : MonoBehaviour
{
	public static ZoneSystem instance;

	public List<LocationInstance> m_locationInstances = new();
	public HashSet<GlobalKeys> m_globalKeys = new();

	public struct LocationInstance
	{
		public string m_name;
		public Vector3 m_position;
	}

	public void Awake() => instance = this;

	/// <summary>
	/// The location of that name nearest the given point.
	/// </summary>
	public bool FindClosestLocation(string name, Vector3 point, out LocationInstance closest)
	{
		LocationInstance[] found = m_locationInstances.Where(location => location.m_name == name)
			.OrderBy(location => Vector3.Distance(location.m_position, point)).ToArray();
		closest = found.FirstOrDefault();
		return found.Length > 0;
	}

	public bool GetLocationIcon(string name, out Vector3 position)
	{
		bool found = FindClosestLocation(name, Vector3.zero, out LocationInstance location);
		position = location.m_position;
		return found;
	}

	public bool GetGlobalKey(GlobalKeys key) => m_globalKeys.Contains(key);
}

public class MessageHud : MonoBehaviour
{
	public static MessageHud instance;

	public string m_lastMessage = "";

	public enum MessageType
	{
		TopLeft,
		Center
	}

	public void Awake() => instance = this;

	/// <summary>
	/// Shows the text: prints it and keeps it as the last message.
	/// </summary>
	public void ShowMessage(MessageType type, string text)
	{
		m_lastMessage = text;
		Console.WriteLine($"[{type}] {text}");
	}
}

public class Localization
{
	private static Localization m_instance;
	private readonly Dictionary<string, string> m_words = new();

	public static Localization instance => m_instance ??= new Localization();

	public void AddWord(string key, string word) => m_words[key] = word;
}

public class Recipe : ScriptableObject
{
	public ItemDrop m_item;
	public int m_amount;
	public bool m_enabled;
	public float m_qualityResultAmountMultiplier;
	public CraftingStation m_craftingStation;
	public CraftingStation m_repairStation;
	public int m_minStationLevel;
	public bool m_requireOnlyOneIngredient;
	public Piece.Requirement[] m_resources = [];
}

public class Piece : MonoBehaviour
{
	public class Requirement
	{
		public ItemDrop m_resItem;
		public int m_amount;
		public int m_extraAmountOnlyOneIngredient;
		public int m_amountPerLevel;
		public bool m_recover;
	}
}

public class CraftingStation : MonoBehaviour
{
}

public class Fermenter : MonoBehaviour
{
	public List<ItemConversion> m_conversion = new();

	public class ItemConversion
	{
		public ItemDrop m_from;
		public ItemDrop m_to;
		public int m_producedItems;
	}
}
