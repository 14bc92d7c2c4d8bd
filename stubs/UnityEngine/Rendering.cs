// Stand-in for the game engine's renderers, materials, shaders, textures, legacy Animation and
// AudioSource. Nothing is drawn and nothing is heard: they keep what the game sets, and a texture
// holds its pixels (bottom row first). Nothing being rendered, ReadPixels reads black.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = new Material[0];
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public abstract class Texture : Object
	{
		public abstract int width { get; }
		public abstract int height { get; }
	}

	public class Texture2D : Texture
	{
		readonly int w;
		readonly int h;
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			w = width;
			h = height;
			pixels = new Color[width * height];
		}

		public override int width {
			get { return w; }
		}

		public override int height {
			get { return h; }
		}

		// Missing art: a few white pixels, named after its path.
		internal static Texture2D Blank(string path)
		{
			Texture2D t = new Texture2D(4, 4) { name = path };
			for (int i = 0; i < t.pixels.Length; i++) {
				t.pixels[i] = Color.white;
			}
			return t;
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		// Copies the source area of the active render target (nothing was drawn on it: black) to
		// (destX, destY).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++) {
				for (int x = 0; x < (int)source.width; x++) {
					if (destX + x < w && destY + y < h) {
						pixels[(destY + y) * w + destX + x] = Color.black;
					}
				}
			}
		}

		// Would upload the pixels to the graphics card; there is none.
		public void Apply()
		{
		}
	}

	public class RenderTexture : Texture
	{
		readonly int w;
		readonly int h;

		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth)
		{
			w = width;
			h = height;
		}

		public override int width {
			get { return w; }
		}

		public override int height {
			get { return h; }
		}
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1f;
		public float normalizedTime;
	}

	// The legacy animation player. No clips are loaded; on a blank object (missing prefab) each
	// clip asked for exists, as the prefab would have held it.
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] {
			get {
				if (!states.TryGetValue(name, out AnimationState state) && gameObject.blank) {
					states[name] = state = new AnimationState { name = name };
				}
				return state;
			}
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) {
				System.Console.WriteLine("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			state.normalizedTime = 0f;
			return true;
		}
	}

	// Plays nothing: isPlaying stays false.
	public class AudioSource : Behaviour
	{
		public bool loop;
		public float volume = 1f;

		public bool isPlaying {
			get { return false; }
		}

		public void Play()
		{
		}

		public void Stop()
		{
		}
	}
}
