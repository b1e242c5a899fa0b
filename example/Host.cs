// The start: does the host's part (BepInEx loading the plug-in, Rain World starting it and running a game in a small test
// room), then runs one command or frame for each line of standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using BepInEx.Bootstrap;
using DinoLib;
using Expedition;
using Fisobs.Core;
using ExpeditionEnhanced;
using Menu.Remix.MixedUI;
using Modding.Expedition;
using Super_Shotgun;
using UnityEngine;

/// <summary>
/// One test session: the static part loads the plug-in once per process, and each start replaces
/// game, room, player and creature, which the other commands need.
/// </summary>
public class Host {
	public static readonly RainWorld rainWorld = new();
	/// <summary>
	/// The mod folder next to the program; SetActiveMods reads modinfo.json from it and gives it as
	/// this mod's path.
	/// </summary>
	public static readonly string modPath = Path.Combine(AppContext.BaseDirectory, "mod");

	public RainWorldGame game;
	public Room room;
	public Player player;
	public Creature creature;
	/// <summary>
	/// Counts the Status lines since the last start; Start resets it and Status raises it.
	/// </summary>
	int frame;

	public static void Main() {
		Host host = new();
		// The static constructor has run before Main, so these lists show what loading the plug-in
		// registered.
		Console.WriteLine($"loaded {SuperShotgunMain.GUID} {SuperShotgunMain.Version}; items {string.Join(", ", Content.fisobs.Keys)}; perks {string.Join(", ", CustomPerks.perks.Select(p => p.ID))}");
		for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine(host.Run(line));
	}

	/// <summary>
	/// The plug-in is loaded first, so whatever its Awake and OnEnable set up is in place before
	/// the game's mod-init steps run with the active-mod list.
	/// </summary>
	static Host() {
		Chainloader.LoadPlugin(typeof(SuperShotgunMain));
		SetActiveMods(true);
		rainWorld.OnModsInit();
		rainWorld.PostModsInit();
	}

	// This mod, from its modinfo.json, and the three mods it uses.
	public static void SetActiveMods(bool expeditionEnhanced) {
		using JsonDocument modInfo = JsonDocument.Parse(File.ReadAllText(Path.Combine(modPath, "modinfo.json")));
		// This mod comes first and is the only one with a path; with false the list is this mod,
		// fisobs and improved-input-config.
		ModManager.ActiveMods = new[] { "fisobs", "improved-input-config", "expeditionenhanced" }.Where(id => expeditionEnhanced || id != "expeditionenhanced")
			.Select(id => new ModManager.Mod { id = id }).Prepend(new ModManager.Mod { id = modInfo.RootElement.GetProperty("id").GetString(), path = modPath }).ToList();
	}

