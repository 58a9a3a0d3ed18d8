// Stand-in for the iTween tweening library: MoveTo along a path, driven by Update with game time.
using System;
using System.Collections;
using UnityEngine;

/// <summary>MoveTo adds an iTween component to the object; it moves the object along the path and removes itself when done.</summary>
public class iTween : MonoBehaviour
{
	public enum LoopType { none, loop, pingPong }

	public enum EaseType { linear, easeInSine }

	[NonSerialized] Vector3[] path;
	[NonSerialized] float[] lengths;
	[NonSerialized] float totalLength;
	[NonSerialized] float time = 1f;
	[NonSerialized] float elapsed;
	[NonSerialized] bool reverse;
	[NonSerialized] LoopType loopType = LoopType.none;
	[NonSerialized] EaseType easeType = EaseType.linear;
	[NonSerialized] bool orientToPath;

	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0) throw new ArgumentException("iTween.Hash needs key/value pairs");
		var table = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Keys (any case): path (Vector3[]), time, looptype (LoopType or its name), easetype (EaseType or its name), orienttopath.</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		var path = Arg(args, "path") as Vector3[];
		if (path == null || path.Length == 0)
		{
			Debug.LogError("iTween > MoveTo needs a path");
			return;
		}
		var tween = target.AddComponent<iTween>();
		tween.path = (Vector3[])path.Clone();
		tween.lengths = new float[path.Length];
		for (int i = 1; i < path.Length; i++)
		{
			tween.totalLength += Vector3.Distance(path[i - 1], path[i]);
			tween.lengths[i] = tween.totalLength;
		}
		var t = Arg(args, "time");
		if (t != null) tween.time = Convert.ToSingle(t);
		var loop = Arg(args, "looptype");
		if (loop != null) tween.loopType = loop is LoopType lt ? lt : (LoopType)Enum.Parse(typeof(LoopType), loop.ToString(), true);
		var ease = Arg(args, "easetype");
		if (ease != null) tween.easeType = ease is EaseType et ? et : (EaseType)Enum.Parse(typeof(EaseType), ease.ToString(), true);
		var orient = Arg(args, "orienttopath");
		if (orient != null) tween.orientToPath = Convert.ToBoolean(orient);
	}

	static object Arg(Hashtable args, string key)
	{
		foreach (DictionaryEntry e in args)
			if (string.Equals(e.Key as string, key, StringComparison.OrdinalIgnoreCase)) return e.Value;
		return null;
	}

	void Update()
	{
		if (path == null) return;
		elapsed += Time.deltaTime;
		bool done = false;
		if (time <= 0f || elapsed >= time)
		{
			if (loopType == LoopType.none) done = true;
			else if (time > 0f)
			{
				elapsed -= time * Mathf.Floor(elapsed / time);
				if (loopType == LoopType.pingPong) reverse = !reverse;
			}
			else done = true;
		}
		float p = done ? 1f : Ease(elapsed / time);
		if (reverse) p = 1f - p;
		Place(p);
		if (done)
		{
			path = null;
			Destroy(this);
		}
	}

	float Ease(float t)
	{
		t = Mathf.Clamp01(t);
		switch (easeType)
		{
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			default: return t;
		}
	}

	/// <summary>Puts the object at fraction p of the path's length, facing along the path when orientToPath.</summary>
	void Place(float p)
	{
		if (path.Length == 1 || totalLength <= 0f)
		{
			transform.position = path[0];
			return;
		}
		float d = p * totalLength;
		int i = 1;
		while (i < path.Length - 1 && lengths[i] < d) i++;
		float seg = lengths[i] - lengths[i - 1];
		float f = seg > 0f ? (d - lengths[i - 1]) / seg : 1f;
		transform.position = Vector3.Lerp(path[i - 1], path[i], f);
		if (orientToPath && seg > 0f)
		{
			var dir = path[i] - path[i - 1];
			transform.rotation = Quaternion.LookRotation(reverse ? -dir : dir);
		}
	}
}
