// Stand-in for Rain World (Assembly-CSharp), the host game: the classes the mod calls, plain, in one room of 20-pixel
// tiles. Where Fisobs hooks the game, the game here asks Fisobs directly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Fisobs.Core;
using Fisobs.Items;
using Menu.Remix.MixedUI;
using RWCustom;
using UnityEngine;

public class ExtEnum<T> where T : ExtEnum<T> {
	public readonly string value;
	/// <summary>
	/// register is ignored and nothing is recorded here, whereas the game's ExtEnum adds a
	/// registered value to its type's list of values and gives it an index.
	/// </summary>
	public ExtEnum(string value, bool register = false) { this.value = value; }
	public override string ToString() => value;
	public override bool Equals(object obj) => obj is ExtEnum<T> other && other.value == value;
	public override int GetHashCode() => value?.GetHashCode() ?? 0;
	public static bool operator ==(ExtEnum<T> a, ExtEnum<T> b) => Equals(a, b);
	public static bool operator !=(ExtEnum<T> a, ExtEnum<T> b) => !Equals(a, b);
}

public class SoundID : ExtEnum<SoundID> {
	public SoundID(string value) : base(value) { }
	public static readonly SoundID Snail_Warning_Click = new("Snail_Warning_Click"), Bomb_Explode = new("Bomb_Explode"),
		King_Vulture_Tusk_Shoot = new("King_Vulture_Tusk_Shoot"), King_Vulture_Tusk_Out_Of_Terrain = new("King_Vulture_Tusk_Out_Of_Terrain"),
		King_Vulture_Tusk_Reattach = new("King_Vulture_Tusk_Reattach"), King_Vulture_Tusk_Impale_Creature = new("King_Vulture_Tusk_Impale_Creature"),
		Slugcat_Normal_Jump = new("Slugcat_Normal_Jump"), Gate_Clamp_Lock = new("Gate_Clamp_Lock");
}

public class MultiplayerUnlocks {
	public class SandboxUnlockID : ExtEnum<SandboxUnlockID> {
		public SandboxUnlockID(string value, bool register = false) : base(value, register) { }
		public static readonly SandboxUnlockID ScavengerBomb = new("ScavengerBomb");
	}
}

public class RainWorld {
	public void OnModsInit() => On.RainWorld.CallOnModsInit(this, self => { });
	public void PostModsInit() => On.RainWorld.CallPostModsInit(this, self => { });
}

public class ProcessManager { }

public class RainWorldGame {
	public World world;
	public RoomCamera[] cameras;
	int nextIssuedId;
	/// <summary>
	/// Only a world and one camera are made here, and the room comes from new Room, which sets
	/// world.abstractRoom; the game's constructor also loads the world, the players and much else.
	/// </summary>
	public RainWorldGame(ProcessManager manager) => On.RainWorldGame.CallCtor(this, manager, (self, m) => {
		self.world = new World();
		self.cameras = new[] { new RoomCamera() };
	});
	public EntityID GetNewID() => new(-1, ++nextIssuedId);
	public void Update() {
		cameras[0].room.Update();
		cameras[0].DrawUpdate(1f);
	}
}

public class World {
	public AbstractRoom abstractRoom;
}

public class AbstractRoom {
	public Room realizedRoom;
	public List<AbstractPhysicalObject> entities = new();
	public void AddEntity(AbstractPhysicalObject ent) => entities.Add(ent);
	public void RemoveEntity(AbstractPhysicalObject ent) => entities.Remove(ent);
}

public struct WorldCoordinate {
	public int room, x, y, abstractNode;
	public WorldCoordinate(int room, int x, int y, int abstractNode) { this.room = room; this.x = x; this.y = y; this.abstractNode = abstractNode; }
	public IntVector2 Tile => new(x, y);
	public string SaveToString() => $"{room}.{x}.{y}.{abstractNode}";
	public static WorldCoordinate FromString(string s) => s.Split('.').Select(int.Parse).ToArray() is var p ? new(p[0], p[1], p[2], p[3]) : default;
}

