// Stand-in for Unity's UI and event types (UnityEngine.UI.Text, Image, Button, InputField, Dropdown;
// UnityEngine.Events.UnityEvent, UnityAction). Persistent listeners are (target, method name) pairs
// that Instantiate remaps; listeners added at run time are not copied.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<(Object target, string method)> persistent = new List<(Object, string)>();
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddPersistentListener(Object target, string method) => persistent.Add((target, method));
		public void AddListener(UnityAction call) => listeners.Add(call);

		public void Invoke()
		{
			foreach ((Object target, string method) in persistent.ToArray())
				if (target)
					Engine.Send(target, method);
			foreach (UnityAction call in listeners.ToArray())
				call();
		}

		internal UnityEvent Copy(Dictionary<object, object> map)
		{
			UnityEvent copy = new UnityEvent();
			foreach ((Object target, string method) in persistent)
				copy.persistent.Add((map.TryGetValue(target, out object t) ? (Object)t : target, method));
			return copy;
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent();
		/// <summary>The host clicks a button only while it is interactable.</summary>
		public bool interactable = true;
		public Image image => GetComponent<Image>();
	}

	public class InputField : Behaviour
	{
		public string text = "";
	}

	public class Dropdown : Behaviour
	{
		public int value;
	}
}
