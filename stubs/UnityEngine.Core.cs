// Stand-in for the Unity engine's object model (UnityEngine): objects, their hierarchy and
// components, Instantiate and Destroy, and MonoBehaviour coroutines on game time. Only what the
// game's scripts and the host call; the host drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public string name { get; set; }

		/// <summary>
		/// Only game objects can be copied here, and any other Object throws an invalid cast. Unity
		/// also accepts a component, copying its game object and returning the matching component.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object {
			return (T)(Object)((GameObject)(Object)original).Copy(null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject copy = (GameObject)(Object)Instantiate(original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return (T)(Object)copy;
		}

		/// <summary>Removes a game object, its children and their coroutines from the scene.</summary>
		public static void Destroy(Object obj) {
			// Removal here is immediate, while Unity destroys at the end of the frame. Unity's
			// Destroy of a component removes only that component, whereas this cast throws.
			GameObject gameObject = (GameObject)obj;
			gameObject.transform.SetParent(null);
			foreach (Transform t in gameObject.transform.GetComponentsInChildren<Transform>(true)) {
				GameObject.scene.Remove(t.gameObject);
				MonoBehaviour.StopAll(t.gameObject);
			}
		}

		/// <summary>The components of type T on the scene's active objects, in creation order.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object {
			return GameObject.scene.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object {
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		bool active = true;

		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws for a tag that is not defined
		/// in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components) {
			this.name = name;
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			scene.Add(this);
			foreach (Type type in components) if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only the flag changes here: no OnEnable or OnDisable is sent, unlike in Unity.
		/// </summary>
		public void SetActive(bool value) { active = value; }
		public bool CompareTag(string value) { return tag == value; }

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

		/// <summary>Depth first, this object first whatever its state; children only while active
		/// unless includeInactive.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> found = new List<T>(GetComponents<T>());
			foreach (Transform child in transform)
				if (includeInactive || child.gameObject.activeInHierarchy) found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds the components it requires first, then calls Awake.</summary>
		public Component AddComponent(Type type) {
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Any(required.type.IsInstanceOfType)) AddComponent(required.type);
			Component component = (Component)Activator.CreateInstance(type, true);
			Attach(component);
			// Awake runs at once here even on an inactive object, while Unity waits until the
			// object first becomes active.
			MonoBehaviour.Send(component, "Awake");
			return component;
		}

		void Attach(Component component) {
			component.gameObject = this;
			components.Add(component);
		}

		/// <summary>A deep copy: the object, its children and every component with its values.</summary>
		internal GameObject Copy(Transform parent) {
			GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name);
			copy.tag = tag;
			copy.active = active;
			copy.components.Clear();
			foreach (Component component in components) {
				// MemberwiseClone copies fields shallowly, so a cloned script still refers to the
				// objects and lists of the one it was copied from. Unity instead remaps references
				// inside the copied hierarchy to the copies.
				Component clone = component.Clone();
				copy.Attach(clone);
				if (clone is Transform t) {
					copy.transform = t;
					t.Detach();
					if (parent != null) t.SetParent(parent, false);
				}
			}
			foreach (Transform child in transform) child.gameObject.Copy(copy.transform);
			foreach (Component component in copy.components) MonoBehaviour.Send(component, "Awake");
			return copy;
		}
	}

	public class Component : Object {
		GameObject owner;

		public GameObject gameObject { get { return owner; } internal set { owner = value; name = value.name; } }
		public Transform transform { get { return owner.transform; } }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }

		internal virtual Component Clone() { return (Component)MemberwiseClone(); }
	}

	/// <summary>Position, rotation and scale relative to the parent; world values go through the
	/// parents.</summary>
	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }

		public void SetParent(Transform value) { SetParent(value, true); }

		public void SetParent(Transform value, bool worldPositionStays) {
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
			if (worldPositionStays) {
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Vector3 TransformPoint(Vector3 point) {
			Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 inParent = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			Vector3 local = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }

		public void SetSiblingIndex(int index) {
			if (parentTransform == null) return;
			parentTransform.children.Remove(this);
			parentTransform.children.Insert(Math.Min(index, parentTransform.children.Count), this);
		}

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		internal void Detach() {
			parentTransform = null;
			children = new List<Transform>();
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchorMin { get; set; }
		public Vector2 anchorMax { get; set; } = new Vector2(1, 1);
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;
		internal int startFrame;
		internal bool endOfFrame;
	}

	public class MonoBehaviour : Behaviour {
		static readonly List<Coroutine> running = new List<Coroutine>();

		/// <summary>Runs the routine to its first yield now; the host resumes it on game time.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			running.Add(coroutine);
			Resume(coroutine);
			return coroutine;
		}

		public void StopCoroutine(IEnumerator routine) { running.RemoveAll(c => c.routine == routine); }

		/// <summary>The host's call each frame: after Update (endOfFrame false) and after rendering
		/// (true), every coroutine whose wait is over goes on to its next yield.</summary>
		public static void RunCoroutines(bool endOfFrame) {
			foreach (Coroutine c in running.ToArray()) {
				if (!running.Contains(c) || c.endOfFrame != endOfFrame) continue;
				if (endOfFrame || (Time.timeAsDouble + 1e-6 >= c.resumeAt && Time.frameCount > c.startFrame)) Resume(c);
			}
		}

		static void Resume(Coroutine c) {
			try {
				if (!c.routine.MoveNext()) {
					running.Remove(c);
					return;
				}
			} catch (Exception e) {
				running.Remove(c);
				Debug.LogException(e);
				return;
			}
			object wait = c.routine.Current;
			c.endOfFrame = wait is WaitForEndOfFrame;
			c.startFrame = Time.frameCount;
			c.resumeAt = Time.timeAsDouble + (wait is WaitForSeconds w ? w.seconds : 0);
		}

		internal static void StopAll(GameObject gameObject) { running.RemoveAll(c => c.owner.gameObject == gameObject); }

		internal static void ClearCoroutines() { running.Clear(); }

		/// <summary>Calls the named message (Awake, Start, Update, OnPreCull...) if the script has
		/// it, public or not; an exception is logged and play goes on, as the engine does.</summary>
		public static void Send(Component component, string message) {
			System.Reflection.MethodInfo method = component.GetType().GetMethod(message,
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method == null) return;
			try {
				method.Invoke(component, null);
			} catch (System.Reflection.TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		internal readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}
}
