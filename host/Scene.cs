// The engine's part that a Unity scene file plays: builds the game's scene in code, wakes it, runs its
// frames and turns the player's typed commands into taps, tilts and the physics contacts the stand-in does
// not simulate.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Both the constructor and Dispose call Engine.Reset, and a constructed scene has already woken
/// and run its first 30 frames.
/// </summary>
public class Scene : IDisposable {

	/// <summary>
	/// The one object that carries every manager script, so that Get&lt;T&gt; can reach any of
	/// them; PlayerScript lives on its own Player object instead.
	/// </summary>
	public GameObject manager;
	/// <summary>
	/// The Player's child on layer 12, with a Rigidbody and a Collider; the land, door, wall, fall
	/// and status commands all act on it.
	/// </summary>
	public GameObject ball;
	/// <summary>
	/// A bare object on layer 13, the same layer the cube templates use. It serves only as the
	/// other side of the wall command's contact.
	/// </summary>
	public GameObject wall;
	/// <summary>
	/// Six named objects that the swipe command passes as the centered child; nothing else is
	/// attached to them.
	/// </summary>
	Dictionary<string, GameObject> pages = new Dictionary<string, GameObject>();

	// Objects that the scene starts with hidden; the scripts show them.
	static readonly string[] hidden = {
		"menuMain", "menuMenu", "menuGameEnd", "menuCalibration", "menuNoAdsButton", "menuInApp", "menuWatchVideo",
		"menuInstructions", "panelMessage", "labelCalibrating", "labelInGameTime", "groupCalibration",
		"fxPlayerExplode", "debugWindow"
	};

	/// <summary>
	/// The data path is set before Build and Wake, so any save read while the scene wakes comes
	/// from that folder (ES2 builds its file path from it).
	/// </summary>
	public Scene(string _dataPath) {
		Engine.Reset();
		Application.persistentDataPath = _dataPath;
		Build();
		Engine.Wake();
		// the game starts up: the ball drops in and the services answer
		Wait(1);
	}

	/// <summary>
	/// Only looks on the manager object, so only the components added to it in Build can be found
	/// this way.
	/// </summary>
	public T Get<T>() where T : Component {
		return manager.GetComponent<T>();
	}

	public void Dispose() {
		Engine.Reset();
	}

	/// <summary>
	/// The order matters here: the player and the templates must exist before the last step,
	/// because Make gives PlayerScript fields the existing player through FindObjectOfType.
	/// </summary>
	void Build() {
		manager = new GameObject("Manager");
		manager.AddComponent<Manager>();
		PoolManager pools = manager.AddComponent<PoolManager>();
		manager.AddComponent<GameManager>();
		manager.AddComponent<DebugManager>();
		manager.AddComponent<UIManager>();
		manager.AddComponent<InputManager>();
		manager.AddComponent<StorageManager>();
		manager.AddComponent<AudioManager>();
		manager.AddComponent<LeaderboardsManager>();
		manager.AddComponent<AchievementsManager>();
		manager.AddComponent<SocialMediaManager>();
		manager.AddComponent<AnalyticsManager>();
		manager.AddComponent<AdManager>();
		manager.AddComponent<InAppPurchaseManager>();
		manager.AddComponent<GeneralManager>();

		// the player: the ball, its trail and the camera container holding the main camera
		PlayerScript player = new GameObject("Player").AddComponent<PlayerScript>();
		// The ball's layer 12, the floors' 11, the cubes' 13 and the door trigger's 15 are the
		// layers the game's scripts receive; the door command finds the trigger by its 15.
		ball = Child(player.gameObject, "Ball", 12);
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<BallScript>();
		ball.AddComponent<Collider>();
		player.playerObject = ball;
		player.playerTrail = Child(player.gameObject, "Trail", 0);
		player.cameraContainer = Child(player.gameObject, "CameraContainer", 0);
		Child(player.cameraContainer, "MainCamera", 0).AddComponent<Camera>();
		wall = new GameObject("Wall");
		wall.layer = 13;

		foreach (string name in new[] { "GameMode1", "GameMode2", "Settings1", "Settings2", "Settings3", "Settings4" })
			pages[name] = new GameObject(name);

		// level pieces: templates under an inactive holder, so only their pooled copies run
		GameObject prefabs = new GameObject("Prefabs");
		// Objects made under this inactive holder never run themselves; the pools get them as
		// templates through the prefab fields.
		prefabs.SetActive(false);
		pools.prefabRoom1 = Room(prefabs, 1);
		pools.prefabRoom2 = Room(prefabs, 2);
		pools.prefabRoom3 = Room(prefabs, 3);
		pools.prefabRoom4 = Room(prefabs, 4);
		pools.prefabRoom5 = Room(prefabs, 5);
		pools.prefabCube1 = Cube(prefabs, "Cube1", 101);
		pools.prefabCube2 = Cube(prefabs, "Cube2", 102);
		pools.prefabCubeAndWall1 = Cube(prefabs, "CubeAndWall1", 103);
		GameObject item = Child(prefabs, "BackgroundItem1", 0);
		item.AddComponent<BackgroundItemScript>();
		Renderer(item, new Vector3(2.0f, 1.0f, 2.3f));
		pools.prefabBackgroundItem1 = item;
		GameObject trigger = Child(prefabs, "DoorTrigger", 15);
		trigger.AddComponent<DoorTriggerScript>();
		trigger.AddComponent<Collider>();
		pools.prefabDoorTrigger = trigger;
		GameObject fx = Child(prefabs, "FxDoorTrigger", 0);
		fx.AddComponent<FxDoorTriggerScript>();
		fx.AddComponent<ParticleSystem>();
		pools.prefabFxDoorTrigger = fx;

		// Only these three scripts get their empty public fields filled, and the PlayerScript made
		// above must already exist when this runs.
		foreach (Component c in new Component[] { Get<UIManager>(), Get<GameManager>(), Get<DebugManager>() }) Fill(c);
	}

