// Stand-in for the Unity engine: only what YxMod and the game's stand-in call.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public static void DontDestroyOnLoad(Object target) { }
	}

	public class Component : Object
	{
		public GameObject gameObject;
	}

	public class MonoBehaviour : Component
	{
	}

	public class Camera : Component
	{
	}

	public class GameObject : Object
	{
		public List<Component> components = new List<Component>();
		public bool activeSelf = true;
		public void SetActive(bool value) { activeSelf = value; }

		// Runs the new component's Awake, as Unity does.
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
			return component;
		}
	}

	public struct Vector3
	{
		public float x, y, z;
	}

	// Unity's numbers.
	public enum KeyCode
	{
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		B = 98, F = 102, R = 114,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		PageUp = 280, PageDown, F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11,
		RightControl = 305, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4
	}

	// The keys held and those that went down this frame.
	public static class Input
	{
		public static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		// A key that goes down is held too.
		public static bool GetKey(KeyCode key) { return held.Contains(key) || down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
	}

	public enum SystemLanguage
	{
		English, ChineseSimplified
	}

	public static class Application
	{
		public static SystemLanguage systemLanguage;
		public static string dataPath;
	}
}
