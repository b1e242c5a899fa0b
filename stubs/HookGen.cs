// Stand-in for HOOKS-Assembly-CSharp, the On.* events that MonoMod's HookGen makes for Rain World: the hook added last
// is called first, and the innermost orig is the game's own body.
using System;

namespace On {
	static class Hooks {
		internal static O Chain<H, O>(H hooks, O body, Func<H, O, O> bind) where H : Delegate {
			if (hooks != null) foreach (H hook in hooks.GetInvocationList()) body = bind(hook, body);
			return body;
		}
	}

	public static class RainWorld {
		public delegate void orig_OnModsInit(global::RainWorld self);
		public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
		public delegate void orig_PostModsInit(global::RainWorld self);
		public delegate void hook_PostModsInit(orig_PostModsInit orig, global::RainWorld self);
		public static event hook_OnModsInit OnModsInit;
		public static event hook_PostModsInit PostModsInit;
		/// <summary>
		/// The game stub hands its own body in here and calls it through the chain, whereas HookGen
		/// detours the game's method, so there the hooks run whenever the game calls it.
		/// </summary>
		internal static void CallOnModsInit(global::RainWorld self, orig_OnModsInit body) => Hooks.Chain(OnModsInit, body, (h, o) => s => h(o, s))(self);
		internal static void CallPostModsInit(global::RainWorld self, orig_PostModsInit body) => Hooks.Chain(PostModsInit, body, (h, o) => s => h(o, s))(self);
	}

	public static class RainWorldGame {
		public delegate void orig_ctor(global::RainWorldGame self, global::ProcessManager manager);
		public delegate void hook_ctor(orig_ctor orig, global::RainWorldGame self, global::ProcessManager manager);
		public static event hook_ctor ctor;
		internal static void CallCtor(global::RainWorldGame self, global::ProcessManager manager, orig_ctor body) => Hooks.Chain(ctor, body, (h, o) => (s, m) => h(o, s, m))(self, manager);
	}

	public static class AbstractPhysicalObject {
		public delegate void orig_Realize(global::AbstractPhysicalObject self);
		public delegate void hook_Realize(orig_Realize orig, global::AbstractPhysicalObject self);
		public static event hook_Realize Realize;
		internal static void CallRealize(global::AbstractPhysicalObject self, orig_Realize body) => Hooks.Chain(Realize, body, (h, o) => s => h(o, s))(self);
	}
}
