// The example's part of the engine: the build list, and for each scene the objects and inspector
// fields that its scripts look up. Art and sound are blank placeholders.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	public const string EmissiveShader = "Custom/MaskedEmissive";

	/// <summary>
	/// Build list: 0 MainMenu, 1-4 Level1-Level4, 5 LevelSelection, 6 Intersection; and the assets
	/// that Resources.Load asks for.
	/// </summary>
	public static void Register()
	{
		Engine.BuildList.Clear();
		Engine.BuildList.Add(new KeyValuePair<string, System.Action>("MainMenu", BuildMainMenu));
		for (int level = 1; level <= 4; level++)
		{
			Engine.BuildList.Add(new KeyValuePair<string, System.Action>("Level" + level, BuildLevel));
		}
		Engine.BuildList.Add(new KeyValuePair<string, System.Action>("LevelSelection", BuildLevelSelection));
		Engine.BuildList.Add(new KeyValuePair<string, System.Action>("Intersection", BuildIntersection));

		Resources.Builders["Bullet"] = BuildBullet;
		for (int i = 1; i <= 3; i++)
		{
			string name = "Muzzle" + i;
			Resources.Builders[name] = () => new GameObject(name);
		}
		Resources.Builders["AK47"] = () => new AudioClip { name = "AK47" };
	}

	static GameObject New(string name, GameObject parent = null, string tag = "Untagged")
	{
		GameObject go = new GameObject(name) { tag = tag };
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static GameObject At(GameObject go, float x, float y, float z)
	{
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	static GameObject Hidden(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	static void BuildMainMenu()
	{
		GameObject canvas = New("Canvas");
		MainMenuScript menu = New("MainMenu").AddComponent<MainMenuScript>();
		menu.MainPanel = New("MainPanel", canvas);
		menu.optionPanel = Hidden(New("optionPanel", canvas));
		menu.ExitPanel = Hidden(New("ExitPanel", canvas));
		menu.soundOffButton = New("soundOffButton", canvas);
		menu.soundOnButton = New("soundOnButton", canvas);
	}

	static void BuildLevelSelection()
	{
		LevelSelection picker = New("LevelSelection").AddComponent<LevelSelection>();
		picker.LevelScreen = New("LevelScreen");
		picker.level2Upper = New("level2Upper", picker.LevelScreen);
		picker.level3Upper = New("level3Upper", picker.LevelScreen);
		picker.level4Upper = New("level4Upper", picker.LevelScreen);
		picker.loadingObj = Hidden(New("loadingObj"));
	}

	/// <summary>
	/// One builder for Level1-Level4: the HUD, the player's bike and its sounds, the finish and the
	/// obstacles, a red-light post, an enemy, two trucks with their waypoints and zones, and a three-
	/// and a four-way junction.
	/// </summary>
	static void BuildLevel()
	{
		GameObject hud = New("HUD");
		FunctionScript functions = New("ScriptObject", null, "ScriptObject").AddComponent<FunctionScript>();
		functions.gamePanel = New("gamePanel", hud);
		functions.healthBar = New("healthBar", functions.gamePanel);
		functions.healthBar.AddComponent<UISprite>();
		functions.speed = New("speed", functions.gamePanel);
		functions.speed.AddComponent<UILabel>();
		functions.gear = New("gear", functions.gamePanel);
		functions.gear.AddComponent<UILabel>();
		functions.pausePanel = Hidden(New("pausePanel", hud));
		functions.completePanel = Hidden(New("completePanel", hud));
		functions.next = New("next", functions.completePanel);
		functions.failPanel = Hidden(New("failPanel", hud));
		functions.mainCamera = New("MainCamera");
		functions.mainCamera.AddComponent<AudioListener>();

		GameObject player = New("Player", null, "Player");
		player.AddComponent<Collider>();
		player.AddComponent<Rigidbody>();
		player.AddComponent<Animation>();
		player.AddComponent<RMCRealisticMotorcycleController>();
		player.AddComponent<PlayerScript>();
		BikeController bike = player.AddComponent<BikeController>();
		bike.frontWheel = At(New("FrontWheel", player), 0, 0.5f, 0.7f).AddComponent<WheelCollider>();
		bike.rearWheel = At(New("RearWheel", player), 0, 0.5f, -0.7f).AddComponent<WheelCollider>();
		foreach (string sound in new[] { "engineSound", "engineStartSound", "skidSound" })
		{
			New(sound, player).AddComponent<AudioSource>();
		}

		At(New("Finish", null, "LevelCol"), 0, 0, 600).AddComponent<Collider>();
		At(New("Barrier", null, "RoadProps"), 4, 0, 40).AddComponent<Collider>();
		At(New("Car", null, "Traffic"), -4, 0, 60).AddComponent<Collider>();
		At(New("Building", null, "Buildings"), 20, 0, 80).AddComponent<Collider>();

		Material[] lamps = new Material[6];
		string[] lampNames = { "GreenOff", "GreenOn", "YellowOff", "YellowOn", "RedOff", "RedOn" };
		for (int i = 0; i < lamps.Length; i++)
		{
			lamps[i] = new Material(Shader.Find("Standard")) { name = lampNames[i] };
		}
		At(Post("SignalPost", null, lamps), 3, 0, 100);

		GameObject enemy = At(New("Enemy"), 0, 0, 30);
		enemy.AddComponent<Animation>();
		enemy.AddComponent<AudioSource>();
		// Timer asks for its rifle clip every frame; EnemyScript, after it, fades to Death over it.
		enemy.AddComponent<Timer>();
		EnemyScript shooter = enemy.AddComponent<EnemyScript>();
		shooter.bulletSpawnPoint = At(New("BulletSpawn", enemy), 0, 1.5f, 31);
		shooter.muzzleSpawnPoint = At(New("MuzzleSpawn", enemy), 0, 1.5f, 31);
		// Turned with its spawn points to face the player.
		enemy.transform.rotation = Quaternion.AngleAxis(180, Vector3.up);

		Truck<TruckAI1Position1>("Truck1", 10);
		Truck<TruckAI1Position2>("Truck2", -10);
		string[] zones = { "ReduceSpeed", "TurningLeft", "TurningRight", "EndTurning" };
		for (int i = 0; i < zones.Length; i++)
		{
			At(New(zones[i], null, zones[i]), 0, 0, 150 + 20 * i).AddComponent<Collider>();
		}

		TrafficSignal3 junction3 = At(New("Junction3"), 0, 0, 300).AddComponent<TrafficSignal3>();
		junction3.NumberOfSingal = 3;
		junction3.AllSignalPost = Posts(junction3.gameObject, 6, lamps);
		TrafficSignal4 junction4 = At(New("Junction4"), 0, 0, 450).AddComponent<TrafficSignal4>();
		junction4.NumberOfSingal = 4;
		junction4.AllSignalPost = Posts(junction4.gameObject, 8, lamps);
	}

	static GameObject[] Posts(GameObject junction, int count, Material[] lamps)
	{
		GameObject[] posts = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			posts[i] = Post("Post" + (i + 1), junction, lamps);
		}
		return posts;
	}

	// A post with its green, yellow and red lamps, its six lamp materials and a stop line.
	static GameObject Post(string name, GameObject parent, Material[] lamps)
	{
		GameObject go = New(name, parent);
		SignalPost post = go.AddComponent<SignalPost>();
		post.GreenOff = lamps[0];
		post.GreenOn = lamps[1];
		post.YellowOff = lamps[2];
		post.YellowOn = lamps[3];
		post.RedOff = lamps[4];
		post.RedOn = lamps[5];
		post.GreenLight = New("GreenLight", go);
		post.YellowLight = New("YellowLight", go);
		post.RedLight = New("RedLight", go);
		post.GreenLight.AddComponent<MeshRenderer>().material = lamps[0];
		post.YellowLight.AddComponent<MeshRenderer>().material = lamps[2];
		post.RedLight.AddComponent<MeshRenderer>().material = lamps[4];
		New("SignalStop", go, "SignalStop").AddComponent<Collider>();
		return go;
	}

	static void Truck<T>(string name, float x) where T : MonoBehaviour
	{
		GameObject truck = At(New(name, null, "Traffic"), x, 0, 0);
		truck.AddComponent<Collider>();
		truck.AddComponent<AudioSource>();
		truck.AddComponent<Animation>();
		truck.AddComponent<T>();
		for (int i = 1; i <= 2; i++)
		{
			At(New(name + "_WayPoint" + i, null, name + "WayPoint"), x, 0, 100 * i).AddComponent<Collider>();
		}
	}

	static Object BuildBullet()
	{
		GameObject bullet = new GameObject("Bullet");
		bullet.AddComponent<Collider>();
		bullet.AddComponent<Rigidbody>();
		bullet.AddComponent<BulletScript>();
		return bullet;
	}

	/// <summary>
	/// The traffic-light system: a LightFrame over an intersection (manager and settings) with four
	/// traffic lights and four crosswalk lights, and over a street lamp; the cycles and sequences on
	/// objects of their own; a free camera.
	/// </summary>
	static void BuildIntersection()
	{
		GameObject frame = New("LightFrame");
		frame.AddComponent<LightFrame>();
		GameObject crossing = New("Intersection", frame);
		IntersectionSettings settings = crossing.AddComponent<IntersectionSettings>();
		IntersectionManager manager = crossing.AddComponent<IntersectionManager>();
		manager._Settings = settings;

		Material lamps = Emissive("SignalLamps");
		Material arrows = Emissive("SignalArrows");
		SignalLight<TrafficLight>("TrafficLightNorth", crossing, -4, -12, 0, lamps, arrows);
		SignalLight<TrafficLight>("TrafficLightEast", crossing, -12, 4, 90, lamps, arrows);
		SignalLight<TrafficLight>("TrafficLightSouth", crossing, 4, 12, 180, lamps, arrows);
		SignalLight<TrafficLight>("TrafficLightWest", crossing, 12, -4, 270, lamps, arrows);
		SignalLight<CrosswalkLight>("CrosswalkNE", crossing, 10, 10, 180, lamps, arrows);
		SignalLight<CrosswalkLight>("CrosswalkSE", crossing, 10, -10, 270, lamps, arrows);
		SignalLight<CrosswalkLight>("CrosswalkSW", crossing, -10, -10, 0, lamps, arrows);
		SignalLight<CrosswalkLight>("CrosswalkNW", crossing, -10, 10, 90, lamps, arrows);

		manager._TrafficLightCycles = new[] { New("NorthTrafficCycle").AddComponent<CycleManager>(), New("EastTrafficCycle").AddComponent<CycleManager>() };
		manager._CrosswalkLightCycles = new[] { New("NorthCrosswalkCycle").AddComponent<CycleManager>(), New("EastCrosswalkCycle").AddComponent<CycleManager>() };

		// Through traffic goes first; then group A (the lights facing along the cycle's direction)
		// gets a protected turn arrow while group B is held.
		SignalSequence traffic = New("TrafficSequence").AddComponent<SignalSequence>();
		traffic._SignalTimes = new float[] { 15, 4, 6, 3 };
		traffic._ABSharedIndex = 0;
		traffic._Signals_Primary_A = new[] { SignalType.GO, SignalType.CAUTION, SignalType.STOP, SignalType.STOP };
		traffic._Signals_Secondary_A = new[] { SignalType.TURN_STOP, SignalType.TURN_STOP, SignalType.TURN_GO, SignalType.TURN_CAUTION };
		traffic._Signals_Primary_B = new[] { SignalType.GO, SignalType.CAUTION, SignalType.STOP, SignalType.STOP };
		traffic._Signals_Secondary_B = new[] { SignalType.TURN_STOP, SignalType.TURN_STOP, SignalType.TURN_STOP, SignalType.TURN_STOP };
		SignalSequence crosswalk = New("CrosswalkSequence").AddComponent<SignalSequence>();
		crosswalk._SignalTimes = new float[] { 20, 5 };
		crosswalk._Signals_Primary_A = new[] { SignalType.GO, SignalType.CAUTION };
		settings._TrafficSequencePrimary = traffic;
		settings._CrosswalkSequencePrimary = crosswalk;

		GameObject lamp = At(New("StreetLamp", frame), 16, 0, 16);
		lamp.AddComponent<LODMaterialManager>();
		StreetLamp streetLamp = lamp.AddComponent<StreetLamp>();
		Material glow = Emissive("LampGlow");
		New("LOD0", lamp).AddComponent<MeshRenderer>().sharedMaterials = new[] { glow };
		streetLamp._LightEffectSet = EffectSet("Bulb", lamp, glow, SignalType.NONE);

		GameObject camera = At(New("Camera"), 0, 2, -30);
		camera.AddComponent<CameraController>()._PivotElevation = New("Pivot", camera).transform;
	}

	static Material Emissive(string name)
	{
		return new Material(Shader.Find(EmissiveShader)) { name = name };
	}

	// A signal with two LOD renderers sharing the lamp and arrow materials, a primary effect set
	// and a secondary (arrow) set. Heading is the way it faces, in degrees from north.
	static T SignalLight<T>(string name, GameObject parent, float x, float z, float heading, Material lamps, Material arrows) where T : SignalActor
	{
		GameObject go = At(New(name, parent), x, 0, z);
		go.transform.rotation = Quaternion.AngleAxis(heading, Vector3.up);
		go.AddComponent<LODMaterialManager>();
		T actor = go.AddComponent<T>();
		New("LOD0", go).AddComponent<MeshRenderer>().sharedMaterials = new[] { lamps, arrows };
		New("LOD1", go).AddComponent<MeshRenderer>().sharedMaterials = new[] { lamps, arrows };
		actor._LightEffectSet_Primary = EffectSet("Lamps", go, lamps, SignalType.STOP, SignalType.CAUTION, SignalType.GO);
		actor._LightEffectSet_Secondary = EffectSet("Arrows", go, arrows, SignalType.TURN_STOP, SignalType.TURN_CAUTION, SignalType.TURN_GO);
		return actor;
	}

	// One bulb a signal, each with its Light and its own channel (red, green, blue in turn) of the
	// set's emissive material.
	static LightEffectSet EffectSet(string name, GameObject parent, Material material, params SignalType[] signals)
	{
		LightEffectSet set = New(name, parent).AddComponent<LightEffectSet>();
		set._EmissiveLightMaterial = material;
		set._LightEffects = new LightEffect[signals.Length];
		for (int i = 0; i < signals.Length; i++)
		{
			GameObject bulb = New(signals[i].ToString(), set.gameObject);
			LightEffect effect = bulb.AddComponent<LightEffect>();
			effect._SignalType = signals[i];
			effect._MaterialEmissiveMaskChannel = (MaterialEmissiveMaskChannel)i;
			effect._Light = bulb.AddComponent<Light>();
			set._LightEffects[i] = effect;
		}
		return set;
	}
}
