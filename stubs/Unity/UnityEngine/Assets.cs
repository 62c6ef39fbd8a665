// Stand-in for the UnityEngine asset classes (Texture, Texture2D, Sprite, Material, Shader, Font, AudioClip, ScriptableObject): values kept, nothing drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>
		/// Format and mipmap are ignored here; pixels are always kept as Color values.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height)
				throw new ArgumentException("Texture rectangle is out of bounds");
			Color[] block = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++)
				Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != pixels.Length)
				throw new ArgumentException("Array size must be at least width*height");
			Array.Copy(colors, pixels, pixels.Length);
		}

		/// <summary>
		/// Uploads nothing; Unity sends the pixels to the GPU.
		/// </summary>
		public void Apply()
		{
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect, textureRect;
		public Bounds bounds;
	}

	public class Shader : Object
	{
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
		internal Renderer owner;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetColor(string name, Color value)
		{
			if (name == "_Color")
				color = value;
			colors = new Dictionary<string, Color>(colors);
			colors[name] = value;
		}

		public Color GetColor(string name)
		{
			return name == "_Color" ? color : colors.TryGetValue(name, out Color c) ? c : default(Color);
		}
	}

	public class Font : Object
	{
		public Material material;
	}

	public class AudioClip : Object
	{
	}

	public class ScriptableObject : Object
	{
	}
}
