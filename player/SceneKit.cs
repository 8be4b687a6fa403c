using System;
using UnityEngine;

/// <summary>
/// What the scene builders need to lay out objects as the editor would: a named object under a parent,
/// a component with its inspector values, and the 2D Toolkit pieces that most UI is made of.
/// </summary>
static class SceneKit {

	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static T Add<T>(GameObject go, Action<T> set = null) where T : Component {
		T component = go.AddComponent<T>();
		if (set != null) {
			set(component);
		}
		return component;
	}

	public static tk2dTextMesh Text(string name, GameObject parent, float x, float y, string text = "") {
		return Add<tk2dTextMesh>(Obj(name, parent, x, y), t => t.text = text);
	}

	public static tk2dSprite Sprite(string name, GameObject parent, float x, float y, tk2dSpriteCollectionData coll = null, int id = 0) {
		return Add<tk2dSprite>(Obj(name, parent, x, y), s => s.SwitchCollectionAndSprite(coll, id));
	}

	public static T Button<T>(string name, GameObject parent, float x, float y, GameObject target, string message) where T : tk2dButton {
		GameObject go = Sprite(name, parent, x, y).gameObject;
		Add<BoxCollider>(go, c => c.extents = new Vector3(40, 40, 10));
		return Add<T>(go, b => { b.targetObject = target; b.messageName = message; });
	}

	public static tk2dSpriteCollectionData Collection(string name, params string[] spriteNames) {
		return Add<tk2dSpriteCollectionData>(new GameObject(name), c => c.spriteDefinitions =
			Array.ConvertAll(spriteNames, n => new tk2dSpriteDefinition { name = n }));
	}
}
