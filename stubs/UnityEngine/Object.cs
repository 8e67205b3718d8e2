// Stand-in for the game engine's Object and GameObject: names, destroyed-equals-null, hierarchy, components, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>Clones a GameObject with its children and components; the clone is active and in the scene.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be cloned here; Unity also accepts a component and returns the
			// matching component on the new copy.
			GameObject source = original as GameObject;
			bool wasLoading = Engine.Loading;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
			clone.name = source.name + "(Clone)";
			// Unity keeps the original's activeSelf, so an inactive original gives an inactive
			// clone; here the root clone comes out active.
			clone.activeSelfValue = true;
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			if (!wasLoading)
				Engine.AwakeObject(clone);
			return clone;
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.tag = source.tag;
			clone.activeSelfValue = source.activeSelf;
			map[source] = clone;
			map[source.transform] = clone.transform;
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localScale = source.transform.localScale;
			clone.transform.localRotation = source.transform.localRotation;
			foreach (Component c in source.components)
			{
				if (c is Transform)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = clone;
				clone.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, map).transform.SetParentRaw(clone.transform);
			return clone;
		}

		static void CopyFields(Component source, Component clone, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
						continue;
					if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(IDictionary).IsAssignableFrom(f.FieldType)
						|| (f.FieldType.IsArray && f.FieldType.GetArrayRank() > 1))
						continue;
					f.SetValue(clone, Remap(f.GetValue(source), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object mapped;
			if ((object)o != null && map.TryGetValue(o, out mapped))
				return mapped;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}

		/// <summary>Takes effect at the end of the frame; null is ignored.</summary>
		public static void Destroy(Object obj)
		{
			if (obj == null)
				return;
			Engine.Destroy(obj);
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool prefab;
		internal bool activeSelfValue = true;
		Transform ownTransform;
		string tagValue = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = (Transform)AddComponent(typeof(Transform));
			Engine.Register(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelfValue)
					return false;
				Transform parent = ownTransform.parent;
				return parent == null ? !prefab : parent.gameObject.activeInHierarchy;
			}
		}

		/// <summary>In the scene: not destroyed and not inside a prefab template.</summary>
		internal bool inScene
		{
			get
			{
				Transform root = ownTransform;
				while (root.parent != null)
					root = root.parent;
				return !destroyed && !root.gameObject.prefab;
			}
		}

		public string tag
		{
			get { return tagValue; }
			set { tagValue = value; }
		}

		public bool CompareTag(string value)
		{
			return tagValue == value;
		}

		/// <summary>
		/// Deactivating sends nothing here, unlike Unity, which sends OnDisable to the object's
		/// enabled behaviours.
		/// </summary>
		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
				return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (!was && activeInHierarchy)
				Engine.AwakeObject(this);
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
				if (GetComponent(req.type) == null)
					AddComponent(req.type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			// Like the engine's loader, a component's public string fields start empty.
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					if (f.FieldType == typeof(string) && f.GetValue(c) == null)
						f.SetValue(c, string.Empty);
			components.Add(c);
			if (!(c is Transform))
				Engine.AwakeComponent(c);
			return c;
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (!c.destroyed && c is T)
					return (T)(object)c;
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> list)
		{
			if (!go.activeSelfValue)
				return;
			foreach (Component c in go.components)
				if (!c.destroyed && c is T)
					list.Add((T)(object)c);
			foreach (Transform child in go.ownTransform.children)
				Collect(child.gameObject, list);
		}

		/// <summary>An active object of the scene with that name, or null.</summary>
		public static GameObject Find(string name)
		{
			// Matches the whole name only; Unity also reads a name containing a slash as a path
			// through the hierarchy.
			foreach (GameObject go in Engine.SceneObjects)
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// Any string works as a tag here; Unity throws for a tag not defined in the project.
			foreach (GameObject go in Engine.SceneObjects)
				if (go.tagValue == tag && go.activeInHierarchy)
					return go;
			return null;
		}

		public void SendMessage(string methodName, object value = null)
		{
			// Nothing happens when no component has the method, unlike Unity, whose default
			// RequireReceiver option logs an error.
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					Engine.Send(c, methodName, value);
		}
	}
}