public struct EntityID {
	public int spawner, number;
	public EntityID(int spawner, int number) { this.spawner = spawner; this.number = number; }
	public override string ToString() => $"ID.{spawner}.{number}";
	public static EntityID FromString(string s) => new(int.Parse(s.Split('.')[1]), int.Parse(s.Split('.')[2]));
}

public class SaveState {
	public static AbstractPhysicalObject AbstractPhysicalObjectFromString(World world, string objString) {
		string[] p = objString.Split(new[] { "<oA>" }, StringSplitOptions.None);
		EntitySaveData data = new(new AbstractPhysicalObject.AbstractObjectType(p[1]), EntityID.FromString(p[0]), WorldCoordinate.FromString(p[2]), p.Length > 3 ? p[3] : "");
		return Content.fisobs.TryGetValue(p[1], out Fisob fisob) ? fisob.Parse(world, data, null) : new AbstractPhysicalObject(world, data.Type, null, data.Pos, data.ID);
	}
}

public class AbstractPhysicalObject {
	public class AbstractObjectType : ExtEnum<AbstractObjectType> {
		public AbstractObjectType(string value, bool register = false) : base(value, register) { }
		public static readonly AbstractObjectType Creature = new("Creature"), ScavengerBomb = new("ScavengerBomb");
	}

	public World world;
	public AbstractObjectType type;
	public PhysicalObject realizedObject;
	public WorldCoordinate pos;
	public EntityID ID;
	public AbstractPhysicalObject(World world, AbstractObjectType type, PhysicalObject realizedObject, WorldCoordinate pos, EntityID ID) {
		this.world = world; this.type = type; this.realizedObject = realizedObject; this.pos = pos; this.ID = ID;
	}
	public AbstractRoom Room => world.abstractRoom;
	/// <summary>
	/// Only ScavengerBomb gets a realized object here, so any other type stays unrealized unless a
	/// hook builds it; the game's Realize builds one for each of its own types.
	/// </summary>
	public virtual void Realize() => On.AbstractPhysicalObject.CallRealize(this, self => {
		if (self.realizedObject == null && self.type == AbstractObjectType.ScavengerBomb) self.realizedObject = new ScavengerBomb(self);
	});
	public void RealizeInRoom() {
		Realize();
		realizedObject?.PlaceInRoom(Room.realizedRoom);
	}
}

public class AbstractCreature : AbstractPhysicalObject {
	public AbstractCreature(World world, WorldCoordinate pos, EntityID ID) : base(world, AbstractObjectType.Creature, null, pos, ID) { }
}

public class UpdatableAndDeletable {
	public Room room;
	public bool slatedForDeletetion;
	public virtual void Update(bool eu) { }
	public virtual void Destroy() => slatedForDeletetion = true;
}

public interface IDrawable {
	void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
	void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
	void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);
	void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner);
}

public class CosmeticSprite : UpdatableAndDeletable, IDrawable {
	public Vector2 pos, lastPos, vel;
	public override void Update(bool eu) {
		lastPos = pos;
		pos += vel;
	}
	public virtual void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) { }
	public virtual void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) {
		if (slatedForDeletetion || rCam.room != room) sLeaser.CleanSpritesAndRemove();
	}
	public virtual void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette) { }
	public virtual void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner) {
		foreach (FSprite sprite in sLeaser.sprites) (newContatiner ?? rCam.ReturnFContainer("Foreground")).AddChild(sprite);
	}
}

public class LightSource : UpdatableAndDeletable {
	public Vector2? setPos;
	public float? setRad, setAlpha;
	public LightSource(Vector2 initPos, bool environmentalLight, Color color, UpdatableAndDeletable tiedToObject) { setPos = initPos; }
}

public class Explosion {
	public class ExplosionLight : LightSource {
		public int lifeTime;
		public ExplosionLight(Vector2 initPos, float rad, float alpha, int lifeTime, Color color) : base(initPos, false, color, null) {
			setRad = rad; setAlpha = alpha; this.lifeTime = lifeTime;
		}
		public override void Update(bool eu) {
			if (--lifeTime < 0) Destroy();
		}
	}
}

