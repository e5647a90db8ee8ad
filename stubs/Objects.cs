// Stand-in for Unity's engine, written for this project: objects, components, transforms and the
// parts that only hold values (audio, renderers, UI). Nothing is drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;
		public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;
		public static GameObject Instantiate(GameObject original) => Engine.Copy(original);
		/// <summary>
		/// Engine.Frame removes only GameObjects at the frame's end, so destroying a lone component
		/// here leaves it in place, unlike Unity, which removes the component.
		/// </summary>
		public static void Destroy(Object obj) => Engine.doomed.Add(obj);
		public static T[] FindObjectsOfType<T>() => Engine.Live().SelectMany(g => g.components.OfType<T>()).ToArray();
	}

	public class GameObject : Object
	{
		public int layer;
		internal List<Component> components = new List<Component>();
		public Transform transform { get; }
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
			Engine.Wake(this);
		}

		public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		/// <summary>
		/// No Awake runs here, unlike Unity, which calls it at once on an active object;
		/// Engine.Wake does it later.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public void SendMessage(string methodName, object value) => Engine.Send(gameObject, methodName, value);
		internal Component Clone() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
		public void StopCoroutine(IEnumerator routine) => Engine.Stop(r => r.routine == routine);
		public void StopAllCoroutines() => Engine.Stop(r => r.owner == this);
	}

	public class Transform : Component
	{
		public Vector3 localPosition, localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;
		public Transform parent { get; private set; }
		internal List<Transform> children = new List<Transform>();

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
		}

		public Vector3 position
		{
			get => parent ? parent.TransformPoint(localPosition) : localPosition;
			set => localPosition = parent ? parent.InverseTransformPoint(value) : value;
		}
		public Quaternion rotation
		{
			get => parent ? parent.rotation * localRotation : localRotation;
			set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
		}
		public Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale;
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 p)
		{
			p = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return parent ? parent.TransformPoint(p) : p;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			p = Quaternion.Inverse(localRotation) * ((parent ? parent.InverseTransformPoint(p) : p) - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}
		public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	/// <summary>
	/// The attribute adds nothing here, unlike Unity, which adds the named component along with the
	/// script.
	/// </summary>
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}

	public class Camera : Behaviour { }
	public class Material : Object { }

	public class MeshRenderer : Component
	{
		public Material material;
	}

	public class LineRenderer : Component
	{
		Vector3[] positions = new Vector3[2];
		public Color startColor = Color.white, endColor = Color.white;
		public int positionCount
		{
			get => positions.Length;
			set => Array.Resize(ref positions, value);
		}
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
		public Vector3 GetPosition(int index) => positions[index];
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop, since nothing ever ends here; in Unity it turns false
		/// when the clip ends.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Color color = Color.white;
		float fill = 1;
		public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
		public Transform rectTransform => transform;
	}
}

namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.Behaviour
	{
		public string text = "";
		public UnityEngine.Color color = UnityEngine.Color.white;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }
	public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}
