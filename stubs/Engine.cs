// Stand-in for the Unity host, written for this project: the object list, the frame (Awake, Start,
// Update, coroutines, physics, Destroy), messages found by name, Instantiate and pointer events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		static List<Routine> routines = new List<Routine>();

		// Empties the world before a scene is built.
		public static void Reset()
		{
			objects.Clear();
			doomed.Clear();
			routines.Clear();
			Physics.touching.Clear();
			Input.held.Clear();
			Input.before.Clear();
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
		}

		internal static List<GameObject> Live() => objects.Where(g => g.activeInHierarchy).ToList();

		// Awake, once, on the behaviours of an object and its children once they are active in the hierarchy.
		public static void Wake(GameObject g)
		{
			if (!g.activeInHierarchy)
				return;
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			foreach (Transform child in g.transform.children.ToList())
				Wake(child.gameObject);
		}

		// One frame: Start where due, Update, one step of each coroutine, the physics step, then the Destroys.
		public static void Frame(float deltaTime, HashSet<KeyCode> keys, float mouseX, float mouseY)
		{
			Time.deltaTime = deltaTime;
			Input.held = keys;
			Input.mouseX = mouseX;
			Input.mouseY = mouseY;
			List<Routine> running = routines.ToList();
			List<MonoBehaviour> behaviours = StartDue();
			foreach (MonoBehaviour b in behaviours)
				if (b.started && b.isActiveAndEnabled)
					Call(b, "Update");
			foreach (Routine r in running)
				if (routines.Contains(r) && r.owner.gameObject.activeInHierarchy && !r.routine.MoveNext())
					routines.Remove(r);
			Physics.Step(deltaTime);
			foreach (GameObject g in doomed.OfType<GameObject>())
				Kill(g);
			doomed.Clear();
			Input.before = keys;
		}

		// Start on the enabled behaviours of active objects that have not had it; gives all those behaviours.
		static List<MonoBehaviour> StartDue()
		{
			List<MonoBehaviour> behaviours = Object.FindObjectsOfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in behaviours.Where(b => b.enabled && !b.started))
			{
				b.started = true;
				Call(b, "Start");
			}
			return behaviours;
		}

		static void Kill(GameObject g)
		{
			g.destroyed = true;
			objects.Remove(g);
			g.transform.parent?.children.Remove(g.transform);
			foreach (Component c in g.components)
				c.destroyed = true;
			routines.RemoveAll(r => r.owner.gameObject == g);
			foreach (Transform child in g.transform.children.ToList())
				Kill(child.gameObject);
		}

		internal static object Call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		// SendMessage: the method of that name on each behaviour of the object; an IEnumerator is run as a coroutine.
		internal static void Send(GameObject g, string name, object value)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
				if (Call(b, name, value) is IEnumerator routine)
					b.StartCoroutine(routine);
		}

		// StartCoroutine runs to the first yield at once.
		internal static void Run(MonoBehaviour owner, IEnumerator routine)
		{
			Routine r = new Routine { owner = owner, routine = routine };
			routines.Add(r);
			if (!routine.MoveNext())
				routines.Remove(r);
		}

		internal static void Stop(Predicate<Routine> match) => routines.RemoveAll(match);

		// The event system's part, after Start as in a frame: a pointer event reaches the active and enabled handlers of an object.
		public static void Point<T>(GameObject g, Action<T> handle)
		{
			StartDue();
			foreach (Behaviour b in g.components.OfType<Behaviour>().Where(b => b.isActiveAndEnabled).ToList())
				if (b is T handler)
					handle(handler);
		}

		// Instantiate: a copy of the object, its components and children; fields that point inside it point at the copies.
		internal static GameObject Copy(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(original, null, map);
			foreach (Component c in map.Values.OfType<Component>())
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mine))
							f.SetValue(c, mine);
			return copy;
		}

		static GameObject Copy(GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject n = new GameObject(g.name) { layer = g.layer, activeSelf = g.activeSelf };
			map[g] = n;
			map[g.transform] = n.transform;
			n.transform.SetParent(parent, false);
			n.transform.localPosition = g.transform.localPosition;
			n.transform.localRotation = g.transform.localRotation;
			n.transform.localScale = g.transform.localScale;
			foreach (Component c in g.components.Where(c => !(c is Transform)))
			{
				Component k = c.Clone();
				if (k is MonoBehaviour m)
					m.awoken = m.started = false;
				n.components.Add(k);
				map[c] = k;
			}
			foreach (Transform child in g.transform.children)
				Copy(child.gameObject, n.transform, map);
			return n;
		}
	}
}
