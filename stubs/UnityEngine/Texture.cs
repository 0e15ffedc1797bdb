// Stand-in for the Unity engine (UnityEngine): textures with real pixels, PNG through StbImageWriteSharp
// and StbImageSharp, and WWW loads. The screen is kept blank, so ReadPixels copies blank pixels; outside
// the drawing frame (OnGUI, end of frame) it reads nothing and prints an error, as Unity's console would.
// Written from what the scripts call; it is not Unity's code.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum TextureFormat { RGBA32, RGB24, RGB565 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	/// <summary>Pixels run row by row from the bottom left.</summary>
	public class Texture2D : Texture
	{
		private Color32[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			pixels = new Color32[width * height];
		}

		/// <summary>Copies the (blank) screen's rect into this texture at destX, destY.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			if (!Engine.drawing)
			{
				Console.WriteLine("ReadPixels was called to read pixels from the screen while not inside the drawing frame.");
				return;
			}
			for (int y = 0; y < (int)source.height && destY + y < height; y++)
			{
				Array.Clear(pixels, (destY + y) * width + destX, Math.Min((int)source.width, width - destX));
			}
		}

		public void Apply() { }

		public Color32[] GetPixels32(int miplevel) => (Color32[])pixels.Clone();

		public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
		{
			for (int row = 0; row < blockHeight; row++)
			{
				Array.Copy(colors, row * blockWidth, pixels, (y + row) * width + x, blockWidth);
			}
		}

		/// <summary>Where pixel i starts in RGBA data whose rows run from the top, as PNG has them.</summary>
		int pngOffset(int i) => ((height - 1 - i / width) * width + i % width) * 4;

		public byte[] EncodeToPNG()
		{
			byte[] data = new byte[width * height * 4];
			for (int i = 0; i < pixels.Length; i++)
			{
				int at = pngOffset(i);
				data[at] = pixels[i].r;
				data[at + 1] = pixels[i].g;
				data[at + 2] = pixels[i].b;
				data[at + 3] = pixels[i].a;
			}
			using MemoryStream png = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
			return png.ToArray();
		}

		/// <summary>Takes the size and pixels of a PNG or JPG; false when the data is no image.</summary>
		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult image;
			try
			{
				image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				return false;
			}
			width = image.Width;
			height = image.Height;
			pixels = new Color32[width * height];
			for (int i = 0; i < pixels.Length; i++)
			{
				int at = pngOffset(i);
				pixels[i] = new Color32(image.Data[at], image.Data[at + 1], image.Data[at + 2], image.Data[at + 3]);
			}
			return true;
		}
	}

	/// <summary>Loads a file:// or http(s) url; a coroutine that yields it resumes once it is done.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<byte[]> load;

		public WWW(string url)
		{
			try
			{
				load = url.StartsWith("file://") ? Task.FromResult(File.ReadAllBytes(url.Substring("file://".Length))) : client.GetByteArrayAsync(url);
			}
			catch (Exception e)
			{
				load = Task.FromException<byte[]>(e);
			}
		}

		public bool isDone => load.IsCompleted;
		public string error => load.IsFaulted ? load.Exception.InnerException.Message : null;
		public byte[] bytes => load.IsCompletedSuccessfully ? load.Result : null;

		public Texture2D texture
		{
			get
			{
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(bytes);
				return texture;
			}
		}
	}
}
