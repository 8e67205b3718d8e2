// Stand-in for the LeanTween plug-in: real tweens (linear progress for every ease), advanced each frame by a runner object, with onComplete sent by name.
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
	linear,
	easeInSine,
	easeOutSine,
	easeInOutSine,
	easeInQuart,
	easeOutQuart,
	easeOutBack,
	easeOutBounce,
	easeOutElastic
}

public static class LeanTween
{
	enum Kind { Move, MoveX, MoveY, MoveLocalX, MoveLocalY, MoveLocalZ, Scale, RotateZ }

	class Tween
	{
		public GameObject target;
		public Kind kind;
		public Vector3 from, to;
		public float duration, elapsed;
		public string onComplete;
		public GameObject onCompleteTarget;
		public object onCompleteParam;
	}

	/// <summary>Advances the tweens once a frame.</summary>
	class Runner : MonoBehaviour
	{
		void Update()
		{
			foreach (Tween t in tweens.ToArray())
				Advance(t);
		}
	}

	static List<Tween> tweens = new List<Tween>();
	static GameObject runner;

	static LeanTween()
	{
		Engine.OnReset += () => { tweens.Clear(); runner = null; };
	}

	public static void move(GameObject go, Vector3 to, float time, object[] optional) { Add(go, Kind.Move, to, time, optional); }
	public static void moveX(GameObject go, float to, float time, object[] optional) { Add(go, Kind.MoveX, new Vector3(to, 0f, 0f), time, optional); }
	public static void moveY(GameObject go, float to, float time) { Add(go, Kind.MoveY, new Vector3(0f, to, 0f), time, null); }
	public static void moveY(GameObject go, float to, float time, object[] optional) { Add(go, Kind.MoveY, new Vector3(0f, to, 0f), time, optional); }
	public static void moveLocalX(GameObject go, float to, float time, params object[] optional) { Add(go, Kind.MoveLocalX, new Vector3(to, 0f, 0f), time, optional); }
	public static void moveLocalY(GameObject go, float to, float time) { Add(go, Kind.MoveLocalY, new Vector3(0f, to, 0f), time, null); }
	public static void moveLocalY(GameObject go, float to, float time, params object[] optional) { Add(go, Kind.MoveLocalY, new Vector3(0f, to, 0f), time, optional); }
	public static void moveLocalZ(GameObject go, float to, float time) { Add(go, Kind.MoveLocalZ, new Vector3(0f, 0f, to), time, null); }
	public static void scale(GameObject go, Vector3 to, float time) { Add(go, Kind.Scale, to, time, null); }
	public static void scale(GameObject go, Vector3 to, float time, params object[] optional) { Add(go, Kind.Scale, to, time, optional); }
	public static void rotateZ(GameObject go, float to, float time, object[] optional) { Add(go, Kind.RotateZ, new Vector3(0f, 0f, to), time, optional); }

	public static bool isTweening(GameObject go)
	{
		return tweens.Exists(t => t.target == go);
	}

	/// <summary>Drops the object's tweens without their callbacks.</summary>
	public static void cancel(GameObject go)
	{
		tweens.RemoveAll(t => t.target == go);
	}

	static void Add(GameObject go, Kind kind, Vector3 to, float time, object[] optional)
	{
		if (runner == null)
		{
			runner = new GameObject("LeanTween");
			runner.AddComponent<Runner>();
		}
		Tween t = new Tween();
		t.target = go;
		t.kind = kind;
		t.from = Read(go.transform, kind);
		t.to = to;
		t.duration = time;
		t.onCompleteTarget = go;
		// Only these three keys are read; any other key, such as an ease, is ignored, unlike
		// LeanTween, which applies it.
		for (int i = 0; optional != null && i + 1 < optional.Length; i += 2)
		{
			switch ((string)optional[i])
			{
			case "onComplete": t.onComplete = (string)optional[i + 1]; break;
			case "onCompleteTarget": t.onCompleteTarget = (GameObject)optional[i + 1]; break;
			case "onCompleteParam": t.onCompleteParam = optional[i + 1]; break;
			}
		}
		tweens.Add(t);
	}

	static Vector3 Read(Transform tr, Kind kind)
	{
		switch (kind)
		{
		case Kind.Move: case Kind.MoveX: case Kind.MoveY: return tr.position;
		case Kind.Scale: return tr.localScale;
		case Kind.RotateZ: return tr.eulerAngles;
		default: return tr.localPosition;
		}
	}

	static void Advance(Tween t)
	{
		if (!tweens.Contains(t))
			return;
		if (t.target == null)
		{
			tweens.Remove(t);
			return;
		}
		t.elapsed += Time.deltaTime;
		float k = t.duration <= 0f ? 1f : Mathf.Clamp01(t.elapsed / t.duration);
		Transform tr = t.target.transform;
		Vector3 v = Vector3.Lerp(t.from, t.to, k);
		switch (t.kind)
		{
		case Kind.Move: tr.position = v; break;
		case Kind.MoveX: tr.position = new Vector3(v.x, tr.position.y, tr.position.z); break;
		case Kind.MoveY: tr.position = new Vector3(tr.position.x, v.y, tr.position.z); break;
		case Kind.MoveLocalX: tr.localPosition = new Vector3(v.x, tr.localPosition.y, tr.localPosition.z); break;
		case Kind.MoveLocalY: tr.localPosition = new Vector3(tr.localPosition.x, v.y, tr.localPosition.z); break;
		case Kind.MoveLocalZ: tr.localPosition = new Vector3(tr.localPosition.x, tr.localPosition.y, v.z); break;
		case Kind.Scale: tr.localScale = v; break;
		case Kind.RotateZ: tr.eulerAngles = new Vector3(tr.eulerAngles.x, tr.eulerAngles.y, v.z); break;
		}
		if (k < 1f)
			return;
		tweens.Remove(t);
		if (t.onComplete != null && t.onCompleteTarget != null)
			t.onCompleteTarget.SendMessage(t.onComplete, t.onCompleteParam);
	}
}
