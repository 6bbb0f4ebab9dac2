// Replacement for the third-party NotificationCenter script: observers are kept by notification name.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps observer components in lists keyed by notification name; adding the same observer twice
/// stores it twice.
/// </summary>
public class NotificationCenter
{
	public static NotificationCenter DefaultCenter = new NotificationCenter();

	Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

	public void AddObserver(Component observer, string name)
	{
		if (!observers.ContainsKey(name))
			observers[name] = new List<Component>();
		observers[name].Add(observer);
	}

	public void RemoveObserver(Component observer, string name)
	{
		if (observers.ContainsKey(name))
			observers[name].Remove(observer);
	}
}
