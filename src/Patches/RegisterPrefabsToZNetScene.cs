/*
 * Adds clones of all fourteen mead and base prefabs loaded by PrefabSetup to the current
 * ZNetScene. It returns early unless Helper.ZNetSceneAwake() is true.
 */
using TeleportationMeads.Utils;

namespace TeleportationMeads.Patches;

public static class RegisterPrefabsToZNetScene
{
	/// <summary>
	/// Evaluated on each access rather than cached.
	/// </summary>
	private static ZNetScene _zNetScene => ZNetScene.instance;

	public static void Init()
	{
		if (!Helper.ZNetSceneAwake()) return;

		Helper.AddClonedObject(_zNetScene, PrefabSetup._dvergrMead, true);
		Helper.AddClonedObject(_zNetScene, PrefabSetup._dvergrMeadBase, true);
		Helper.AddClonedObject(_zNetScene, PrefabSetup._haldorMead, true);
		Helper.AddClonedObject(_zNetScene, PrefabSetup._haldorMeadBase, true);
		Helper.AddClonedObject(_zNetScene, PrefabSetup._herculesMead, true);
		Helper.AddClonedObject(_zNetScene, PrefabSetup._herculesMeadBase, true);
		Helper.AddClonedObject(_zNetScene, PrefabSetup._huginMead, true);
		Helper.AddClonedObject(_zNetScene, PrefabSetup._huginMeadBase, true);
		Helper.AddClonedObject(_zNetScene, PrefabSetup._knarrMead, true);
		Helper.AddClonedObject(_zNetScene, PrefabSetup._knarrMeadBase, true);
		Helper.AddClonedObject(_zNetScene, PrefabSetup._odinMead, true);
		Helper.AddClonedObject(_zNetScene, PrefabSetup._odinMeadBase, true);
		Helper.AddClonedObject(_zNetScene, PrefabSetup._hildirsMead, true);
		Helper.AddClonedObject(_zNetScene, PrefabSetup._hildirsMeadBase, true);
	}
}