	// Every public field a script reads gets a plain object named after the field.
	void Fill(Component _script) {
		// A value-type field boxes to a non-null value, so only reference fields that are still
		// null get filled. An array gets 4 elements, or 2 for the paging dots, named with a suffix
		// that counts from 1: spritesMenuMainPagingDots becomes spritesMenuMainPagingDots1 and
		// spritesMenuMainPagingDots2.
		foreach (FieldInfo f in _script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			if (f.GetValue(_script) != null) continue;
			if (f.FieldType.IsArray) {
				Type type = f.FieldType.GetElementType();
				int count = f.Name == "spritesMenuMainPagingDots" ? 2 : 4;
				Array array = Array.CreateInstance(type, count);
				for (int i = 0; i < count; i++) array.SetValue(Make(type, f.Name + (i + 1)), i);
				f.SetValue(_script, array);
			} else {
				f.SetValue(_script, Make(f.FieldType, f.Name));
			}
		}
	}

	/// <summary>
	/// A Texture field gets a named texture with no object behind it, and a PlayerScript field gets
	/// the existing player. Any other type gets a new object named after the field, hidden if that
	/// name is in the list, which is returned as is or with a component of the field's type added.
	/// </summary>
	object Make(Type _type, string _name) {
		if (_type == typeof(Texture)) return new Texture { name = _name };
		if (_type == typeof(PlayerScript)) return UnityEngine.Object.FindObjectOfType<PlayerScript>();
		GameObject go = new GameObject(_name);
		// The object is deactivated before any component is added to it.
		if (hidden.Contains(_name)) go.SetActive(false);
		if (_type == typeof(GameObject)) {
			if (_name == "menuMenu") go.AddComponent<UIPanel>();
			if (_name == "fxPlayerExplode") go.AddComponent<ParticleSystem>();
			// The elements are named gameObjectsForColorChange1 to 4, hence the prefix test. The
			// renderer with its material is what the status command reads the current color
			// texture from.
			if (_name.StartsWith("gameObjectsForColorChange")) Renderer(go, Vector3.one);
			return go;
		}
		Component c = Add(go, _type);
		// A scroll view gets its UIPanel on the same object.
		if (c is UIScrollView view) view.panel = go.AddComponent<UIPanel>();
		return c;
	}

