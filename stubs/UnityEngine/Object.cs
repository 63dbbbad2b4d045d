// Stand-in for the game engine's object model (UnityEngine: Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour). A plain in-memory tree: nothing is drawn. Engine.cs runs it.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		internal virtual bool dead { get { return destroyed; } }

		private static bool isNull(Object o)
		{
			return ReferenceEquals(o, null) || o.dead;
		}

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			if (isNull(a) || isNull(b)) return isNull(a) && isNull(b);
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
			return RuntimeHelpers.GetHashCode(this);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			// Marks the root of whatever is passed; Unity keeps only root objects and warns when
			// given a child.
			go.transform.root.gameObject.keep = true;
		}

		/// <summary>The live components of type T whose objects are active.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (c is T) found.Add((T)(Object)c);
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// Copies the whole tree; public fields are copied, and references into the tree point at the
		/// copy. Awake runs on the copy once it is whole.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> copies = new List<Component>();
			Engine.loading++;
			GameObject copy = cloneTree(source, map, copies);
			copy.name = source.name + "(Clone)";
			foreach (Component c in copies)
			{
				copyFields(map, c);
			}
			Engine.loading--;
			Engine.flush();
			return (T)map[original];
		}

		private static GameObject cloneTree(GameObject source, Dictionary<Object, Object> map, List<Component> copies)
		{
			GameObject copy = new GameObject(source.name);
			copy.active = source.active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.eulerAngles = source.transform.eulerAngles;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				map[c] = n;
				copy.attach(n);
			}
			foreach (Transform child in source.transform.children)
			{
				cloneTree(child.gameObject, map, copies).transform.parent = copy.transform;
			}
			foreach (Component c in source.components)
			{
				if (!(c is Transform)) copies.Add(c);
			}
			return copy;
		}

		private static void copyFields(Dictionary<Object, Object> map, Component source)
		{
			Component target = (Component)map[source];
			for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					// Only public fields are copied; Unity also copies private fields marked
					// SerializeField.
					f.SetValue(target, remap(map, f.GetValue(source)));
				}
			}
		}

		private static object remap(Dictionary<Object, Object> map, object value)
		{
			if (value is Material) return new Material((Material)value);
			if (value is Object && map.ContainsKey((Object)value)) return map[(Object)value];
			if (value is Array)
			{
				Array copy = (Array)((Array)value).Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(remap(map, copy.GetValue(i)), i);
				return copy;
			}
			return value;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool asset;
		internal bool keep;

		public Transform transform { get; private set; }

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (null == transform.parent || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (value) Engine.wake(this);
		}

		internal void attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			Engine.add(c);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			attach(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T) return (T)(object)c;
			}
			return default(T);
		}

		/// <summary>"/Root/Child" from a root of the scene; "Name" any live object of that name.</summary>
		public static GameObject Find(string path)
		{
			string[] parts = path.TrimStart('/').Split(new char[] { '/' }, 2);
			foreach (GameObject go in Engine.objects)
			{
				if (!go.asset && go.name == parts[0] && go.activeInHierarchy && (null == go.transform.parent || !path.StartsWith("/")))
				{
					Transform found = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
					if (null != found && found.gameObject.activeInHierarchy) return found.gameObject;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		internal override bool dead { get { return destroyed || gameObject.destroyed; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public enum Space
	{
		World,
		Self
	}

	/// <summary>Positions add up along the parents; rotation is kept as angles and turns nothing.</summary>
	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		private Transform parentTrans;

		public Vector3 localPosition;
		public Vector3 eulerAngles;

		public Transform parent
		{
			get { return parentTrans; }
			set
			{
				if (null != parentTrans) parentTrans.children.Remove(this);
				parentTrans = value;
				if (null != value) value.children.Add(this);
			}
		}

		public Transform root { get { return null == parentTrans ? this : parentTrans.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Vector3 position
		{
			get { return null == parentTrans ? localPosition : parentTrans.position + localPosition; }
			set { localPosition = null == parentTrans ? value : value - parentTrans.position; }
		}

		public Transform Find(string path)
		{
			Transform cur = this;
			foreach (string part in path.Split('/'))
			{
				cur = cur.children.Find(c => c.name == part);
				if (null == cur) return null;
			}
			return cur;
		}

		/// <summary>
		/// Moves along world axes; Unity's one-argument Translate moves along the object's own
		/// axes, which here are never turned.
		/// </summary>
		public void Translate(Vector3 translation)
		{
			position = position + translation;
		}

		/// <summary>
		/// relativeTo is ignored; Unity rotates about local or world axes by it.
		/// </summary>
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			eulerAngles = eulerAngles + eulers;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
	}

	public class HideInInspector : Attribute
	{
	}
}
