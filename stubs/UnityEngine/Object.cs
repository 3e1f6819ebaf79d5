// Stand-in for the Unity engine: UnityEngine.Object. Names, Instantiate with Unity's copy rules
// (a component clones its whole GameObject; public fields are copied, arrays as new arrays, and
// private fields keep their initial values), Destroy now or after a delay, and the rule that a
// destroyed object equals null.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		[NonSerialized] internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override string ToString() { return name; }

		public static T Instantiate<T>(T original) where T : Object
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Material material) return (T)(Object)new Material(material) { name = material.name + "(Clone)" };
			Component component = original as Component;
			GameObject source = component != null ? component.gameObject : (GameObject)(Object)original;
			GameObject copy = CloneTree(source, null);
			copy.name = source.name + "(Clone)";
			if (component == null) return (T)(Object)copy;
			return (T)(Object)copy.components[source.components.IndexOf(component)];
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T clone = Instantiate(original);
			Transform transform = clone is Component c ? c.transform : ((GameObject)(Object)clone).transform;
			transform.position = position;
			transform.rotation = rotation;
			return clone;
		}

		static GameObject CloneTree(GameObject source, Transform parent)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.transform.parent = parent;
			foreach (Component c in source.components)
			{
				CopyFields(c, c is Transform ? copy.transform : copy.AddComponent(c.GetType()));
			}
			copy.SetActive(source.activeSelf);
			foreach (Transform child in source.transform.children)
			{
				CloneTree(child.gameObject, copy.transform);
			}
			return copy;
		}

		// Public fields of any type are copied; the engine's own components also copy their
		// private state, except what is marked NonSerialized.
		static void CopyFields(Object from, Object to)
		{
			for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.IsPublic || t.Namespace == "UnityEngine") && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly)
					{
						object value = f.GetValue(from);
						f.SetValue(to, value is Array array ? array.Clone() : value);
					}
				}
			}
		}

		/// <summary>
		/// Destroys a GameObject or a component. Within a frame it goes at the frame's end; t delays
		/// it by t seconds of game time.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsNull(obj)) return;
			if (t > 0f || Engine.inFrame)
			{
				Engine.DestroyLater(obj, t);
			}
			else
			{
				obj.DestroyNow();
			}
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}
	}
}
