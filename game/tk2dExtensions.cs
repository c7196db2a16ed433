/*
 * Extension helpers for 2D Toolkit text meshes, sprites, animators, sprite collections, sprite
 * definitions and UI layouts. They change one colour channel or scale axis at a time, toggle
 * visibility, and read sizes. Sizes come either from world-space renderer bounds or from sprite
 * definition bounds.
 */
using UnityEngine;

public static class tk2dExtensions
{
	public static void SetAlpha(this tk2dTextMesh t, float newAlpha)
	{
		// color is a struct property, so the channel is changed on a local copy and the whole
		// colour is assigned back. The other three channels keep their values.
		Color color = t.color;
		color.a = newAlpha;
		t.color = color;
	}

	public static void SetRed(this tk2dTextMesh t, float newRed)
	{
		Color color = t.color;
		color.r = newRed;
		t.color = color;
	}

	public static void SetGreen(this tk2dTextMesh t, float newGreen)
	{
		Color color = t.color;
		color.g = newGreen;
		t.color = color;
	}

	public static void SetBlue(this tk2dTextMesh t, float newBlue)
	{
		Color color = t.color;
		color.b = newBlue;
		t.color = color;
	}

	public static void SetColor(this tk2dTextMesh t, Color newColor)
	{
		t.color = newColor;
	}
	public static void SetColor(this tk2dTextMesh t, float newRed, float newGreen, float newBlue)
	{
		// Replaces red, green and blue while keeping the current alpha.
		Color color = t.color;
		color.r = newRed;
		color.g = newGreen;
		color.b = newBlue;
		t.color = color;
	}

	public static void SetScaleX(this tk2dTextMesh t, float newScaleX)
	{
		// scale is also a struct, so a new vector is built that keeps the untouched axes.
		t.scale = new Vector3(newScaleX, t.scale.y, t.scale.z);
	}

	public static void SetScaleY(this tk2dTextMesh t, float newScaleY)
	{
		t.scale = new Vector3(t.scale.x, newScaleY, t.scale.z);
	}

	public static void SetScaleZ(this tk2dTextMesh t, float newScaleZ)
	{
		t.scale = new Vector3(t.scale.x, t.scale.y, newScaleZ);
	}

	public static void SetScaleXY(this tk2dTextMesh t, float newScaleX, float newScaleY)
	{
		t.scale = new Vector3(newScaleX, newScaleY, t.scale.z);
	}

	public static void SetVisible(this tk2dTextMesh t, bool isVisible)
	{
		// Deactivates the whole GameObject, which also hides its children and stops their updates.
		t.gameObject.SetActive(isVisible);
	}


	public static float GetWidth(this tk2dBaseSprite sprite)
	{
		// Renderer bounds are world-space and axis-aligned. This width therefore includes
		// transform scale and grows when the sprite is rotated.
		return sprite.GetComponent<Renderer>().bounds.size.x;
	}

	public static float GetHeight(this tk2dBaseSprite sprite)
	{
		return sprite.GetComponent<Renderer>().bounds.size.y;
	}

	/// <summary>
	/// Uses the same copy-and-write-back steps as the text mesh version.
	/// </summary>
	public static void SetAlpha(this tk2dBaseSprite t, float newAlpha)
	{
		Color color = t.color;
		color.a = newAlpha;
		t.color = color;
	}

	public static void SetRed(this tk2dBaseSprite t, float newRed)
	{
		Color color = t.color;
		color.r = newRed;
		t.color = color;
	}

	public static void SetGreen(this tk2dBaseSprite t, float newGreen)
	{
		Color color = t.color;
		color.g = newGreen;
		t.color = color;
	}

	public static void SetBlue(this tk2dBaseSprite t, float newBlue)
	{
		Color color = t.color;
		color.b = newBlue;
		t.color = color;
	}

	public static void SetColor(this tk2dBaseSprite t, Color newColor)
	{
		t.color = newColor;
	}
	/// <summary>
	/// Alpha is kept, as in the text mesh overload.
	/// </summary>
	public static void SetColor(this tk2dBaseSprite t, float newRed, float newGreen, float newBlue)
	{
		Color color = t.color;
		color.r = newRed;
		color.g = newGreen;
		color.b = newBlue;
		t.color = color;
	}

	
	/// <summary>
	/// Each scale setter replaces one axis and copies the other two from the current scale.
	/// </summary>
	public static void SetScaleX(this tk2dBaseSprite t, float newScaleX)
	{
		t.scale = new Vector3(newScaleX, t.scale.y, t.scale.z);
	}

