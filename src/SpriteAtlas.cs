using System;
using UnityEngine;

/// <summary>
/// Asset holding sprites with a parallel array of names for lookup by name.
/// </summary>
[CreateAssetMenu]
public class SpriteAtlas : ScriptableObject
{
	public string[] pathes;
    public string[] names;
    public Sprite[] sprites;

    public int spriteCount {
        get { return sprites.Length; }
    }

    public void GetSprites(Sprite[] destination) {
        // Copies only as many sprites as both arrays hold.
        var count = Math.Min(destination.Length, sprites.Length);

        for (int i = 0; i < count; i++) {
            destination[i] = sprites[i];
        }
    }

    public Sprite GetSprite(string name) {

        // Binary search needs names sorted in ascending order, with each sprite at the same index
        // as its name. An unsorted array can miss names that are present, and a missing name
        // returns null.
        var index = Array.BinarySearch(names, name);
         if (index < 0)
            return null;

        return sprites[index];
    }
}
