// Stand-in for the FingerGestures touch plug-in: the host is the touch screen; taps and drags are sent by message to the objects holding the detectors and recognizers.
using System.Collections.Generic;
using UnityEngine;

public class ScreenRaycaster : MonoBehaviour { }

public class FingerDownDetector : MonoBehaviour { }

public class FingerUpDetector : MonoBehaviour
{
	public ScreenRaycaster Raycaster;
}

public class TapRecognizer : MonoBehaviour { }

public class DragRecognizer : MonoBehaviour { }

public class FingerDownEvent
{
	public GameObject Selection;
}

public class FingerUpEvent
{
	public GameObject Selection;
}

public class TapGesture
{
	public GameObject Selection;
}

public class DragGesture
{
	public GameObject StartSelection;
	public float StartTime;
	public Vector2 Position;
	public Vector2 DeltaMove;
	public Vector2 TotalMove;
}

/// <summary>The host's touch screen. Input is taken at the start of the next frame.</summary>
public static class FingerGestures
{
	/// <summary>How many frames a drag moves for, after the frame it starts on.</summary>
	const int DragFrames = 6;

	static Queue<System.Action> pending = new Queue<System.Action>();
	static DragGesture drag;
	static Vector2 dragFrom, dragTo;
	static GameObject dragEnd;
	static int dragFrame;

	static FingerGestures()
	{
		Engine.BeforeUpdate += Pump;
		Engine.OnReset += () => { pending.Clear(); drag = null; };
	}

	/// <summary>What a touch on that object selects: the object when it is active and has an enabled collider, else nothing.</summary>
	public static GameObject Pick(GameObject target)
	{
		if (target == null || !target.activeInHierarchy || target.collider == null || !target.collider.enabled)
			return null;
		return target;
	}

	public static void Tap(GameObject target)
	{
		pending.Enqueue(() =>
		{
			GameObject selection = Pick(target);
			FingerDownEvent down = new FingerDownEvent();
			down.Selection = selection;
			Send<FingerDownDetector>("OnFingerDown", down, true);
			TapGesture tap = new TapGesture();
			tap.Selection = selection;
			Send<TapRecognizer>("OnTap", tap, false);
			FingerUp(selection);
		});
	}

	/// <summary>A drag from one object (or empty space at from) to a point, ending over an object (or nothing).</summary>
	public static void Drag(GameObject from, Vector2 start, Vector2 end, GameObject over)
	{
		pending.Enqueue(() =>
		{
			drag = new DragGesture();
			drag.StartSelection = Pick(from);
			drag.StartTime = Time.time;
			drag.Position = start;
			dragFrom = start;
			dragTo = end;
			dragEnd = over;
			dragFrame = -1;
		});
	}

	public static bool busy { get { return pending.Count > 0 || drag != null; } }

	static void Pump()
	{
		if (drag != null)
		{
			DragStep();
			return;
		}
		if (pending.Count > 0)
		{
			pending.Dequeue()();
			if (drag != null)
				DragStep();
		}
	}

	static void DragStep()
	{
		dragFrame++;
		float k = (float)dragFrame / DragFrames;
		Vector2 next = new Vector2(dragFrom.x + (dragTo.x - dragFrom.x) * k, dragFrom.y + (dragTo.y - dragFrom.y) * k);
		drag.DeltaMove = new Vector2(next.x - drag.Position.x, next.y - drag.Position.y);
		drag.TotalMove = new Vector2(next.x - dragFrom.x, next.y - dragFrom.y);
		drag.Position = next;
		Send<DragRecognizer>("OnDrag", drag, false);
		if (dragFrame >= DragFrames)
		{
			drag = null;
			FingerUp(Pick(dragEnd));
		}
	}

	static void FingerUp(GameObject selection)
	{
		FingerUpEvent up = new FingerUpEvent();
		up.Selection = selection;
		Send<FingerUpDetector>("OnFingerUp", up, false);
	}

	static void Send<T>(string message, object evt, bool enabledOnly) where T : MonoBehaviour
	{
		foreach (GameObject go in Engine.SceneObjects)
		{
			T holder = go.GetComponent<T>();
			if (holder != null && go.activeInHierarchy && (!enabledOnly || holder.enabled))
				go.SendMessage(message, evt);
		}
	}
}