	// One command or one frame; what it prints, or why it can't be done.
	public string Run(string line) {
		// A blank line gives no words, so the switch gets null and Frames runs one frame with no
		// input.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			// A missing argument throws an index error, which the catch below reports.
			return words.FirstOrDefault() switch {
				"opt" => Option(words[1], words[2]),
				"start" => Start(words.Length > 1 && words[1] == "expedition"),
				"give" => Give(words[1], words.Length > 2 ? words[2] : null),
				"save" => Save(),
				_ => Frames(words)
			};
		}
		catch (Exception e) {
			// Every failure becomes one output line, so the input loop keeps going.
			return $"can't do '{line}': {e.Message}";
		}
	}

	string Option(string key, string value) {
		OptionInterface options = MachineConnector.GetRegisteredOI(SuperShotgunMain.GUID);
		// The option tabs are built on the first opt command only.
		if (options.Tabs == null) options.Initialize();
		UIconfig element = options.Tabs.SelectMany(tab => tab.items).OfType<UIconfig>().FirstOrDefault(e => e.cfgEntry.key == key) ?? throw new ArgumentException("no option " + key);
		element.value = value;
		// It echoes the element's value after the set, as the element stored it.
		return $"option {key} = {element.value}";
	}

	string Start(bool expedition) {
		game = new RainWorldGame(new ProcessManager());
		room = new Room(game, 40, 15);
		game.cameras[0].room = room;
		player = new Player(new AbstractCreature(game.world, new WorldCoordinate(0, 5, 1, -1), game.GetNewID()), game.world);
		player.PlaceInRoom(room);
		creature = new Creature(new AbstractCreature(game.world, new WorldCoordinate(0, 15, 1, -1), game.GetNewID()), game.world);
		creature.PlaceInRoom(room);
		// All custom perks are unlocked before the expedition start and before room.Loaded.
		if (expedition) {
			ExpeditionGame.activeUnlocks = CustomPerks.perks.Select(perk => perk.ID).ToList();
			EECustomPerk.StartExpedition(room, player.abstractPhysicalObject.pos);
		}
		room.Loaded();
		frame = 0;
		return "room: " + string.Join(", ", room.updateList.Select(obj => obj.GetType().Name));
	}

	string Give(string item, string ammo) {
		WorldCoordinate pos = player.abstractPhysicalObject.pos;
		string type = item == "bomb" ? "ScavengerBomb" : item == "shotgun" ? "SuperShotgun" : throw new ArgumentException("no item " + item);
		// With an ammo word, the item is built by parsing a save string of ID, type, position and
		// ammo joined by <oA>, so it goes through the item's own parsing; "give shotgun 3" passes
		// ammo 3.
		AbstractPhysicalObject obj = ammo != null ? SaveState.AbstractPhysicalObjectFromString(game.world, string.Join("<oA>", game.GetNewID(), type, pos.SaveToString(), ammo))
			: new AbstractPhysicalObject(game.world, new AbstractPhysicalObject.AbstractObjectType(type), null, pos, game.GetNewID());
		room.abstractRoom.AddEntity(obj);
		obj.RealizeInRoom();
		// The last entity is the one just added.
		PhysicalObject realized = room.abstractRoom.entities.Last().realizedObject;
		// This scavenger is never placed in the room; it only answers the score questions.
		Scavenger scavenger = new(new AbstractCreature(game.world, pos, game.GetNewID()), game.world);
		Player.ObjectGrabability grab = player.Grabability(realized);
		string said = $"{realized.GetType().Name}{(realized is Shotgun gun ? " ammo " + gun.Abstr.Ammo : "")}: throwable {player.IsObjectThrowable(realized)}, grab {grab}, "
			+ $"scavenger scores collect {scavenger.CollectScore(realized, false)} pickup {scavenger.WeaponScore(realized, true)} use {scavenger.WeaponScore(realized, false)}";
		// -1 when both hands are full.
		int hand = Array.IndexOf(player.grasps, null);
		if (grab == Player.ObjectGrabability.CantGrab || hand < 0) return said + "; can't be grabbed now, left in the room";
		player.Grab(realized, hand);
		return said + "; in hand " + hand;
	}

	string Save() {
		string saved = (Held<Shotgun>() ?? throw new InvalidOperationException("no shotgun in hand")).abstractPhysicalObject.ToString();
		// The saved string is parsed back and cast to AbstractGun, so a parse that gives another
		// type throws here.
		return $"saved {saved}; parsed again: ammo {((AbstractGun)SaveState.AbstractPhysicalObjectFromString(game.world, saved)).Ammo}";
	}

	// x=-1|0|1 y=-1|0|1 jmp thrw pckp key=C mouse=X,Y click *N
	string Frames(string[] words) {
		// Every word is parsed before the game check, so a bad word is reported even before start.
		Player.InputPackage input = new();
		HashSet<KeyCode> keys = new();
		int count = 1;
		foreach (string word in words) {
			string[] kv = word.Split('=');
			switch (kv[0]) {
				case "x": input.x = int.Parse(kv[1]); break;
				case "y": input.y = int.Parse(kv[1]); break;
				case "jmp": input.jmp = true; break;
				case "thrw": input.thrw = true; break;
				case "pckp": input.pckp = true; break;
				case "key": keys.Add(Enum.Parse<KeyCode>(kv[1])); break;
				case "click": keys.Add(KeyCode.Mouse0); break;
				case "mouse": Input.mousePosition = new Vector3(float.Parse(kv[1].Split(',')[0]), float.Parse(kv[1].Split(',')[1]), 0f); break;
				// A "*N" word sets the frame count, and the last one wins; a key word with no "="
				// part throws in its case above.
				default: count = word.StartsWith('*') ? int.Parse(word[1..]) : throw new ArgumentException("unknown input " + word); break;
			}
		}
		if (game == null) throw new InvalidOperationException("no game yet: start first");
		List<string> lines = new();
		for (int i = 0; i < count; i++) {
			// The previous frame's input moves to slot 1, so the same input repeated over *N
			// frames counts as held, not pressed again.
			player.input[1] = player.input[0];
			player.input[0] = input;
			Input.keys = keys;
			game.Update();
			lines.Add(Status());
		}
		return string.Join(Environment.NewLine, lines);
	}

	string Status() {
		Shotgun gun = Held<Shotgun>();
		MeatHook hook = gun?.hook;
		string status = $"frame {++frame}: ammo {gun?.Abstr.Ammo} reload {gun?.Counter} aim {gun?.aimDir} bullets {room.updateList.OfType<Bullet>().Count()} creature {creature.health:F2}"
			+ $" hook {(hook == null ? "none" : $"{Element(hook)} at {hook.pos} rope {hook.rope.segmentDst:F3}/{hook.rope.rigidity:F3}")} player {player.mainBodyChunk.pos} vel {player.mainBodyChunk.vel}"
			+ $" deaf {player.deaf} hands {string.Join(",", player.grasps.Select(g => g?.grabbed.GetType().Name ?? "-"))} sprite {Element(gun)} sounds {string.Join(",", room.soundsPlayed)}";
		// Clearing makes each line show only the sounds of its own frame.
		room.soundsPlayed.Clear();
		return status;
	}

	/// <summary>
	/// The name of the first sprite drawn for obj, or null when the camera draws nothing for it.
	/// </summary>
	string Element(IDrawable obj) => game.cameras[0].spriteLeasers.FirstOrDefault(l => l.drawableObject == obj)?.sprites[0].element.name;

	/// <summary>
	/// The first grasped object of type T, or null when there is no player or no such object.
	/// </summary>
	T Held<T>() where T : class => player?.grasps.Select(g => g?.grabbed).OfType<T>().FirstOrDefault();
}
