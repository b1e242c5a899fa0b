// Stand-in for Futile, the sprite engine Rain World draws with: atlases read by element name, sprites, meshes, containers.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Futile {
	public static FAtlasManager atlasManager = new();
}

public class FAtlasElement {
	public string name;
}

public class FAtlasManager {
	readonly Dictionary<string, FAtlasElement> elements = new() { ["Futile_White"] = new FAtlasElement { name = "Futile_White" } };

	public void LoadAtlas(string atlasPath) {
		string file = ModManager.ActiveMods.Where(m => m.path != null).Select(m => Path.Combine(m.path, atlasPath + ".txt")).FirstOrDefault(File.Exists)
			?? throw new FileNotFoundException("Couldn't load the atlas " + atlasPath);
		// Only element names are read from the atlas file; Futile also loads the texture and
		// frames.
		foreach (Match match in Regex.Matches(File.ReadAllText(file), "\"([^\"]+)\\.png\"\\s*:\\s*\\{")) {
			elements[match.Groups[1].Value] = new FAtlasElement { name = match.Groups[1].Value };
		}
	}

	public FAtlasElement GetElementWithName(string elementName)
		=> elements.TryGetValue(elementName, out FAtlasElement element) ? element : throw new KeyNotFoundException("Couldn't find element named '" + elementName + "'");
}

public class FNode {
	public float x, y, rotation, scaleX = 1f, scaleY = 1f;
	public FContainer container;
	public float scale { get => scaleX; set => scaleX = scaleY = value; }
	public void RemoveFromContainer() => container = null;
}

public class FContainer : FNode {
	/// <summary>
	/// Only the parent is set here; Futile also adds the node to the container's children.
	/// </summary>
	public void AddChild(FNode node) => node.container = this;
}

public class FFacetElementNode : FNode {
	public FAtlasElement element;
}

public class FSprite : FFacetElementNode {
	public float anchorX = 0.5f, anchorY = 0.5f;
	public Color color = Color.white;
	public FSprite(string elementName, bool quadType = true) { element = Futile.atlasManager.GetElementWithName(elementName); }
}

public class TriangleMesh : FSprite {
	public Vector2[] vertices;
	public TriangleMesh(int vertexCount) : base("Futile_White") { vertices = new Vector2[vertexCount]; }
	public static TriangleMesh MakeLongMesh(int segments, bool pointyTip, bool customColor) => new(segments * 4);
	public void MoveVertice(int ind, Vector2 pos) => vertices[ind] = pos;
}

public enum FLabelAlignment { Center, Left, Right }

public class FTextParams { }
