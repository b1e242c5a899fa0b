// Stand-in for Expedition Enhanced: perks that, at an expedition's start, put their start items in the start room.
using System.Linq;
using Expedition;
using Modding.Expedition;
using static AbstractPhysicalObject;

namespace ExpeditionEnhanced {
	public enum CustomPerkType { OnStart, Custom }

	public abstract class EECustomPerk : CustomPerk {
		public abstract CustomPerkType PerkType { get; }
		public abstract int StartObjectCount { get; }
		public abstract AbstractObjectType StartItem { get; }
		public abstract void OnStart(Room room, WorldCoordinate position);

		public static void StartExpedition(Room room, WorldCoordinate position) {
			foreach (EECustomPerk perk in CustomPerks.perks.OfType<EECustomPerk>().Where(p => p.PerkType == CustomPerkType.OnStart && ExpeditionGame.activeUnlocks.Contains(p.ID))) {
				for (int i = 0; i < perk.StartObjectCount; i++) {
					room.abstractRoom.AddEntity(new AbstractPhysicalObject(room.world, perk.StartItem, null, position, room.game.GetNewID()));
				}
				perk.OnStart(room, position);
			}
		}
	}
}
