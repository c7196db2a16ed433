// Stand-in for 2D Toolkit (tk2d) sprites and text: sprite collections and definitions with bounds, sprites holding
// colour, scale and the current sprite, the text mesh, and the sprite animator (only its GameObject is used).
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
	public Vector3[] boundsData = { Vector3.zero, Vector3.zero }, untrimmedBoundsData = { Vector3.zero, Vector3.zero }; // centre, size
	public Bounds GetBounds() => new Bounds(boundsData[0], boundsData[1]);
	public Bounds GetUntrimmedBounds() => new Bounds(untrimmedBoundsData[0], untrimmedBoundsData[1]);
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public tk2dSpriteCollectionData inst => this;
	public int GetSpriteIdByName(string name) => System.Math.Max(0, System.Array.FindIndex(spriteDefinitions, d => d.name == name));
	public tk2dSpriteDefinition GetSpriteDefinition(string name) => System.Array.Find(spriteDefinitions, d => d.name == name);
}

public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public int spriteId;
	public Color color { get; set; } = Color.white;
	public Vector3 scale { get; set; } = Vector3.one;
	public tk2dSpriteDefinition GetCurrentSpriteDef() => Collection == null || spriteId < 0 || spriteId >= Collection.inst.spriteDefinitions.Length ? null : Collection.inst.spriteDefinitions[spriteId];
	public void SetSprite(string name) => spriteId = Collection.GetSpriteIdByName(name);
}

public class tk2dSprite : tk2dBaseSprite { }
public class tk2dSlicedSprite : tk2dBaseSprite { }
public class tk2dSpriteAnimator : MonoBehaviour { }

public class tk2dTextMesh : MonoBehaviour
{
	public string text { get; set; } = "";
	public Color color { get; set; } = Color.white;
	public Vector3 scale { get; set; } = Vector3.one;
}
