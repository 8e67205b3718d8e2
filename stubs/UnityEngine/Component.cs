// Stand-in for the game engine's components: Component, Behaviour, MonoBehaviour, Transform and the state-only built-in components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken;
		internal bool m_Started;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public Collider collider { get { return m_GameObject.collider; } }
		public Renderer renderer { get { return m_GameObject.renderer; } }
		public ParticleSystem particleSystem { get { return m_GameObject.GetComponent<ParticleSystem>(); } }

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		/// <summary>
		/// Setting this only changes the flag; unlike Unity, toggling it sends neither OnEnable nor
		/// OnDisable.
		/// </summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		/// <summary>Starts the named coroutine method; StopCoroutine(name) stops those started this way.</summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { Engine.Convert(value, m.GetParameters()[0].ParameterType) };
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, methodName);
		}
	}

	/// <summary>World position is the parent's position plus the local one; parents' rotation and scale are not applied.</summary>
	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		Vector3 local;
		Vector3 scale = Vector3.one;
		Quaternion localRot = Quaternion.identity;

		public Vector3 localPosition
		{
			get { return local; }
			set { local = value; }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? local : parentTransform.position + local; }
			set { local = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Vector3 localScale
		{
			get { return scale; }
			set { scale = value; }
		}

		public Quaternion localRotation
		{
			get { return localRot; }
			set { localRot = value; }
		}

		public Quaternion rotation
		{
			get { return localRot; }
			set { localRot = value; }
		}

		public Vector3 eulerAngles
		{
			get { return localRot.eulerAngles; }
			set { localRot = new Quaternion(value); }
		}

		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				SetParentRaw(value);
				position = world;
			}
		}

		internal void SetParentRaw(Transform value)
		{
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null)
				value.children.Add(this);
		}

		public Transform FindChild(string childName)
		{
			foreach (Transform child in children)
				if (child.name == childName)
					return child;
			return null;
		}

		public void DetachChildren()
		{
			foreach (Transform child in children.ToArray())
				child.parent = null;
		}

		/// <summary>
		/// Adds to localPosition ignoring rotation; Unity's Translate moves along the object's own
		/// axes by default.
		/// </summary>
		public void Translate(Vector3 translation)
		{
			local = local + translation;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}

		public void Rotate(float x, float y, float z)
		{
			eulerAngles = eulerAngles + new Vector3(x, y, z);
		}
	}

	public class Collider : Behaviour { }

	public class Renderer : Behaviour { }

	/// <summary>No output device: it keeps whether it plays.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool loop;
		public bool playOnAwake = true;
		bool playing;
		float playEnd;

		void Awake()
		{
			if (playOnAwake)
				Play();
		}

		public bool isPlaying
		{
			get { return playing && (loop || Time.time < playEnd); }
		}

		public void Play()
		{
			playing = true;
			playEnd = Time.time + duration;
		}

		/// <summary>
		/// withChildren is ignored, unlike Unity, where true also stops child particle systems.
		/// </summary>
		public void Stop(bool withChildren)
		{
			playing = false;
		}
	}

	public class Animation : Component
	{
		/// <summary>
		/// Always returns true and plays nothing, unlike Unity, which returns false when there is
		/// no default clip.
		/// </summary>
		public bool Play()
		{
			return true;
		}
	}

	/// <summary>World and screen points map one to one.</summary>
	public class Camera : Behaviour
	{
		/// <summary>
		/// Takes the first Camera on an active object whatever its tag or enabled flag; Unity takes
		/// the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects)
				{
					Camera camera = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
					if (camera != null)
						return camera;
				}
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}
	}
}
