// Stand-in for the Unity engine: colliders and 2D physics, the camera, and placeholders for what
// is drawn or heard.
using System;
using System.Linq;

namespace UnityEngine {
	public class Collider2D : Behaviour { }

	// Axis aligned, centred on its object.
	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);

		internal bool Overlaps(BoxCollider2D b) {
			Vector3 d = transform.position - b.transform.position;
			return MathF.Abs(d.x) < (size.x + b.size.x) / 2 - 1e-4f && MathF.Abs(d.y) < (size.y + b.size.y) / 2 - 1e-4f;
		}
	}

	public static class Physics2D {
		public static Collider2D OverlapPoint(Vector2 point, int layerMask) {
			return Host.Colliders().FirstOrDefault(c => (layerMask >> c.gameObject.layer & 1) == 1
				&& MathF.Abs(point.x - c.transform.position.x) <= c.size.x / 2 && MathF.Abs(point.y - c.transform.position.y) <= c.size.y / 2);
		}
	}

	// Orthographic, 800 x 600 px at 60 px a unit, centred on the camera.
	public class Camera : Behaviour {
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
		public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(p.x - 400, p.y - 300, 0) * (1f / 60);
		public Vector3 WorldToScreenPoint(Vector3 p) => (p - transform.position) * 60 + new Vector3(400, 300, 0);
	}

	public class LineRenderer : Behaviour {
		public void SetPosition(int index, Vector3 position) { }
	}

	public class TextMesh : Component {
		public string text = "";
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public float volume = 1;
		public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound " + clip.name);
	}
}
