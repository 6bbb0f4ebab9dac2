// Replacement for the third-party iTween script: MoveTo moves an object in world space to "position"
// (or the last point of "path") over "time" after "delay", then sends "oncomplete" to
// "oncompletetarget" (else to the object itself), starting over for LoopType.loop. Keys match in any
// case. FadeFrom leaves the object as it ends.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutBack, easeInBack, easeOutQuint }
	public enum LoopType { none, loop }

	Hashtable args;
	Vector3 from, to;
	float start, elapsed = -1;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.start = Time.time;
		Transform[] path = args["path"] as Transform[];
		tween.to = path != null ? path[path.Length - 1].position : (Vector3)args["position"];
	}

	public static void FadeFrom(GameObject target, float alpha, float time)
	{
	}

	float Get(string key) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0;

	void Update()
	{
		if (elapsed < 0)
		{
			if (Time.time < start + Get("delay") - 1e-4f)
				return;
			from = transform.position;
		}
		elapsed = Math.Max(elapsed, 0) + Time.deltaTime;
		float time = Get("time");
		float t = time <= 0 ? 1 : Math.Min(elapsed / time, 1);
		transform.position = from + (to - from) * t;
		if (t < 1)
			return;
		if (args["looptype"] is LoopType loop && loop == LoopType.loop)
		{
			elapsed = 0;
			transform.position = from;
		}
		else
			Destroy(this);
		if (args["oncomplete"] is string method)
			((args["oncompletetarget"] as GameObject) ?? gameObject).SendMessage(method);
	}
}
