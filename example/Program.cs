// The start: loads the first scene (MainMenu unless one is named) and reads commands, one a line,
// from standard input. See README.md for the commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Scenes are registered and the prefs file is named before Engine.Start, so any PlayerPrefs use
/// while the first scene starts already goes to PlayerPrefs.txt.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		PlayerPrefs.file = "PlayerPrefs.txt";
		Engine.Start(args.Length > 0 ? args[0] : "MainMenu");
		string line;
		// quitRequested is checked before each read, so once a command asks to quit no further
		// line is read; end of input, where ReadLine gives null, also ends the program.
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
		{
			Commands.Run(line);
		}
	}
}

public static class Commands
{
	static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

	/// <summary>
	/// Splits the line on spaces and tabs and ignores blank lines; a leading whole number steps
	/// frames, and any other first word picks a command. Any exception, a missing word's
	/// IndexOutOfRangeException included, is printed as "? message" and the session goes on.
	/// </summary>
	public static void Run(string line)
	{
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		try
		{
			int frames;
			// "30" runs up to 30 Engine.Step calls and stops early if a frame requests quit; zero
			// or a negative number steps nothing.
			if (int.TryParse(words[0], out frames))
			{
				for (int i = 0; i < frames && !Engine.quitRequested; i++) Engine.Step();
				return;
			}
			switch (words[0])
			{
				// Key names are matched ignoring case, so "key escape" presses KeyCode.Escape; an
				// unknown name throws and is reported.
				case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
				case "axis": Input.SetAxis(words[1], float.Parse(words[2], Invariant)); break;
				case "mouse": Input.mousePosition = new Vector3(float.Parse(words[1], Invariant), float.Parse(words[2], Invariant), 0); break;
				case "click": Click(words[1]); break;
				case "set": Member(words, true); break;
				case "get": Member(words, false); break;
				case "trigger": Touch(words[1], words[2], true); break;
				case "collide": Touch(words[1], words[2], false); break;
				case "show": Show(); break;
				default: Console.WriteLine("unknown command: " + line); break;
			}
		}
		catch (Exception e)
		{
			// Errors raised inside methods and properties called through reflection (click, set,
			// get) arrive wrapped in TargetInvocationException, so the inner message is the one
			// shown.
			Console.WriteLine("? " + (e is TargetInvocationException ? e.InnerException : e).Message);
		}
	}

