// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): objects that equal null once destroyed, components found
// by type, Instantiate copying a whole tree with its references remapped, Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = Instantiate(original);
			Transform t = (copy as GameObject)?.transform ?? (copy as Component).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Destroys at once, while Unity waits until the end of the frame, so code after this call
		/// sees the object as null straight away.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (!o)
				return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray())
					Destroy(child.gameObject);
				go.transform.SetParent(null);
				foreach (Component c in go.components.Skip(1).ToArray())
					Destroy(c);
				go.transform.destroyed = go.destroyed = true;
				Engine.objects.Remove(go);
				return;
			}
			Component component = (Component)o;
			if (component is MonoBehaviour mb && !component.gameObject.asset)
				Engine.Send(mb, "OnDestroy");
			component.destroyed = true;
			component.gameObject.components.Remove(component);
		}

		/// <summary>
		/// Marks the root of whatever tree the object is in; Unity acts only on root objects.
		/// </summary>
		public static void DontDestroyOnLoad(Object o)
		{
			((o as GameObject)?.transform ?? (o as Component).transform).root.gameObject.kept = true;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool asset, kept;
		bool active = true;

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			Add(Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			Engine.objects.Add(this);
			foreach (Type t in types.Where(t => t != typeof(RectTransform)))
				AddComponent(t);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only the flag changes: no OnEnable or OnDisable is sent, and a behaviour added while
		/// inactive never gets its Awake, unlike Unity.
		/// </summary>
		public void SetActive(bool value) => active = value;

		internal Component Add(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb)
				Engine.behaviours.Add(mb);
			return c;
		}

		public Component AddComponent(Type type)
		{
			Component c = Add((Component)Activator.CreateInstance(type));
			if (c is MonoBehaviour mb && !asset && activeInHierarchy)
				Engine.Send(mb, "Awake");
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public T[] GetComponentsInChildren<T>()
		{
			if (!activeInHierarchy)
				return new T[0];
			return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		/// <summary>
		/// Components with no such method are passed over in silence; Unity by default logs an
		/// error when nothing receives the message.
		/// </summary>
		public void SendMessage(string method)
		{
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
				Engine.Send(mb, method);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke(string method, float time) => InvokeRepeating(method, time, 0);

		public void InvokeRepeating(string method, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.Timer { owner = this, method = method, due = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke(string method) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == method);

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Engine.Step(new Engine.Timer { owner = this, routine = routine });
			return new Coroutine();
		}

		public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
	}

	public class Coroutine
	{
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		Transform mParent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent => mParent;
		public Transform root => mParent == null ? this : mParent.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Vector3 lossyScale => mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale);

		public Vector3 position
		{
			get => mParent == null ? localPosition : mParent.TransformPoint(localPosition);
			set => localPosition = mParent == null ? value : mParent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => mParent == null ? localRotation : mParent.rotation * localRotation;
			set => localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value;
		}

		/// <summary>Keeps the world position, rotation and scale, as Unity does.</summary>
		public void SetParent(Transform p)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			mParent?.children.Remove(this);
			mParent = p;
			p?.children.Add(this);
			position = pos;
			rotation = rot;
			localScale = p == null ? scale : new Vector3(scale.x / p.lossyScale.x, scale.y / p.lossyScale.y, scale.z / p.lossyScale.z);
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			p = localPosition + localRotation * Vector3.Scale(localScale, p);
			return mParent == null ? p : mParent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (mParent != null)
				p = mParent.InverseTransformPoint(p);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, localScale.z == 0 ? p.z : p.z / localScale.z);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 offsetMin, offsetMax;
		/// <summary>
		/// Width and height are offsetMax minus offsetMin alone; Unity also counts the span between
		/// the anchors within the parent.
		/// </summary>
		public Rect rect => new Rect(offsetMin.x, offsetMin.y, offsetMax.x - offsetMin.x, offsetMax.y - offsetMin.y);
	}

	/// <summary>
	/// What Unity's player does: the object lists, the frame loop, scene loading, message sending.
	/// The host drives it.
	/// </summary>
	public static class Engine
	{
		internal class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public IEnumerator routine;
			public float due, repeat;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		/// <summary>The live objects of the scene and the kept ones, in the order they were made; no assets.</summary>
		public static GameObject[] SceneObjects => objects.Where(go => go && !go.asset).ToArray();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Timer> invokes = new List<Timer>(), routines = new List<Timer>();
		static List<string> sceneNames = new List<string>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static string nextScene;
		public static string sceneName;
		static int frameCount;
		public static List<string> labels = new List<string>();

		public static void RegisterScene(string name, Action build)
		{
			sceneNames.Add(name);
			scenes[name] = build;
		}

		/// <summary>Marks a built tree as an asset: no messages, no touches, kept across loads.</summary>
		public static T Prefab<T>(T o) where T : Object
		{
			Transform t = (o as GameObject)?.transform ?? (o as Component).transform;
			t.gameObject.asset = true;
			foreach (Transform child in t.children)
				Prefab(child.gameObject);
			return o;
		}

		static bool Live(MonoBehaviour b) => b && !b.gameObject.asset && b.enabled && b.gameObject.activeInHierarchy;

		static MethodInfo Find(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[(type, name)] = m;
			}
			return m;
		}

		/// <summary>Calls a message if the object has it; an exception is logged and the frame goes on.</summary>
		public static void Send(Object target, string name, params object[] args)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null)
				return;
			try
			{
				m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log("exception in " + target.GetType().Name + "." + name + ": " + e.InnerException);
			}
		}

		public static void Broadcast(string name, params object[] args)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (Live(b))
					Send(b, name, args);
		}

		internal static void Step(Timer r)
		{
			routines.Remove(r);
			if (!r.routine.MoveNext())
				return;
			// Any yielded value other than WaitForSeconds resumes on the next frame, so yielding a
			// Coroutine does not wait for it to end as it would in Unity.
			r.due = Time.time + (r.routine.Current is WaitForSeconds w ? w.seconds : 0);
			routines.Add(r);
		}

		public static void Frame()
		{
			frameCount++;
			Time.time = frameCount * Time.deltaTime;
			labels.Clear();
			behaviours.RemoveAll(b => !b);
			MonoBehaviour[] now = behaviours.ToArray();
			foreach (MonoBehaviour b in now)
				if (Live(b) && !b.started)
				{
					b.started = true;
					Send(b, "Start");
				}
			foreach (MonoBehaviour b in now)
				if (Live(b) && b.started)
					Send(b, "Update");
			foreach (Timer i in invokes.ToArray())
				if (i.due <= Time.time + 1e-4f)
				{
					if (!i.owner)
						invokes.Remove(i);
					else
					{
						if (i.repeat > 0)
							i.due += i.repeat;
						else
							invokes.Remove(i);
						Send(i.owner, i.method);
					}
				}
			foreach (Timer r in routines.ToArray())
				if (!Live(r.owner))
					routines.Remove(r);
				else if (r.due < Time.time - 1e-4f)
					Step(r);
			// Sent once a frame; Unity may call OnGUI several times a frame, once per GUI event.
			Broadcast("OnGUI");
			if (nextScene != null)
				LoadScene();
		}

		/// <summary>Destroys the scene's objects but the kept ones and the assets, then builds the next.</summary>
		public static void LoadScene(string name = null)
		{
			bool first = sceneName == null;
			sceneName = name ?? nextScene;
			nextScene = null;
			foreach (GameObject go in objects.ToArray())
				if (go && !go.asset && !go.kept && go.transform.parent == null)
					Object.Destroy(go);
			scenes[sceneName]();
			if (!first)
				Broadcast("OnLevelWasLoaded", sceneNames.IndexOf(sceneName));
		}

		internal static Object Clone(Object original)
		{
			GameObject root = (original as GameObject) ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(root, map);
			// Every field of each copied component is copied, including private and unserialized
			// ones, and no constructor runs; Unity copies only serialized fields.
			foreach (KeyValuePair<object, object> pair in map.ToArray())
				if (pair.Key is Component)
					for (Type t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
							f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
			typeof(Transform).GetField("mParent", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy.transform, null);
			foreach (MonoBehaviour mb in map.Values.OfType<MonoBehaviour>())
				mb.started = false;
			foreach (MonoBehaviour mb in copy.GetComponentsInChildren<MonoBehaviour>())
				Send(mb, "Awake");
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = (GameObject)RuntimeHelpers.GetUninitializedObject(typeof(GameObject));
			// The copy keeps the source's name; Unity appends (Clone).
			copy.name = source.name;
			copy.components = new List<Component>();
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			objects.Add(copy);
			foreach (Component c in source.components)
				map[c] = copy.Add((Component)RuntimeHelpers.GetUninitializedObject(c.GetType()));
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map);
			return copy;
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			if (map.TryGetValue(value, out object mapped))
				return mapped;
			if (value is UnityEvent e)
				return e.Copy(map);
			if (value is IList list && (value is Array || value.GetType().IsGenericType))
			{
				IList copy = value is Array a ? Array.CreateInstance(a.GetType().GetElementType(), a.Length) : (IList)Activator.CreateInstance(value.GetType());
				for (int i = 0; i < list.Count; i++)
					if (value is Array)
						copy[i] = Remap(list[i], map);
					else
						copy.Add(Remap(list[i], map));
				return copy;
			}
			return value;
		}
	}
}
