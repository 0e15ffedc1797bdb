// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, transforms and
// behaviours, as the scripts use them. Written from what the scripts call; it is not Unity's code.
// Scene objects live in Engine.objects; the frame loop in Engine.cs runs their behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string m_Name = "";
		internal bool destroyed;

		public virtual string name { get => m_Name; set => m_Name = value; }

		static bool alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

		/// <summary>A destroyed object compares equal to null.</summary>
		public static bool operator ==(Object a, Object b) => alive(a) ? ReferenceEquals(a, b) : !alive(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => alive(o);
		/// <summary>
		/// Compares references only, so a destroyed object does not equal null here; Unity's Equals
		/// treats it as null, as the == operator does.
		/// </summary>
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>At the end of the frame, or t seconds from now.</summary>
		public static void Destroy(Object obj, float t = 0) => Engine.destroyLater(obj, t);
		public static void DestroyObject(Object obj) => Destroy(obj);

		/// <summary>
		/// A component passed here throws on the cast, while Unity keeps that component's game
		/// object.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

		/// <summary>
		/// Only game objects can be copied here; a component throws on the cast, while Unity copies
		/// its game object and returns the matching component.
		/// </summary>
		public static Object Instantiate(Object original) => GameObject.clone((GameObject)original, null);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject copy = GameObject.clone((GameObject)(Object)original, null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return (T)(Object)copy;
		}
	}

	public enum PrimitiveType { Cube }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keep;

		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.gameObject = this;
			this.components.Add(transform);
			Engine.objects.Add(this);
			foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
			{
				AddComponent(type);
			}
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Only sets the flag; Unity also calls OnEnable or OnDisable on the behaviours whose
		/// active state changes.
		/// </summary>
		public void SetActive(bool value) => active = value;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			Engine.awake(component);
			return component;
		}

		/// <summary>The first component of type T or derived from it.</summary>
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			return new GameObject(type.ToString(), typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
		}

		/// <summary>
		/// An active object by name, or by a '/' path naming it and its parents upward; a leading
		/// '/' anchors the path at a root.
		/// </summary>
		public static GameObject Find(string path)
		{
			string[] names = path.TrimStart('/').Split('/');
			return Engine.objects.FirstOrDefault(g => g.activeInHierarchy && matches(g.transform, names, names.Length - 1, path.StartsWith("/")));
		}

		static bool matches(Transform t, string[] names, int i, bool anchored)
		{
			if (t == null || t.name != names[i])
			{
				return false;
			}
			return i == 0 ? !anchored || t.parent == null : matches(t.parent, names, i - 1, anchored);
		}

		/// <summary>
		/// Calls the method of that name on each behaviour that has one, the value converted to its
		/// parameter; a method returning IEnumerator starts as a coroutine.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo method = behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
				if (method == null)
				{
					continue;
				}
				received = true;
				ParameterInfo[] parameters = method.GetParameters();
				object[] args = parameters.Length == 0 ? null : new[] { value == null ? null : Convert.ChangeType(value, parameters[0].ParameterType) };
				Engine.call(() =>
				{
					object result = method.Invoke(behaviour, args);
					if (result is IEnumerator routine)
					{
						behaviour.StartCoroutine(routine);
					}
				});
			}
			if (!received)
			{
				Console.WriteLine("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>Copies the object, its components and its children into the scene.</summary>
		internal static GameObject clone(GameObject original, Transform parent)
		{
			GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name, original.transform.GetType());
			copy.active = original.active;
			copy.transform.SetParent(parent, false);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			if (copy.transform is RectTransform rect)
			{
				rect.sizeDelta = ((RectTransform)original.transform).sizeDelta;
			}
			foreach (Component component in original.components.Where(c => !(c is Transform)))
			{
				Component c = component.clone();
				c.gameObject = copy;
				copy.components.Add(c);
				Engine.awake(c);
			}
			foreach (Transform child in original.transform.children.ToList())
			{
				clone(child.gameObject, copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Component GetComponent(string type) => gameObject.GetComponent(type);

		internal virtual Component clone() => (Component)MemberwiseClone();
	}

	public class Transform : Component
	{
		private Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => m_Parent; set => SetParent(value); }

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			Vector3 position = this.position;
			Quaternion rotation = this.rotation;
			Vector3 scale = lossyScale;
			m_Parent?.children.Remove(this);
			m_Parent = parent;
			parent?.children.Add(this);
			if (worldPositionStays)
			{
				this.position = position;
				this.rotation = rotation;
				localScale = divide(scale, parent == null ? Vector3.one : parent.lossyScale);
			}
		}

		public Vector3 position
		{
			get => m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition);
			set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
			set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}

		public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = m_Parent == null ? point : m_Parent.InverseTransformPoint(point);
			return divide(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
		}

		static Vector3 divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		/// <summary>Moves along the object's own axes, in world units.</summary>
		public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

		/// <summary>A child by name or '/' path, active or not.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string name in path.Split('/'))
			{
				t = t?.children.FirstOrDefault(c => c.name == name);
			}
			return t;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}

	public class Behaviour : Component
	{
		internal bool started;

		/// <summary>
		/// A plain flag here; setting it in Unity also calls OnEnable or OnDisable.
		/// </summary>
		public bool enabled { get; set; } = true;

		internal override Component clone()
		{
			Behaviour copy = (Behaviour)base.clone();
			copy.started = false;
			return copy;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waiting;
		internal int frame;
		internal double since;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine at once up to its first yield; the frame loop resumes it.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			Engine.resume(coroutine);
			return coroutine;
		}

		public void StopCoroutine(Coroutine coroutine) => Engine.routines.Remove(coroutine);

		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.clock + time));
	}
}
