// Stand-in for the Unity engine's built-in components and assets: renderers and materials,
// lights, audio, animation, rigidbodies and colliders. Nothing is drawn or heard; each keeps the
// state the scripts set so that the example can show it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			CopyPropertiesFromMaterial(source);
		}

		public Color GetColor(string name)
		{
			Color value;
			colors.TryGetValue(name, out value);
			return value;
		}

		public void SetColor(string name, Color value)
		{
			colors[name] = value;
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			colors.Clear();
			foreach (KeyValuePair<string, Color> p in mat.colors) colors[p.Key] = p.Value;
		}
	}

	public class Renderer : Component
	{
		public Material[] sharedMaterials = new Material[0];
		[NonSerialized] bool instanced;

		/// <summary>
		/// On first use the shared materials are swapped for copies of this renderer's own, named
		/// "&lt;name&gt; (Instance)"; later calls return the same copies.
		/// </summary>
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					instanced = true;
					for (int i = 0; i < sharedMaterials.Length; i++)
					{
						sharedMaterials[i] = new Material(sharedMaterials[i]) { name = sharedMaterials[i].name + " (Instance)" };
					}
				}
				return sharedMaterials;
			}
		}

		public Material material
		{
			get { return materials.Length > 0 ? materials[0] : null; }
			set
			{
				if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
				sharedMaterials[0] = value;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public bool mute;
		/// <summary>The clip of the last PlayOneShot (the stand-in's record; nothing is heard).</summary>
		[NonSerialized] public AudioClip lastOneShot;

		public void PlayOneShot(AudioClip clip)
		{
			lastOneShot = clip;
		}
	}

	public class AudioListener : Behaviour
	{
	}

	public enum WrapMode
	{
		Default = 0,
		Loop = 2
	}

	public class AnimationState
	{
		public WrapMode wrapMode;
		/// <summary>Every stand-in clip lasts one second.</summary>
		public float length = 1f;
		internal double startTime;
	}

	/// <summary>
	/// Plays one clip at a time, on game time. A looping clip plays until another is faded in; any
	/// other stops after its length. Clips are made on first use.
	/// </summary>
	public class Animation : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		[NonSerialized] string current;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!states.TryGetValue(name, out state)) states[name] = state = new AnimationState();
				return state;
			}
		}

		/// <summary>Fading to the clip that is already playing leaves it running.</summary>
		public void CrossFade(string animation, float fadeLength = 0.3f)
		{
			if (IsPlaying(animation)) return;
			current = animation;
			this[animation].startTime = Engine.time;
		}

		public bool IsPlaying(string name)
		{
			if (current != name) return false;
			AnimationState state = this[name];
			return state.wrapMode == WrapMode.Loop || Engine.time - state.startTime < state.length;
		}

		/// <summary>The clip now playing, or null.</summary>
		public string playingClip { get { return current != null && IsPlaying(current) ? current : null; } }
	}

	public enum ForceMode
	{
		Acceleration = 5
	}

	/// <summary>
	/// Moves its object by its velocity each physics step; an acceleration pushed in changes the
	/// velocity over that step. There is no gravity and no collision: the example plays those.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 centerOfMass;
		public Vector3 velocity;
		[NonSerialized] Vector3 acceleration;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			acceleration = acceleration + force;
		}

		internal void Step(float dt)
		{
			velocity = velocity + acceleration * dt;
			acceleration = Vector3.zero;
			transform.position = transform.position + velocity * dt;
		}
	}

	public class Collider : Component
	{
	}

	/// <summary>
	/// The wheel's rpm is the physics engine's output; here it is set from outside (the example's
	/// `set` plays that part).
	/// </summary>
	public class WheelCollider : Collider
	{
		public float motorTorque;
		public float steerAngle;
		public float radius = 0.5f;
		public float rpm;
	}

	public class Collision
	{
		public Collision(GameObject other)
		{
			gameObject = other;
		}

		public GameObject gameObject { get; private set; }
	}
}