// A straight rope between its two ends; the game's also bends around corners of the terrain.
public class Rope {
	public Vector2 A, B;
	public Rope(Room room, Vector2 A, Vector2 B, float thickness) => Update(A, B);
	public void Update(Vector2 A, Vector2 B) { this.A = A; this.B = B; }
	public float totalLength => Vector2.Distance(A, B);
}

public class BodyChunk {
	public PhysicalObject owner;
	public Vector2 pos, lastPos, vel;
	public float rad, mass, loudness;
	public BodyChunk rotationChunk;
	public BodyChunk(PhysicalObject owner, int index, Vector2 pos, float rad, float mass) { this.owner = owner; this.pos = lastPos = pos; this.rad = rad; this.mass = mass; }
	public Vector2 Rotation => rotationChunk == null ? new Vector2(0f, 1f) : Custom.DirVec(pos, rotationChunk.pos);
}

public class PhysicalObject : UpdatableAndDeletable {
	public class BodyChunkConnection { }
	public class Appendage {
		public class Pos { public Appendage appendage; }
		public PhysicalObject owner;
		public Vector2 OnAppendagePosition(Pos pos) => owner.firstChunk.pos;
		public Vector2 OnAppendageDirection(Pos pos) => owner.firstChunk.Rotation;
	}
	public interface IHaveAppendages {
		void ApplyForceOnAppendage(Appendage.Pos pos, Vector2 force);
	}

	public AbstractPhysicalObject abstractPhysicalObject;
	public BodyChunk[] bodyChunks;
	public BodyChunkConnection[] bodyChunkConnections;
	public float airFriction = 0.999f, gravity = 0.9f, bounce, surfaceFriction = 0.5f, waterFriction = 0.9f, buoyancy;
	public int collisionLayer;
	public List<Creature.Grasp> grabbedBy = new();
	public GraphicsModule graphicsModule;
	public PhysicalObject(AbstractPhysicalObject abstractPhysicalObject) { this.abstractPhysicalObject = abstractPhysicalObject; }
	public BodyChunk firstChunk => bodyChunks[0];
	public float TotalMass => bodyChunks.Sum(c => c.mass);
	public bool OnGround(BodyChunk chunk) => room.GetTile(chunk.pos - new Vector2(0f, chunk.rad + 2f)).Solid;

	public void PlaceInRoom(Room placeRoom) {
		placeRoom.AddObject(this);
		foreach (BodyChunk chunk in bodyChunks) chunk.pos = chunk.lastPos = placeRoom.MiddleOfTile(abstractPhysicalObject.pos.Tile);
	}

	/// <summary>
	/// Here each chunk only falls, is slowed by water, ground or air friction, and bounces off
	/// solid tiles one axis at a time, and objects never push one another; in the game, body chunks
	/// also collide with other objects.
	/// </summary>
	public override void Update(bool eu) {
		foreach (BodyChunk c in bodyChunks) {
			c.lastPos = c.pos;
			c.vel.y -= gravity;
			c.vel *= room.PointSubmerged(c.pos) ? waterFriction : OnGround(c) ? surfaceFriction : airFriction;
			if (room.GetTile(c.pos + new Vector2(c.vel.x + Math.Sign(c.vel.x) * c.rad, 0f)).Solid) c.vel.x *= -bounce;
			else c.pos.x += c.vel.x;
			if (room.GetTile(c.pos + new Vector2(0f, c.vel.y + Math.Sign(c.vel.y) * c.rad)).Solid) c.vel.y *= -bounce;
			else c.pos.y += c.vel.y;
		}
	}

	public override void Destroy() {
		base.Destroy();
		foreach (Creature.Grasp grasp in grabbedBy) grasp.grabber.grasps[grasp.graspUsed] = null;
		grabbedBy.Clear();
	}
}

public class PlayerCarryableItem : PhysicalObject {
	public PlayerCarryableItem(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject) { }
}

public class ScavengerBomb : PlayerCarryableItem {
	public ScavengerBomb(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject) {
		bodyChunks = new[] { new BodyChunk(this, 0, default, 5f, 0.1f) };
		collisionLayer = 2;
	}
}

