// Stands in for UnityEngine's assets and render/audio components: Texture2D, Sprite, Material, AudioClip/AudioSource/AudioListener (the master volume), Camera, Canvas, CanvasGroup, SpriteRenderer, Graphics.
using System;
using StbImageSharp;

namespace UnityEngine
{
	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }
	public enum FilterMode { Bilinear }
	public enum TextureWrapMode { Clamp }
	public enum SpriteMeshType { FullRect, Tight }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture() { width = Screen.width; height = Screen.height; }
	}

	public sealed class Texture2D : Texture
	{
		internal Color[] pixels;
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { Resize(width, height); }
		void Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var res = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(pixels, (y + j) * width + x, res, j * blockWidth, blockWidth);
			return res;
		}
		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
		public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
		/// <summary>
		/// This is empty, while Unity uploads the pixels to the GPU at this point; the stub keeps
		/// only the CPU array, which the reads already use.
		/// </summary>
		public void Apply() { }

		// PNG/JPG bytes; rows are stored bottom-up as in Unity.
		internal bool Decode(byte[] data)
		{
			ImageResult img;
			try { img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			Resize(img.Width, img.Height);
			for (int row = 0; row < img.Height; row++)
				for (int x = 0; x < img.Width; x++)
				{
					int i = (row * img.Width + x) * 4;
					pixels[(img.Height - 1 - row) * img.Width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
				}
			return true;
		}
	}

	public static class ImageConversion
	{
		public static bool LoadImage(this Texture2D tex, byte[] data) { return tex.Decode(data); }
	}

	public sealed class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }
		public Rect textureRect { get { return rect; } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight); }
		/// <summary>
		/// pivot, pixelsPerUnit, extrude and meshType are dropped, whereas Unity's Sprite keeps
		/// pivot and pixelsPerUnit.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
		{
			return new Sprite { texture = texture, rect = rect };
		}
	}

	public class Material : Object
	{
		public void SetFloat(string name, float value) { }
	}

	public static class Graphics
	{
		/// <summary>
		/// This draws nothing, so dest is left as it was, where Unity renders source into dest
		/// through the material.
		/// </summary>
		public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
	}

	public sealed class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency == 0 ? 0 : (float)samples / frequency; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake;
		[NonSerialized] bool playing;
		[NonSerialized] float startedAt;
		public bool isPlaying
		{
			// Playback is taken to end one clip length after Play regardless of pitch, which in
			// Unity shortens or lengthens playback.
			get { return playing && clip != null && (loop || Time.time - startedAt < clip.length); }
		}
		public void Play()
		{
			if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
			playing = true; startedAt = Time.time;
		}
		internal override void EngineEnabled() { if (playOnAwake) Play(); }
		internal override void EngineDisabled() { playing = false; }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);
	}

	public sealed class Canvas : Behaviour
	{
		public float scaleFactor { get; set; } = 1f;
		public static void ForceUpdateCanvases() { }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
	}

	public class Renderer : Component
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}
