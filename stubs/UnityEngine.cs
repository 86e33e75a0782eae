// Stand-in for the Unity engine's objects: Object, GameObject, Component, Transform and MonoBehaviour.
// Stubs.Engine runs them: messages, scenes, prefabs, Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using Stubs;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return this == (other as Object);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		internal Object CloneRaw()
		{
			return (Object)MemberwiseClone();
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return Engine.Copy(original, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			// The rotation is ignored.
			return Engine.Copy(original, position);
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			Engine.Keep(target);
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool kept;
		internal bool prefab;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.Register(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components) {
				if (component is T && !component.destroyed) {
					return (T)(object)component;
				}
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			Engine.Added(this);
			return component;
		}

		public void SetActive(bool value)
		{
			Engine.SetActive(this, value);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, unlike Unity, which throws;
		/// FindGameObjectWithTag then gives null.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.Live().FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		private Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		/// <summary>
		/// Each position stands alone: moving a parent does not move its children, unlike Unity.
		/// </summary>
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return parentTransform; }
			set {
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
			}
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position = position + translation;
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken;
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Engine.Schedule(this, methodName, time, 0);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.Schedule(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Engine.CancelInvoke(this);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal Coroutine waitingFor;
		internal bool done;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}
}