	public static void SetScaleY(this tk2dBaseSprite t, float newScaleY)
	{
		t.scale = new Vector3(t.scale.x, newScaleY, t.scale.z);
	}

	public static void SetScaleZ(this tk2dBaseSprite t, float newScaleZ)
	{
		t.scale = new Vector3(t.scale.x, t.scale.y, newScaleZ);
	}

	public static void SetScaleXY(this tk2dBaseSprite t, float newScaleX, float newScaleY)
	{
		t.scale = new Vector3(newScaleX, newScaleY, t.scale.z);
	}

	public static float GetScaleX(this tk2dBaseSprite t)
	{
		return t.scale.x;
	}
	
	public static float GetScaleY(this tk2dBaseSprite t)
	{
		return t.scale.y;
	}
	
	public static float GetScaleZ(this tk2dBaseSprite t)
	{
		return t.scale.z;
	}

	public static void SetVisible(this tk2dBaseSprite t, bool isVisible)
	{
		t.gameObject.SetActive(isVisible);
	}

	public static float GetSpriteWidth(this tk2dBaseSprite t)
	{
		// Reads the bounds of the current sprite definition, so unlike GetWidth the result ignores
		// the sprite's scale and transform.
		return t.GetCurrentSpriteDef().GetBounds().size.x;
	}

	public static float GetSpriteHeight(this tk2dBaseSprite t)
	{
		return t.GetCurrentSpriteDef().GetBounds().size.y;
	}

	public static float GetSpriteWidthUntrimmed(this tk2dBaseSprite t)
	{
		// Untrimmed bounds include the empty border that was trimmed off the sprite in its atlas.
		return t.GetCurrentSpriteDef().GetUntrimmedBounds().size.x;
	}
	
	public static float GetSpriteHeightUntrimmed(this tk2dBaseSprite t)
	{
		return t.GetCurrentSpriteDef().GetUntrimmedBounds().size.y;
	}

	public static void SetVisible(this tk2dSpriteAnimator t, bool isVisible)
	{
		t.gameObject.SetActive(isVisible);
	}

	public static float GetSpriteWidth(this tk2dSpriteCollectionData t, string spriteName)
	{
		return GetSpriteSize (t, spriteName).x;
	}

	public static float GetSpriteWidthUntrimmed(this tk2dSpriteCollectionData t, string spriteName)
	{
		return GetSpriteSizeUntrimmed (t, spriteName).x;
	}
	
	public static float GetSpriteHeight(this tk2dSpriteCollectionData t, string spriteName)
	{
		return GetSpriteSize (t, spriteName).y;
	}

	public static float GetSpriteHeightUntrimmed(this tk2dSpriteCollectionData t, string spriteName)
	{
		return GetSpriteSizeUntrimmed (t, spriteName).y;
	}

	public static Vector3 GetSpriteSize(this tk2dSpriteCollectionData t, string spriteName)
	{
		// The name is resolved through t.inst before its bounds are read. The name-based width and
		// height helpers all take one axis of this vector.
		tk2dSpriteDefinition def = t.inst.GetSpriteDefinition(spriteName);
		return def.GetBounds ().size;
	}

	public static Vector3 GetSpriteSizeUntrimmed(this tk2dSpriteCollectionData t, string spriteName)
	{
		tk2dSpriteDefinition def = t.inst.GetSpriteDefinition(spriteName);
		return def.GetUntrimmedBounds ().size;
	}

	public static float GetSpriteWidth(this tk2dSpriteDefinition t)
	{
	
		// Gives the same sizes as the sprite helpers, but for a definition already in hand.
		return t.GetBounds ().size.x;
	}
	
	public static float GetSpriteHeight(this tk2dSpriteDefinition t)
	{
		
		return t.GetBounds ().size.y;
	}

	public static float GetSpriteWidthUntrimmed(this tk2dSpriteDefinition t)
	{
		
		return t.GetUntrimmedBounds ().size.x;
	}
	
	public static float GetSpriteHeightUntrimmed(this tk2dSpriteDefinition t)
	{
		
		return t.GetUntrimmedBounds ().size.y;
	}

	public static float GetWidth(this tk2dUILayout layout)
	{
		// Width is max x minus min x. A max of 3 and a min of -1 give 4.
		var max = layout.GetMaxBounds ();
		return max.x - layout.GetMinBounds ().x;
	}

	public static float GetHeight(this tk2dUILayout layout)
	{
		var max = layout.GetMaxBounds ();
		return max.y - layout.GetMinBounds ().y;
	}
}