	/// <summary>
	/// Calls the generic AddComponent with a type known only at run time. Looking the method up by
	/// name alone requires GameObject to have exactly one method called AddComponent.
	/// </summary>
	static Component Add(GameObject _go, Type _type) {
		return (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(_type).Invoke(_go, null);
	}

	/// <summary>
	/// The layer is set before parenting, and the parent must not be null.
	/// </summary>
	static GameObject Child(GameObject _parent, string _name, int _layer) {
		GameObject go = new GameObject(_name);
		go.layer = _layer;
		go.transform.parent = _parent.transform;
		return go;
	}

	/// <summary>
	/// Each renderer gets its given bounds size and a material of its own.
	/// </summary>
	static MeshRenderer Renderer(GameObject _go, Vector3 _size) {
		MeshRenderer r = _go.AddComponent<MeshRenderer>();
		r.bounds = new Bounds { size = _size };
		r.sharedMaterial = new Material();
		return r;
	}

	static GameObject Room(GameObject _prefabs, int _type) {
		GameObject go = Child(_prefabs, "Room" + _type, 0);
		RoomScript room = go.AddComponent<RoomScript>();
		room.type = _type;
		room.Floor = Child(go, "Floor", 11);
		room.FloorMeshRenderer = Renderer(room.Floor, new Vector3(5.0f, 0.5f, 5.6f));
		room.FloorMeshCollider = room.Floor.AddComponent<MeshCollider>();
		room.Floor.AddComponent<FloorScript>();
		room.cubeContainer = Child(go, "CubeContainer", 0);
		// Only room type 4 has floor parts, six of them, each a layer-11 floor with a renderer, a
		// collider and a FloorScript. Other types get arrays of length 0, not null.
		int parts = _type == 4 ? 6 : 0;
		room.arrayFloorParts = new GameObject[parts];
		room.arrayFloorPartsMeshRenderers = new MeshRenderer[parts];
		room.arrayFloorPartsMeshColliders = new MeshCollider[parts];
		for (int i = 0; i < parts; i++) {
			GameObject part = Child(go, "FloorPart" + (i + 1), 11);
			room.arrayFloorParts[i] = part;
			room.arrayFloorPartsMeshRenderers[i] = Renderer(part, new Vector3(2.5f, 0.5f, 2.5f));
			room.arrayFloorPartsMeshColliders[i] = part.AddComponent<MeshCollider>();
			part.AddComponent<FloorScript>();
		}
		return go;
	}

	/// <summary>
	/// A kinematic body without gravity, so physics never moves the cube.
	/// </summary>
	static GameObject Cube(GameObject _prefabs, string _name, int _type) {
		GameObject go = Child(_prefabs, _name, 13);
		go.AddComponent<CubeScript>().type = _type;
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		Renderer(go, Vector3.one);
		return go;
	}

	public void Wait(float _seconds) {
		// Runs 30 frames per second of time, rounded: 1 gives 30 frames, 0.5 gives 15, and 0.01
		// gives 0. A negative time runs none, and the loop stops as soon as quit is set.
		for (int i = 0; i < Math.Round(_seconds * 30) && !Engine.quit; i++) Engine.Frame();
	}

	// One typed command; all but wait, status and quit take one frame. Quit ends the input, and the start
	// then sends OnApplicationQuit.
	public void Command(string _line) {
		// The first word is the command; a missing argument becomes the empty string.
		string[] w = _line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		UIManager ui = Get<UIManager>();
		GameManager game = Get<GameManager>();
		CultureInfo inv = CultureInfo.InvariantCulture;
		string arg = w.Length > 1 ? w[1] : "";
		switch (w[0]) {
		case "click":
			// Any public, parameterless UIManager instance method can be invoked by its exact
			// name.
			MethodInfo m = typeof(UIManager).GetMethod(arg, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
			if (m == null) { Engine.Log("[host] no button " + arg); return; }
			m.Invoke(ui, null);
			break;
		case "set":
			FieldInfo f = typeof(UIManager).GetField(arg);
			object field = f == null || w.Length < 3 ? null : f.GetValue(ui);
			// A toggle takes true or false, in any letter case. A slider takes a number in
			// invariant form, so 0.5 works but 0,5 does not.
			if (field is UIToggle toggle && bool.TryParse(w[2], out bool on)) toggle.value = on;
			else if (field is UISlider slider && float.TryParse(w[2], NumberStyles.Float, inv, out float v)) slider.value = v;
			else { Engine.Log("[host] no toggle or slider " + arg); return; }
			break;
		case "swipe":
			if (!pages.ContainsKey(arg)) { Engine.Log("[host] no page " + arg); return; }
			(arg.StartsWith("GameMode") ? ui.menuMainCenterOnchild : ui.menuMenuCenterOnchild).onCenter(pages[arg]);
			break;
		case "tilt":
			float[] a = new float[3];
			// All three values must parse, with a dot as the decimal sign, before the acceleration
			// changes.
			if (w.Length < 4 || !Enumerable.Range(0, 3).All(i => float.TryParse(w[i + 1], NumberStyles.Float, inv, out a[i]))) { Engine.Log("[host] tilt X Y Z"); return; }
			Input.acceleration = new Vector3(a[0], a[1], a[2]);
			break;
		case "wait":
			if (!float.TryParse(arg, NumberStyles.Float, inv, out float seconds)) { Engine.Log("[host] wait SECONDS"); return; }
			Wait(seconds);
			// Returns without the closing frame, since Wait has already run its own frames.
			return;
		case "back":
			Input.Back();
			break;
		case "rotate":
			if (arg != "portrait" && arg != "landscape") { Engine.Log("[host] rotate portrait|landscape"); return; }
			bool turned = Screen.Turn(arg == "portrait" ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft);
			Engine.Log(turned ? "[device] turned to " + arg : "[device] orientation locked");
			break;
		case "land":
			// Picks the active floor nearest to the ball by horizontal distance alone, ignoring
			// height. Each side then gets a contact naming the other, with opposite y vectors.
			GameObject floor = Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<FloorScript>() != null)
				.OrderBy(o => Flat(o.transform.position - ball.transform.position)).FirstOrDefault();
			if (floor == null) { Engine.Log("[host] no floor"); return; }
			Engine.SendToObject(ball, "OnCollisionEnter", new Collision(floor, new Vector3(0, 7, 0)));
			Engine.SendToObject(floor, "OnCollisionEnter", new Collision(ball, new Vector3(0, -7, 0)));
			break;
		case "door":
			// activeRoom2 is preferred over activeRoom1. The door is the room's direct child on
			// layer 15, and the ball is moved onto it before the trigger fires.
			GameObject room = (GameObject)(Private(game, "activeRoom2") ?? Private(game, "activeRoom1"));
			Transform door = room == null ? null : room.transform.Cast<Transform>().FirstOrDefault(t => t.gameObject.layer == 15);
			if (door == null) { Engine.Log("[host] no door"); return; }
			ball.transform.position = door.position;
			Engine.SendToObject(door.gameObject, "OnTriggerEnter", ball.GetComponent<Collider>());
			break;
		case "wall":
			Engine.SendToObject(ball, "OnCollisionEnter", new Collision(wall, new Vector3(5, 0, 0)));
			break;
		case "fall":
			// Puts the ball one unit below the deactivate limit, keeping its x and z.
			ball.transform.position = new Vector3(ball.transform.position.x, game.getDeactivateLimit() - 1, ball.transform.position.z);
			break;
		case "status":
			Rigidbody body = ball.GetComponent<Rigidbody>();
			// Status only prints and runs no frame. The color shown comes from the first
			// color-change object's texture, or none when it has none.
			Texture color = game.gameObjectsForColorChange[0].GetComponent<Renderer>().sharedMaterial.mainTexture;
			Engine.Log("[status] gameState=" + game.gameState + " score=" + game.GetPlayerScore() + " color=" + (color == null ? "none" : color.name)
				+ " ball=" + ball.transform.position + " velocity=" + body.velocity + " camera=" + UnityEngine.Object.FindObjectOfType<PlayerScript>().cameraContainer.transform.localRotation);
			return;
		case "quit":
			// Setting the flag ends Main's read loop, which then calls Engine.Quit.
			Engine.quit = true;
			return;
		default:
			Engine.Log("[host] unknown command " + w[0]);
			return;
		}
		// Every command that reaches this point gets one frame, so its effects run before the next
		// line is read.
		Engine.Frame();
	}

	/// <summary>
	/// Squared distance on the ground plane: (3, 9, 4) gives 9 + 16 = 25, with the 9 in y ignored.
	/// </summary>
	static float Flat(Vector3 _v) {
		return _v.x * _v.x + _v.z * _v.z;
	}

	static object Private(object _target, string _field) {
		// The field must exist on the target's own type. A null value, or a destroyed object that
		// the GameObject bool check rejects, gives null.
		object value = _target.GetType().GetField(_field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_target);
		return value is GameObject go && go ? go : null;
	}
}
