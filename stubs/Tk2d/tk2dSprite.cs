// Stand-in for 2D Toolkit's sprites: tk2dSprite (collection, sprite id, colour, mesh), tk2dAnimatedSprite, tk2dSpriteCollectionData
// (the sprite names of a collection) and tk2dSpriteDefinition.
using System;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection;
	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;
	[NonSerialized] public Mesh mesh = new Mesh { uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) } };

	// kept within the collection's sprites, as 2D Toolkit does
	public int spriteId
	{
		get { return _spriteId; }
		set
		{
			int count = collection ? collection.Count : 0;
			_spriteId = count > 0 ? Mathf.Clamp(value, 0, count - 1) : value;
		}
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public int GetSpriteIdByName(string name) { return collection ? collection.GetSpriteIdByName(name) : 0; }

	public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		spriteId = newSpriteId;
	}
}

public class tk2dAnimatedSprite : tk2dSprite
{
}

[Serializable]
public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	internal int Count { get { return spriteDefinitions.Length; } }

	// 0 when the name is not there, as 2D Toolkit does
	public int GetSpriteIdByName(string name)
	{
		int i = Array.FindIndex(spriteDefinitions, d => d.name == name);
		return i < 0 ? 0 : i;
	}
}
