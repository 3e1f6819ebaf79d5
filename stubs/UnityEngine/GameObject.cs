// Stand-in for the Unity engine: GameObject, Component, Behaviour and MonoBehaviour. Only active
// objects (with active parents) are found by Find and FindGameObjectWithTag and appear in
// GetComponentsInChildren, which lists the object itself first, then its children depth-first.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		bool active = true;
		internal readonly List<Component> components = new List<Component>();

		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.roots.Add(this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.go = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
			{
				if (c is T found) return found;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			return components.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			if (activeInHierarchy) Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> found) where T : Component
		{
			if (!active) return;
			foreach (Component c in components)
			{
				if (c is T t) found.Add(t);
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.Collect(found);
			}
		}

		public T GetComponentInParent<T>() where T : Component
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null && t.gameObject.activeInHierarchy) return found;
			}
			return null;
		}

		/// <summary>
		/// Calls the named message (a Unity callback such as OnTriggerEnter) on every script of this
		/// object, as the physics engine does.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour behaviour) Engine.Send(behaviour, methodName, value);
			}
		}

		public static GameObject Find(string name)
		{
			return Engine.SceneObjects().Find(go => go.name == name);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.SceneObjects().Find(go => go.tag == tag);
		}

		internal override void DestroyNow()
		{
			base.DestroyNow();
			foreach (Component c in components) c.destroyed = true;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			if (transform.parent != null) transform.parent.children.Remove(transform);
			Engine.roots.Remove(this);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }

		public Transform transform { get { return go.transform; } }

		public string tag { get { return go.tag; } }

		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }

		public T GetComponentInParent<T>() where T : Component { return go.GetComponentInParent<T>(); }

		internal override void DestroyNow()
		{
			base.DestroyNow();
			go.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;

		/// <summary>
		/// Runs the routine to its first yield at once; the rest runs after the Updates of later
		/// frames, for as long as this object is active.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Engine.StartCoroutine(this, routine);
			return new Coroutine();
		}
	}

	public sealed class Coroutine
	{
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
