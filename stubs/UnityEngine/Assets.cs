// Stand-in for Unity's art, sound, rendering and camera types, written for the console host. Art
// is a blank placeholder: sprites and textures loaded from Resources are unreadable, as shipped art
// is; AudioSource prints what it plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		Texture2D() { width = 64; height = 64; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public Color GetPixel(int x, int y)
		{
			if (pixels == null) throw new UnityException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts.");
			x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}
		public void SetPixel(int x, int y, Color c) { GetPixel(x, y); pixels[y * width + x] = c; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect textureRect { get; private set; }
		public Rect rect { get { return textureRect; } }
		public Vector4 border { get; private set; }
		public Vector2 pivot { get; private set; }
		internal static Sprite Blank(string path)
		{
			Texture2D t = (Texture2D)Resources.Load(path, typeof(Texture2D));
			return new Sprite { texture = t, textureRect = new Rect(0, 0, t.width, t.height), pivot = new Vector2(t.width / 2f, t.height / 2f) };
		}
		/// <summary>
		/// pixelsPerUnit, extrude and meshType are ignored, and pivot is stored as passed, whereas
		/// Unity takes it as a fraction of the rect and reports sprite.pivot in pixels.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, int meshType = 0, Vector4 border = default(Vector4))
		{
			return new Sprite { texture = texture, textureRect = rect, pivot = pivot, border = border, name = texture.name };
		}
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class Material : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		/// <summary>A unit mesh: the object's world position, sized by its scale.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		// A new line has two positions, as in Unity.
		public List<Vector3> points = new List<Vector3> { Vector3.zero, Vector3.forward };
		public bool useWorldSpace = true;
		public int positionCount
		{
			get { return points.Count; }
			set { while (points.Count < value) points.Add(Vector3.zero); if (points.Count > value) points.RemoveRange(value, points.Count - value); }
		}
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 p) { points[index] = p; }
		/// <summary>
		/// These width and colour setters do nothing in this stub, unlike Unity's, which change how
		/// the line is drawn.
		/// </summary>
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
		internal override Component CloneFor(GameObject owner)
		{
			LineRenderer c = (LineRenderer)base.CloneFor(owner);
			c.points = new List<Vector3>(points);
			return c;
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.AllActive())
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled && g.tag == "MainCamera") return c;
				}
				return null;
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public void Play()
		{
			Engine.Write("[sound] " + (clip == null ? "(no clip)" : clip.name) + (loop ? " (loop)" : ""));
		}
		public void PlayOneShot(AudioClip c) { Engine.Write("[sound] " + (c == null ? "(no clip)" : c.name)); }
		/// <summary>
		/// The volume is dropped; only the clip name is printed.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volume) { PlayOneShot(c); }
		public void Stop() { }
	}
}
