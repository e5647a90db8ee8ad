/*
 * Build clears the engine. It then creates the menu object with the maincontroller and three music
 * sources, the main, play, landing and train roots, and, under train, the room, the player rig,
 * the HUD and an inactive bot prefab, filling the game scripts' public fields as it goes. The
 * static fields are the handles that Program reads. AddComponent runs no Awake here, so the
 * closing loop wakes the active objects once all fields are set; the hidden roots wake later, when
 * SetActive turns them on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// The scene, built in code: what Unity's inspector would have set. The menu, and under train the
// practice room: floor, walls, the player with camera and hand, the HUD and the bot prefab.
public static class Scene
{
	public static maincontroller mc;
	public static PlayerMovement pm;
	public static practice pr;
	public static TextMeshProUGUI playText;

	static GameObject Obj(string name, Transform parent, Vector3 position, bool active = true)
	{
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent, false);
		g.transform.localPosition = position;
		if (!active)
			g.SetActive(false);
		return g;
	}

	/// <summary>
	/// One new child object holding a single component, placed at the parent's origin.
	/// </summary>
	static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new()
	{
		return Obj(name, parent, Vector3.zero, active).AddComponent<T>();
	}

	static GameObject Box(string name, Transform parent, Vector3 position, Vector3 scale, int layer)
	{
		GameObject g = Obj(name, parent, position);
		g.transform.localScale = scale;
		g.layer = layer;
		g.AddComponent<BoxCollider>();
		return g;
	}

	/// <summary>
	/// Walls are 8 high, on layer 6, centred at y 1, so Wall(room, 0, 30, 30, 1, …) covers x -15 to
	/// 15, z 29.5 to 30.5 and y -3 to 5.
	/// </summary>
	static void Wall(Transform parent, float x, float z, float width, float depth, Material material)
	{
		Box("wall", parent, new Vector3(x, 1, z), new Vector3(width, 8, depth), 6).AddComponent<MeshRenderer>().material = material;
	}

	/// <summary>
	/// Reads the static mc, so it must run after mc is set; PLAY and START get the same controller.
	/// </summary>
	static TMPHoverHandler2 Button(string name, Transform parent)
	{
		TMPHoverHandler2 button = Add<TextMeshProUGUI>(name, parent).gameObject.AddComponent<TMPHoverHandler2>();
		button.mc = mc;
		return button;
	}

	/// <summary>
	/// A bullet template: hidden, a trigger without gravity on layer 8, with its box scaled to
	/// size. It reads pr, so it can only run after pr is set.
	/// </summary>
	static GameObject Shot(string name, Transform hand, Vector3 position, float size)
	{
		GameObject g = Box(name, hand, position, Vector3.one * size, 8);
		g.SetActive(false);
		g.GetComponent<BoxCollider>().isTrigger = true;
		g.AddComponent<Rigidbody>().useGravity = false;
		g.AddComponent<bullet>().pr = pr;
		return g;
	}

	public static void Build()
	{
		Engine.Reset();
		GameObject menu = new GameObject("menu");
		mc = menu.AddComponent<maincontroller>();
		// Three music sources; only the first starts playing.
		mc.bgms = new[] { menu.AddComponent<AudioSource>(), menu.AddComponent<AudioSource>(), menu.AddComponent<AudioSource>() };
		mc.bgms[0].Play();
		mc.main = Obj("main", null, Vector3.zero);
		playText = Button("PLAY", mc.main.transform).GetComponent<TextMeshProUGUI>();
		mc.play = Obj("play", null, Vector3.zero, false);
		mc.play_black2 = Add<Image>("play_black2", mc.play.transform);
		// The play screen's fade starts fully transparent, and the practice room's starts opaque
		// black.
		mc.play_black2.color = new Color(0, 0, 0, 0);
		mc.play_btn = Button("START", mc.play.transform);
		mc.landingprefab = Obj("landing", null, Vector3.zero, false);
		mc.train = Obj("train", null, Vector3.zero, false);
		Transform room = mc.train.transform;
		mc.practiceroom_black = Add<Image>("practiceroom_black", room);
		mc.practiceroom_black.color = Color.black;

		Material basic = new Material { name = "wall_basic" };
		// The floor is on layer 0, 40 by 70, with its top face at y -1.875.
		Box("floor", room, new Vector3(0, -2.375f, 0), new Vector3(40, 1, 70), 0);
		Wall(room, 0, 30, 30, 1, basic);
		Wall(room, 0, -30, 30, 1, basic);
		Wall(room, 15, 0, 1, 60, basic);
		Wall(room, -15, 0, 1, 60, basic);
		// An inner wall, 10 wide, across z 15.
		Wall(room, 0, 15, 10, 1, basic);

		GameObject player = Obj("player", room, Vector3.zero);
		player.AddComponent<CharacterController>();
		pm = player.AddComponent<PlayerMovement>();
		pm.kill = player.AddComponent<AudioSource>();
		pm.crouchkey = KeyCode.LeftControl;
		pm.jumpkey = KeyCode.Space;
		pm.meleekey = KeyCode.V;
		pm.meleekey2 = KeyCode.F;
		pm.Skill1key = KeyCode.LeftShift;
		pm.Skill2key = KeyCode.E;
		pm.Ultkey = KeyCode.Q;
		pm.Reloadkey = KeyCode.R;
		pm.maxDistance = 100;
		// Hits layers 0, 6 and 7 (floor, walls, bot), so 1 + 64 + 128 = 193; only layer 6 counts
		// as wall.
		pm.hitLayer = 1 | 1 << 6 | 1 << 7;
		pm.wallLayer = 1 << 6;
		pm.wall_basic = basic;
		pm.wall_portal = new Material { name = "wall_portal" };
		pm.cameraRoot = Obj("cameraRoot", player.transform, new Vector3(0, 0.6f, 0)).transform;
		pm.fpsCamera = Add<Camera>("camera", pm.cameraRoot);
		MouseLook look = pm.fpsCamera.gameObject.AddComponent<MouseLook>();
		look.pm = pm;
		look.playerBody = player.transform;
		pm.hand = Obj("hand", pm.fpsCamera.transform, new Vector3(0.52f, -0.4f, 0.73f));
		pm.hand.transform.localRotation = Quaternion.Euler(-65, 22.3f, 51);
		// The aim, portal and ult lines hang from the room, not the player; the portal and ult
		// ones start hidden.
		pm.lineRenderer = Add<LineRenderer>("aim", room);
		pm.portal_lineRenderer = Add<LineRenderer>("portal", room, false);
		pm.ult_lineRenderer = Add<LineRenderer>("ult", room, false);
		pm.portal_Capsule = Add<CapsuleCollider>("portal_Capsule", room, false);
		pm.portal_Capsule.isTrigger = true;
		pm.portal_Capsule.gameObject.layer = 9;
		pm.ESCwindow = Obj("ESCwindow", room, Vector3.zero, false);

		// pm.pr and pr are the same component.
		pr = pm.pr = Add<practice>("practice", room);
		pr.pm = pm;
		// Nine HP bar images; the status sums their fill.
		pr.HPbars = new Image[9];
		for (int i = 0; i < 9; i++)
			pr.HPbars[i] = Add<Image>("HPbar", room);
		pr.hptmp = Add<TextMeshProUGUI>("HP", room);
		pr.ULTbar = Add<Image>("ULTbar", room);
		pr.ulttmp = Add<TextMeshProUGUI>("ULT", room);
		pr.ammotmp = Add<TextMeshProUGUI>("AMMO", room);
		pr.shift_icon = Add<Image>("shift_icon", room);
		pr.shift_delay = Add<TextMeshProUGUI>("shift_delay", room, false);
		pr.e_icon = Add<Image>("e_icon", room);
		pr.e_delay = Add<TextMeshProUGUI>("e_delay", room, false);
		pr.rightclick_icon = Add<Image>("rightclick_icon", room);
		pr.rightclick_delay = Add<TextMeshProUGUI>("rightclick_delay", room, false);
		pr.enemy = new List<GameObject>();
		pr.bullet = new List<GameObject>();
		pr.F1 = Obj("F1", room, Vector3.zero, false);
		pm.bulletPrefab = Shot("bullet", pm.hand.transform, Vector3.zero, 0.2f);
		// The melee template is a 2-unit box one unit in front of the hand, marked as melee on its
		// bullet script.
		pm.bulletPrefab2 = Shot("melee", pm.hand.transform, Vector3.forward, 2);
		pm.bulletPrefab2.GetComponent<bullet>().melee = true;

		GameObject b = Obj("bot", room, Vector3.zero, false);
		b.layer = 7;
		b.AddComponent<CapsuleCollider>();
		b.AddComponent<Rigidbody>();
		bot prefab = b.AddComponent<bot>();
		prefab.pm = pm;
		prefab.pr = pr;
		prefab.playecamera = pm.fpsCamera;
		prefab.hpbar = Obj("hpbar", b.transform, new Vector3(0, 1.5f, 0));
		prefab.hpbar_fill = prefab.hpbar.AddComponent<Image>();
		prefab.hitsound = b.AddComponent<AudioSource>();
		prefab.deadsound = b.AddComponent<AudioSource>();
		// The kill image lives under the room, not under the bot, so copies made by Instantiate
		// share this one image.
		prefab.killimage = Add<Image>("killimage", room);
		prefab.killimage.color = new Color(1, 1, 1, 0);
		pr.botprefab = b;

		// Only objects active in the hierarchy are found, so this wakes menu, main and PLAY, not
		// the hidden roots.
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
			Engine.Wake(t.gameObject);
	}
}