	/// <summary>
	/// Finds an object by path ("Player/RearWheel"): the first segment anywhere in the scene,
	/// active or not, the rest among the children.
	/// </summary>
	public static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		GameObject found = null;
		foreach (GameObject root in Engine.Roots)
		{
			// Once a root yields a match, ?? skips searching the later roots, so with duplicate
			// names the first in Engine.Roots order, then depth-first order, wins.
			found = found ?? Search(root, names[0]);
		}
		// Later segments look only at direct children and take the first child with that name; a
		// miss sets found to null, which ends the loop and reaches the throw.
		for (int i = 1; found != null && i < names.Length; i++)
		{
			GameObject parent = found;
			found = null;
			for (int c = 0; c < parent.transform.childCount && found == null; c++)
			{
				GameObject child = parent.transform.GetChild(c).gameObject;
				if (child.name == names[i]) found = child;
			}
		}
		if (found == null) throw new ArgumentException("no object " + path);
		return found;
	}

	/// <summary>
	/// Depth-first, parent before children, children in index order; null when nothing under go has
	/// the name.
	/// </summary>
	static GameObject Search(GameObject go, string name)
	{
		if (go.name == name) return go;
		for (int c = 0; c < go.transform.childCount; c++)
		{
			GameObject found = Search(go.transform.GetChild(c).gameObject, name);
			if (found != null) return found;
		}
		return null;
	}

	// What a UI button wired to the method does: call it on every active script that has it.
	static void Click(string method)
	{
		int calls = 0;
		foreach (GameObject go in Engine.SceneObjects())
		{
			foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
			{
				// Only a public instance method with no parameters matches, so overloads taking
				// arguments are ignored; every enabled script that has it is called, so two
				// scripts sharing the name both run.
				MethodInfo m = script.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
				if (m == null || !script.enabled) continue;
				calls++;
				// An exception from one call ends the loop, so later scripts are not called; Run
				// prints the inner message.
				m.Invoke(script, null);
			}
		}
		if (calls == 0) Console.WriteLine("click " + method + ": no active script has it");
	}

	// set Object/Child Component member value, or get Object/Child Component member.
	static void Member(string[] words, bool set)
	{
		GameObject go = Find(words[1]);
		// Components are matched by simple type name, the first in GetComponents order: "set
		// ScriptObject FunctionScript healthPower 300" finds FunctionScript on ScriptObject.
		Component component = Array.Find(go.GetComponents<Component>(), c => c.GetType().Name == words[2]);
		if (component == null) throw new ArgumentException(words[1] + " has no " + words[2]);
		BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
		// A public field is used before a property of the same name; for a static member,
		// reflection ignores the component passed as target.
		FieldInfo field = component.GetType().GetField(words[3], flags);
		PropertyInfo property = component.GetType().GetProperty(words[3], flags);
		if (field == null && property == null) throw new ArgumentException(words[2] + " has no " + words[3]);
		Type type = field != null ? field.FieldType : property.PropertyType;
		if (set)
		{
			object value = Parse(words[4], type);
			// A property without a setter makes SetValue throw, and Run prints that like any other
			// error.
			if (field != null) field.SetValue(component, value); else property.SetValue(component, value);
		}
		else
		{
			object value = field != null ? field.GetValue(component) : property.GetValue(component);
			// Values print in invariant culture, so a float reads 0.5 whatever the machine's
			// locale.
			Console.WriteLine(words[1] + " " + words[2] + " " + words[3] + " = " + Convert.ToString(value, Invariant));
		}
	}

	static object Parse(string text, Type type)
	{
		// A value is one word because Run splits on spaces, so a Vector3 is written "x,y,z" with
		// no spaces, as in "350,0,0"; fewer than three parts throws.
		if (type == typeof(Vector3))
		{
			string[] p = text.Split(',');
			return new Vector3(float.Parse(p[0], Invariant), float.Parse(p[1], Invariant), float.Parse(p[2], Invariant));
		}
		// Only "1" or "true" in any case give true; any other text, "yes" included, gives false
		// rather than an error.
		if (type == typeof(bool)) return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
		if (type.IsEnum) return Enum.Parse(type, text, true);
		// Other types go through Convert.ChangeType with invariant culture, so "0.5" becomes the
		// float 0.5, an int target rejects "0.5", and a type that is not IConvertible throws.
		return Convert.ChangeType(text, type, Invariant);
	}

	// The physics engine's part: each object gets the message with the other, after any Start not yet run.
	static void Touch(string first, string second, bool trigger)
	{
		Engine.StartPending();
		GameObject a = Find(first);
		GameObject b = Find(second);
		if (trigger)
		{
			// A missing Collider is added to the other object and stays there, so a later trigger
			// finds it; a gets its message before b.
			a.SendMessage("OnTriggerEnter", b.GetComponent<Collider>() ?? b.AddComponent<Collider>());
			b.SendMessage("OnTriggerEnter", a.GetComponent<Collider>() ?? a.AddComponent<Collider>());
		}
		else
		{
			// Each side gets a new Collision built around the other object.
			a.SendMessage("OnCollisionEnter", new Collision(b));
			b.SendMessage("OnCollisionEnter", new Collision(a));
		}
	}

	// The screen: every active object, children indented. An object whose children have none of
	// their own lists them on its line; identical siblings are listed once with their count.
	static void Show()
	{
		Console.WriteLine(string.Format(Invariant, "frame {0}, time {1:0.00}, timeScale {2}", Engine.frameCount, Engine.time, Time.timeScale));
		// Only roots with activeSelf set are listed; Children applies the same test, so an
		// inactive object's whole subtree is never rendered.
		List<GameObject> roots = new List<GameObject>(Engine.Roots).FindAll(go => go.activeSelf);
		foreach (string text in Merge(roots.ConvertAll(go => Render(go, "")))) Console.WriteLine(text);
	}

	static List<GameObject> Children(GameObject go)
	{
		List<GameObject> children = new List<GameObject>();
		for (int c = 0; c < go.transform.childCount; c++) children.Add(go.transform.GetChild(c).gameObject);
		return children.FindAll(child => child.activeSelf);
	}

	/// <summary>
	/// Three shapes: a leaf is its description alone; an object whose active children are all
	/// leaves lists them after a colon on its own line, as in "Bike: Wheel x2"; otherwise each
	/// child is rendered on its own lines two spaces deeper.
	/// </summary>
	static string Render(GameObject go, string indent)
	{
		List<GameObject> children = Children(go);
		string text = indent + Describe(go);
		if (children.Count == 0) return text;
		if (children.TrueForAll(child => Children(child).Count == 0)) return text + ": " + string.Join("; ", Merge(children.ConvertAll(Describe)));
		return text + "\n" + string.Join("\n", Merge(children.ConvertAll(child => Render(child, indent + "  "))));
	}

	/// <summary>
	/// Keeps the first of each distinct string, in order, tagged with how many equal strings there
	/// are: ["A", "B", "A"] gives ["A x2", "B"]. For a multi-line item the count goes before the
	/// first line break, so it labels the top line.
	/// </summary>
	static List<string> Merge(List<string> items)
	{
		List<string> merged = new List<string>();
		for (int i = 0; i < items.Count; i++)
		{
			if (items.IndexOf(items[i]) < i) continue;
			int count = items.FindAll(item => item == items[i]).Count;
			int cut = items[i].IndexOf('\n');
			merged.Add(count == 1 ? items[i] : cut < 0 ? items[i] + " x" + count : items[i].Insert(cut, " x" + count));
		}
		return merged;
	}

	static string Describe(GameObject go)
	{
		StringBuilder text = new StringBuilder(go.name);
		// Each component adds at most one detail, and the first matching type in this else-if
		// chain wins.
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is UILabel label) text.Append(" label \"" + label.text + "\"");
			else if (c is UISprite sprite) text.Append(" width " + sprite.width);
			else if (c is Light light) text.AppendFormat(Invariant, " light {0:0.###}", light.intensity);
			else if (c is Animation animation && animation.playingClip != null) text.Append(" clip " + animation.playingClip);
			else if (c is AudioListener listener) text.Append(" listener " + (listener.enabled ? "on" : "off"));
			else if (c is AudioSource audio)
			{
				// A disabled source reads "off" even when it is also muted.
				text.Append(" audio " + (!audio.enabled ? "off" : audio.mute ? "muted" : "on"));
				if (audio.lastOneShot != null) text.Append(", last shot " + audio.lastOneShot.name);
			}
			else if (c is Renderer renderer)
			{
				List<string> materials = new List<string>();
				foreach (Material m in renderer.sharedMaterials)
				{
					bool masked = m != null && m.shader != null && m.shader.name == Scenes.EmissiveShader;
					// Materials on the emissive shader also print their mask colour; an empty slot
					// prints "none".
					materials.Add(m == null ? "none" : masked ? m.name + " " + m.GetColor(LightEffect.NAME_MASK_SCALARS) : m.name);
				}
				text.Append(" materials [" + string.Join("; ", materials) + "]");
			}
		}
		return text.ToString();
	}
}
