// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and RectTransform, with Unity's null semantics for destroyed objects. The engine loop that
// drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool _destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }

		public static implicit operator bool(Object o) { return Alive(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o is Object u ? this == u : (o == null && !Alive(this)); }

		public override int GetHashCode() { return base.GetHashCode(); }

		internal Object CloneShallow() { return (Object)MemberwiseClone(); }

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)(Object)Engine.Clone((GameObject)(Object)original, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			// The rotation is ignored and the original must be a GameObject; Unity applies the
			// rotation and also clones components.
			return (T)(Object)Engine.Clone((GameObject)(Object)original, position);
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			// Only GameObjects are destroyed; a component passed here is ignored, unlike Unity,
			// which removes the component.
			GameObject go = obj as GameObject;
			if (!ReferenceEquals(go, null)) Engine.ScheduleDestroy(go, t);
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.Objects())
			{
				Component c = go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		public string tag = "Untagged";
		public readonly Transform transform;

		/// <summary>
		/// New objects get a RectTransform, where Unity gives a plain Transform.
		/// </summary>
		public GameObject(string name) : this(name, new RectTransform()) { }

		public GameObject() : this("New Game Object") { }

		internal GameObject(string name, Transform tr)
		{
			this.name = name;
			transform = tr;
			tr.gameObject = this;
			_components.Add(tr);
			Engine.Register(this);
		}

		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get { return _activeSelf && !_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			Engine.OnActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.gameObject = this;
			_components.Add(c);
			if (!Engine.Loading) Engine.Wake(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in _components) if (c is T t) return t;
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			T found = GetComponent<T>();
			if (found != null) return found;
			foreach (Transform child in transform._children)
			{
				found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			Collect(list);
			return list.ToArray();
		}

		void Collect<T>(List<T> list)
		{
			foreach (Component c in _components) if (c is T t) list.Add(t);
			foreach (Transform child in transform._children) child.gameObject.Collect(list);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform tr = transform; tr != null; tr = tr.parent)
			{
				T found = tr.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		/// <summary>Finds an active object by name.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Objects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public string tag { get { return gameObject.tag; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool _awoken;
		internal bool _started;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (value && gameObject != null && gameObject.activeInHierarchy) Engine.Enabled(this);
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
	}

	public class Coroutine
	{
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			return Engine.StartCoroutine(this, (IEnumerator)Engine.CallMethod(this, methodName), methodName);
		}

		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine, null); }

		public void StopCoroutine(string methodName) { Engine.StopCoroutine(this, null, methodName); }

		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }

		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> _children = new List<Transform>();
		Transform _parent;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return _parent; } }

		public int childCount { get { return _children.Count; } }

		/// <summary>The world position: the parent's position plus localPosition in the parent's scale.</summary>
		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(localPosition, _parent.lossyScale); }
			set
			{
				if (_parent == null)
				{
					localPosition = value;
					return;
				}
				Vector3 d = value - _parent.position, s = _parent.lossyScale;
				localPosition = new Vector3(s.x == 0f ? 0f : d.x / s.x, s.y == 0f ? 0f : d.y / s.y, s.z == 0f ? 0f : d.z / s.z);
			}
		}

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 world = position;
			bool was = gameObject.activeInHierarchy;
			if (_parent != null) _parent._children.Remove(this);
			_parent = p;
			if (p != null) p._children.Add(this);
			if (worldPositionStays) position = world;
			Engine.OnActiveChanged(gameObject, was);
		}

		/// <summary>A direct child by name.</summary>
		public Transform Find(string n)
		{
			// The name is matched whole against direct children; Unity also follows a path such as
			// "a/b".
			foreach (Transform child in _children) if (child.name == n) return child;
			return null;
		}

		/// <summary>Moves by world units, as Unity does for an unrotated object.</summary>
		public void Translate(float x, float y, float z) { position = position + new Vector3(x, y, z); }

		public IEnumerator GetEnumerator() { return new List<Transform>(_children).GetEnumerator(); }

		internal Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScale;
				for (Transform p = _parent; p != null; p = p._parent) s = Vector3.Scale(s, p.localScale);
				return s;
			}
		}
	}

	public class RectTransform : Transform
	{
		public Rect rect;
	}
}