public class Creature : PhysicalObject {
	public class Grasp {
		public Creature grabber;
		public PhysicalObject grabbed;
		public int graspUsed;
		public Grasp(Creature grabber, PhysicalObject grabbed, int graspUsed) { this.grabber = grabber; this.grabbed = grabbed; this.graspUsed = graspUsed; }
	}
	public class DamageType : ExtEnum<DamageType> {
		public DamageType(string value) : base(value) { }
		public static readonly DamageType Stab = new("Stab");
	}

	public Grasp[] grasps = new Grasp[2];
	public float health = 1f;
	public int stun, deaf;
	public AbstractCreature killTag;
	public Creature(AbstractCreature abstractCreature, World world) : base(abstractCreature) {
		bodyChunks = new[] { new BodyChunk(this, 0, default, 10f, 0.7f) };
		collisionLayer = 1;
	}
	public AbstractCreature abstractCreature => abstractPhysicalObject as AbstractCreature;
	public BodyChunk mainBodyChunk => bodyChunks[0];

	public override void Update(bool eu) {
		base.Update(eu);
		stun = Math.Max(0, stun - 1);
		deaf = Math.Max(0, deaf - 1);
	}

	public void Grab(PhysicalObject obj, int graspUsed) {
		grasps[graspUsed] = new Grasp(this, obj, graspUsed);
		obj.grabbedBy.Add(grasps[graspUsed]);
	}

	/// <summary>
	/// Health drops by the damage exactly as passed, and stun becomes the larger of the current
	/// stun and stunBonus; the game first scales both by the creature's resistances.
	/// </summary>
	public void Violence(BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos hitAppendage, DamageType type, float damage, float stunBonus) {
		health -= damage;
		stun = Math.Max(stun, (int)stunBonus);
	}
	public void Deafen(int df) => deaf = Math.Max(deaf, df);
	public void SetKillTag(AbstractCreature killer) => killTag = killer;
}

public class PlayerState {
	public int playerNumber;
}

public class GraphicsModule { }

public class PlayerGraphics : GraphicsModule {
	public int swallowing;
}

public class Player : Creature {
	public struct InputPackage {
		public int x, y;
		public bool jmp, thrw, pckp;
	}
	public enum ObjectGrabability { CantGrab, OneHand }
	public class BodyModeIndex : ExtEnum<BodyModeIndex> {
		public BodyModeIndex(string value) : base(value) { }
		public static readonly BodyModeIndex ClimbingOnBeam = new("ClimbingOnBeam"), WallClimb = new("WallClimb");
	}

	public InputPackage[] input = new InputPackage[2];
	public PlayerState playerState = new();
	public BodyModeIndex bodyMode;
	public int lowerBodyFramesOffGround, upperBodyFramesOffGround;
	public Player(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) {
		bodyChunks = new[] { new BodyChunk(this, 0, default, 9f, 0.35f), new BodyChunk(this, 1, default, 8f, 0.35f) };
		graphicsModule = new PlayerGraphics();
	}

	public override void Update(bool eu) {
		bodyChunks[0].vel = bodyChunks[1].vel = (bodyChunks[0].vel + bodyChunks[1].vel) / 2f;
		base.Update(eu);
		// The upper chunk is pinned 17 pixels straight above the lower one, whereas the game joins
		// the two chunks with a connection that lets the body bend and tilt.
		bodyChunks[0].pos = bodyChunks[1].pos + new Vector2(0f, 17f);
		bodyChunks[0].vel = bodyChunks[1].vel;
		lowerBodyFramesOffGround = OnGround(bodyChunks[1]) ? 0 : lowerBodyFramesOffGround + 1;
		upperBodyFramesOffGround = OnGround(bodyChunks[0]) ? 0 : upperBodyFramesOffGround + 1;
		for (int i = 0; i < grasps.Length; i++) {
			if (grasps[i] == null) continue;
			grasps[i].grabbed.firstChunk.pos = mainBodyChunk.pos + new Vector2(i == 0 ? 8f : -8f, -4f);
			grasps[i].grabbed.firstChunk.vel = mainBodyChunk.vel;
		}
	}

