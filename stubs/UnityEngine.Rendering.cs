// Stand-in for the Unity engine's rendering types (UnityEngine). Nothing is drawn: cameras keep
// their matrices, textures keep real pixels, the screen that ReadPixels reads is blank, and
// renderers keep their sprite or material and report their bounds.
using System;

namespace UnityEngine {
	/// <summary>The host calls OnPreCull, OnPreRender and OnPostRender on the camera's object
	/// each frame.</summary>
	public sealed class Camera : Behaviour {
		Matrix4x4? projection;

		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;

		public Matrix4x4 projectionMatrix {
			get { return projection ?? Matrix4x4.Perspective(fieldOfView, (float)Screen.width / Screen.height, nearClipPlane, farClipPlane); }
			set { projection = value; }
		}

		public void ResetProjectionMatrix() { projection = null; }

		/// <summary>The view always follows the transform here: nothing to reset.</summary>
		public void ResetWorldToCameraMatrix() { }
	}

	public static class GL {
		public static bool invertCulling { get; private set; }
		public static void SetRevertBackfacing(bool revertBackFaces) { invertCulling = revertBackFaces; }
	}

	public enum TextureFormat { RGB24 }

	/// <summary>Pixels row by row from the bottom left.</summary>
	public sealed class Texture2D : Object {
		Color[] pixels;

		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) {
			Color[] block = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++)
				Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
			return block;
		}

		public void SetPixels(Color[] colors) {
			if (colors.Length != pixels.Length) throw new ArgumentException("SetPixels: wrong number of pixels");
			colors.CopyTo(pixels, 0);
		}

		/// <summary>Uploads to the graphics card: nothing to do here.</summary>
		public void Apply() { }

		/// <summary>Reads the screen, which is blank (black) with no renderer.</summary>
		public void ReadPixels(Rect source, int destX, int destY) {
			for (int row = 0; row < (int)source.height && destY + row < height; row++)
				for (int column = 0; column < (int)source.width && destX + column < width; column++)
					pixels[(destY + row) * width + destX + column] = Color.black;
		}
	}

	public sealed class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public float pixelsPerUnit { get; private set; } = 100;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite { texture = texture, rect = rect };
		}
	}

	public sealed class Material : Object { }

	public sealed class Mesh : Object {
		public Bounds bounds { get; set; }
	}

	public sealed class MeshFilter : Component {
		public Mesh sharedMesh { get; set; }
	}

	public class Renderer : Component {
		public bool enabled { get; set; } = true;
	}

	public sealed class MeshRenderer : Renderer {
		public Material sharedMaterial { get; set; }
	}

	public sealed class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }

		/// <summary>The box around the sprite's rectangle in world space, after the transform's
		/// scale and rotation.</summary>
		public Bounds bounds {
			get {
				float w = sprite.rect.width / sprite.pixelsPerUnit / 2, h = sprite.rect.height / sprite.pixelsPerUnit / 2;
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = min * -1;
				foreach (Vector3 corner in new[] { new Vector3(-w, -h), new Vector3(w, -h), new Vector3(-w, h), new Vector3(w, h) }) {
					Vector3 p = transform.TransformPoint(corner);
					min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
					max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
				}
				return new Bounds((min + max) / 2, max - min);
			}
		}
	}
}
