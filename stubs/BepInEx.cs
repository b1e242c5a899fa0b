// Stand-in for BepInEx, the plug-in loader: the plug-in attributes, and a chainloader that loads a plug-in as BepInEx does.
using System;
using System.Reflection;
using UnityEngine;

namespace BepInEx {
	public class BaseUnityPlugin : MonoBehaviour { }

	[AttributeUsage(AttributeTargets.Class)]
	public class BepInPlugin : Attribute {
		/// <summary>
		/// The GUID, name and version are ignored here; BepInEx's attribute keeps them as GUID,
		/// Name and Version properties.
		/// </summary>
		public BepInPlugin(string GUID, string Name, string Version) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class BepInDependency : Attribute {
		public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }
		public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency) { }
	}
}

namespace BepInEx.Bootstrap {
	public static class Chainloader {
		public static BaseUnityPlugin LoadPlugin(Type type) {
			if (type.GetCustomAttribute<BepInPlugin>() == null) throw new ArgumentException(type + " is not a BepInEx plug-in");
			BaseUnityPlugin plugin = (BaseUnityPlugin)Activator.CreateInstance(type);
			foreach (string message in new[] { "Awake", "OnEnable" }) type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(plugin, null);
			return plugin;
		}
	}
}