	public ObjectGrabability Grabability(PhysicalObject obj) {
		// Every object counts as one-handed here unless a Fisobs property changes it; the game
		// chooses grabability by object type.
		ObjectGrabability grabability = ObjectGrabability.OneHand;
		Content.Properties(obj)?.Grabability(this, ref grabability);
		return grabability;
	}

	public bool IsObjectThrowable(PhysicalObject obj) {
		bool throwable = true;
		Content.Properties(obj)?.Throwable(this, ref throwable);
		return throwable;
	}
}

public class Scavenger : Creature {
	public Vector2 HeadLookDir;
	public Scavenger(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { }

	public int CollectScore(PhysicalObject obj, bool weaponFiltered) {
		// Scores start at 0 for every object and change only through Fisobs properties; the game
		// scores its own items by type.
		int score = 0;
		Content.Properties(obj)?.ScavCollectScore(this, ref score);
		return score;
	}

	public int WeaponScore(PhysicalObject obj, bool pickupDropInsteadOfWeaponSelection) {
		int score = 0;
		if (pickupDropInsteadOfWeaponSelection) Content.Properties(obj)?.ScavWeaponPickupScore(this, ref score);
		else Content.Properties(obj)?.ScavWeaponUseScore(this, ref score);
		return score;
	}
}

public class Room {
	public class Tile {
		public enum TerrainType { Air, Solid }
		public TerrainType Terrain;
		public bool Solid => Terrain == TerrainType.Solid;
	}

	public RainWorldGame game;
	public World world;
	public AbstractRoom abstractRoom;
	public bool[,] solid;
	public float floatWaterLevel = -1f;
	public List<UpdatableAndDeletable> updateList = new();
	public List<SoundID> soundsPlayed = new();
	bool loaded;

	public Room(RainWorldGame game, int width, int height) {
		this.game = game;
		world = game.world;
		abstractRoom = world.abstractRoom = new AbstractRoom { realizedRoom = this };
		solid = new bool[width, height];
		for (int x = 0; x < width; x++) for (int y = 0; y < height; y++) solid[x, y] = x == 0 || y == 0 || x == width - 1 || y == height - 1;
	}

	public void AddObject(UpdatableAndDeletable obj) {
		obj.room = this;
		updateList.Add(obj);
	}

	public void Update() {
		for (int i = 0; i < updateList.Count; i++) if (!updateList[i].slatedForDeletetion) updateList[i].Update(false);
		updateList.RemoveAll(obj => obj.slatedForDeletetion);
	}

	public void Loaded() {
		if (loaded) return;
		loaded = true;
		foreach (AbstractPhysicalObject entity in abstractRoom.entities.ToList()) if (entity.realizedObject == null) entity.RealizeInRoom();
	}

	public IntVector2 GetTilePosition(Vector2 pos) => new(Math.Max(0, Math.Min(solid.GetLength(0) - 1, (int)Math.Floor(pos.x / 20f))), Math.Max(0, Math.Min(solid.GetLength(1) - 1, (int)Math.Floor(pos.y / 20f))));
	public Tile GetTile(Vector2 pos) {
		IntVector2 t = GetTilePosition(pos);
		return new Tile { Terrain = solid[t.x, t.y] ? Tile.TerrainType.Solid : Tile.TerrainType.Air };
	}
	public Vector2 MiddleOfTile(IntVector2 pos) => new(pos.x * 20f + 10f, pos.y * 20f + 10f);
	public Vector2 MiddleOfTile(Vector2 pos) => MiddleOfTile(GetTilePosition(pos));
	public bool PointSubmerged(Vector2 pos) => pos.y < floatWaterLevel;
	/// <summary>
	/// The sound is only appended to soundsPlayed, so callers can read which sounds played; the
	/// game plays it through its audio system.
	/// </summary>
	public void PlaySound(SoundID soundId, BodyChunk chunk, bool loop = false, float vol = 1f, float pitch = 1f) => soundsPlayed.Add(soundId);
	public void PlaySound(SoundID soundId, Vector2 pos) => soundsPlayed.Add(soundId);
	public void ScreenMovement(Vector2? pos, Vector2 bump, float shake) => game.cameras[0].screenShake = shake;
}

public struct RoomPalette {
	public Color blackColor;
}

public class RoomCamera {
	public class SpriteLeaser {
		public IDrawable drawableObject;
		public FSprite[] sprites;
		public bool deleteMeNextFrame;
		public SpriteLeaser(IDrawable obj, RoomCamera rCam) {
			drawableObject = obj;
			obj.InitiateSprites(this, rCam);
			obj.ApplyPalette(this, rCam, rCam.currentPalette);
		}
		public void CleanSpritesAndRemove() {
			deleteMeNextFrame = true;
			foreach (FSprite sprite in sprites) sprite.RemoveFromContainer();
		}
	}

