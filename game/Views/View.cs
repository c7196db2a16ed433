/*
 * The building blocks of the views (the scenes and prefabs as code): objects at a position,
 * texts, buttons wired to a handler by name, and Fill, which gives every empty object field of a
 * script a child object of its own, named after the field, as a scene would hold it.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

public static class View
{
	public const int UI_LAYER = 5;

	public static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0f);
		if (parent != null)
			go.layer = parent.gameObject.layer;
		return go;
	}

	public static T Make<T>(string name, Transform parent = null, float x = 0f, float y = 0f) where T : Component
	{
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	public static TextMeshPro Text(string name, Transform parent, float x, float y, string text = "")
	{
		var t = Make<TextMeshPro>(name, parent, x, y);
		t.text = text;
		return t;
	}

	public static tk2dUIItem Button(string name, Transform parent, float x, float y, Component target, string method, string label = "")
	{
		var button = Make<tk2dUIItem>(name, parent, x, y);
		button.gameObject.AddComponent<BoxCollider>().size = new Vector3(200f, 40f, 1f);
		button.sendMessageTarget = target == null ? null : target.gameObject;
		button.SendMessageOnClickMethodName = method;
		if (label.Length > 0)
			Text(name + "Text", button.transform, 0f, 0f, label);
		return button;
	}

	public static Camera Camera(string name, Transform parent, float x, float y, float size, int cullingMask, float depth)
	{
		var camera = Make<Camera>(name, parent, x, y);
		camera.transform.localPosition = new Vector3(x, y, -10f);
		camera.orthographicSize = size;
		camera.cullingMask = cullingMask;
		camera.depth = depth;
		return camera;
	}

	// Gives each empty UnityEngine.Object field (public or serialized) a child object named after it;
	// project scripts made so are filled in turn, down to the given depth.
	public static T Fill<T>(T script, int depth = 2) where T : Component
	{
		int row = 0;
		for (var type = script.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
		{
			foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.IsDefined(typeof(NonSerializedAttribute)))
					continue;
				if (!typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) || (field.GetValue(script) as UnityEngine.Object) != null)
					continue;
				object value = Part(field.FieldType, field.Name, script.transform, depth);
				if (value == null)
					continue;
				field.SetValue(script, value);
				var part = value is GameObject go ? go.transform : ((Component)value).transform;
				part.localPosition = new Vector3(0f, -50f * ++row, 0f);
			}
		}
		return script;
	}

	static object Part(Type type, string name, Transform parent, int depth)
	{
		if (type == typeof(GameObject))
			return Obj(name, parent);
		if (type == typeof(Transform))
			return Obj(name, parent).transform;
		if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract && type != typeof(Renderer) && type != typeof(Collider))
			return null;
		if (type == typeof(Renderer)) type = typeof(SpriteRenderer);
		if (type == typeof(Collider)) type = typeof(BoxCollider);
		if (type == typeof(UnityEngine.Camera))
			return null;
		var part = Obj(name, parent).AddComponent(type);
		if (part is tk2dUIItem)
			part.gameObject.AddComponent<BoxCollider>().size = new Vector3(200f, 40f, 1f);
		if (part is MonoBehaviour && depth > 0 && type.Assembly == typeof(View).Assembly)
			Fill(part, depth - 1);
		return part;
	}
}
