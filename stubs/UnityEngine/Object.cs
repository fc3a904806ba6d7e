// Stand-in for the Unity engine: objects, components, the scene tree and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }

		/// <summary>
		/// Only a null reference gives false here; in Unity an object that has been destroyed also
		/// gives false.
		/// </summary>
		public static implicit operator bool(Object o) => (object)o != null;

		/// <summary>
		/// Destroying a component here marks its whole GameObject, unlike Unity, which removes only
		/// that component.
		/// </summary>
		public static void Destroy(Object obj) => Host.doomed.Add(obj is Component c ? c.gameObject : (GameObject)obj);

		public static Object Instantiate(Object original) {
			// Only a GameObject can be copied here; Unity also takes a component, clones its
			// GameObject and returns the copied component.
			var o = (GameObject)original;
			return Instantiate(o, o.transform.position, o.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<object, object>();
			var copy = Copy((GameObject)original, null, map);
			copy.name += "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// Fields that point into the copied tree point to the copy.
			foreach (var c in map.Values.OfType<MonoBehaviour>())
				foreach (var f in c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
					if (f.GetValue(c) is object v && map.TryGetValue(v, out var n)) f.SetValue(c, n);
			return copy;
		}

		static GameObject Copy(GameObject o, Transform parent, Dictionary<object, object> map) {
			var c = new GameObject(o.name) { tag = o.tag, layer = o.layer };
			c.SetActive(o.activeSelf);
			var t = c.transform;
			t.Attach(parent);
			t.local = o.transform.local;
			t.angle = o.transform.angle;
			t.localScale = o.transform.localScale;
			map[o] = c;
			map[o.transform] = t;
			foreach (var k in o.components.Skip(1)) {
				var n = (Component)k.MemberwiseClone();
				n.gameObject = c;
				if (n is MonoBehaviour b) b.started = false;
				c.components.Add(n);
				map[k] = n;
			}
			foreach (var child in o.transform.children) Copy(child.gameObject, t, map);
			return c;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public void StartCoroutine(IEnumerator routine) => Host.Run(this, routine);
		public static void print(object message) => Console.WriteLine(message);
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		internal bool scene = true;
		public readonly List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			AddComponent<Transform>();
			Host.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeInHierarchy => scene && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public void SendMessage(string methodName, object value = null) {
			if (activeInHierarchy && !Host.Call(this, methodName, value)) Console.WriteLine("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) => Host.objects.Find(o => o.activeInHierarchy && o.name == name);
		public static GameObject FindWithTag(string tag) => Host.objects.Find(o => o.activeInHierarchy && o.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.FindAll(o => o.activeInHierarchy && o.tag == tag).ToArray();
	}

	// Holds the local pose; a child's world pose follows its parent's position and z turn.
	public class Transform : Component {
		Transform p;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 local;
		internal float angle;
		public Vector3 localScale = new Vector3(1, 1, 1);

		internal void Attach(Transform parent) {
			p?.children.Remove(this);
			p = parent;
			p?.children.Add(this);
		}

		public Transform parent {
			get => p;
			set {
				var pos = position;
				var rot = rotation;
				Attach(value);
				position = pos;
				rotation = rot;
			}
		}

		/// <summary>
		/// World position here ignores localScale and turns only about z, unlike Unity, where a
		/// parent's scale and its full 3D rotation both apply.
		/// </summary>
		public Vector3 position {
			get => p == null ? local : p.position + Turn(local, p.rotation.z);
			set => local = p == null ? value : Turn(value - p.position, -p.rotation.z);
		}

		public Quaternion rotation {
			get => Quaternion.Euler(0, 0, p == null ? angle : p.rotation.z + angle);
			set => angle = p == null ? value.z : value.z - p.rotation.z;
		}

		static Vector3 Turn(Vector3 v, float degrees) {
			double r = degrees * Math.PI / 180, cos = Math.Cos(r), sin = Math.Sin(r);
			return new Vector3((float)(v.x * cos - v.y * sin), (float)(v.x * sin + v.y * cos), v.z);
		}
	}
}