	public Room room;
	public Vector2 pos;
	public float screenShake;
	public RoomPalette currentPalette = new() { blackColor = new Color(0.01f, 0.01f, 0.01f) };
	public List<SpriteLeaser> spriteLeasers = new();
	readonly Dictionary<string, FContainer> containers = new();
	public FContainer ReturnFContainer(string layerName) => containers.TryGetValue(layerName, out FContainer c) ? c : containers[layerName] = new FContainer();

	public void DrawUpdate(float timeStacker) {
		spriteLeasers.RemoveAll(l => l.deleteMeNextFrame || ((UpdatableAndDeletable)l.drawableObject).slatedForDeletetion);
		foreach (IDrawable obj in room.updateList.OfType<IDrawable>().Where(d => !spriteLeasers.Any(l => l.drawableObject == d)).ToList()) spriteLeasers.Add(new SpriteLeaser(obj, this));
		foreach (SpriteLeaser sLeaser in spriteLeasers) sLeaser.drawableObject.DrawSprites(sLeaser, this, timeStacker, pos);
	}
}

public static class SharedPhysics {
	public struct CollisionResult {
		public PhysicalObject obj;
		public BodyChunk chunk;
		public PhysicalObject.Appendage.Pos onAppendagePos;
		public bool hitSomething;
		public Vector2 collisionPoint;
	}

	public static Vector2? ExactTerrainRayTracePos(Room room, Vector2 startPos, Vector2 endPos) {
		float dist = Vector2.Distance(startPos, endPos);
		for (float d = 0f; d <= dist; d += 1f) {
			Vector2 p = Vector2.Lerp(startPos, endPos, dist == 0f ? 1f : d / dist);
			if (room.GetTile(p).Solid) return p;
		}
		return null;
	}

	/// <summary>
	/// projTracer and hitAppendages are ignored, so onAppendagePos always stays null; the game also
	/// checks appendages when hitAppendages is true.
	/// </summary>
	public static CollisionResult TraceProjectileAgainstBodyChunks(object projTracer, Room room, Vector2 lastPos, ref Vector2 pos, float rad, int collisionLayer, PhysicalObject exemptObject, bool hitAppendages) {
		CollisionResult result = default;
		float first = float.MaxValue;
		Vector2 d = pos - lastPos;
		float len2 = d.x * d.x + d.y * d.y;
		foreach (PhysicalObject obj in room.updateList.OfType<PhysicalObject>().Where(o => o != exemptObject && o.collisionLayer == collisionLayer && !o.slatedForDeletetion)) {
			foreach (BodyChunk chunk in obj.bodyChunks) {
				float t = len2 == 0f ? 0f : Mathf.Clamp01(((chunk.pos.x - lastPos.x) * d.x + (chunk.pos.y - lastPos.y) * d.y) / len2);
				Vector2 p = lastPos + d * t;
				if (t < first && Vector2.Distance(p, chunk.pos) < rad + chunk.rad) {
					first = t;
					result = new CollisionResult { obj = obj, chunk = chunk, hitSomething = true, collisionPoint = p };
				}
			}
		}
		if (result.hitSomething) pos = result.collisionPoint;
		return result;
	}
}

public static class ModManager {
	public class Mod {
		public string id, path;
	}
	public static List<Mod> ActiveMods = new();
}

public static class MachineConnector {
	static readonly Dictionary<string, OptionInterface> registered = new();
	public static void SetRegisteredOI(string modID, OptionInterface oi) => registered[modID] = oi;
	public static OptionInterface GetRegisteredOI(string modID) => registered.TryGetValue(modID, out OptionInterface oi) ? oi : null;
}

public class OptionInterface {
	public class ConfigHolder {
		/// <summary>
		/// A new Configurable is made with the default value and nothing else; the game's
		/// ConfigHolder also registers it under its key, so the value is saved and loaded with the
		/// mod's config.
		/// </summary>
		public Configurable<T> Bind<T>(string key, T defaultValue) => new(key, defaultValue);
	}
	public ConfigHolder config = new();
	public OpTab[] Tabs;
	public virtual void Initialize() { }
}

public abstract class ConfigurableBase {
	public string key;
	public abstract object BoxedValue { get; set; }
}

public class Configurable<T> : ConfigurableBase {
	public T Value;
	public Configurable(string key, T defaultValue) { this.key = key; Value = defaultValue; }
	public override object BoxedValue { get => Value; set => Value = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture); }
}

