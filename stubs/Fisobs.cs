// Stand-in for Fisobs: the registry of custom items, their save data, sandbox unlocks and the item properties that the
// game's grab, throw and scavenger questions ask.
using System.Collections.Generic;
using System.Linq;
using Fisobs.Items;
using Fisobs.Properties;
using Fisobs.Sandbox;
using static AbstractPhysicalObject;

namespace Fisobs.Core {
	public interface IContent { }

	public static class Content {
		public static readonly Dictionary<string, Fisob> fisobs = new();
		public static void Register(params IContent[] content) {
			// Only items are kept: a Critob passed here is dropped, while Fisobs also registers
			// custom creatures.
			foreach (Fisob fisob in content.OfType<Fisob>()) fisobs.Add(fisob.Type.value, fisob);
		}
		internal static ItemProperties Properties(PhysicalObject obj)
			=> fisobs.TryGetValue(obj.abstractPhysicalObject.type.value, out Fisob fisob) ? fisob.Properties(obj) : null;
	}

	public struct EntitySaveData {
		public AbstractObjectType Type;
		public EntityID ID;
		public WorldCoordinate Pos;
		public string CustomData;
		public EntitySaveData(AbstractObjectType type, EntityID id, WorldCoordinate pos, string customData) { Type = type; ID = id; Pos = pos; CustomData = customData; }
	}

	public static class Ext {
		public static string SaveToString(this AbstractPhysicalObject self, string customData = "") => string.Join("<oA>", self.ID, self.type, self.pos.SaveToString(), customData);
	}
}

namespace Fisobs.Items {
	public abstract class Fisob : Core.IContent {
		public readonly AbstractObjectType Type;
		public SandboxPerformanceCost SandboxPerformanceCost;
		public readonly List<SandboxUnlock> SandboxUnlocks = new();
		protected Fisob(AbstractObjectType type) { Type = type; }
		/// <summary>
		/// The data argument is ignored here; Fisobs keeps it on the unlock.
		/// </summary>
		protected void RegisterUnlock(MultiplayerUnlocks.SandboxUnlockID type, MultiplayerUnlocks.SandboxUnlockID parent = null, int data = 0) => SandboxUnlocks.Add(new() { Type = type, Parent = parent });
		public abstract AbstractPhysicalObject Parse(World world, Core.EntitySaveData saveData, SandboxUnlock unlock);
		public virtual ItemProperties Properties(PhysicalObject forObject) => null;
	}
}

namespace Fisobs.Sandbox {
	public struct SandboxPerformanceCost {
		/// <summary>
		/// Both costs are ignored here; Fisobs keeps them as Linear and Exponential.
		/// </summary>
		public SandboxPerformanceCost(float linear, float exponential) { }
	}

	public class SandboxUnlock {
		public MultiplayerUnlocks.SandboxUnlockID Type, Parent;
	}
}

namespace Fisobs.Properties {
	public abstract class ItemProperties {
		public virtual void Throwable(Player player, ref bool throwable) { }
		public virtual void ScavCollectScore(Scavenger scavenger, ref int score) { }
		public virtual void ScavWeaponPickupScore(Scavenger scav, ref int score) { }
		public virtual void ScavWeaponUseScore(Scavenger scav, ref int score) { }
		public virtual void Grabability(Player player, ref Player.ObjectGrabability grabability) { }
	}
}

namespace Fisobs.Creatures {
	public abstract class Critob { }
}