namespace Menu.Remix.MixedUI {
	public class OpTab {
		public string name;
		public List<UIelement> items = new();
		public OpTab(OptionInterface owner, string name = "") { this.name = name; }
		public void AddItems(params UIelement[] elements) => items.AddRange(elements);
	}

	public abstract class UIelement {
		public string description;
	}

	public class OpLabel : UIelement {
		public string text;
		public OpLabel(float posX, float posY, string text = "TEXT", bool bigText = false) { this.text = text; }
		public OpLabel(Vector2 pos, Vector2 size, string text = "TEXT", FLabelAlignment alignment = FLabelAlignment.Center, bool bigText = false, FTextParams textParams = null) { this.text = text; }
	}

	public abstract class UIconfig : UIelement {
		public ConfigurableBase cfgEntry;
		protected UIconfig(ConfigurableBase config) { cfgEntry = config; }
		public string value { get => Convert.ToString(cfgEntry.BoxedValue, CultureInfo.InvariantCulture); set => cfgEntry.BoxedValue = value; }
	}

	public class OpCheckBox : UIconfig {
		public OpCheckBox(Configurable<bool> config, Vector2 pos) : base(config) { }
	}

	public class OpTextBox : UIconfig {
		public OpTextBox(ConfigurableBase config, Vector2 pos, float sizeX) : base(config) { }
	}
}

namespace Expedition {
	public static class ExpeditionGame {
		public static List<string> activeUnlocks = new();
	}
}

namespace Modding.Expedition {
	public abstract class CustomPerk {
		public abstract string ID { get; }
		public abstract string DisplayName { get; }
		public abstract string Description { get; }
		public abstract string ManualDescription { get; }
		public abstract string SpriteName { get; }
		public abstract Color Color { get; }
		public abstract bool UnlockedByDefault { get; }
	}

	public static class CustomPerks {
		public static List<CustomPerk> perks = new();
		public static void Register(params CustomPerk[] newPerks) => perks.AddRange(newPerks);
	}
}

namespace RWCustom {
	public struct IntVector2 {
		public int x, y;
		public IntVector2(int x, int y) { this.x = x; this.y = y; }
	}

	// Angles in degrees, clockwise from straight up.
	public static class Custom {
		public static float VecToDeg(Vector2 v) => (float)(Math.Atan2(v.x, v.y) * 180.0 / Math.PI);
		public static Vector2 DegToVec(float deg) => new((float)Math.Sin(deg * Math.PI / 180.0), (float)Math.Cos(deg * Math.PI / 180.0));
		public static Vector2 DirVec(Vector2 from, Vector2 to) => (to - from).normalized;
		public static Vector2 PerpendicularVector(Vector2 v) => new Vector2(-v.y, v.x).normalized;
		public static bool DistLess(Vector2 a, Vector2 b, float dist) => Vector2.Distance(a, b) < dist;
		public static Vector2 rotateVectorDeg(Vector2 vec, float degAng) => DegToVec(VecToDeg(vec) + degAng) * vec.magnitude;
	}
}

namespace HUD {
	public class HUD { }
}

namespace MoreSlugcats {
	public static class MoreSlugcatsEnums { }
}
